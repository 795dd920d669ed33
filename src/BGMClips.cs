/// <summary>
/// The pieces of background music, by clip name.
/// </summary>
public enum BGMClips
{
	BGM_Game,
	BGM_Game_Island2_2,
	BGM_Fishing_DL,
}
