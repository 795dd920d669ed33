using UnityEngine;

/// <summary>
/// チュートリアルの魚
/// </summary>
public class TutorialFish : MonoBehaviour
{

	/// <summary>影制御</summary>
	[SerializeField] public FishShadow shadow;


	/// <summary>
	/// 初期化
	/// </summary>
	void Start ()
	{
		// Setup is called before SetAnime.
		shadow.Setup();
		shadow.SetAnime(FishShadow.AnimeType.stay);
	}
}
