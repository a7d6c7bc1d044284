// Stand-in for the Unity engine: the host's frame loop, which only the stand-in has.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly List<Component> sComponents = new List<Component>();
		private static readonly HashSet<Component> sStarted = new HashSet<Component>();
		private static readonly List<KeyValuePair<Component, IEnumerator>> sCoroutines = new List<KeyValuePair<Component, IEnumerator>>();

		/// <summary>
		/// One frame: Start once and then Update on each live, enabled component, then one step of
		/// each running coroutine.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.smoothDeltaTime = deltaTime;
			foreach (Component component in sComponents.ToArray())
			{
				Behaviour behaviour = component as Behaviour;
				if (!sComponents.Contains(component) || (behaviour != null && !behaviour.enabled))
					continue;
				if (sStarted.Add(component))
					Call(component, "Start");
				if (sComponents.Contains(component))
					Call(component, "Update");
			}
			foreach (KeyValuePair<Component, IEnumerator> coroutine in sCoroutines.ToArray())
			{
				if (sCoroutines.Contains(coroutine) && !coroutine.Value.MoveNext())
					sCoroutines.Remove(coroutine);
			}
		}

		internal static void Add(Component component)
		{
			sComponents.Add(component);
			Call(component, "Awake");
		}

		internal static void Remove(Component component)
		{
			if (!sComponents.Remove(component))
				return;
			component.gameObject.mComponents.Remove(component);
			sStarted.Remove(component);
			sCoroutines.RemoveAll(coroutine => coroutine.Key == component);
			// OnDestroy runs at once here; Unity puts off destruction to the end of the frame.
			Call(component, "OnDestroy");
		}

		internal static void StartCoroutine(Component owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				sCoroutines.Add(new KeyValuePair<Component, IEnumerator>(owner, routine));
		}

		private static void Call(Component component, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = component.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(name, flags, null, Type.EmptyTypes, null);
				if (method != null)
				{
					// An exception from Awake, Start or Update leaves Frame here; Unity logs it
					// and goes on with the other scripts.
					method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}
}
