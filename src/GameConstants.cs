public class GameConstants
{
	// Char ids of the names file, one per civilian prefab.
	public const int CIV_CHARID_1 = 1;
	public const int CIV_CHARID_2 = 2;
	public const int CIV_CHARID_3 = 3;
	public const int CIV_CHARID_4 = 4;
	public const int CIV_CHARID_5 = 5;
	public const int CIV_CHARID_6 = 6;
	public const int CIV_CHARID_7 = 7;
	public const int CIV_CHARID_8 = 8;
	public const int CIV_CHARID_9 = 9;
	public const int CIV_CHARID_10 = 10;
	public const int CIV_CHARID_11 = 11;
	public const int CIV_CHARID_12 = 12;

	// Default names for civilians whose prefab has no names.
	public static string[] NPC_CIVILIAN_NAMES_MALE = { "Dave", "Frank", "Gus" };
	public static string[] NPC_CIVILIAN_NAMES_FEMALE = { "Alice", "Edna", "Mabel" };
	public static string[] NPC_CIVILIAN_NAMES_CHICKEN = { "Clucky", "Nugget" };
}
