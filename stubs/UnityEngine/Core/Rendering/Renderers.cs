// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer, Light and TextMesh: state only, nothing is drawn (engine stand-in, see README).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material instance;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		// Like the engine, the first read makes a copy of the shared material that only this renderer uses.
		public Material material
		{
			get
			{
				if (instance == null && sharedMaterial != null)
					sharedMaterial = instance = new Material(sharedMaterial);
				return instance;
			}
			set { sharedMaterial = instance = value; }
		}

		// A unit box at the object's position, scaled with it.
		public Bounds bounds
		{
			get { return new Bounds(transform.position, transform.lossyScale); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Light : Behaviour
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}
}
