// Stand-in for the iTween add-on: RotateAdd and ShakePosition, each run by an iTween component on the target (engine stand-in, see README).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// Grouped by curve, three each (In, Out, InOut), so a value gives its curve (value / 3) and mode (value % 3).
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear
	}

	bool shake;
	Vector3 amount;
	float duration;
	float elapsed;
	EaseType ease;
	Quaternion startRotation;
	Vector3 startPosition;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// Turns the target by "amount" (Euler degrees, own axes) over "time" seconds (default 1) with "easetype" (default easeOutExpo).
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.amount = (Vector3)args["amount"];
		tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.startRotation = target.transform.localRotation;
	}

	// Jolts the target's local position by up to amount, fading out over time, then puts it back.
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.shake = true;
		tween.amount = amount;
		tween.duration = time;
		tween.startPosition = target.transform.localPosition;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		if (!shake)
			transform.localRotation = startRotation * Quaternion.Euler(amount * Ease(ease, t));
		else if (t < 1f)
			transform.localPosition = startPosition + Vector3.Scale(amount, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))) * (1f - t);
		else
			transform.localPosition = startPosition;
		if (t >= 1f)
			Destroy(this);
	}

	static float Ease(EaseType type, float t)
	{
		if (type == EaseType.linear)
			return t;
		int curve = (int)type / 3, mode = (int)type % 3;
		if (mode == 0)
			return EaseIn(curve, t);
		if (mode == 1)
			return 1f - EaseIn(curve, 1f - t);
		return t < 0.5f ? EaseIn(curve, 2f * t) / 2f : 1f - EaseIn(curve, 2f - 2f * t) / 2f;
	}

	static float EaseIn(int curve, float t)
	{
		switch (curve)
		{
			case 4:
				return 1f - (float)System.Math.Cos(t * Mathf.PI / 2f);
			case 5:
				return t <= 0f ? 0f : (float)System.Math.Pow(2, 10 * (t - 1));
			case 6:
				return 1f - (float)System.Math.Sqrt(1f - t * t);
			default:
				return (float)System.Math.Pow(t, curve + 2);
		}
	}
}
