using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The caution ("DialogCaution"): tells why something cannot be done, or shows a message, with one
/// button that closes it. The text of a caution is GameString "CAUTION_&lt;type&gt;" (title
/// "CAUTION_&lt;type&gt;_TITLE") filled with its parameters in the order of the type; an item id among
/// them is shown by the item's name.
/// </summary>
public class CautionDialog : DialogBase
{
	public enum CautionType
	{
		SHORTAGE_MONEY,
		SHORTAGE_CATCOIN,
		SHORTAGE_EVENT_CURRENCY,
		EMPTY_ANIMAL_HOUSE,
		BOAT_IS_SAILING,
		CAT_LIMIT,
		FACILITY_NUMBER_OVER,
		CAT_EMPTY,
		EXIST_REPAIR,
		MESSAGE,
	}

	public const string DIALOG_NAME = "DialogCaution";

	/// <summary>The parameters each caution shows, in order; those ending in "Id" are items.</summary>
	private static readonly Dictionary<CautionType, string[]> PARAM_KEYS = new Dictionary<CautionType, string[]>()
	{
		{ CautionType.SHORTAGE_MONEY, new string[] { "LostMoney" } },
		{ CautionType.SHORTAGE_CATCOIN, new string[] { "LostCatCoin" } },
		{ CautionType.SHORTAGE_EVENT_CURRENCY, new string[] { "LostMoney" } },
		{ CautionType.EMPTY_ANIMAL_HOUSE, new string[] { "AnimalId", "HouseId" } },
		{ CautionType.BOAT_IS_SAILING, new string[] { "ItemId" } },
		{ CautionType.FACILITY_NUMBER_OVER, new string[] { "FacilityId" } },
		{ CautionType.EXIST_REPAIR, new string[] { "RodId", "RepairingRodId" } },
	};

	[SerializeField]
	private TextMeshHelper m_TitleText = null;
	[SerializeField]
	private TextMeshHelper m_MessageText = null;
	[SerializeField]
	private float m_CharacterSize = 1.0f;
	[SerializeField]
	private float m_SmallCharacterSize = 0.8f;

	private CautionType m_Type = CautionType.MESSAGE;
	private Action m_OnClose = null;

	public CautionType Type
	{
		get { return m_Type; }
	}

	/// <summary>Sets up the text of a caution.</summary>
	public void SetCaution(CautionType type, Dictionary<string, int> param)
	{
		m_Type = type;
		m_OnClose = null;
		string key = "CAUTION_" + type.ToString();
		List<object> args = new List<object>();
		string[] keys;
		if (PARAM_KEYS.TryGetValue(type, out keys))
		{
			foreach (string name in keys)
			{
				int value;
				if (param == null || !param.TryGetValue(name, out value))
				{
					args.Add(string.Empty);
				}
				else if (name.EndsWith("Id"))
				{
					args.Add(GameString.GetString(((ItemList)value).ToString()));
				}
				else
				{
					args.Add(Util.Number2StringComma(value));
				}
			}
		}
		SetTexts(GameString.GetString(key + "_TITLE"), Format(GameString.GetString(key), args.ToArray()), false);
	}

	/// <summary>A text that asks for more parameters than the caution has is shown as it is.</summary>
	private static string Format(string text, object[] args)
	{
		try
		{
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			return text;
		}
	}

	/// <summary>Sets up a plain message; onClose runs once the dialog has closed.</summary>
	public void SetMessage(string title, string message, Action onClose, bool smallText)
	{
		m_Type = CautionType.MESSAGE;
		m_OnClose = onClose;
		SetTexts(title, message, smallText);
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "CloseButton":
		case "OkButton":
			Action onClose = m_OnClose;
			m_OnClose = null;
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonClose);
			UIController.CloseDialog(name, onClose);
			break;
		}
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	private void SetTexts(string title, string message, bool smallText)
	{
		TextMeshHelper titleText = (m_TitleText != null) ? m_TitleText : ChildText("Title");
		TextMeshHelper messageText = (m_MessageText != null) ? m_MessageText : ChildText("Message");
		if (titleText != null)
		{
			titleText.SetText(title);
		}
		if (messageText != null)
		{
			messageText.SetCharacterSize(smallText ? m_SmallCharacterSize : m_CharacterSize);
			messageText.SetText(message);
		}
	}

	private TextMeshHelper ChildText(string childName)
	{
		Transform child = transform.Find(childName);
		return (child != null) ? child.GetComponent<TextMeshHelper>() : null;
	}
}
