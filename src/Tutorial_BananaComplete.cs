/*
 * Follows a banana tree to its first growth, then points at it until it is watered and finishes
 * with an explanatory dialog. START picks the most grown banana tree and jumps by its state:
 * FINISH goes to the camera step, NONE, Step2 and Step3 wait for growth, and any other state
 * quits. OnGrowth moves from WAIT_GROWTH to the camera step for a tree named BANANATREE. Update
 * moves from the camera step to SHOW_ARROW when the tree reaches WAIT. The alreadyMoved flags keep
 * each of these event-driven jumps to a single firing.
 */
using UnityEngine;

/// <summary>
/// バナナ成長完了
/// </summary>
public class Tutorial_BananaComplete : TutorialBase2<Tutorial_BananaComplete>
{
	private TreeManager			bananaTree;
	private bool				alreadyMoved_ShowArrow;
	private bool				alreadyMoved_MoveCamera;

	public void START()
	{
		TreeManager		t	= TutorialUtility.GetMostGrowthBananaTree();
		if (t == null)
		{
			// バナナの木が見つからないので終了
			this.QuitTutorial();
			return;
		}
		// 誰かが操作してしまったので終了
		if (t.m_HarvestCount > 0)
		{
			this.QuitTutorial();
			return;
		}

		this.bananaTree	= t;
		// 誰かが操作して既に成長してたら
		if (t.m_State == TreeManager.TreeState.FINISH)
		{
			this.MoveTutorial((int)StateList.MOVECAMERA_AND_WAIT);
			return;
		}
		// 誰かが操作して水やり待ちなら
		else if (t.m_State == TreeManager.TreeState.NONE
		||		 t.m_State == TreeManager.TreeState.Step2
		||		 t.m_State == TreeManager.TreeState.Step3)
		{
			this.MoveTutorial((int)StateList.WAIT_GROWTH);
			return;
		}

		// 誰かが操作して成長したなら終了
		this.QuitTutorial();
	}
	public void WAIT_GROWTH()
	{
	}

	/// <summary>
	/// True only when the tree has been harvested at least once and is in NONE, Step2, Step3,
	/// FINISH or DIE. A harvested tree in WAIT gives false, and so does a missing tree.
	/// </summary>
	private bool _IsWatered()
	{
		TreeManager t = TutorialUtility.GetMostGrowthBananaTree();
		return (t == null) ? false : (t.m_HarvestCount > 0 &&
									  (t.m_State == TreeManager.TreeState.NONE ||
									   t.m_State == TreeManager.TreeState.Step2 ||
									   t.m_State == TreeManager.TreeState.Step3 ||
									   t.m_State == TreeManager.TreeState.FINISH ||
									   t.m_State == TreeManager.TreeState.DIE));
	}

	public void MOVECAMERA_AND_WAIT()
	{
		// The camera targets two units above the tree, the same offset the field arrow uses.
		this.MoveCamera(this.bananaTree.transform.position + (Vector3.up * 2.0f));
		if (_IsWatered() == false) {
			this.ActiveArrowOnField(this.bananaTree.transform, Vector3.up * 2.0f);
		} else {
			this.NextTutorial();
		}
	}
	public void SHOW_ARROW()
	{
		this.NextTutorial();
	}
	public void MSG0()
	{
		this.OpenDialog("WATERINGTUTORIALTITLE2", "WATERINGTUTORIALCOMMENT2", this.line.Controller.m_animeBananaPrefab,
						"Tutorial_Banana", false);
	}

	protected override void Update()
	{
		base.Update();
		// Nothing is checked until START or OnGrowth has picked a tree.
		if (this.bananaTree == null)
		{
			return;
		}

		if (this.Progress == (int)StateList.MOVECAMERA_AND_WAIT)
		{
			// バナナの木が見つからない
			TreeManager	t	= TutorialUtility.GetMostGrowthBananaTree();
			if (t == null)
			{
				this.QuitTutorial();
				return;
			}
			if (t.m_State == TreeManager.TreeState.WAIT)
			{
				if (this.alreadyMoved_ShowArrow == false)
				{
					this.alreadyMoved_ShowArrow	= true;
					this.MoveTutorial((int)StateList.SHOW_ARROW, 1f);
				}
			}
		}
	}

	public override void OnGrowth(TreeManager tree)
	{
		if (this.Progress == (int)StateList.WAIT_GROWTH)
		{
			if (tree.name == "BANANATREE")
			{
				this.bananaTree	= tree;
				if (this.alreadyMoved_MoveCamera == false)
				{
					this.alreadyMoved_MoveCamera	= true;
					this.MoveTutorial((int)StateList.MOVECAMERA_AND_WAIT);
				}
			}
		}
	}

	public override bool IsAbort()
	{
		// 複数回チュートリアルが呼ばれたときの回避策
		TreeManager	t	= TutorialUtility.GetMostGrowthBananaTree();
		// Aborts only after more than one harvest, so a tree harvested once can still run the
		// steps above.
		return (t != null && t.m_HarvestCount > 1);
	}

	private enum StateList : int
	{
		START,
		WAIT_GROWTH,
		MOVECAMERA_AND_WAIT,
		SHOW_ARROW,
		MSG0,
	}
}
