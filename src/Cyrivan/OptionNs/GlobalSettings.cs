/*
 * Switches the scene between a cheap "fastest" rendering profile and a normal one, following
 * OptionsMgr. Start captures the camera's configured far clip and the terrain defaults, subscribes
 * to OptionsMgr.Graphic_FastestModeChange and applies the current mode; OnDestroy unsubscribes.
 * Each frame, Update ties the sun shafts effect to the MotionBlur option and reapplies the mode
 * when the quality level changes. OptionSlot, below, holds one typed option value and persists it
 * in PlayerPrefs under its key.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.OptionNs;

public class OptionItemCtr : MonoBehaviour
{
	[SerializeField]
	private Camera mainCamera;
	/// <summary>
	/// Far clip as set on the camera before any mode is applied; ApplyNormalMode lerps toward it.
	/// </summary>
	private float farClip;

	[SerializeField]
	private Terrain mainTerrain;
	private float mPixelError;
	private float mDistance;

	[SerializeField]
	private Terrain waterTerrain;
	private float wPixelError;
	private float wDistance;

	[SerializeField]
	private Pelnorex.ImageEffect.GlobalFog screenFog;

	[SerializeField]
	private SkyboxTexture skyTex;

	[SerializeField]
	private UnityStandardAssets.ImageEffects.DepthOfField dof;

	[SerializeField]
	private UnityStandardAssets.ImageEffects.SunShafts sunShafts;

	private bool lastFullScreen;
	private int lastGraphicQuality;

	private void Start()
	{
		// Must run before ChangeMode so farClip is read before ApplyFastMode can overwrite the
		// camera's far clip with 300.
		Init();
		Singleton<OptionsMgr>.Self.Graphic_FastestModeChange += ChangeMode;
		ChangeMode(Singleton<OptionsMgr>.Self.FastestMode);
		lastFullScreen = Singleton<OptionsMgr>.Self.FullScreen;

	}

	private void OnDestroy()
	{
		Singleton<OptionsMgr>.Self.Graphic_FastestModeChange -= ChangeMode;
	}

	private void Init()
	{
		if(mainCamera != null)
		{
			farClip = mainCamera.farClipPlane;
		}

		if(mainTerrain != null)
		{
			mPixelError = 10;
			mDistance = 250;
		}

		if(waterTerrain != null)
		{
			wPixelError = 20;
			wDistance = 2000;
		}
	}

	void Update()
	{
		if(sunShafts != null)
		{
			if(Singleton<OptionsMgr>.Self.MotionBlur && sunShafts.enabled == false)
				sunShafts.enabled = true;
			else if(!Singleton<OptionsMgr>.Self.MotionBlur && sunShafts.enabled == true)
				sunShafts.enabled = false;
		}

		// lastGraphicQuality starts at 0, so the first frame reapplies the mode unless the quality
		// level is 0.
		if(lastGraphicQuality != QualitySettings.GetQualityLevel())
		{
			ChangeMode(Singleton<OptionsMgr>.Self.FastestMode);
			lastGraphicQuality = QualitySettings.GetQualityLevel();
		}
	}

	private void ApplyFastMode()
	{
		if(mainCamera != null)
		{
			mainCamera.farClipPlane = OptionsMgr.FastestGraphicSetting.CamFarClip;
		}

		if(mainTerrain != null)
		{
			mainTerrain.heightmapPixelError = OptionsMgr.FastestGraphicSetting.MainTerrain_PixelError;
			mainTerrain.basemapDistance = OptionsMgr.FastestGraphicSetting.MainTerrain_Distance;
			// Flush makes the changed terrain settings take effect.
			mainTerrain.Flush();
		}

		if(waterTerrain != null)
		{
			waterTerrain.heightmapPixelError = OptionsMgr.FastestGraphicSetting.WaterTerrain_PixelError;
			waterTerrain.basemapDistance = OptionsMgr.FastestGraphicSetting.WaterTerrain_Distance;
			waterTerrain.Flush();
		}

		if(screenFog != null)
		{
			screenFog.enabled = false;
		}

		if(skyTex != null)
		{
			skyTex.enabled = false;
		}

		if(dof != null)
		{
			dof.enabled = false;
		}
	}

	private void ApplyNormalMode()
	{
		if(mainCamera != null)
		{
			int qualityLevel = QualitySettings.GetQualityLevel();
			// Example at quality 4 with a 3000 far clip: 4/6 × 1.25 ≈ 0.83, giving 550 + 0.83 ×
			// 2450 ≈ 2592. At quality 5 and up the factor exceeds 1 and Lerp clamps it, so the
			// full captured far clip is used; quality 0 gives 550.
			float clampVal = Mathf.Clamp01(QualitySettings.GetQualityLevel()/6f) * 1.25f;
			float far = Mathf.Lerp(550, farClip,clampVal);
			// Levels 1 and 2 skip the lerp and use fixed distances.
			if(qualityLevel == 1) far = 500;
			else if(qualityLevel == 2) far = 700;
			mainCamera.farClipPlane = far;
		}

		if(mainTerrain != null)
		{
			mainTerrain.heightmapPixelError = mPixelError;
			mainTerrain.basemapDistance = mDistance;
			mainTerrain.Flush();
		}

		if(waterTerrain != null)
		{
			waterTerrain.heightmapPixelError = wPixelError;
			waterTerrain.basemapDistance = wDistance;
			waterTerrain.Flush();
		}

		if(screenFog != null)
		{
			screenFog.enabled = true;
		}

		if(skyTex != null)
		{
			// The skybox texture is shown only when the far clip just set reaches 1250, so low
			// quality levels keep it off.
			if(mainCamera.farClipPlane >= 1250)
			{
				skyTex.enabled = true;
			}
			else
			{
				skyTex.enabled = false;
			}
		}

		if(dof != null)
		{
			dof.enabled = true;
		}
	}

	private void ChangeMode(bool fastestMode)
	{
		if(fastestMode)
		{
			ApplyFastMode();
		}
		else
		{
			ApplyNormalMode();
		}
	}
}

namespace Cyrivan.OptionNs
{
	/// <summary>
	/// A named option with one backing field per supported type; Type picks which field Load and
	/// Save touch.
	/// </summary>
	public class OptionSlot
	{
		private int ValueInt;
		private float ValueFloat;
		private string ValueString;
		private bool ValueBool;
		private IntVector2 ValueVec2;

		public OptionSlot(string key, DataType type)
		{
			Key = key;
			Type = type;
			ValueInt = 0;
			ValueFloat = 0f;
			ValueString = "None";
			ValueBool = false;
			ValueVec2 = IntVector2.Zero;
		}
		
		public string Key
		{
			get;
			private set;
		}
		
		public DataType Type
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The conversions ignore Type and return their field as is, so reading a Bool slot as int
		/// yields ValueInt, which stays 0 unless SetValue(int) was called.
		/// </summary>
		public static implicit operator int(OptionSlot data)
		{
			return data.ValueInt;
		}
		
		public static implicit operator float(OptionSlot data)
		{
			return data.ValueFloat;
		}
		
		public static implicit operator bool(OptionSlot data)
		{
			return data.ValueBool;
		}
		
		public static implicit operator string(OptionSlot data)
		{
			return data.ValueString;
		}

		public static implicit operator IntVector2(OptionSlot data)
		{
			return data.ValueVec2;
		}

		public void SetValue(int value)
		{
			ValueInt = value;
		}
		public void SetValue(float value)
		{
			ValueFloat = value;
		}
		public void SetValue(bool value)
		{
			ValueBool = value;
		}
		public void SetValue(string value)
		{
			ValueString = value;
		}
		public void SetValue(IntVector2 value)
		{
			ValueVec2 = value;
		}

		/// <summary>
		/// Missing keys fall back to the same defaults the constructor sets.
		/// </summary>
		public void Load()
		{
			switch(Type)
			{
				
				case DataType.Int:
					ValueInt = PlayerPrefs.GetInt(Key, 0);
					break;
				case DataType.Float:
					ValueFloat = PlayerPrefs.GetFloat(Key, 0f);
					break;
				case DataType.String:
					ValueString = PlayerPrefs.GetString(Key, "None");
					break;
				case DataType.Bool:
					// Bools are stored as ints; any positive stored value reads as true.
					int val = PlayerPrefs.GetInt(Key, 0);
					ValueBool = val > 0 ? true : false;
					break;
				case DataType.IntVec2:
					// A vector uses two keys, the slot key with "_X" and "_Y" appended.
					ValueVec2.x = PlayerPrefs.GetInt(Key + "_X", 0);
					ValueVec2.y = PlayerPrefs.GetInt(Key + "_Y", 0);
					break;
			}
		}
		
		public void Save()
		{
			switch(Type)
			{
				case DataType.Int:
					PlayerPrefs.SetInt(Key, ValueInt);
					break;
				case DataType.Float:
					PlayerPrefs.SetFloat(Key, ValueFloat);
					break;
				case DataType.String:
					PlayerPrefs.SetString(Key, ValueString);
					break;
				case DataType.Bool:
					PlayerPrefs.SetInt(Key, ValueBool ? 1 : 0);
					break;
				case DataType.IntVec2:
					PlayerPrefs.SetInt(Key + "_X", ValueVec2.x);
					PlayerPrefs.SetInt(Key + "_Y", ValueVec2.y);
					break;
			}
		}
	}
}
