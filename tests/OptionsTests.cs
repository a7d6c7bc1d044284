/*
 * Checks the options manager's first-run defaults, which it takes from the display modes and the
 * system language. It also checks saving to PlayerPrefs and loading back, and the fastest-mode and
 * quality-level changes that OptionItemCtr applies to a scene of a camera, two terrains and image
 * effects. Each test starts with FirstRun, which empties PlayerPrefs, installs three display modes
 * and drops the OptionsMgr singleton, so the next read builds a fresh one. Results are read back
 * from Screen, QualitySettings, CccLod and the scene objects.
 */
using System.Globalization;
using Cyrivan.CccLodNs;
using Cyrivan.OptionNs;
using Pelnorex.ImageEffect;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Cyrivan.Tests
{
	public class OptionsTests
	{
		private Camera mCamera;
		private Terrain mMainTerrain;
		private Terrain mWaterTerrain;
		private GlobalFog mFog;
		private SkyboxTexture mSky;
		private DepthOfField mDof;
		private SunShafts mShafts;

		/// <summary>
		/// A first run: no saved options, a display with three modes, not sorted.
		/// </summary>
		private static OptionsMgr FirstRun()
		{
			PlayerPrefs.DeleteAll();
			Screen.resolutions = new[]
			{
				new Resolution { width = 1280, height = 720, refreshRate = 60 },
				new Resolution { width = 2560, height = 1440, refreshRate = 60 },
				new Resolution { width = 1920, height = 1080, refreshRate = 60 },
			};
			SingletonReset<OptionsMgr>.Clear();
			return Singleton<OptionsMgr>.Self;
		}

		/// <summary>
		/// Fills OptionItemCtr's private serialized fields by reflection. Callers then run one
		/// frame before checking the scene.
		/// </summary>
		private OptionItemCtr BuildScene()
		{
			mCamera = new GameObject("Main Camera").AddComponent<Camera>();
			// 1500 is the camera's own far clip: quality levels 1 and 2 cut it to 500 and 700, and
			// fastest mode cuts it to 300.
			mCamera.farClipPlane = 1500;
			mMainTerrain = new GameObject("Terrain").AddComponent<Terrain>();
			mWaterTerrain = new GameObject("Water").AddComponent<Terrain>();
			OptionItemCtr item = mCamera.gameObject.AddComponent<OptionItemCtr>();
			TestScene.Serialize(item, "mainCamera", mCamera);
			TestScene.Serialize(item, "mainTerrain", mMainTerrain);
			TestScene.Serialize(item, "waterTerrain", mWaterTerrain);
			TestScene.Serialize(item, "screenFog", mFog = mCamera.gameObject.AddComponent<GlobalFog>());
			TestScene.Serialize(item, "skyTex", mSky = mCamera.gameObject.AddComponent<SkyboxTexture>());
			TestScene.Serialize(item, "dof", mDof = mCamera.gameObject.AddComponent<DepthOfField>());
			TestScene.Serialize(item, "sunShafts", mShafts = mCamera.gameObject.AddComponent<SunShafts>());
			return item;
		}

		private void DestroyScene()
		{
			GameObject.Destroy(mCamera.gameObject);
			GameObject.Destroy(mMainTerrain.gameObject);
			GameObject.Destroy(mWaterTerrain.gameObject);
		}

		[Fact]
		public void FirstRunDefaultsThenAppliedValuesLoadBack()
		{
			CultureInfo.CurrentUICulture = new CultureInfo("en-US");
			OptionsMgr options = FirstRun();
			// Index 1 is 1920 wide, the middle entry once the modes are sorted by size; in the
			// order given, index 1 would be 2560.
			Assert.Equal(1, (int)options.Resolution);
			Assert.Equal(1920, Screen.width);
			Assert.True(Screen.fullScreen);
			Assert.Equal(5, (int)options.GraphicQuality);
			// This is quality 5: 2x antialiasing, very high shadows, full-size textures and vsync
			// on.
			Assert.Equal(2, QualitySettings.antiAliasing);
			Assert.Equal(ShadowResolution.VeryHigh, QualitySettings.shadowResolution);
			Assert.Equal(0, QualitySettings.masterTextureLimit);
			Assert.Equal(1, QualitySettings.vSyncCount);
			Assert.True(options.MotionBlur);
			Assert.False(options.FastestMode);
			Assert.Equal(Language.ENGLISH, options.GameLanguage);
			Assert.Equal(Language.ENGLISH, options.VoiceLanguage);
			Assert.Equal(1f, (float)options.MainSoundVolume);
			Assert.Equal(0.5f, (float)options.EnvoVolume);

			// The load below shows what was kept: x inversion on, sensitivity 0.7, Chinese text,
			// subtitles off, resolution index 2 (2560) windowed, 4x antialiasing, medium shadows,
			// half-size textures, no vsync and fastest mode.
			options.Game_ApplySettings(true, false, 0.7f, (int)Language.CHINESE, (int)Language.ENGLISH, false, true, false);
			options.Graphic_ApplySettings(2, 2, 1, 3, 1, 0, false, false, false, true);
			options.Sound_ApplySettings(0.2f, 0.3f, 0.4f, 0.5f, 0.6f);
			options.SaveAllData();

			// A new instance that reads the saved prefs takes the place of a restart, and Init
			// applies the screen and quality settings again.
			OptionsMgr loaded = new OptionsMgr();
			loaded.Init();
			Assert.True(loaded.Cam_XVerse);
			Assert.Equal(0.7f, (float)loaded.Cam_Sensitivity);
			Assert.Equal(Language.CHINESE, loaded.GameLanguage);
			Assert.False(loaded.Subtitle);
			Assert.Equal(2560, Screen.width);
			Assert.False(Screen.fullScreen);
			Assert.Equal(4, QualitySettings.antiAliasing);
			Assert.Equal(ShadowResolution.Medium, QualitySettings.shadowResolution);
			Assert.Equal(1, QualitySettings.masterTextureLimit);
			Assert.Equal(0, QualitySettings.vSyncCount);
			Assert.True(loaded.FastestMode);
			Assert.Equal(0.5f, (float)loaded.EnvoVolume);
			Assert.Equal(0.6f, (float)loaded.VoiceVolume);
		}

		[Fact]
		public void FastestModeSwitchesTheSceneThroughOptionItemCtr()
		{
			OptionsMgr options = FirstRun();
			QualitySettings.SetQualityLevel(3);
			BuildScene();
			EngineLoop.Frame(0.1f);
			bool raised = false;
			options.Graphic_FastestModeChange += isFast => raised = isFast;

			options.Graphic_ApplyFastestMode(true);
			Assert.True(raised);
			Assert.Equal(5f, QualitySettings.shadowDistance);
			Assert.Equal(1f, CccLod.DistanceBias);
			Assert.Equal(3, CccLod.LevelBias);
			Assert.Equal(300f, mCamera.farClipPlane);
			Assert.Equal(300f, options.GetCameraFarclip(1500));
			Assert.Equal(new[] { 200f, 96f, 200f, 320f }, new[] { mMainTerrain.heightmapPixelError, mMainTerrain.basemapDistance, mWaterTerrain.heightmapPixelError, mWaterTerrain.basemapDistance });
			Assert.False(mFog.enabled || mSky.enabled || mDof.enabled);

			options.Graphic_ApplyFastestMode(false);
			// At level 3 with fastest mode off, the shadow distance is 5 + 395 * 0.66 = 265.7 and
			// the far clip is 550 + 950 * 0.625 = 1143.75. The sky stays off because 1143.75 is
			// below its 1250.
			Assert.Equal(5f + 395f * 0.66f, QualitySettings.shadowDistance, 3);
			Assert.Equal(0, CccLod.LevelBias);
			Assert.Equal(550f + (1500f - 550f) * 0.625f, mCamera.farClipPlane, 3);
			Assert.Equal(mCamera.farClipPlane, options.GetCameraFarclip(1500));
			Assert.Equal(new[] { 10f, 250f, 20f, 2000f }, new[] { mMainTerrain.heightmapPixelError, mMainTerrain.basemapDistance, mWaterTerrain.heightmapPixelError, mWaterTerrain.basemapDistance });
			Assert.True(mFog.enabled && mDof.enabled);
			Assert.False(mSky.enabled);
			DestroyScene();
		}

		[Fact]
		public void QualityLevelsSkyThresholdSunShaftsAndUnsubscribe()
		{
			OptionsMgr options = FirstRun();
			QualitySettings.SetQualityLevel(1);
			BuildScene();
			EngineLoop.Frame(0.1f);
			Assert.Equal(500f, mCamera.farClipPlane);
			options.Graphic_ApplyFastestMode(false);
			// With fastest mode off, LevelBias falls as the quality level rises: 2 at level 1, 1
			// at level 2 and 0 at level 3, while fastest mode sets 3.
			Assert.Equal(2, CccLod.LevelBias);

			QualitySettings.SetQualityLevel(2);
			EngineLoop.Frame(0.1f);
			Assert.Equal(700f, mCamera.farClipPlane);
			Assert.Equal(700f, options.GetCameraFarclip(1500));
			options.Graphic_ApplyFastestMode(false);
			Assert.Equal(1, CccLod.LevelBias);
			Assert.False(mSky.enabled);

			// From level 5 the far clip is the camera's own 1500, past the sky's 1250.
			QualitySettings.SetQualityLevel(5);
			// With the quality level at 5, the sun shafts follow MotionBlur, each change showing
			// after one frame.
			options.MotionBlur.SetValue(false);
			EngineLoop.Frame(0.1f);
			Assert.Equal(1500f, mCamera.farClipPlane);
			Assert.True(mSky.enabled);
			Assert.False(mShafts.enabled);
			options.MotionBlur.SetValue(true);
			EngineLoop.Frame(0.1f);
			Assert.True(mShafts.enabled);

			DestroyScene();
			// Once the scene is destroyed, fastest mode no longer reaches the camera, so its far
			// clip stays at 1500 instead of 300.
			options.Graphic_ApplyFastestMode(true);
			Assert.Equal(1500f, mCamera.farClipPlane);
		}

		[Fact]
		public void LoadClampsTheResolutionAndFollowsAChineseSystem()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			try
			{
				CultureInfo.CurrentUICulture = new CultureInfo("zh-TW");
				OptionsMgr options = FirstRun();
				Assert.Equal(Language.CHINESE, options.GameLanguage);
				Assert.Equal(Language.CHINESE, options.VoiceLanguage);
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
			}

			// A saved index of 9 lies beyond the three modes, and loading it gives 1280 wide, the
			// first of the sorted modes.
			PlayerPrefs.SetInt("Resolution", 9);
			new OptionsMgr().Init();
			Assert.Equal(1280, Screen.width);
		}
	}
}
