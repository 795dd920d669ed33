/*
 * Guides the first watering of a banana tree. The camera centres on the tree and a dialog plays.
 * Arrows then point at the tree to open its popup, at the WateringCan item, and back at the tree.
 * The tree is looked up on start and on resume, and is replaced by the BANANATREE the player
 * actually touched when a popup opens. Once a tree starts growing, each step quits on entry and
 * IsAbort reports true.
 */
using UnityEngine;

/// <summary>
/// バナナ水やり
/// </summary>
public class Tutorial_BananaWatering : TutorialBase2<Tutorial_BananaWatering>
{
	private TreeManager			bananaTree;
	private bool				quit;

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
		this.bananaTree	= TutorialUtility.GetMostGrowthBananaTree();
	}

	/// <summary>
	/// A tree counts as watered when its state has left NONE and WAIT, or when it has been
	/// harvested before. For example, NONE with zero harvests is unwatered.
	/// </summary>
	private static bool _IsWatered(TreeManager tree)
	{
		return (tree.m_State != TreeManager.TreeState.NONE && tree.m_State != TreeManager.TreeState.WAIT)
		||	   tree.m_HarvestCount > 0;
	}

	public void SKIP0()
	{
		// バナナの木の取得
		if (this.bananaTree == null)
		{
			// バナナの木が見つからない
			this.QuitTutorial();
			return;
		}
		// 誰かが先に水やりしていたら終了
		if (_IsWatered(this.bananaTree))
		{
			this.QuitTutorial();
			return;
		}
		this.MoveTutorial((int)StateList.ANIME0);
	}
	public void ANIME0()
	{
		// Each step that uses bananaTree checks quit first, so a growth that started mid-tutorial
		// ends it before the tree is touched.
		if (this._IfQuit()) return;
		this.MoveCamera(this.bananaTree.transform.position);
		this.OpenDialog("WATERINGTUTORIALTITLE1", "WATERINGTUTORIALCOMMENT1", this.line.Controller.m_animeBananaPrefab,
						"Tutorial_Banana");
	}
	public void WATERING0()
	{
		this.SaveProgress();
		if (this._IfQuit()) return;
		this.ActiveArrowAndWaitPopupOpen(Tutorial.PopupType.TREE, this.bananaTree.transform, new Vector3(0f, 1.5f, 0f), null);
	}
	public void WATERING1()
	{
		if (this._IfQuit()) return;
		this.ActiveArrowOnPopupItemAndWait(Tutorial.PopupType.TREE, "WateringCan");
	}
	public void WATERING2()
	{
		if (this._IfQuit()) return;
		this.ActiveArrowOnField(this.bananaTree.transform);
	}
	public void WAIT()
	{
	}

	public override void OnPopUpOpen(Tutorial.PopupType type, string name)
	{
		base.OnPopUpOpen(type, name);
		GameObject hitObj	= TouchController.sInstance.HitObj;
		if (hitObj)
		{
			TreeManager	t	= hitObj.GetComponent<TreeManager>();
			if (t != null && t.name == "BANANATREE")
			{
				this.bananaTree	= t;
			}
		}
	}

	public override void OnPopUpClose(Tutorial.PopupType type)
	{
		base.OnPopUpClose(type);
		if (this.Progress == (int)StateList.WATERING1
		||	this.Progress == (int)StateList.WATERING2)
		{
			// Closing the popup before watering sends the flow back to WATERING0, which points at
			// the tree again so the popup can be reopened.
			this.MoveTutorial((int)StateList.WATERING0);
		}
	}

	public override bool IsAbort()
	{
		return this.quit;
	}
	/// <summary>
	/// もしチュートリアルを止めるならチュートリアルを終了させる
	/// </summary>
	private bool _IfQuit()
	{
		if (this.quit)
		{
			this.QuitTutorial();
		}
		return this.quit;
	}
	
	public override void OnTreeGrowStart(TreeManager tree)
	{
		this.quit	= true;
	}

	private enum StateList : int
	{
		SKIP0,
		ANIME0,
		WATERING0,
		WATERING1,
		WATERING2,
		WAIT,
	}
}
