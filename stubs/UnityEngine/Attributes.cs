// Stand-in for Unity's script attributes (HideInInspector, SerializeField, Range, AddComponentMenu, ExecuteInEditMode):
// markers only; the stand-in's serialized-reference filling reads SerializeField and HideInInspector.
using System;

namespace UnityEngine
{
	// No AttributeUsage restriction: the game puts it on delegates and enums too.
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
