/*
 * Checks the version strings and the Os helpers. RunCmd runs a shell line and returns its output,
 * and GetSvnRevision reports the revision of the working copy in the current folder, or NoRevision
 * outside one.
 */
using System;
using System.IO;
using Xunit;

namespace Cyrivan.Tests
{
	public class VersionTests
	{
		[Fact]
		public void VersionStrings()
		{
			Assert.Equal("Alpha 4.0", Version.GetString());
			Assert.Equal("Alpha 4.0.80256", Version.GetDetailString());
		}

		[Fact]
		public void SvnRevisionOfTheWorkingCopy()
		{
			// cmd.exe's stand-in lies beside the tests; PATH finds it once the test leaves that folder.
			Environment.SetEnvironmentVariable("PATH", AppContext.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
			string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(root);
			string home = Directory.GetCurrentDirectory();
			try
			{
				Directory.SetCurrentDirectory(root);
				Assert.Equal("hello" + Environment.NewLine, Os.RunCmd("echo hello"));
				// Builds a repository and a working copy inside root. root itself is not a working
				// copy, while wc is at revision 2 after two commits and an update.
				Os.RunCmd("svnadmin create repo && svn checkout -q file://" + root + "/repo wc && cd wc"
					+ " && echo one > a.txt && svn add -q a.txt && svn commit -q -m one"
					+ " && echo two > a.txt && svn commit -q -m two && svn update -q");
				Assert.Equal("NoRevision", Os.GetSvnRevision());
				Directory.SetCurrentDirectory(Path.Combine(root, "wc"));
				Assert.Equal("2", Os.GetSvnRevision());
			}
			finally
			{
				Directory.SetCurrentDirectory(home);
				Directory.Delete(root, true);
			}
		}
	}
}
