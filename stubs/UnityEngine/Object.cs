// Stand-in for the Unity engine: scene objects, components and the camera and terrain components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// Destroys at once: OnDestroy runs on each of the object's components, which leave the loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (gameObject == null)
			{
				EngineLoop.Remove((Component)obj);
				return;
			}
			foreach (Component component in gameObject.mComponents.ToArray())
				EngineLoop.Remove(component);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();

		public GameObject(string name)
		{
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; private set; }

		/// <summary>
		/// As a scene load does, fills null public fields of [System.Serializable] classes, then calls Awake.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			mComponents.Add(component);
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type type = field.FieldType;
				if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false)
				    && type.GetConstructor(Type.EmptyTypes) != null && field.GetValue(component) == null)
					field.SetValue(component, Activator.CreateInstance(type));
			}
			EngineLoop.Add(component);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the first step at once; the loop runs one more step each frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			EngineLoop.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component
	{
		private Vector3 mForward = new Vector3(0f, 0f, 1f);

		public Vector3 position;

		/// <summary>
		/// Setting it turns the transform to look along it, world up kept.
		/// </summary>
		public Vector3 forward
		{
			get { return mForward; }
			set { mForward = value.normalized; }
		}

		public Vector3 right
		{
			get { return Vector3.Cross(new Vector3(0f, 1f, 0f), mForward).normalized; }
		}

		public Vector3 up
		{
			get { return Vector3.Cross(mForward, right); }
		}
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000f;
		public float fieldOfView = 60f;
	}

	public class Terrain : Behaviour
	{
		public float heightmapPixelError = 5f;
		public float basemapDistance = 1000f;

		/// <summary>
		/// Nothing is rendered here, so there is nothing to push the values to.
		/// </summary>
		public void Flush()
		{
		}
	}
}
