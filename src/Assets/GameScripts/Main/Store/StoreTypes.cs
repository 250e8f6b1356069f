/// <summary>
/// Store events, store kinds and store key strings.
/// </summary>
public enum StoreEvent
{
	THEATER_START,
	THEATER_CHANGE_POS,
	THEATER_END,
	STORE_ANIMATION_END,
}

/// <summary>
/// Twenty store kinds, from Bakery = 0 to Wood = 19.
/// </summary>
public enum StoreType
{
	Bakery,
	Balloonbase,
	Ballooncart,
	Car,
	Clothshop,
	Donut,
	Ferriswheel,
	Flowershop,
	Fruitscart,
	Glass,
	Hairshop,
	Hatshop,
	Horse,
	Hotdog,
	Icecream,
	Puppy,
	Shoes,
	Theater,
	Apartment,
	Wood,
}

/// <summary>
/// Every key string carries the "store_" prefix.
/// </summary>
public static class StoreKey
{
	public const string iap = "store_iap";
	public const string sharedSNS = "store_shared_sns";
	public const string loginCount = "store_login_count";
	public const string playCount = "store_play_count";
	public const string installDay = "store_install_day";
	public const string rated = "store_rated";
}
