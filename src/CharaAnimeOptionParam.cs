using UnityEngine;

/// <summary>
/// Data table of the cats' outfit option animations, kept by the game controller.
/// </summary>
public class CharaAnimeOptionParam : ScriptableObject
{
}
