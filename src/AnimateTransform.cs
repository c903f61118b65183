/*
 * Moves, turns and scales a target transform toward finalTransform over `time` seconds of unscaled
 * time, so it keeps running when Time.timeScale is zero. StartAnimation records the target's
 * starting pose, writes the goal scale into finalTransform, and starts a world-space or
 * local-space coroutine. Each coroutine interpolates every frame, then snaps to the exact end pose
 * and invokes the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class AnimateTransform : MonoBehaviour
{
    public Transform target;
    public Transform finalTransform;
    public float time = 1f;

    private Vector3 startPosition;
    private Quaternion startRotation;
    private Vector3 startScale;

    /// <summary>
    /// Runs in world space with unchanged scale and no callback.
    /// </summary>
    public void StartAnimation()
    {
        StartAnimation(null ,1, false);
    }

    public void StartAnimation(Action AnimationCompleted = null, float scaleMultiplier = 1f, bool local = false)
    {
        startScale = target.localScale;
        // The goal scale is stored on finalTransform itself and stays there. A multiplier of 2 on
        // a target at scale (1,1,1) leaves finalTransform at (2,2,2) for later calls. Scale always
        // uses localScale in both modes.
        finalTransform.localScale = startScale * scaleMultiplier;
        if (local)
        {
            startPosition = target.localPosition;
            startRotation = target.localRotation;
            // Nothing stops an earlier coroutine, so starting again mid-animation leaves two
            // coroutines writing the same target.
            StartCoroutine(LocalAnimation(AnimationCompleted));
        }
        else
        {
            startPosition = target.position;
            startRotation = target.rotation;
            StartCoroutine(GlobalAnimation(AnimationCompleted));
        }
    }

    private IEnumerator GlobalAnimation(Action AnimationCompleted)
    {
        float startTime = Time.unscaledTime;

        // The factor is elapsed divided by time: with time 1 and 0.25 s elapsed it is 0.25. Lerp
        // clamps values past 1, and a time of zero or less skips the loop straight to the snap.
        while ((Time.unscaledTime - startTime) < time)
        {
            yield return null;
            target.position = Vector3.Lerp(startPosition, finalTransform.position, (Time.unscaledTime - startTime) / time);
            target.rotation = Quaternion.Lerp(startRotation, finalTransform.rotation, (Time.unscaledTime - startTime) / time);
            target.localScale = Vector3.Lerp(startScale, finalTransform.localScale, (Time.unscaledTime - startTime) / time);
        }
        // The loop can end just short of 1, so the pose is set exactly here before the callback
        // runs.
        target.position = finalTransform.position;
        target.rotation = finalTransform.rotation;
        target.localScale = finalTransform.localScale;
        AnimationCompleted?.Invoke();
    }

    /// <summary>
    /// Same as the global version, but it uses position and rotation relative to the parent.
    /// </summary>
    private IEnumerator LocalAnimation(Action AnimationCompleted)
    {
        float startTime = Time.unscaledTime;

        while ((Time.unscaledTime - startTime) < time)
        {
            yield return null;
            target.localPosition = Vector3.Lerp(startPosition, finalTransform.localPosition, (Time.unscaledTime - startTime) / time);
            target.localRotation = Quaternion.Lerp(startRotation, finalTransform.localRotation, (Time.unscaledTime - startTime) / time);
            target.localScale = Vector3.Lerp(startScale, finalTransform.localScale, (Time.unscaledTime - startTime) / time);
        }
        target.localPosition = finalTransform.localPosition;
        target.localRotation = finalTransform.localRotation;
        target.localScale = finalTransform.localScale;
        AnimationCompleted?.Invoke();
    }
}
