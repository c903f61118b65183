/*
 * Asset describing one hotspot action: its icon layout, load time, activation distance, PlayMaker
 * template and sounds. Init resolves the activation distance from its preset. Execute starts the
 * action by sending an FSM event built from the asset name, and PlaySound plays the cue for the
 * start of loading.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "effect", menuName = "Effect")]
public class Effect : ScriptableObject {
	[PreviewField] [Required] public Sprite icon;
	[PreviewField] public Sprite iconOverlay;
	public Vector2 iconScale = Vector2.one;
	public Vector2 iconButtonSize = Vector2.one * 150f;
	public Vector3 iconOffset;
	public Vector2 iconButtonAnchoredPosition;
	
	public float loadingTime;
	/// <summary>
	/// Recomputed when the preset is changed in the inspector, so the distance field shows the
	/// preset's value right away.
	/// </summary>
	[OnValueChanged("UpdateActivationDistance", false)]
	public HotspotActivationDistance distanceType;
	[ShowIf("activationDistanceIsCustom", true)]
	public float activationDistance;
	public FsmTemplate templateFSM;

	[InfoBox("Does it play the hotspot success sound on click?")]
	[LabelWidth(180)]
	public bool playsHotspotSuccessSound = true;

	[InfoBox(
		"This is the FXManager key for the sound that has to be played at the start of the white loading hotspot bar")]
	[LabelWidth(180)]
	public string loadingStartSoundFxName = string.Empty;

	public bool stopToActivate;
	public bool showInEnemyOnly;
	public bool storeInUse;

	
	/// <summary>
	/// Drives the ShowIf on activationDistance; only UpdateActivationDistance sets it.
	/// </summary>
	private bool activationDistanceIsCustom;

	public virtual void Init() {
		UpdateActivationDistance();
	}
	
	public void Execute(PlayMakerFSM fsm) {
		// Example: an asset named open_door sends the event "START OPEN DOOR".
		fsm.SendEvent("START " + Extensions.SnakeCaseToUpperCase(name));
	}
    
	public void PlaySound(Character hotspotHolder) {
		if (loadingStartSoundFxName != string.Empty) {
			// pick_up is handled specially: the sound key depends on whether the holder's person
			// is the pickupStashPerson. With a null holder it falls through and plays pick_up
			// itself.
			if (loadingStartSoundFxName == "pick_up" && hotspotHolder != null) {
				FXManager.Instance.Play(null, hotspotHolder.person == SoundsData.Instance.pickupStashPerson ? "PickUpHotspotObject" : "PickUpHotspotDeadNPC", Vector3.zero);
			}
			else {
				FXManager.Instance.Play(null, loadingStartSoundFxName, Vector3.zero);
			}
		}
	}
    
	private void UpdateActivationDistance() {
		activationDistanceIsCustom = distanceType == HotspotActivationDistance.Custom;
		switch (distanceType) {
			case HotspotActivationDistance.OnPoint:
				// Presets overwrite activationDistance from CharacterSettings, Custom keeps the
				// value typed in the inspector, and any other enum value throws.
				activationDistance = CharacterSettings.Instance.hotspotActivationPointDistance;
				break;
			case HotspotActivationDistance.Short:
				activationDistance = CharacterSettings.Instance.hotspotActivationShortDistance;
				break;
			case HotspotActivationDistance.Long:
				activationDistance = CharacterSettings.Instance.hotspotActivationLongDistance;
				break;
			case HotspotActivationDistance.Custom:
				break;
			default:
				throw new System.ArgumentOutOfRangeException();
		}
	}


}
