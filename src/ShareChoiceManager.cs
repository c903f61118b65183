/*
 * Drives the drag-to-choose share prompt: a draggable image is dropped onto a share or no-share
 * box, or moved there automatically. The choice is reported to a PlayMaker FSM as a SHARE or
 * NOSHARE event. ShareOverBox records the box under the pointer in lastOverbox and subscribes to
 * DragBegin and DragEnd, while ShareDraggableImage forwards its drag callbacks here. A drop
 * outside both boxes animates the image back to defaultOverbox on unscaled time, so the motion
 * runs even when timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShareChoiceManager : MonoBehaviour 
{
	public RectTransform defaultOverbox;
	public RectTransform overBoxShare;
	public RectTransform overBoxNoShare;
	public PlayMakerFSM fsm;
	public RectTransform shareDraggable;
	[HideInInspector]
	public ShareOverBox lastOverbox;
	public System.Action DragBegin;
	public System.Action DragEnd;
	IEnumerator startPlaceCoroutine;
	public float moveToTargetTime = 0.4f;
	public float moveToStartPlaceSpeed = 10;

	public void OnDragBegin()
	{
		// Stopping the return animation first keeps it from pulling the image away while the user
		// drags again.
		if(startPlaceCoroutine != null)
		{
			StopCoroutine(startPlaceCoroutine);
		}
		DragBegin();
	}

	public void OnDragEnd(RectTransform shareDraggable)
	{
		if(lastOverbox != null && lastOverbox.GetComponent<RectTransform>() == overBoxShare)
		{
			FXManager.Instance.Play(null,"MeetingShare");
			fsm.SendEvent("SHARE");
		}
		else if(lastOverbox != null && lastOverbox.GetComponent<RectTransform>() == overBoxNoShare)
		{
			FXManager.Instance.Play(null,"MeetingNoShare");
			fsm.SendEvent("NOSHARE");
		}
		else
		{
			// The coroutine is stored so OnDragBegin can stop it if a new drag starts before the
			// image arrives.
			startPlaceCoroutine = BackToStartPlace(defaultOverbox);
			StartCoroutine(startPlaceCoroutine);
		}
		DragEnd();
	}

	public void StartAutomaticMovement(RectTransform target,bool share)
	{
		// Turning off the raycaster stops pointer input on this canvas, so the image can't be
		// dragged during the automatic move.
		GetComponent<GraphicRaycaster>().enabled = false;
		StartCoroutine(MoveToTargetChoice(target,share));
	}

	IEnumerator MoveToTargetChoice(RectTransform target,bool share)
	{
		Vector3 startPosition = shareDraggable.transform.position;
		float startTime = Time.unscaledTime;
		// Progress is elapsed time over moveToTargetTime. With 0.4 s, the image is halfway after
		// 0.2 s, and the assignment after the loop snaps it exactly onto the target.
		while(Time.unscaledTime - startTime <= moveToTargetTime){
			shareDraggable.transform.position = Vector3.Lerp(startPosition,target.transform.position,(Time.unscaledTime - startTime)/moveToTargetTime);
			yield return null;
		}
		shareDraggable.transform.position = target.transform.position;
		FXManager.Instance.Play(null, share ? "MeetingShare" : "MeetingNoShare");
		fsm.SendEvent(share ? "SHARE" : "NOSHARE");

	}

	IEnumerator BackToStartPlace(RectTransform startPlace)
	{
		Vector3 startPosition = shareDraggable.transform.position;
		// Duration scales with distance so the return speed stays constant; an image 50 units away
		// at speed 10 takes 5 seconds.
		float duration = Vector3.Distance(startPosition,startPlace.transform.position)/moveToStartPlaceSpeed;
		float startTime = Time.unscaledTime;
		while(Time.unscaledTime - startTime <= duration){
			shareDraggable.transform.position = Vector3.Lerp(startPosition,startPlace.transform.position,(Time.unscaledTime - startTime) / duration);
			yield return null;
		}
		shareDraggable.transform.position = startPlace.transform.position;
	}
}
