/*
 * Hosts the singleton managers on a GameObject: Update forwards each frame to UpdateMgr, and
 * destroying the object, as Terminate does, runs every registered destroy handler before both
 * managers' lists are cleared.
 */
using UnityEngine;

namespace Cyrivan
{
	public class SingletonRunner : MonoBehaviour
	{
		private static SingletonRunner self = null;
		
		private void Update()
		{
			Singleton<UpdateMgr>.Instance.Update();
		}
		
		private void OnDestroy()
		{
			Singleton<DestroyMgr>.Instance.Destroy();
			Singleton<DestroyMgr>.Instance.Clear();
			Singleton<UpdateMgr>.Instance.Clear();
		}
		
		public static void Launch()
		{
			self = new GameObject("SingletonRunner").AddComponent<SingletonRunner>();
		}
		
		public static void Terminate()
		{
			GameObject.Destroy(self.gameObject);
			self = null;
		}
	}
}
