using UnityEngine;

/// <summary>
/// 斧とつるはし: an axe is bought and the tree at TreeCoord felled, then a pickaxe is bought and
/// the rock at RockCoord broken. The tree and the rock are placed for this tutorial on the first
/// island's cliff top, and their cells count as opened.
/// </summary>
public class Tutorial_Ax : TutorialBase2<Tutorial_Ax>
{
	public static readonly Vector2Int TreeCoord = new Vector2Int(22, 32);
	public static readonly Vector2Int RockCoord = new Vector2Int(23, 55);

	public void START()
	{
		if (_GetTree() != null)
		{
			this.NextTutorial();
		}
		else if (_GetRock() != null)
		{
			this.MoveTutorial((int)StateList.MSG_PICKAX);
		}
		else
		{
			// 誰かが木も岩も片付けたので終了
			this.QuitTutorial();
		}
	}

	public void MSG_AX()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "AX1", 0f, true);
	}
	public void SHOP_AX0()
	{
		// An axe at hand needs no shopping.
		if (PlayerController.GetItemCount(ItemList.AX) > 0)
		{
			this.MoveTutorial((int)StateList.CUT_TREE);
			return;
		}
		this.SetArrowOnShopButtonAndWait(ShopType.TOOL);
	}
	public void SHOP_AX1()
	{
		this.SetArrowOnShopItemAndWait(ItemList.AX.ToString(), true);
	}
	public void CUT_TREE()
	{
		this.SaveProgress();
		UIController.CloseDialog("DialogSHOP");
		ObjectManager tree = _GetTree();
		if (tree == null)
		{
			this.NextTutorial();
			return;
		}
		this.MoveCamera(tree.transform.position, TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowOnField(tree.transform, Vector3.up * 2f);
	}
	public void MSG_PICKAX()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "PICKAX1", 0.5f, true);
	}
	public void SHOP_PICKAX0()
	{
		if (PlayerController.GetItemCount(ItemList.PICKAX) > 0)
		{
			this.MoveTutorial((int)StateList.BREAK_ROCK);
			return;
		}
		this.SetArrowOnShopButtonAndWait(ShopType.TOOL);
	}
	public void SHOP_PICKAX1()
	{
		this.SetArrowOnShopItemAndWait(ItemList.PICKAX.ToString(), true);
	}
	public void BREAK_ROCK()
	{
		this.SaveProgress();
		UIController.CloseDialog("DialogSHOP");
		ObjectManager rock = _GetRock();
		if (rock == null)
		{
			this.NextTutorial();
			return;
		}
		this.MoveCamera(rock.transform.position, TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowOnField(rock.transform, Vector3.up * 2f);
	}
	public void MSG_END()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "AX2", 0.5f, true);
	}

	protected override void Update()
	{
		base.Update();
		// The steps end when the tree or the rock has gone from its cell.
		if (this.Progress == (int)StateList.CUT_TREE && _GetTree() == null)
		{
			this.NextTutorial();
		}
		else if (this.Progress == (int)StateList.BREAK_ROCK && _GetRock() == null)
		{
			this.NextTutorial();
		}
	}

	private static ObjectManager _GetTree()
	{
		ObjectManager obj = TutorialUtility.GetObjectOnCoord(TreeCoord);
		return (obj != null && obj.GetComponent<ObstacleTreeManager>() != null) ? obj : null;
	}

	private static ObjectManager _GetRock()
	{
		ObjectManager obj = TutorialUtility.GetObjectOnCoord(RockCoord);
		return (obj != null && obj.GetComponent<RockManager>() != null) ? obj : null;
	}

	/// <summary>
	/// Member order is the step order; Progress values and MoveTutorial targets are these ordinals.
	/// </summary>
	private enum StateList : int
	{
		START,
		MSG_AX,
		SHOP_AX0,
		SHOP_AX1,
		CUT_TREE,
		MSG_PICKAX,
		SHOP_PICKAX0,
		SHOP_PICKAX1,
		BREAK_ROCK,
		MSG_END,
	}
}
