// Stand-in for Unity's UI layout and mesh effects (UnityEngine.UI LayoutGroup, GridLayoutGroup, BaseMeshEffect,
// Shadow, Outline): settings kept as set; nothing is laid out or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour { }

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 spacing { get; set; }
	}

	public abstract class BaseMeshEffect : UIBehaviour { }

	public class Shadow : BaseMeshEffect { }

	public class Outline : Shadow { }
}
