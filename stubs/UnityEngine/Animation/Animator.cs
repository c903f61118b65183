// Stand-in for UnityEngine's Animator and its small types: it stores parameters and layer weights and plays nothing (engine stand-in, see README).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HumanBodyBones
	{
		LeftFoot = 5,
		RightFoot = 6,
		Chest = 8,
		LeftHand = 17,
		RightHand = 18,
		UpperChest = 54
	}

	public struct AnimatorStateInfo
	{
		// The host sets it when it runs a state behaviour (0 at the start of the state, 1 after one loop).
		public float normalizedTime;
	}

	public class AnimationClip : Object
	{
		public Vector3 averageSpeed;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
	}

	public class Animator : Behaviour
	{
		public bool applyRootMotion;

		// Triggers are kept as bools, as in Unity, so GetBool reads them.
		private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		private AnimationClip clip;

		public Vector3 rootPosition { get { return transform.position; } }
		public Vector3 bodyPosition { get { return transform.position; } }

		// A stable hash of the name (FNV-1a), the same in every run.
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
				hash = (hash ^ c) * 16777619;
			return (int)hash;
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool value; return bools.TryGetValue(id, out value) && value; }

		public void SetTrigger(string name) { SetBool(name, true); }
		public void SetTrigger(int id) { SetBool(id, true); }
		public void ResetTrigger(string name) { SetBool(name, false); }
		public void ResetTrigger(int id) { SetBool(id, false); }

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float value; return floats.TryGetValue(id, out value) ? value : 0f; }

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int value; return ints.TryGetValue(id, out value) ? value : 0; }

		public void SetLayerWeight(int layerIndex, float weight)
		{
			layerWeights[layerIndex] = weight;
		}

		public float GetLayerWeight(int layerIndex)
		{
			float weight;
			return layerWeights.TryGetValue(layerIndex, out weight) ? weight : layerIndex == 0 ? 1f : 0f;
		}

		// One still clip, so state behaviours the host runs find a clip to read.
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			if (clip == null)
				clip = new AnimationClip();
			return new[] { new AnimatorClipInfo { clip = clip } };
		}

		// The bone is a child transform named after it, made on first use.
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			string boneName = humanBoneId.ToString();
			for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i).name == boneName)
					return transform.GetChild(i);
			}
			Transform bone = new GameObject(boneName).transform;
			bone.SetParent(transform, false);
			return bone;
		}
	}
}
