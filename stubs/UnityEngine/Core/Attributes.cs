// Stand-in for UnityEngine's inspector and component attributes (metadata only, except RequireComponent, which AddComponent honours).
using System;

namespace UnityEngine
{
	public abstract class PropertyAttribute : Attribute { }
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
	public class MultilineAttribute : PropertyAttribute { }
	public class ContextMenuItemAttribute : PropertyAttribute { public ContextMenuItemAttribute(string name, string function) { } }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class SelectionBaseAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

// src/ has `using UnityEngine.Serialization;` (and nothing from it): a namespace exists only through a type, so it holds Unity's one attribute.
namespace UnityEngine.Serialization
{
	public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
