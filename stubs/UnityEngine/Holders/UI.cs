// Stand-in for UnityEngine.UI (uGUI): graphics keep colour, text and texture; buttons hold a real onClick event; layout is not computed.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public enum CanvasUpdate { LatePreRender = 4 }

	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			var c = color;
			c.a = alpha;
			color = c;
		}
	}

	public abstract class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic { }
	public class RawImage : MaskableGraphic { public Texture texture { get; set; } }
	public class Text : MaskableGraphic { public virtual string text { get; set; } = ""; }

	public class Selectable : UIBehaviour { }
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		// An Instantiate'd button gets its own event: the persistent listeners are copied (to the clone's targets), runtime ones are not (as in Unity).
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public abstract class LayoutGroup : UIBehaviour { public RectOffset padding { get; set; } = new RectOffset(); }
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing { get; set; } }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class ScrollRect : UIBehaviour
	{
		public virtual void Rebuild(CanvasUpdate executing) { }
	}
}
