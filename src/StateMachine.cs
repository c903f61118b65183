/*
 * Holds a fixed list of IState objects, initialises every one when constructed and switches
 * between them by name. Set finishes the current state before starting the new one, and Update
 * forwards each tick to the current state. Set must therefore succeed once before Update is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMachine 
{
	public IState currentState;
	List<IState> list;
	public StateMachine(List<IState> statesList)
	{
		list = statesList;
		InitializeStates();
	}

	void InitializeStates()
	{
		foreach(var state in list)
		{
			state.Initialize();
		}
	}

	void DeinitializeStates()
	{
		foreach(var state in list)
		{
			state.Deinitialize();
		}
	}

	//return bool if it was able to change state
	public bool Set(string nameState)
	{
		// If names repeat, the first match wins; an unknown name leaves the current state running
		// and returns false.
		if(list.Exists(x=>x.GetName() == nameState) == true)
		{
			if(currentState != null)
				currentState.Finish();
			currentState = list.Find(x=> x.GetName() == nameState);
			currentState.Start();
			return true;
		}else
		{
			Debug.LogError("Error: Wrong State " + nameState);
			return false;
		}
	}

	//You can get specific state cached here and traslate it
	public IState Get(string nameState)
	{
		if(list.Exists(x=>x.GetName() == nameState) == true)
		{
			return list.Find(x=> x.GetName() == nameState);
		}else
		{
			Debug.LogError("Error: Wrong State " + nameState);
			return null;
		}
	}

	public void Update()
	{
		currentState.Update();
	}
}
