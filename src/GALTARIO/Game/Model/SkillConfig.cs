namespace GALTARIO.Game.Model
{
	/// <summary>
	/// Skill tuning shared by every skill manager; it is not saved.
	/// </summary>
	public class SkillConfig
	{
		/// <summary>
		/// Share of the damage taken that is turned into health; none by default.
		/// </summary>
		public float SkillTakeHitHealMultiplier;
	}
}
