/*
 * Checks the singleton runner. After Launch, each registered object gets one Update per engine
 * frame. Terminate calls Destroy once on each registered object, empties both managers and drops
 * the singletons, so Instance builds new ones afterwards.
 */
using System;
using UnityEngine;
using Xunit;

namespace Cyrivan.Tests
{
	public class SingletonTests
	{
		private class Counter : IUpdatabele, IDestroyable
		{
			public int Updates;
			public int Destroys;

			public void Update()
			{
				Updates++;
			}

			public void Destroy()
			{
				Destroys++;
			}
		}

		private class Guarded : DestroySingleton<Guarded>
		{
		}

		[Fact]
		public void RunnerTicksEachFrameAndTearsDownOnTerminate()
		{
			SingletonRunner.Launch();
			Counter counter = new Counter();
			Singleton<UpdateMgr>.Instance.Register(counter);
			Singleton<DestroyMgr>.Instance.Register(counter);
			Guarded guarded = Guarded.Instance;
			Assert.Same(guarded, Singleton<Guarded>.Self);

			EngineLoop.Frame(0.1f);
			EngineLoop.Frame(0.1f);
			Assert.Equal(2, counter.Updates);

			SingletonRunner.Terminate();
			Assert.Equal(1, counter.Destroys);
			EngineLoop.Frame(0.1f);
			Singleton<UpdateMgr>.Instance.Update();
			Singleton<DestroyMgr>.Instance.Destroy();
			Assert.Equal(2, counter.Updates);
			Assert.Equal(1, counter.Destroys);

			// Calling Init again on an instance that is no longer the current one throws.
			Assert.Throws<Exception>(() => ((ISingleton)guarded).Init());
			Assert.NotSame(guarded, Guarded.Instance);
			Singleton<DestroyMgr>.Instance.Clear();
		}
	}
}
