/// <summary>
/// The flower bed's settings: when flower beds and flower orders unlock, and how butterflies
/// (which leave seeds) come. The tables are FlowerBedSettingsBase's.
/// </summary>
public class FlowerBedSettings : FlowerBedSettingsBase
{
	/// <summary>Island level from which flower beds can be had.</summary>
	public const int FLOWERBED_UNLOCK_LV = 15;

	/// <summary>Levels over which flower orders are drawn.</summary>
	public const int ORDER_UNLOCK_MIN_LEVEL = FLOWERBED_UNLOCK_LV;
	public const int ORDER_UNLOCK_MAX_LEVEL = 50;

	/// <summary>Butterflies on the island at once.</summary>
	public const int MAX_BUTTERFLY_COUNT = 3;
	/// <summary>Seconds after a butterfly before the next may come.</summary>
	public const float BUTTERFLY_REAPPER_TIME = 60f;
	/// <summary>Butterflies within one term of the day, and the term's length in minutes.</summary>
	public const int MAX_BUTTERFLY_COUNT_IN_TERM = 10;
	public const int BUTTERFLY_TERM_OF_MIN = 180;
	/// <summary>At or below this many seeds a butterfly always comes; above it, at this chance.</summary>
	public const int BUTTERFLY_APPER_SEED_COUNT = 5;
	public const float BUTTERFLY_APPER_RATE = 0.1f;
}
