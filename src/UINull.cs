// The empty screen: switching to it hides every other screen's panel.
public class UINull : IState
{
	public void Initialize()
	{
	}

	public void Deinitialize()
	{
	}

	public string GetName()
	{
		return "Null";
	}

	public void Start()
	{
	}

	public void Finish()
	{
	}

	public void Update()
	{
	}
}
