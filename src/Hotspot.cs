/*
 * A clickable interaction point. It holds one Effect list per mode, with the current effect of each
 * mode starting as the list's first entry. Load runs the current effect for an actuator: it plays
 * the loading sound, waits the effect's loading time (unless instant) and then starts the effect's
 * PlayMaker template on an FSM of this GameObject; the FSM's FinishHotspotAction calls OnFinished,
 * which ends the loading and raises Finished. storedHotspots reserves hotspots whose effect has
 * storeInUse (covers) for the character that claimed them. The hotspot also drives its icon, made
 * from UIManager's iconPrefab: shown while ShowHotspot keeps arriving (a living character's
 * hotspot) or always (plain hotspots, dead characters), with the loading or hit chance as fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Hotspot : MonoBehaviour
{
	public static Dictionary<Hotspot, Character> storedHotspots = new Dictionary<Hotspot, Character>();

	// ShowHotspot arrives every physics step while wanted; the icon hides this long after the last call.
	private const float ShowTimeout = 0.1f;

	public Effect[] explorationModeEffects = new Effect[0];
	public Effect[] actionModeEffects = new Effect[0];

	[NonSerialized] public Character character;
	[NonSerialized] public Character actuator;
	[NonSerialized] public bool isLoading;

	// Character.Activate subscribes again on every retry while loading, so each handler is held once.
	private Action finished;
	public event Action Finished
	{
		add { finished -= value; finished += value; }
		remove { finished -= value; }
	}

	// Until set, the current effect of a mode is the first of its list, so later edits of the lists count.
	private Effect currentExplorationModeEffect;
	private Effect currentActionModeEffect;
	private bool explorationModeEffectSet;
	private bool actionModeEffectSet;

	public Effect CurrentExplorationModeEffect
	{
		get { return explorationModeEffectSet ? currentExplorationModeEffect : First(explorationModeEffects); }
		set { currentExplorationModeEffect = value; explorationModeEffectSet = true; }
	}

	public Effect CurrentActionModeEffect
	{
		get { return actionModeEffectSet ? currentActionModeEffect : First(actionModeEffects); }
		set { currentActionModeEffect = value; actionModeEffectSet = true; }
	}

	private float lastShownTime = float.NegativeInfinity;
	private bool canUse = true;
	private float loadAmount;
	private float iconSize = 1f;
	private GameObject iconObject;
	private Image iconImage;
	private Image overlayImage;

	void Start()
	{
		character = GetComponent<Character>();
		foreach (Effect effect in explorationModeEffects)
			if (effect) effect.Init();
		foreach (Effect effect in actionModeEffects)
			if (effect) effect.Init();

		if (UIManager.instance && UIManager.instance.iconPrefab)
		{
			// The icons belong to the level HUD (UIManager hands iconPrefab to the Level state), under its own widgets.
			Transform holder = UIManager.instance.level ? UIManager.instance.level.transform : UIManager.instance.transform;
			iconObject = Instantiate(UIManager.instance.iconPrefab, holder);
			iconObject.transform.SetAsFirstSibling();
			iconObject.name = name + " icon";
			Image[] images = iconObject.GetComponentsInChildren<Image>(true);
			iconImage = images[0];
			overlayImage = images.Length > 1 ? images[1] : null;
			Button button = iconObject.GetComponent<Button>();
			if (button)
				button.onClick.AddListener(IconClicked);
			iconObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		storedHotspots.Remove(this);
		if (iconObject)
			Destroy(iconObject);
	}

	void LateUpdate()
	{
		if (!iconObject)
			return;
		Character player = Character.GetPlayer();
		Effect effect = player ? GetCurrentEffect(player.CurrentMode) : null;
		bool shown = Time.time - lastShownTime <= ShowTimeout || !character || character.CurrentHealth <= 0;
		iconObject.SetActive(effect && effect.icon && shown && player != character);
		if (!iconObject.activeSelf)
			return;

		Camera camera = UIManager.mainCamera ? UIManager.mainCamera : Camera.main;
		RectTransform rect = iconObject.GetComponent<RectTransform>();
		rect.position = camera.WorldToScreenPoint(transform.position + effect.iconOffset) + (Vector3)effect.iconButtonAnchoredPosition;
		rect.sizeDelta = effect.iconButtonSize * iconSize;
		rect.localScale = new Vector3(effect.iconScale.x, effect.iconScale.y, 1f);
		iconImage.sprite = effect.icon;
		iconImage.color = canUse ? Color.white : new Color(0.5f, 0.5f, 0.5f);
		if (overlayImage)
		{
			overlayImage.sprite = effect.iconOverlay ? effect.iconOverlay : effect.icon;
			overlayImage.fillAmount = loadAmount;
			overlayImage.color = effect is Attack attack && loadAmount >= 1f ? attack.maxLoadColor : Color.white;
		}
	}

	private static Effect First(Effect[] effects)
	{
		return effects != null && effects.Length > 0 ? effects[0] : null;
	}

	public Effect GetCurrentEffect(Mode mode)
	{
		return mode == Mode.Action ? CurrentActionModeEffect : CurrentExplorationModeEffect;
	}

	// Called while the hotspot should be seen; usable false greys the icon (an attack that cannot be made yet).
	public void ShowHotspot(bool usable)
	{
		lastShownTime = Time.time;
		canUse = usable;
	}

	public void UpdateAttackIconSize(float size)
	{
		iconSize = size;
	}

	public void SetLoading(float amount)
	{
		loadAmount = amount;
	}

	// instant skips the loading time (an AR pick-up).
	public void Load(Mode mode, Character actuator, bool instant)
	{
		// Character retries the activation every frame until Finished; only the first call loads.
		if (isLoading)
			return;
		this.actuator = actuator;
		isLoading = true;
		StartCoroutine(Loading(GetCurrentEffect(mode), instant));
	}

	private IEnumerator Loading(Effect effect, bool instant)
	{
		effect.PlaySound(character);
		// The caller subscribes to Finished right after Load, so the effect never starts in the same call.
		yield return null;
		// An attack's fill is the aimed hit chance (Brain.Aim), not a loading time: the actuator strikes this character now.
		if (effect is Attack && character)
		{
			actuator.brain.Attack(actuator, actuator.targets.Find(x => x.character == character) ?? character);
			OnFinished();
			yield break;
		}
		for (float time = 0f; !instant && time < effect.loadingTime; time += Time.deltaTime)
		{
			loadAmount = time / effect.loadingTime;
			yield return null;
		}
		loadAmount = 1f;
		effect.Execute(GetFsm(effect.templateFSM));
	}

	// One FSM per template, built on first use on this GameObject, where the actions look for the Hotspot.
	private PlayMakerFSM GetFsm(FsmTemplate template)
	{
		foreach (PlayMakerFSM fsm in GetComponents<PlayMakerFSM>())
		{
			if (fsm.FsmTemplate == template)
				return fsm;
		}
		PlayMakerFSM added = gameObject.AddComponent<PlayMakerFSM>();
		added.SetFsmTemplate(template);
		return added;
	}

	public void OnFinished()
	{
		isLoading = false;
		loadAmount = 0f;
		finished?.Invoke();
	}

	private void IconClicked()
	{
		Character player = Character.GetPlayer();
		if (player && canUse)
		{
			Player brain = (Player)player.brain;
			brain.lastClickTime = Time.time;
			player.TryToActivate(this, true);
		}
	}
}
