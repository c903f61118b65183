// Stand-in for UnityEngine's asset objects (Material, Shader, textures, Sprite, Mesh, AudioClip): plain data, nothing is drawn or played (engine stand-in, see README).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideAndDontSave = 61
	}

	public class Material : Object
	{
		// Float properties by name; the stand-in keeps them so the game can read back what it set.
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
		}

		public Shader shader { get; set; }
		public HideFlags hideFlags { get; set; }

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float v;
			floats.TryGetValue(name, out v);
			return v;
		}
	}

	public class Shader : Object
	{
	}

	public class Texture : Object
	{
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public class Mesh : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public static class Graphics
	{
		// Stand-in only: the material of the last Blit (nothing is drawn), so the host can read what an image effect set.
		public static Material StandInLastBlitMaterial;

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			StandInLastBlitMaterial = mat;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On,
		TwoSided,
		ShadowsOnly
	}
}
