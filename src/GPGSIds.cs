/// <summary>
/// String constants holding thirteen achievement IDs and one leaderboard ID, so calling code refers
/// to each entry by field name instead of repeating the literal. Because these are const, their
/// values are copied into calling code when it is compiled, so changing one here takes effect only
/// after those callers are rebuilt.
/// </summary>
public static class GPGSIds
{
	public const string achievement_stubborn = "YOUR_ACHIEVEMENT_ID_STUBBORN";
	public const string achievement_summer_crush_master = "YOUR_ACHIEVEMENT_ID_SUMMER_CRUSH_MASTER";
	public const string achievement_thats_all_folks = "YOUR_ACHIEVEMENT_ID_THATS_ALL_FOLKS";
	public const string achievement_summer_crush_pantheon = "YOUR_ACHIEVEMENT_ID_SUMMER_CRUSH_PANTHEON";
	public const string achievement_take_your_time_ii = "YOUR_ACHIEVEMENT_ID_TAKE_YOUR_TIME_II";
	public const string achievement_in_the_nick_of_time = "YOUR_ACHIEVEMENT_ID_IN_THE_NICK_OF_TIME";
	public const string achievement_laser_addict = "YOUR_ACHIEVEMENT_ID_LASER_ADDICT";
	public const string achievement_take_your_time_iii = "YOUR_ACHIEVEMENT_ID_TAKE_YOUR_TIME_III";
	public const string achievement_take_your_time_i = "YOUR_ACHIEVEMENT_ID_TAKE_YOUR_TIME_I";
	public const string achievement_comeback = "YOUR_ACHIEVEMENT_ID_COMEBACK";
	public const string achievement_tutorial = "YOUR_ACHIEVEMENT_ID_TUTORIAL";
	public const string achievement_bomber = "YOUR_ACHIEVEMENT_ID_BOMBER";
	public const string achievement_diamond_digger = "YOUR_ACHIEVEMENT_ID_DIAMOND_DIGGER";
	/// <summary>
	/// The only leaderboard entry, and the only field here without the achievement_ prefix.
	/// </summary>
	public const string leaderboard_overall_score = "YOUR_LEADERBOARD_ID_OVERALL_SCORE";
}
