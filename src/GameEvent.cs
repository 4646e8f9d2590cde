/// <summary>
/// Three game-level event identifiers: project leave, project return and date change.
/// </summary>
public enum GameEvent
{
	OnProjectLeave,
	OnProjectReturn,
	OnDateChange,
}
