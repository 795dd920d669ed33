/*
 * Serializable data holders: a date string with its timezone fields, and a named age range with
 * community and charge settings.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DateTimeModel {
	public string date;
	public int timezone_type;
	public string timezone;
}

[System.Serializable]
public class AgeLimitModel
{
	public string name;
	public int fromAge;
	public int toAge;
	public bool community;
	public bool charge;
	public int chargeLimit;
}
