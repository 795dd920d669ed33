/*
 * Leads the player to buy a banana tree from the crop shop. SKIP0 quits if a banana tree already
 * exists, and otherwise moves to the speech. The later steps point at the crop shop and the
 * BANANATREE item, then wait for the decide button. Once OnTreeGrowStart sets quit, IsAbort
 * reports true.
 */
using UnityEngine;

/// <summary>
/// バナナ発芽
/// </summary>
public class Tutorial_Banana : TutorialBase2<Tutorial_Banana>
{
	private TreeManager			bananaTree;
	private bool				quit;


	private static bool _IsWatered(TreeManager tree)
	{
		return (tree.m_State != TreeManager.TreeState.NONE && tree.m_State != TreeManager.TreeState.WAIT)
		||	   tree.m_HarvestCount > 0;
	}

	public void SKIP0()
	{
		TreeManager t	= TutorialUtility.GetMostGrowthBananaTree();
		if (t == null)
		{
			// バナナの木が作られていない
			this.MoveTutorial((int)StateList.MSG0);
			return;
		}
		// 誰かが操作してしまったので終了
		this.QuitTutorial();
	}
	public void MSG0()
	{
		this.Speech(Tutorial.SpeechCatType.AKINDO, "TREE1", 0f, true);
	}
	public void SHOP0()
	{
		this.SaveProgress();
		this.SetArrowOnShopButtonAndWait(ShopType.CROP);
	}
	public void SHOP1()
	{
		this.SetArrowOnShopItemAndWait("BANANATREE", true);
	}
	public void SHOP2()
	{
		this.WaitDecideButton("BANANATREE");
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

	/// <summary>
	/// Any tree starting to grow sets the flag, not only a banana tree, and nothing here resets it.
	/// </summary>
	public override void OnTreeGrowStart(TreeManager tree)
	{
		this.quit	= true;
	}

	private enum StateList : int
	{
		SKIP0,
		MSG0,
		SHOP0,
		SHOP1,
		SHOP2,
	}
}
