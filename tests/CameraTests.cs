/*
 * Exercises the third-person camera as the camera manager drives it, frame by frame. Each test
 * builds a camera, a player and a controller, hands them to GameEntry, and advances EngineLoop
 * with fixed time steps. It then checks where the camera sits relative to the player's head. Mouse
 * movement comes from the static Input axes, so the constructor zeroes them before any frame reads
 * them. The tests reach CameraManager.Instance to push, pop, pause and send arguments, and read
 * distance, offset and field of view back from the controller.
 */
using System;
using System.Reflection;
using Cyrivan.CameraSystemNs;
using UnityEngine;
using Xunit;

namespace Cyrivan.Tests
{
	/// <summary>
	/// A scene started by GameEntry: the player at the origin facing +z, the camera behind it.
	/// </summary>
	public class CameraTests : IDisposable
	{
		private readonly Camera mCamera;
		private readonly Transform mPlayer;
		private readonly StandardThirdPersonCameraController mThirdPerson;
		private readonly GameEntry mEntry;

		public CameraTests()
		{
			Input.SetAxis("Mouse X", 0f);
			Input.SetAxis("Mouse Y", 0f);
			mCamera = new GameObject("Main Camera").AddComponent<Camera>();
			mCamera.transform.position = new Vector3(0f, 1.5f, -8f);
			mPlayer = new GameObject("Player").transform;
			mThirdPerson = new GameObject("Third Person Camera").AddComponent<StandardThirdPersonCameraController>();
			mEntry = new GameObject("GameEntry").AddComponent<GameEntry>();
			mEntry.mainCamera = mCamera;
			mEntry.player = mPlayer;
			mEntry.thirdPersonCamera = mThirdPerson;
			// Past the half-second blend of the first push.
			Frames(6, 0.1f);
		}

		public void Dispose()
		{
			GameObject.Destroy(mEntry.gameObject);
			GameObject.Destroy(mCamera.gameObject);
			GameObject.Destroy(mThirdPerson.gameObject);
		}

		/// <summary>
		/// The orbit centre is the player's position plus the controller's offset, so the length of
		/// FromHead is the follow distance.
		/// </summary>
		private Vector3 Head
		{
			get { return mPlayer.position + mThirdPerson.offset; }
		}

		private Vector3 FromHead
		{
			get { return mCamera.transform.position - Head; }
		}

		private static void Frames(int count, float deltaTime)
		{
			for (int i = 0; i < count; i++)
				EngineLoop.Frame(deltaTime);
		}

		/// <summary>
		/// Gives the elevation in degrees as the arcsine of the normalised y: for example, (0, 1,
		/// 1) normalises to y = 0.7071, which gives 45.
		/// </summary>
		private static float Pitch(Vector3 direction)
		{
			return (float)(Math.Asin(direction.normalized.y) * 180.0 / Math.PI);
		}

		[Fact]
		public void MouseOrbitsTheCameraAroundThePlayersHead()
		{
			Assert.False(CameraManager.Instance.IsBlending);
			Assert.Same(mThirdPerson, CameraManager.Instance.GetHandler());
			Input.SetAxis("Mouse X", 1f);
			Frames(10, 0.1f);
			// Orbiting changes only the direction. The radius stays 8, the camera swings more than
			// 30 degrees away from straight behind, and its forward vector still points back at
			// the head.
			Assert.Equal(8f, FromHead.magnitude, 3);
			Assert.True(Vector3.Angle(FromHead, new Vector3(0f, 0f, -1f)) > 30f);
			Assert.True(Vector3.Angle(mCamera.transform.forward, -FromHead) < 0.1f);
			Assert.Equal(45f, mCamera.fieldOfView);

			Input.SetAxis("Mouse X", 0f);
			Input.SetAxis("Mouse Y", -1f);
			Frames(5, 0.1f);
			float pitch = Pitch(FromHead);
			// Mouse Y at -1 raises the camera above the head, and the 0.01 margin allows for float
			// error at the 30-degree clamp.
			Assert.True(pitch > 5f && pitch <= 30.01f);
			Frames(60, 0.1f);
			Assert.InRange(Pitch(FromHead), 29f, 30.01f);

			// Each frame of input adds 2 * 15 * 0.1 = 3 degrees to the target pitch, which stops at
			// 27, the last step inside the clamp; once the mouse rests the camera settles there.
			Input.SetAxis("Mouse Y", 0f);
			Frames(60, 0.1f);
			Assert.InRange(Pitch(FromHead), 26.9f, 27.1f);
		}

		[Fact]
		public void DistanceOffsetAndSpecifiedDirection()
		{
			CameraAgent agent = CameraManager.Instance.Agent;
			// Sync_Distance in the agent's custom attributes overrides the controller's distance
			// of 8, until soloDistance makes the controller use its own distance again.
			agent.CustomAttributes["Sync_Distance"] = 5f;
			EngineLoop.Frame(0.1f);
			Assert.Equal(5f, FromHead.magnitude, 3);
			mThirdPerson.soloDistance = true;
			EngineLoop.Frame(0.1f);
			Assert.Equal(8f, FromHead.magnitude, 3);

			mThirdPerson.afterOffset = new Vector3(0.5f, 0f, 0f);
			EngineLoop.Frame(0.1f);
			// afterOffset shifts the camera in its own frame, and the dot product with
			// transform.right measures that sideways shift of 0.5.
			Assert.Equal(0.5f, Vector3.Dot(FromHead, mCamera.transform.right), 3);
			mThirdPerson.afterOffset = Vector3.zero;

			CameraManager.Instance.Pop();
			// Pushing again with a specified direction places the camera along that direction from
			// the head, here +x.
			CameraManager.Instance.Push(mThirdPerson, new CameraSpecifiedDirectionArg { Direction = new Vector3(1f, 0f, 0f) });
			Frames(6, 0.1f);
			Assert.True(Vector3.Angle(FromHead, new Vector3(1f, 0f, 0f)) < 0.1f);

			// A direction past the pitch clamp is ignored: the camera starts from where it is.
			CameraManager.Instance.Pop();
			CameraManager.Instance.Push(mThirdPerson, new CameraSpecifiedDirectionArg { Direction = new Vector3(0f, 1f, 0f) });
			Frames(6, 0.1f);
			Assert.True(Vector3.Angle(FromHead, new Vector3(1f, 0f, 0f)) < 0.1f);
		}

		[Fact]
		public void RedirectionSwingsTheCameraBehindThePlayer()
		{
			Input.SetAxis("Mouse X", 1f);
			Frames(10, 0.1f);
			Vector3 behind = new Vector3(0f, 0f, -1f);
			Assert.True(Vector3.Angle(FromHead, behind) > 30f);

			// The swing takes several frames, each closer despite the mouse, until within 1 degree;
			// in that frame the mouse turns the camera again.
			CameraManager.Instance.SendArguments(new MouseInputCameraRedirectionArg());
			float angle = Vector3.Angle(FromHead, behind);
			int frames = 0;
			// The loop stops at the first frame whose angle is no smaller than the previous one,
			// so frames counts how long the swing kept closing in, which must be at least 5 but
			// below the cap of 60.
			for (; frames < 60; frames++)
			{
				EngineLoop.Frame(1f / 60f);
				float next = Vector3.Angle(FromHead, behind);
				if (next >= angle)
					break;
				angle = next;
			}
			Assert.InRange(frames, 5, 59);
			Assert.True(angle < 1.5f);

			// Then orbiting resumes from there.
			Frames(10, 0.1f);
			Assert.True(Vector3.Angle(FromHead, behind) > 10f);
		}

		[Fact]
		public void StackFreezesBlendsAndPauseResets()
		{
			Vector3 before = FromHead;
			StandardThirdPersonCameraController close = new GameObject("Close").AddComponent<StandardThirdPersonCameraController>();
			close.distance = 4f;
			// The second controller goes on top of the first at distance 4 and starts a blend,
			// while the first stays below it on the stack.
			CameraManager.Instance.Push(close, new CameraFocusArg { FocusTransform = mPlayer },
				new BaseMouseInputCameraArg { InputSource = new MouseInputSource() });
			Assert.True(CameraManager.Instance.IsBlending);
			Assert.Same(close, CameraManager.Instance.GetHandler());

			// Mouse input is ignored while blending; halfway the camera lies between the two.
			Input.SetAxis("Mouse X", 1f);
			EngineLoop.Frame(0.25f);
			Assert.True(CameraManager.Instance.IsBlending);
			// At 0.25 s, halfway through the 0.5 s blend, the distance is midway between 8 and 4.
			Assert.Equal(6f, FromHead.magnitude, 2);
			EngineLoop.Frame(0.25f);
			Assert.False(CameraManager.Instance.IsBlending);
			Assert.Equal(4f, FromHead.magnitude, 3);
			Assert.True(Vector3.Angle(FromHead, before) < 0.1f);

			// The frozen camera kept its angles.
			Input.SetAxis("Mouse X", 0f);
			CameraManager.Instance.Pop();
			Frames(6, 0.1f);
			Assert.Equal(8f, FromHead.magnitude, 3);
			Assert.True(Vector3.Angle(FromHead, before) < 0.1f);
			GameObject.Destroy(close.gameObject);

			// The camera is moved by hand to +x of the head. Pausing and then resuming makes the
			// controller take its angles from where the camera now stands, so it stays along +x.
			mCamera.transform.position = Head + new Vector3(8f, 0f, 0f);
			CameraManager.Instance.Pause(true);
			CameraManager.Instance.Pause(false);
			EngineLoop.Frame(0.1f);
			Assert.True(Vector3.Angle(FromHead, new Vector3(1f, 0f, 0f)) < 0.1f);
		}

		[Fact]
		public void PopRestoresSettingsUnlessApplied()
		{
			mThirdPerson.distance = 3f;
			// Popping the base controller restores the settings it had when pushed, so the 3 is
			// lost and 8 returns.
			CameraManager.Instance.Pop();
			Assert.Equal(8f, mThirdPerson.distance);

			CameraManager.Instance.Push(mThirdPerson);
			mThirdPerson.distance = 3f;
			// ApplyModify is non-public and is reached by reflection. After the call, the current
			// distance of 3 counts as the controller's own, while the fieldOfView set afterwards
			// is still reverted to 45 on teardown.
			typeof(BaseCameraController).GetMethod("ApplyModify", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mThirdPerson, null);
			mThirdPerson.fieldOfView = 30f;
			CameraManager manager = CameraManager.Instance;

			// Destroying the start tears the singletons down, disposing the cameras still pushed.
			GameObject.Destroy(mEntry.gameObject);
			Assert.Equal(3f, mThirdPerson.distance);
			Assert.Equal(45f, mThirdPerson.fieldOfView);
			Assert.NotSame(manager, CameraManager.Instance);
		}

		[Fact]
		public void UtilityRules()
		{
			CameraFocusArg focus = new CameraFocusArg();
			// FilterArgument returns the first element of the requested type and skips any other
			// types. It returns null when nothing matches or when the array is null.
			Assert.Same(focus, CameraUtility.FilterArgument<CameraFocusArg>(new object[] { "other", focus, new CameraFocusArg() }));
			Assert.Null(CameraUtility.FilterArgument<CameraFocusArg>(new object[] { "other" }));
			Assert.Null(CameraUtility.FilterArgument<CameraFocusArg>(null));
			Assert.Equal(10f, CameraUtility.SafeAngle2(370f), 3);
			Assert.Equal(-10f, CameraUtility.SafeAngle2(-370f), 3);
			// Smoothing from 0 toward 10 gives 5 when the third argument is 0, and 2.5 when the
			// third argument is 10.
			Assert.Equal(5f, CameraUtility.CameraAngleSmoothing(0f, 10f, 0f, 0f, 0.1f, 0.5f));
			Assert.Equal(2.5f, CameraUtility.CameraAngleSmoothing(0f, 10f, 10f, 0f, 0.1f, 0.5f));
		}
	}
}
