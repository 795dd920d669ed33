/// <summary>
/// The layer a sound is laid on over whatever already plays.
/// </summary>
public enum HarmonyLayer
{
	SE,
}
