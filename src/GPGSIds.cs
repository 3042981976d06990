/// <summary>
/// Holds compile-time string constants, which C# copies into calling code when it is built, so any
/// change here takes effect only after those callers are recompiled.
/// </summary>
public static class GPGSIds {
	public const string achievement_defender = "ACHIEVEMENT_DEFENDER_ID"; //Defender
	public const string achievement_soldier = "ACHIEVEMENT_SOLDIER_ID"; //Soldier
	public const string achievement_builder = "ACHIEVEMENT_BUILDER_ID"; //Builder
	public const string achievement_first_step = "ACHIEVEMENT_FIRST_STEP_ID"; //First Step
	/// <summary>
	/// The only leaderboard identifier among the achievements.
	/// </summary>
	public const string leaderboard_total_experience = "LEADERBOARD_TOTAL_EXPERIENCE_ID"; //Total Experience
	public const string achievement_sentinel = "ACHIEVEMENT_SENTINEL_ID"; //Sentinel
	public const string achievement_guardian = "ACHIEVEMENT_GUARDIAN_ID"; //Guardian
}
