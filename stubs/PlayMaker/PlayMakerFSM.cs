// Stand-in for PlayMaker's PlayMakerFSM component, which hosts one Fsm on a GameObject (engine stand-in, see README).
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	static readonly List<PlayMakerFSM> all = new List<PlayMakerFSM>();

	Fsm fsm;
	FsmTemplate template;

	public PlayMakerFSM()
	{
		fsm = new Fsm { FsmComponent = this };
	}

	public static List<PlayMakerFSM> FsmList => all.FindAll(f => f != null);

	public Fsm Fsm => fsm;
	public FsmTemplate FsmTemplate => template;

	public string FsmName
	{
		get => fsm.Name;
		set => fsm.Name = value;
	}

	// Replaces the FSM with a fresh copy of the template's; an already running FSM starts the copy at once.
	public void SetFsmTemplate(FsmTemplate fsmTemplate)
	{
		bool running = fsm.Started;
		template = fsmTemplate;
		fsm = fsmTemplate.fsm.CopyFor(this);
		if (running)
		{
			fsm.Start();
		}
	}

	public void SendEvent(string eventName)
	{
		fsm.Event(eventName);
	}

	public static T GetEventHandlerComponent<T>(GameObject go) where T : PlayMakerProxyBase
	{
		T proxy = go.GetComponent<T>();
		return proxy != null ? proxy : go.AddComponent<T>();
	}

	// Stand-in only: build the FSM in code (see Fsm).
	public void AddState(string name, params FsmStateAction[] actions) => fsm.AddState(name, actions);
	public void AddTransition(string from, string eventName, string to) => fsm.AddTransition(from, eventName, to);
	public void AddGlobalTransition(string eventName, string to) => fsm.AddGlobalTransition(eventName, to);

	public string StartState
	{
		get => fsm.StartState;
		set => fsm.StartState = value;
	}

	public string ActiveStateName => fsm.ActiveStateName;

	void Awake()
	{
		// An Instantiate clone arrives holding its source's Fsm: it gets its own copy.
		if (fsm.FsmComponent != this)
		{
			fsm = fsm.CopyFor(this);
		}
		all.Add(this);
	}

	void Start()
	{
		fsm.Start();
	}

	void Update()
	{
		fsm.Run(a => a.OnUpdate());
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	void OnTriggerEnter(Collider other)
	{
		if (fsm.HandleTriggerEnter)
		{
			fsm.Run(a => a.DoTriggerEnter(other));
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (fsm.HandleTriggerStay)
		{
			fsm.Run(a => a.DoTriggerStay(other));
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (fsm.HandleTriggerExit)
		{
			fsm.Run(a => a.DoTriggerExit(other));
		}
	}
}

// An asset holding an FSM definition; PlayMakerFSM.SetFsmTemplate builds a running copy from it.
public class FsmTemplate : ScriptableObject
{
	public Fsm fsm = new Fsm();
}
