/*
 * The player's brain. It thinks every frame (Character.Update skips the think timer for it): a
 * click or tap that is not on the UI, while the EventSystem is enabled, becomes either the
 * activation of the Hotspot under the pointer or a move to the clicked ground.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

[CreateAssetMenu(fileName = "player", menuName = "Brain/Player")]
public class Player : Brain
{
	[NonSerialized]
	public float lastClickTime;

	public override void Initialize(Character character)
	{
		base.Initialize(character);
		zOffset = 0f;
	}

	public override void Think(Character character)
	{
		base.Think(character);

		bool touching = Input.touchCount > 0;
		if (touching ? Input.GetTouch(0).phase != TouchPhase.Began : !Input.GetMouseButtonDown(0))
			return;
		Vector3 screenPosition = touching ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
		int pointerId = touching ? Input.GetTouch(0).fingerId : -1;

		// ChangeInput turns input off by disabling the EventSystem; taps on the UI are the UI's.
		EventSystem eventSystem = EventSystem.current ? EventSystem.current : UIManager.eventSystem;
		if (eventSystem && (!eventSystem.enabled || eventSystem.IsPointerOverGameObject(pointerId)))
			return;

		lastClickTime = Time.time;
		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		Hotspot hotspot = null;
		if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, ~LayerMask.GetMask("Cone Collider"), QueryTriggerInteraction.Collide))
			hotspot = hit.collider.GetComponentInParent<Hotspot>();

		if (hotspot && hotspot != character.hisHotspot && hotspot.GetCurrentEffect(character.CurrentMode) != null)
		{
			// An attack waits until the character can attack again, as its greyed icon does.
			if (!(hotspot.GetCurrentEffect(character.CurrentMode) is Attack) || character.canAttack)
				character.TryToActivate(hotspot, true);
		}
		else if (Physics.Raycast(ray, out hit, Mathf.Infinity, LayerMask.GetMask("Ground")))
		{
			// Drops a hotspot the character was walking to, unless it is already loading.
			character.Halt();
			if (character.CanMoveTo(hit.point + Vector3.up, out NavMeshHit next))
				PlayerMove(next.position, character);
		}
	}

	public void PlayerMove(Vector3 destination, Character character)
	{
		character.Move(destination, character.CurrentMode == Mode.Action ? CharacterSettings.Instance.runningSpeed : CharacterSettings.Instance.walkingSpeed);
	}
}
