/*
 * Plays named sound and visual effects. Each FXEvent pairs a key ("FootStepLeft", "Talk", a
 * Firearm's fireFXEventName, ...) with an optional effect prefab, spawned at a point or under a
 * transform, and an optional sound clip. Audio is not time-scaled, so sounds also play while the
 * game is paused. The first FXManager in the scene is the instance; without one an empty one is
 * made, so callers never meet null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FXManager : MonoBehaviour
{
	[Serializable]
	public class FXEvent
	{
		public string name;
		public GameObject prefab;
		public float lifetime = 2f;
		public AudioClip clip;
		[Range(0, 1)] public float volume = 1f;
	}

	private static FXManager instance;
	public static FXManager Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<FXManager>();
			if (instance == null)
				instance = new GameObject("FXManager").AddComponent<FXManager>();
			return instance;
		}
	}

	public List<FXEvent> events = new List<FXEvent>();

	void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	// The source is the behaviour asking for the effect (a character, a UI slot) or null.
	public void Play(MonoBehaviour source, string fxName, Vector3 position = default(Vector3), float angle = 0f)
	{
		Spawn(fxName, position, Quaternion.Euler(0f, angle, 0f), null);
	}

	public void Play(MonoBehaviour source, string fxName, Transform parent)
	{
		Spawn(fxName, parent.position, parent.rotation, parent);
	}

	private void Spawn(string fxName, Vector3 position, Quaternion rotation, Transform parent)
	{
		FXEvent fx = events.Find(x => x.name == fxName);
		if (fx == null)
			return;
		if (fx.prefab != null)
		{
			GameObject spawned = Instantiate(fx.prefab, position, rotation, parent);
			Destroy(spawned, fx.lifetime);
		}
		if (fx.clip != null)
			AudioSource.PlayClipAtPoint(fx.clip, position, fx.volume);
	}
}
