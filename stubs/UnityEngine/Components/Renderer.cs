// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer,
// ParticleSystemRenderer): what is set on them is kept; nothing is drawn. A renderer that was given no material
// has one blank material (so callers can set its colour, texture or shader).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		public Material[] materials
		{
			get
			{
				if (mats == null || mats.Length == 0) mats = new[] { new Material(Shader.Find("Standard")) };
				return mats;
			}
			set { mats = value; }
		}

		public Material material
		{
			get { return materials[0]; }
			set { materials = new[] { value }; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		internal float startWidth = 1f, endWidth = 1f;

		public void SetPosition(int index, Vector3 position)
		{
			var copy = new Vector3[System.Math.Max(positions.Length, index + 1)];
			positions.CopyTo(copy, 0);
			copy[index] = position;
			positions = copy;
		}

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}
}
