/*
 * Builds display version strings and runs shell commands to read the working copy's revision.
 * GetString gives the title and major.minor, such as "Alpha 4.0", and GetDetailString appends the
 * revision after a dot.
 */
using System;
using System.Diagnostics;

namespace Cyrivan
{
	public class SvnRevision
	{
		public static string Revision="80256";
	}
	public static class Version
	{
		static string Title = "Alpha";
		static int major = 4, minor=0;
		public static string GetString()
		{
			
			return string.Format("{0} {1}.{2}", Title, major, minor);
			
		}
		public static string GetDetailString()
		{
			string revision = GetRevision();
			return string.Format("{0}.{1}", GetString(), revision);
		}
		
		private static string GetRevision()
		{
			return SvnRevision.Revision;
		}
	}
	public class Os 
	{
		public static string RunCmd(string command)
		{
			Process p = new Process();
			p.StartInfo.FileName = "cmd.exe";
			p.StartInfo.Arguments = "/c " +command;
			p.StartInfo.UseShellExecute = false;		//不使用系统外壳程序启动
			
			p.StartInfo.RedirectStandardInput = true;	//重定向输入
			p.StartInfo.RedirectStandardOutput = true; 	//重定向输出
			p.StartInfo.RedirectStandardError = true;		//重定向错误
			p.StartInfo.CreateNoWindow = true;				//不创建新窗口
			
			p.Start();
			p.StandardInput.WriteLine (command);
			p.StandardInput.WriteLine("exit");

			// Output is read to the end before WaitForExit, so a full output pipe cannot block the
			// child while this waits.
			string output = p.StandardOutput.ReadToEnd();	//获取cmd窗口的输出信息
			p.WaitForExit();
			p.Dispose();
			return output;
		}

		public static string GetSvnRevision()
		{
			string revPreStr = "Last Changed Rev: ";
			string defRes = "NoRevision";
			string cmd = "svn info|find \""+revPreStr+"\"";
			try{
				string ret = RunCmd(cmd);
				// Output that is empty or lacks the prefix gives "NoRevision"; otherwise "Last
				// Changed Rev: 1234" followed by a line break becomes "1234".
				if(string.IsNullOrEmpty(ret) || !ret.StartsWith(revPreStr))
				{
					return defRes;
				}
				string rev = ret.Substring(revPreStr.Length);
				rev = rev.Trim();
				return rev;

			}
			catch(Exception ept)
			{
				throw ept;
			}
		}

	}
}
