/// <summary>
/// A named state with setup, teardown, start, finish and per-frame update hooks.
/// </summary>
public interface IState
{
	void Initialize();
	void Deinitialize();
	string GetName();
	void Start();
	void Finish();
	void Update();
}
