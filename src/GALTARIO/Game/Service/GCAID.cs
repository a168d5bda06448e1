/*
 * Holds one shared GCA per achievement, pairing the id the achievement service knows with the
 * count that completes it, and gathers all fifteen in All so callers can walk every achievement in
 * one loop.
 */
namespace GALTARIO.Game.Service {
	/// <summary>
	/// The game's achievements. Games played count 1, 10, 100 and 1000 (GameplayRewards), and the
	/// kill achievements follow the same steps.
	/// </summary>
	public static class GCAID {
		public static readonly GCA TUTORIAL_DONE = new GCA("galtario_tutorial_done", 1);

		public static readonly GCA PLAY_GAME_1 = new GCA("galtario_play_game_1", 1);
		/// <summary>
		/// maxAmount is the progress count needed to complete, so this step completes at the tenth
		/// game played.
		/// </summary>
		public static readonly GCA PLAY_GAME_2 = new GCA("galtario_play_game_2", 10);
		public static readonly GCA PLAY_GAME_3 = new GCA("galtario_play_game_3", 100);
		public static readonly GCA PLAY_GAME_4 = new GCA("galtario_play_game_4", 1000);

		public static readonly GCA KILL_BOTS_1 = new GCA("galtario_kill_bots_1", 1);
		public static readonly GCA KILL_BOTS_2 = new GCA("galtario_kill_bots_2", 10);
		public static readonly GCA KILL_BOTS_3 = new GCA("galtario_kill_bots_3", 100);
		public static readonly GCA KILL_BOTS_4 = new GCA("galtario_kill_bots_4", 1000);

		public static readonly GCA KILL_PLAYERS_1 = new GCA("galtario_kill_players_1", 1);
		public static readonly GCA KILL_PLAYERS_2 = new GCA("galtario_kill_players_2", 10);
		public static readonly GCA KILL_PLAYERS_3 = new GCA("galtario_kill_players_3", 100);
		public static readonly GCA KILL_PLAYERS_4 = new GCA("galtario_kill_players_4", 1000);

		/// <summary>
		/// Mech tier unlocks are single-step achievements, so one report of progress completes
		/// them.
		/// </summary>
		public static readonly GCA UNLOCK_MECH_TIER_2 = new GCA("galtario_unlock_mech_tier_2", 1);
		public static readonly GCA UNLOCK_MECH_TIER_3 = new GCA("galtario_unlock_mech_tier_3", 1);

		/// <summary>
		/// All must stay below the fields it lists, because static initializers run in textual
		/// order and an array declared above them would hold nulls; a new achievement needs adding
		/// here as well as above.
		/// </summary>
		public static readonly GCA[] All = {
			TUTORIAL_DONE,
			PLAY_GAME_1, PLAY_GAME_2, PLAY_GAME_3, PLAY_GAME_4,
			KILL_BOTS_1, KILL_BOTS_2, KILL_BOTS_3, KILL_BOTS_4,
			KILL_PLAYERS_1, KILL_PLAYERS_2, KILL_PLAYERS_3, KILL_PLAYERS_4,
			UNLOCK_MECH_TIER_2, UNLOCK_MECH_TIER_3
		};
	}
}
