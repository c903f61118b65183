// Stand-in for PlayMaker's event proxy components that forward a GameObject's trigger messages to actions (engine stand-in, see README).
using UnityEngine;

public abstract class PlayMakerProxyBase : MonoBehaviour
{
	public delegate void TriggerEvent(Collider other);

	protected TriggerEvent triggerEventCallback;

	public void AddTriggerEventCallback(TriggerEvent callback)
	{
		triggerEventCallback += callback;
	}

	public void RemoveTriggerEventCallback(TriggerEvent callback)
	{
		triggerEventCallback -= callback;
	}
}

public class PlayMakerTriggerEnter : PlayMakerProxyBase
{
	void OnTriggerEnter(Collider other)
	{
		triggerEventCallback?.Invoke(other);
	}
}

public class PlayMakerTriggerStay : PlayMakerProxyBase
{
	void OnTriggerStay(Collider other)
	{
		triggerEventCallback?.Invoke(other);
	}
}

public class PlayMakerTriggerExit : PlayMakerProxyBase
{
	void OnTriggerExit(Collider other)
	{
		triggerEventCallback?.Invoke(other);
	}
}
