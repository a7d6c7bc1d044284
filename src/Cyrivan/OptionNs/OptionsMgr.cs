/*
 * Holds every user option as an OptionSlot, persists them through PlayerPrefs and pushes graphic
 * options into Unity's Screen and QualitySettings. Init creates the slots, writes defaults on
 * first run, then loads everything and applies the graphic options. The *_ApplySettings methods
 * only change in-memory values; saving needs SaveAllData, and taking effect needs
 * Graphic_LoadSettings or Graphic_ApplyFastestMode. Graphic_ApplyFastestMode adjusts shadow
 * distance and CccLod biases, then raises Graphic_FastestModeChange so scene components such as
 * OptionItemCtr switch their own settings.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.CccLodNs;

namespace Cyrivan.OptionNs
{
	public class OptionsMgr : Singleton<OptionsMgr>, ISingleton
	{
		public OptionSlot Cam_Sensitivity;
		public OptionSlot Cam_XVerse;
		public OptionSlot Cam_YVerse;

		public OptionSlot LanguageGame;
		public OptionSlot LanguageVoice;
		public OptionSlot Subtitle;
		public OptionSlot ShowHat;
		public OptionSlot ShowThunder;

		public OptionSlot Resolution;
		public OptionSlot FullScreen;
		public OptionSlot VerticalSync;
		public OptionSlot MotionBlur;
		public OptionSlot AntiAlising;
		public OptionSlot GraphicQuality;
		public OptionSlot GrassQuality;
		public OptionSlot ShadowQuality;
		public OptionSlot TextureQuality;
		public OptionSlot FastestMode;

		public System.Action OnVolumeChange;
		public OptionSlot MainSoundVolume;
		public OptionSlot MusicVolume;
		public OptionSlot EffectVolume;
		public OptionSlot EnvoVolume;
		public OptionSlot VoiceVolume;

		/// <summary>
		/// Reads the int slot and casts it to Language, so stored values follow the enum's
		/// numbering.
		/// </summary>
		public Language GameLanguage
		{
			get{ return (Language)(int)LanguageGame; }
		}
		public Language VoiceLanguage
		{
			get{ return (Language)(int)LanguageVoice; } 
		}
		
		private OptionSlot[] options;
		
		public void Init()
		{
			// Each assignment both sets the public field and puts the same slot in the array, so
			// LoadAllData and SaveAllData reach it; a new option must be added here too.
			options = new OptionSlot[]
			{
				Cam_Sensitivity = new OptionSlot("Camera_Sensitivity", DataType.Float),
				Cam_XVerse = new OptionSlot("Camera_X_Invert", DataType.Bool),
				Cam_YVerse = new OptionSlot("Camera_Y_Invert", DataType.Bool),

				LanguageGame = new OptionSlot("Language_Game", DataType.Int),
				LanguageVoice = new OptionSlot("Language_Sound", DataType.Int),
				Subtitle = new OptionSlot("Subtitle", DataType.Bool),
				ShowHat = new OptionSlot("ShowHead", DataType.Bool),
				ShowThunder = new OptionSlot("ShowThunder", DataType.Bool),

				Resolution = new OptionSlot("Resolution", DataType.Int),
				FullScreen = new OptionSlot("FullScreen", DataType.Bool),
				VerticalSync = new OptionSlot("VerticalSync", DataType.Bool),
				MotionBlur = new OptionSlot("MotionBlur", DataType.Bool),
				AntiAlising = new OptionSlot ("AntiAlising", DataType.Int),
				GraphicQuality = new OptionSlot ("GraphicQuality", DataType.Int),
				GrassQuality = new OptionSlot ("GrassQuality", DataType.Int),
				ShadowQuality = new OptionSlot ("ShadowQuality", DataType.Int),
				TextureQuality = new OptionSlot ("TextureQuality", DataType.Int),
				FastestMode = new OptionSlot ("FastestMode", DataType.Bool),

				MainSoundVolume = new OptionSlot("MainSoundVolume", DataType.Float),
				MusicVolume = new OptionSlot ("MusicVolume", DataType.Float),
				EffectVolume = new OptionSlot ("EffectVolume", DataType.Float),
				VoiceVolume = new OptionSlot ("VoiceVolume", DataType.Float),
				EnvoVolume = new OptionSlot("EnvoVolume", DataType.Float),
			};

			// A missing GraphicQuality key marks a first run, since every slot is saved together.
			if(!PlayerPrefs.HasKey("GraphicQuality"))
			{
				// Graphic_ReversSettings saves on its own, but the Sound defaults are set after
				// it, so the SaveAllData below is still needed.
				Game_ReversSettings();
				Graphic_ReversSettings();
				Sound_ReversSettings();
				SaveAllData();
			}

			// Loading after the default write makes the in-memory values match PlayerPrefs on both
			// paths.
			LoadAllData();
			Game_LoadSettings();
			Graphic_LoadSettings();
			Sound_LoadSettings();
		}
		
		public void LoadAllData()
		{
			for(int i = 0; i < options.Length; i ++)
				options[i].Load();
		}
		
		public void SaveAllData()
		{
			for(int i = 0; i < options.Length; i ++)
				options[i].Save();
		}


		#region Game
		
		public void Game_ApplySettings(bool camX, bool camY, float camScensity, int language, int voice, bool subtitle, bool showHead, bool showThunder)
		{
			Cam_XVerse.SetValue(camX);
			Cam_YVerse.SetValue(camY);
			Cam_Sensitivity.SetValue(camScensity);

			LanguageGame.SetValue(language);
			LanguageVoice.SetValue(voice);
			Subtitle.SetValue(subtitle);
			ShowHat.SetValue(showHead);
			ShowThunder.SetValue(showThunder);
		}
		
		public void Game_LoadSettings()
		{

		}
		
		public void Game_ReversSettings()
		{
			Cam_XVerse.SetValue(false);
			Cam_YVerse.SetValue(false);
			Cam_Sensitivity.SetValue(0f);

			int lang = (int)GetSystemLanguage(); 
			LanguageGame.SetValue(lang);
			LanguageVoice.SetValue(lang);
			Subtitle.SetValue(true);
			ShowHat.SetValue(true);
			ShowThunder.SetValue(true);
		}

		public Language GetSystemLanguage()
		{
			string sysLang = Application.systemLanguage.ToString();
			// Any system language whose name contains CHINESE once upper-cased maps to Chinese;
			// everything else falls back to English.
			if(sysLang.ToUpper().Contains(Language.CHINESE.ToString()))
				return Language.CHINESE;
			return Language.ENGLISH;
		}
		#endregion

		#region Graphic

		public void Graphic_ApplySettings (int graphicQuality, int antiAlising, int shadowQuality, int grassQuality, int textureQuality, int resolution, bool fullScreen, bool motionBlur, bool verticalSync, bool fastestMode)
		{
			Resolution.SetValue(resolution);
			GraphicQuality.SetValue(graphicQuality);
			AntiAlising.SetValue(antiAlising);
			ShadowQuality.SetValue (shadowQuality);
			GrassQuality.SetValue (grassQuality);
			TextureQuality.SetValue (textureQuality);
			FullScreen.SetValue(fullScreen);
			MotionBlur.SetValue(motionBlur);
			VerticalSync.SetValue(verticalSync);
			FastestMode.SetValue(fastestMode);
		}

		private List<Resolution> resolutions;
		/// <summary>
		/// Built once and cached, sorted by pixel area descending, so 1920×1080 (2073600) comes
		/// before 1280×720 (921600). The Resolution slot stores an index into this order.
		/// </summary>
		public List<Resolution> Resolutions
		{
			get
			{
				if (resolutions == null)
				{
					resolutions = new List<Resolution>(Screen.resolutions);
					resolutions.Sort((a, b) =>
					                 {
						return (b.width*b.height) - (a.width*a.height);
					});
				}
				return resolutions;
			}
		}

		public void Graphic_LoadSettings()
		{
			// The stored index is clamped so a value saved with a longer resolution list still
			// selects an entry within this one.
			int resIndex = Mathf.Clamp((int)Resolution, 0, Resolutions.Count - 1);
			Resolution res = Resolutions[resIndex];
			Screen.SetResolution(res.width, res.height, FullScreen, res.refreshRate);

			QualitySettings.vSyncCount = VerticalSync ? 1 : 0;
			// The slot is a power-of-two exponent: 0 gives 1, 1 gives 2, 3 gives 8.
			QualitySettings.antiAliasing = 1 << (int)AntiAlising;
			// masterTextureLimit 0 uses full-size textures; each step up halves them.
			QualitySettings.masterTextureLimit = TextureQuality;

			// The slot value is cast straight to ShadowResolution, so the default 3 means
			// VeryHigh.
			QualitySettings.shadowResolution = (ShadowResolution)(int)ShadowQuality;
		}

		public void Graphic_ReversSettings()
		{
			int resIndex = 0;
			// The list runs largest first, so this picks the largest resolution no bigger than
			// 1920×1080 in either dimension; if none fits, index 0, the largest overall, remains.
			for (int i = 0; i < Resolutions.Count; i++)
			{
				Resolution res1 = Resolutions[i];
				if (res1.width > 1920 || res1.height > 1080)
					continue;
				resIndex = i;
				break;
			}
			resIndex = Mathf.Clamp(resIndex, 0, Resolutions.Count - 1);
			Resolution res = Resolutions[resIndex];
			// Applied at once in full screen, without the refresh rate that Graphic_LoadSettings
			// passes.
			Screen.SetResolution (res.width, res.height, true);
			Resolution.SetValue(resIndex);
			GraphicQuality.SetValue(5);
			AntiAlising.SetValue(1);
			ShadowQuality.SetValue (3);
			GrassQuality.SetValue (5);
			TextureQuality.SetValue (0);

			FullScreen.SetValue(true);
			MotionBlur.SetValue(true);
			VerticalSync.SetValue(true);
			FastestMode.SetValue(false);
			
			SaveAllData();
		}
		
		/// <summary>
		/// Constants for the fastest profile, also read by OptionItemCtr; NormalShadowDistance is
		/// the top of the normal-mode shadow range.
		/// </summary>
		public struct FastestGraphicSetting
		{
			public const float NormalShadowDistance = 400;
			public const float CamFarClip = 300;
			public const float CustomLodDistanceBias = 1;
			public const int CustomLodLevelBias = 3;
			public const float ShadowDistance = 5;
			public const bool ScreenFog = false;
			public const float MainTerrain_PixelError = 200;
			public const float MainTerrain_Distance = 96;
			public const float WaterTerrain_PixelError = 200;
			public const float WaterTerrain_Distance = 320;
		}
		
		public System.Action<bool> Graphic_FastestModeChange;
		public void Graphic_ApplyFastestMode(bool isFast)
		{
			FastestMode.SetValue(isFast);
			
			if(isFast)
			{
				QualitySettings.shadowDistance = FastestGraphicSetting.ShadowDistance;
				CccLod.DistanceBias = FastestGraphicSetting.CustomLodDistanceBias;
				CccLod.LevelBias = FastestGraphicSetting.CustomLodLevelBias;
			}
			else
			{
				// Example at quality 3: 3/6 × 1.32 = 0.66, so shadow distance is 5 + 0.66 × 395 ≈
				// 266. From quality 5 the factor exceeds 1, Lerp clamps it, and the distance is
				// 400.
				float clampVal = Mathf.Clamp01(QualitySettings.GetQualityLevel()/6f) * 1.32f;
				float shadowDistance = Mathf.Lerp(FastestGraphicSetting.ShadowDistance,FastestGraphicSetting.NormalShadowDistance,clampVal);
				QualitySettings.shadowDistance = shadowDistance;
				CccLod.DistanceBias = 1;
				int qualityLevel = QualitySettings.GetQualityLevel();
				// Lower quality levels push custom LOD toward coarser levels: 1 gives bias 2, 2
				// gives 1, all others 0.
				if(qualityLevel == 1) CccLod.LevelBias = 2;
				else if(qualityLevel == 2) CccLod.LevelBias = 1;
				else CccLod.LevelBias = 0;
			}
			// Raised after the slot and quality settings change, so handlers see the new
			// FastestMode value.
			if (Graphic_FastestModeChange != null)
			{
				Graphic_FastestModeChange(isFast);
			}
		}

		#endregion

		#region Sound

		/// <summary>
		/// Values are only held in memory until SaveAllData.
		/// </summary>
		public void Sound_ApplySettings(float mainVol, float musicVol, float fxVol, float envoVol,float voiceVol)
		{
			MainSoundVolume.SetValue(mainVol);
			MusicVolume.SetValue(musicVol);
			EffectVolume.SetValue(fxVol);
			EnvoVolume.SetValue(envoVol);
			VoiceVolume.SetValue(voiceVol);
		}

		public void Sound_LoadSettings()
		{

		}

		public void Sound_ReversSettings()
		{
			MainSoundVolume.SetValue(1f);
			MusicVolume.SetValue(0.5f);
			EffectVolume.SetValue(0.5f);
			EnvoVolume.SetValue(0.5f);
			VoiceVolume.SetValue(0.5f);
		}

		#endregion

		/// <summary>
		/// This must give the same far clip as OptionItemCtr.ApplyNormalMode and ApplyFastMode.
		/// </summary>
		public float GetCameraFarclip(float farClip)
		{
			if(FastestMode)
			{
				return FastestGraphicSetting.CamFarClip;
			}
			
			// Unlike ApplyNormalMode, the input is clamped first, so 5000 counts as 3500 and
			// quality 5 or higher returns 3500.
			farClip = Mathf.Clamp(farClip, 0.32f, 3500);
			int qualityLevel = QualitySettings.GetQualityLevel();
			float clampVal = Mathf.Clamp01(QualitySettings.GetQualityLevel()/6f) * 1.25f;
			float far = Mathf.Lerp(550, farClip, clampVal);
			if(qualityLevel == 1) far = 500;
			else if(qualityLevel == 2) far = 700;
			return far;

		}
	}
}
