/*
 * Keeps lists of objects to tick each frame and to tear down, plus base singletons that register
 * themselves in those lists when initialized. SingletonRunner drives both managers.
 */
using System.Collections.Generic;

namespace Cyrivan
{
	public class UpdateMgr : Singleton<UpdateMgr>
	{
		List<IUpdatabele> mList = new List<IUpdatabele>(10);

		public void Register(IUpdatabele updatable)
		{
			mList.Add(updatable);
		}
		
		public void Unregister(IUpdatabele updatable)
		{
			mList.Remove(updatable);
		}
		
		public void Clear()
		{
			mList.Clear();
		}
		
		public void Update()
		{
			for (int index = 0; index < mList.Count; index++)
			{
				IUpdatabele item = mList[index];
				item.Update();
				// An item unregistered during its Update shifts the next one into this index.
				if (index >= mList.Count || mList[index] != item)
					index--;
			}
		}
	}
	
	public class DestroyMgr : Singleton<DestroyMgr>
	{
		List<IDestroyable> mList = new List<IDestroyable>(10);

		public void Register(IDestroyable destroyable)
		{
			mList.Add(destroyable);
		}
		
		public void Unregister(IDestroyable destroyable)
		{
			mList.Remove(destroyable);
		}
		
		public void Clear()
		{
			mList.Clear();
		}
		
		public void Destroy ()
		{
			// Runs in registration order; entries stay listed until Clear.
			mList.ForEach(item =>{ item.Destroy(); });
		}
	}

	public abstract class DestroySingleton<T> : Singleton<T>, IDestroyable, ISingleton where T : class, new()
	{
		bool destroyed = false;

		protected DestroySingleton() { }

		/// <summary>
		/// Throws if this instance was already destroyed; otherwise registers for teardown, then
		/// runs the subclass hook.
		/// </summary>
		void ISingleton.Init()
		{
			if (destroyed)
				throw new System.Exception("sigletone has been destroyed, but use it again");

			Singleton<DestroyMgr>.Instance.Register(this);

			OnInit();
		}

		protected virtual void OnInit()
		{}

		/// <summary>
		/// Clears Instance and marks this object destroyed, so its Init throws if called again.
		/// </summary>
		void IDestroyable.Destroy()
		{
			Destroy();
			Instance = null;
			destroyed = true;
		}

		protected virtual void Destroy()
		{}
	}
	
	public abstract class UpdateDestroySingleton<T> : Singleton<T>, IUpdatabele, IDestroyable, ISingleton where T : class, new()
	{
		protected UpdateDestroySingleton() { }
		
		/// <summary>
		/// Registered with both managers, so Update runs each frame via SingletonRunner and Destroy
		/// at teardown; unlike DestroySingleton, there is no reuse check.
		/// </summary>
		void ISingleton.Init()
		{
			Singleton<DestroyMgr>.Instance.Register(this);
			Singleton<UpdateMgr>.Instance.Register(this);
			
			OnInit();
		}

		protected virtual void OnInit()
		{}

		void IUpdatabele.Update()
		{
			Update();
		}
		
		void IDestroyable.Destroy()
		{
			Destroy();
			Instance = null;
		}
		
		protected abstract void Update();
		protected virtual void Destroy()
		{}
	}
}
