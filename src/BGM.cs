/// <summary>
/// Two plain enums used as named keys: BGM has one member and SE has three.
/// </summary>
public enum BGM
{
	Common,
}

public enum SE
{
	Win,
	GetCoinUI,
	Btn0,
}
