/// <summary>
/// What rubies are spent on; the name is what the server and the action logs are told.
/// </summary>
public enum UseRubyType
{
	buy_money,
	buy_animal,
	buy_fishingrod,
	shortage_tools,
	skiptime_crops,
	skiptime_fishingrod,
	skiptime_visitor,
	skiptime_explorer,
	skiptime_facility,
	add_facility_count,
}
