/*
 * Serializable data holder with one integer id and no behavior.
 */
using System;

[Serializable]
public class CampaignDecoPartsModel
{
	public int id;
}
