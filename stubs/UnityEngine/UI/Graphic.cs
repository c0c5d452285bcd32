// Stand-in for Unity's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Text, Image): plain state that
// nothing draws.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		Sprite overrideValue;
		// Reads back the sprite shown: the override when one is set, else sprite.
		public Sprite overrideSprite { get { return overrideValue != null ? overrideValue : sprite; } set { overrideValue = value; } }
		public float fillAmount { get; set; } = 1f;
		public bool preserveAspect { get; set; }
	}
}
