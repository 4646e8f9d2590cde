/// <summary>
/// Tracking contract: initialise, send a named event, and report app start and app pause.
/// </summary>
public interface ITracker
{
	void Init();

	void CallEvent(string _eventName);

	void OnAppStart();

	void OnAppPause();
}
