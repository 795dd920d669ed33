/*
 * Location reading: provider plus latitude, longitude, accuracy, altitude and time, all as
 * strings.
 */
using System;

[Serializable]
public class LocationDataModel : BaseModel<LocationDataModel>
{
	public string provider; // 情報提供元
	public string lat;
	public string lon;
	public string accuracy;
	public string altitude;
	public string time;
}
