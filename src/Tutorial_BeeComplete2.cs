/*
 * Waits for the Bee tutorial to end, then for a bee to mature. It then points the camera and an
 * arrow at the apiary until honey is produced. Update only acts in WAIT_START. OnGrowth advances
 * from WAIT_GROW on a BEE, and OnCompletionItem advances from END on HONEY. IsAbort ends the
 * tutorial once any honey is held, except during WAIT_AND_QUIT.
 */
using UnityEngine;

/// <summary>
/// ミツバチ成体化再チュートリアル
/// </summary>
public class Tutorial_BeeComplete2 : TutorialBase2<Tutorial_BeeComplete2>
{
	private Transform apiary;
	public override void OnTutorialStart() {
		this._SetApiary();
	}
	public override void OnTutorialResume(int progress) {
		this._SetApiary();
	}

	private void _SetApiary() {
		this.apiary		= TutorialUtility.GetApiary();
	}

	public void WAIT_START()
	{
	}
	protected override void Update()
	{
		if (this.Progress != (int)StateList.WAIT_START)
		{ return; }
		if (TutorialController.IsTutorialEnd("Bee"))
		{ this.MoveTutorial((int)StateList.START); }
	}
	public void START()
	{
		// 既にミツが生成済み
		if (PlayerController.GetItemCount(ItemList.HONEY) > 0)
		{
			this.QuitTutorial();
			return;
		}
		this._SetApiary();
		this.NextTutorial();
	}
	public void WAIT_GROW()
	{
	}
	public void END()
	{
		this.SaveProgress();
		this.MoveCamera(this.apiary.position + Vector3.up*3f, 6.0f);
		this.ActiveGameArrow(this.apiary.transform.position + Vector3.up * 3f);
	}
	
	public void WAIT_AND_QUIT()
	{
		this.SaveProgress();
		this.NextTutorial(3f);
	}

	public override void OnGrowth(AnimalManager animal)
	{
		// 蜂が成長した
		if (animal.name == "BEE")
		{
			if (this.Progress == (int)StateList.WAIT_GROW)
			{
				this.NextTutorial();
			}
		}
	}

	public override void OnCompletionItem(ItemList item)
	{
		// アイテムが完成した
		if (item == ItemList.HONEY)
		{
			if (this.Progress == (int)StateList.END)
			{
				this.NextTutorial();
			}
		}
	}

	public override bool IsAbort()
	{
		// Honey is expected to be held by this point, so the check is skipped and the delayed
		// NextTutorial can run out.
		if (this.Progress == (int)StateList.WAIT_AND_QUIT)
		{ return false; }
		// 終了しているならチュートリアル破棄
		return PlayerController.GetItemCount(ItemList.HONEY) >= 1;
	}

	public static void DebugSkip()
	{
		PlayerController.AddItemCount(ItemList.HONEY, 2);
	}

	private enum StateList : int
	{
		WAIT_START,
		START,
		WAIT_GROW,
		END,
		WAIT_AND_QUIT,
	}
}
