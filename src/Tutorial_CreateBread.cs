/*
 * Teaches making bread at the bakery. SKIP0 quits if there is no bakery, and waits if the bakery
 * is still being built. It also quits if the bakery is baking, has finished items, or the player
 * already holds bread or honey toast. Otherwise the tutorial runs a speech, a harvest step, a tap
 * on the bakery, a dialog, and taps on the first facility button and the cook button. The bakery
 * transform is fetched on start and on resume, before SKIP0 and WAIT_OPEN_POPUP read it.
 */
using UnityEngine;

/// <summary>
/// パン作り
/// </summary>
public class Tutorial_CreateBread : TutorialBase2<Tutorial_CreateBread>
{
	private Transform				bakeryTransform;
	private ProcessingFacilityManager manager;

	public override void OnTutorialStart()
	{
		this._Initialize();
	}
	public override void OnTutorialResume(int progress)
	{
		this._Initialize();
	}
	private void _Initialize()
	{
		this.bakeryTransform	= TutorialUtility.GetBakery();
	}

	public void SKIP0()
	{
		// パン屋の取得
		if (this.bakeryTransform == null)
		{
			// パン屋が見つからないので中止
			this.QuitTutorial();
			return;
		}
		this.manager	= this.bakeryTransform.GetComponent<ProcessingFacilityManager>();
		// 建設中
		if (this.manager.IsBuilding)
		{
			this.MoveTutorial((int)StateList.WAIT_BUILD);
			return;
		}
		// パン屋が作業をしている、または既にパンを持っている
		if (this.manager.IsBaking									// 焼いている
		||	this.manager.HasCompletedItem							// 完了アイテムがある
		||	PlayerController.GetItemCount(ItemList.BREAD) > 0		// パンを持っている
		||	PlayerController.GetItemCount(ItemList.HONEYTOAST) > 0)	// ハチミツトーストを持っている
		{
			// 中止
			this.QuitTutorial();
			return;
		}
		// 完成済みパン屋がある
		this.MoveTutorial((int)StateList.MSG1);
	}

	public void WAIT_BUILD()
	{
		this.WaitBuildCompletion(Tutorial.BuildingType.FACILITY);
	}

	public void MSG1()
	{
		this.Speech(Tutorial.SpeechCatType.CAT, 12, 0, true);
	}

	/// <summary>
	/// 小麦の収穫: the arrow shows a ripe field while the player has too little wheat for the bread.
	/// </summary>
	public void HARVEST()
	{
		// Only the first material of the bread recipe is checked. If bread needs 3 of it and the
		// player holds 2, the first FINISH field gets the arrow. With 3 or more held, or with no
		// ripe field, the step passes.
		ItemListParam.InnerClass bread = GameController.GetItemParam(ItemList.BREAD);
		FieldManager field = System.Array.Find(GameController.sInstance.m_FieldBox.GetComponentsInChildren<FieldManager>(), f => f.m_State == FieldManager.FieldState.FINISH);
		if (field == null || PlayerController.GetItemCount(bread.Material_0) >= bread.MaterialCount_0)
		{
			this.NextTutorial();
			return;
		}
		this.MoveCamera(field.transform.position);
		this.ActiveArrowOnField(field.transform);
	}

	public override void OnHarvest(FieldManager field)
	{
		if (this.Progress == (int)StateList.HARVEST)
		{
			// Re-entering HARVEST after each harvest re-checks the count and moves the arrow to
			// the next ripe field, or moves on.
			this.MoveTutorial((int)StateList.HARVEST);
		}
	}

	/// <summary>
	/// ポップアップ待ち
	/// </summary>
	public void WAIT_OPEN_POPUP()
	{
		// パン屋がなくなったら中止
		if (this.bakeryTransform == null)
		{
			this.QuitTutorial();
			return;
		}
		// カメラ移動
		this._MoveCamera();
		// パン屋タッチ待ち
		this.ActiveArrowAndWaitPopupOpen(Tutorial.PopupType.FACILITY, this.bakeryTransform.transform, new Vector3(0f, 3.5f, 4f), "BAKERY");
	}
	public void MSG2()
	{
		this.OpenDialog("PROCESSTUTORIALTITLE1", "PROCESSTUTORIALCOMMENT1", this.line.Controller.m_bakeryPrefab, string.Empty, false);
	}
	public void FACILITY0()
	{
		this.PrevTutorialOffset	= 2;
		this.ActiveArrowOnPopupItemAndWait(Tutorial.PopupType.FACILITY, "Button_0");
	}
	public void FACILITY1()
	{
		this.ActiveArrowAndWaitTapButton(Tutorial.ButtonType.FACILITY_COOK);
	}
	public void WAIT2()
	{
		this.NextTutorial(2f);
	}
	public void MSG3()
	{
		this.Speech(Tutorial.SpeechCatType.CAT, 11, 0, true);
	}

	/// <summary>
	/// カメラを移動させる
	/// </summary>
	private void _MoveCamera()
	{
		// Uses the bakery's local position raised four units, with the near camera size.
		this.MoveCamera(this.bakeryTransform.transform.localPosition + new Vector3(0f, 4f, 0f), TutorialBase.NEAR_CAMERA_SIZE);
	}

	public enum StateList : int
	{
		SKIP0,
		WAIT_BUILD,
		MSG1,
		HARVEST,
		WAIT_OPEN_POPUP,
		MSG2,
		FACILITY0,
		FACILITY1,
		WAIT2,
		MSG3,
	}
}
