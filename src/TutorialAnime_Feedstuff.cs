/*
 * Runs a chicken-feeding tutorial. On reset, chicken 0 waits, the others are hungry and the
 * counter is 4. Action(i) sets chicken i waiting, makes it jump, decrements the counter and spawns
 * a wheat item animation. ActiveWheatIcon swaps the popup icon for the wheat icon with a tap
 * sound.
 */
using UnityEngine;

public class TutorialAnime_Feedstuff : TutorialAnimeBase
{
    public exSpriteAnimation[] chickens = null;

	public GameObject wheatIcon = null;
	int counter = 8;
	public TextMesh counter1 = null;
	public TextMesh counter2 = null;
	public GameObject popupIcon = null;

	readonly string hungry = "chicken_hungry";
	readonly string wait = "chicken_wait";

	protected override void Awake()
	{
		for( int i = 0 ; i < chickens.Length; i++ )
		{
            AddAnimalJumpTarget(chickens[i].gameObject);
		}
	}

	// リセット
	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		counter = 4;
		counter1.text = counter2.text = "4";
		chickens[0].Play( wait );
		for( int i = 1; i < chickens.Length; i++ )
		{
			chickens[i].Play(hungry);
		}
		wheatIcon.SetActive( false );
		popupIcon.SetActive( true );
	}

    private void Action(int i)
    {
        chickens[i].Play(wait);
        JumpAnimal(i);
        // The pre-decrement shows the new value, e.g. 4 becomes "3".
        counter1.text = counter2.text = (string.Empty + (--counter)); // 00 - 99

        CreateUseItemAnimation(chickens[i].transform.position, ItemList.WHEAT, transform);
    }

	void ActiveWheatIcon()
	{
		popupIcon.SetActive( false );
		wheatIcon.SetActive( true );

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap,-1);
	}
}
