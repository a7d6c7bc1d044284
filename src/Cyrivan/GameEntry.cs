using UnityEngine;
using Cyrivan.CameraSystemNs;

namespace Cyrivan
{
	/// <summary>
	/// The start: launches the singletons and puts the third-person camera on the main camera.
	/// </summary>
	public class GameEntry : MonoBehaviour
	{
		public Camera mainCamera;
		public Transform player;
		public StandardThirdPersonCameraController thirdPersonCamera;

		private void Awake()
		{
			SingletonRunner.Launch();
		}

		private void Start()
		{
			CameraManager.Instance.Agent = new CameraAgent(mainCamera);
			CameraManager.Instance.Push(thirdPersonCamera,
				new CameraFocusArg { FocusTransform = player },
				new BaseMouseInputCameraArg { InputSource = new MouseInputSource() });
		}

		private void OnDestroy()
		{
			SingletonRunner.Terminate();
		}
	}
}
