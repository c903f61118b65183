using UnityEngine;

// Shared by the UI states: the state's panel is hidden at Initialize, shown by Start and hidden by Finish.
public abstract class UIPanelState : IState
{
	protected abstract GameObject Panel { get; }

	public abstract string GetName();

	public virtual void Initialize()
	{
		if (Panel)
			Panel.SetActive(false);
	}

	public virtual void Deinitialize()
	{
	}

	public virtual void Start()
	{
		if (Panel)
			Panel.SetActive(true);
	}

	public virtual void Finish()
	{
		if (Panel)
			Panel.SetActive(false);
	}

	public virtual void Update()
	{
	}
}
