// Stand-in for the Unity engine: the inspector attributes, which change nothing here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	/// <summary>
	/// Unlike Unity's attributes, which keep their arguments in public fields, these discard them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute
	{
		public ContextMenu(string itemName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}
}
