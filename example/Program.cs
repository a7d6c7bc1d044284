/*
 * Builds by hand the scene that the game scripts expect, then drives it frame by frame with
 * EngineLoop.Frame at 1/60 s. The scene is a camera carrying the terrains and image effects that
 * OptionItemCtr reads, a GameEntry that starts the third-person camera, and a dungeon object.
 * Frames 1 to 90 feed horizontal mouse movement and frames 91 to 180 feed vertical movement, and
 * the camera is printed every 30 frames. The run then switches fastest mode on and then off, waits
 * out a dungeon generation, and destroys the GameEntry, whose OnDestroy terminates the singletons.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cyrivan;
using Cyrivan.CameraSystemNs;
using Cyrivan.OptionNs;
using UnityEngine;

/// <summary>
/// Plays Unity's part: builds the scene that the scripts expect, moves the mouse and runs frames.
/// </summary>
internal static class Program
{
	private static void Main()
	{
		Screen.resolutions = new[] { Mode(2560, 1440), Mode(1920, 1080), Mode(1280, 720) };
		QualitySettings.SetQualityLevel(3);

		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.farClipPlane = 1500;
		camera.transform.position = new Vector3(0, 2, -8);
		Terrain mainTerrain = new GameObject("Terrain").AddComponent<Terrain>();
		Terrain waterTerrain = new GameObject("Water").AddComponent<Terrain>();
		// AddComponent runs Awake at once, so OptionItemCtr's Awake still sees these private
		// fields as null; the Serialize calls fill them before the first frame runs Start.
		OptionItemCtr optionItem = camera.gameObject.AddComponent<OptionItemCtr>();
		Serialize(optionItem, "mainCamera", camera);
		Serialize(optionItem, "mainTerrain", mainTerrain);
		Serialize(optionItem, "waterTerrain", waterTerrain);
		Serialize(optionItem, "screenFog", camera.gameObject.AddComponent<Pelnorex.ImageEffect.GlobalFog>());
		Serialize(optionItem, "skyTex", camera.gameObject.AddComponent<SkyboxTexture>());
		Serialize(optionItem, "dof", camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.DepthOfField>());
		Serialize(optionItem, "sunShafts", camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.SunShafts>());

		Transform player = new GameObject("Player").transform;
		GameEntry entry = new GameObject("GameEntry").AddComponent<GameEntry>();
		// These fields must be set before the first Frame, because GameEntry's Start runs then and
		// reads them to build the camera agent and push the controller.
		entry.mainCamera = camera;
		entry.player = player;
		entry.thirdPersonCamera = new GameObject("Third Person Camera").AddComponent<StandardThirdPersonCameraController>();
		new GameObject("Dungeon").AddComponent<RandomMode>();

		for (int frame = 1; frame <= 180; frame++)
		{
			// Mouse X is 0.5 and Mouse Y is 0 for frames 1 to 90; for frames 91 to 180, Mouse X is
			// 0 and Mouse Y is 0.3.
			Input.SetAxis("Mouse X", frame <= 90 ? 0.5f : 0f);
			Input.SetAxis("Mouse Y", frame <= 90 ? 0f : 0.3f);
			EngineLoop.Frame(1f / 60f);
			// Prints on frames 30, 60, 90, 120, 150 and 180, six lines in all.
			if (frame % 30 == 0)
				Console.WriteLine("frame {0}: camera at {1}, looking {2}", frame, camera.transform.position, camera.transform.forward);
		}

		foreach (bool fastest in new[] { true, false })
		{
			Singleton<OptionsMgr>.Self.Graphic_ApplyFastestMode(fastest);
			Console.WriteLine("fastest mode {0}: far clip {1}, terrain {2}/{3}, water {4}/{5}", fastest, camera.farClipPlane,
				mainTerrain.heightmapPixelError, mainTerrain.basemapDistance, waterTerrain.heightmapPixelError, waterTerrain.basemapDistance);
		}

		VoxelTypeProb main = new VoxelTypeProb { type = 1 };
		VoxelTypeProb ore = new VoxelTypeProb { type = 2, probability = 0.1f };
		RandomMode.TheSimplestDungeonMode(new List<SimplexNoise> { new SimplexNoise(1), new SimplexNoise(2) },
			new List<System.Random> { new System.Random(1), new System.Random(2) }, 0.4f,
			new IntVector3(0, 0, 0), new IntVector3(60, 30, 60), 5, new IntVector3(30, 5, 10),
			new List<VoxelTypeProb> { main, ore }, 0.05f);
		int frames = 0;
		// Steps frames until RandomMode.isGenerating turns false; if it is already false here,
		// frames stays 0.
		for (; RandomMode.isGenerating; frames++)
			EngineLoop.Frame(1f / 60f);
		Console.WriteLine("dungeon: {0} voxels written over {1} frames", VoxelTerrainManager.GetInstance.VoxelCount, frames);

		Console.WriteLine(Cyrivan.Version.GetDetailString());
		// Destroying the object runs GameEntry.OnDestroy at once, which calls
		// SingletonRunner.Terminate.
		GameObject.Destroy(entry.gameObject);
		Console.WriteLine("torn down");
	}

	private static Resolution Mode(int width, int height)
	{
		return new Resolution { width = width, height = height, refreshRate = 60 };
	}

	// As a scene load does for a [SerializeField] field.
	private static void Serialize(object target, string field, object value)
	{
		// A field name that doesn't match makes GetField return null, and the SetValue call then
		// throws NullReferenceException.
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}
}
