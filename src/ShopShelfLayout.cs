/*
 * Declares the shelf, label and badge kinds and three serializable classes. Each class pairs a
 * kind with its colors, border or image names.
 */
using UnityEngine;


public class ShopShelfLayout
{
	public enum ShelfType
	{
		DEFAULT,
		SHELF2,
		SHELF3,
		SHELF4,
		SEASON,
		NEW,
		LIMITED,
	}

	public enum LabelType
	{
		NONE,
		DEFAULT,
		NEW,
	}


	/// <summary>
	/// ShopShelfController matches badges by comparing these member names with the string in the
	/// shelf data, so renaming a member changes which shelves it finds.
	/// </summary>
	public enum BadgeType
	{
		DEFAULT,
		BUILDING,
		TOOL,
		TREE,
		ANIMAL,
		DECOPART,
		NYANKO,
		FISHING,
		SEASON,
		NEW,
		LIMITED,
		BUILDING_BLUE_GREEN,
		CRUISESHIP,
		COLOR_CHANGE,
	}

	[System.Serializable]
	public class ShelfLayout
	{
		public ShelfType m_shelfType;
		public exGUIBorder m_border;
		public Color m_color;
	}

	[System.Serializable]
	public class BadgeLayout
	{
		public BadgeType m_badgeType;
		public string m_badgeImageName;
		public float m_badgeIconScale = 2.0f;

		public Color m_badgeColor;
		public string m_badgeIconImageName;
		public Color m_badgeIconColor = Color.white;
		public Color m_textColor;
	}

	[System.Serializable]
	public class LabelLayout
	{
		public LabelType m_Type;
		public Color m_color;
		public Color m_textColor;
	}
}
