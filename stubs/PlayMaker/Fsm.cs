// Stand-in for PlayMaker's Fsm: a plain state machine of named states, each a list of actions and event->state transitions (engine stand-in, see README).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		class State
		{
			public string name;
			public FsmStateAction[] actions;
			public readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
		}

		readonly Dictionary<string, State> states = new Dictionary<string, State>();
		readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
		State active;
		// Bumped on every state change, so a loop over the old state's actions knows to stop.
		int switches;
		bool finishedSent;

		public static List<Fsm> FsmList => PlayMakerFSM.FsmList.ConvertAll(p => p.Fsm);

		public string Name { get; set; } = "FSM";
		public PlayMakerFSM FsmComponent { get; internal set; }
		public MonoBehaviour Owner => FsmComponent;
		public string OwnerName => FsmComponent != null ? FsmComponent.name : "";
		public bool HandleTriggerEnter { get; set; }
		public bool HandleTriggerStay { get; set; }
		public bool HandleTriggerExit { get; set; }
		internal bool Started { get; private set; }

		// Stand-in only (real PlayMaker builds FSMs in its editor): building and inspecting in code.
		public string StartState { get; set; }
		public string ActiveStateName => active?.name;

		public void AddState(string name, params FsmStateAction[] actions)
		{
			foreach (FsmStateAction action in actions)
			{
				action.Fsm = this;
			}
			states[name] = new State { name = name, actions = actions };
			StartState ??= name;
		}

		public void AddTransition(string from, string eventName, string to)
		{
			states[from].transitions[eventName] = to;
		}

		public void AddGlobalTransition(string eventName, string to)
		{
			globalTransitions[eventName] = to;
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null)
			{
				Event(fsmEvent.Name);
			}
		}

		// Events reach only an enabled FSM; one the active state has no transition for is dropped.
		public void Event(string eventName)
		{
			if (eventName == null || FsmComponent == null || !FsmComponent.isActiveAndEnabled)
			{
				return;
			}
			Start();
			string to = null;
			if (active != null && active.transitions.TryGetValue(eventName, out to) || globalTransitions.TryGetValue(eventName, out to))
			{
				EnterState(to);
			}
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				return Owner != null ? Owner.gameObject : null;
			}
			return ownerDefault.GameObject.Value;
		}

		internal void Start()
		{
			if (Started)
			{
				return;
			}
			Started = true;
			foreach (FsmStateAction action in states.Values.SelectMany(s => s.actions))
			{
				action.FillVariables();
				action.OnPreprocess();
			}
			if (StartState != null)
			{
				EnterState(StartState);
			}
		}

		void EnterState(string name)
		{
			int entry = ++switches;
			if (active != null)
			{
				foreach (FsmStateAction action in active.actions)
				{
					action.OnExit();
				}
			}
			if (entry != switches)
			{
				return;
			}
			active = states[name];
			finishedSent = false;
			foreach (FsmStateAction action in active.actions)
			{
				action.Finished = false;
				action.FillVariables();
			}
			Run(a => a.OnEnter());
		}

		// Calls each unfinished action of the active state, stops if one of them changed the state,
		// and sends FINISHED once every action of the state is done.
		internal void Run(Action<FsmStateAction> call)
		{
			if (active == null)
			{
				return;
			}
			int entry = switches;
			foreach (FsmStateAction action in active.actions)
			{
				if (!action.Finished)
				{
					call(action);
					if (entry != switches)
					{
						return;
					}
				}
			}
			if (!finishedSent && active.actions.All(a => a.Finished))
			{
				finishedSent = true;
				Event("FINISHED");
			}
		}

		// A fresh, unstarted copy for another owner; variables shared inside this FSM stay shared in the copy.
		internal Fsm CopyFor(PlayMakerFSM owner)
		{
			Fsm copy = new Fsm { Name = Name, FsmComponent = owner };
			Dictionary<NamedVariable, NamedVariable> copies = new Dictionary<NamedVariable, NamedVariable>();
			foreach (State state in states.Values)
			{
				copy.AddState(state.name, state.actions.Select(a => a.CopyFor(copies)).ToArray());
				foreach (KeyValuePair<string, string> t in state.transitions)
				{
					copy.AddTransition(state.name, t.Key, t.Value);
				}
			}
			foreach (KeyValuePair<string, string> t in globalTransitions)
			{
				copy.AddGlobalTransition(t.Key, t.Value);
			}
			copy.StartState = StartState;
			return copy;
		}
	}
}
