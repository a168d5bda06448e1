/*
 * Holds one configuration record: identifying values in obscured strings, plain link strings, room
 * and network settings, and fixed like rewards; the saved part is the region preference.
 */
namespace GALTARIO.Game.Model {
  using GALTARIO.Common.Model;
  using CodeStage.AntiCheat.ObscuredTypes;

  public class GameConfig : IModel {
    public const int TECH_REWARD_FOR_FB_LIKE = 300;
    public const int NANO_REWARD_FOR_FB_LIKE = 900;

    /// <summary>
    /// ObscuredString keeps these values encoded in memory, unlike the plain string links below.
    /// </summary>
    public ObscuredString ApiServerAddress;

    public ObscuredString BundleIdentifier;
    public ObscuredString GameVersion;
    public ObscuredString GameBinaryVersion;
    public ObscuredString GamePlatform;

    public string CompanyUrl;

    public string CompanyFacebookUrl;
    public string GameFacebookUrl;
    public string GameFacebookPageId;

    public string ComicAmazonUrl;

    public string GameStoreUrl;

    public RoomSettings Room1;
    public NetworkGameSettings NetworkGame;

    /// <summary>
    /// Chains to the ID overload with ID.UNASSIGNED, so a new config starts without an assigned id.
    /// </summary>
    public GameConfig() : this(ID.UNASSIGNED) {}

    public GameConfig(ID id) : base(id) {
      _info = new GameConfigPersistentInfo();
    }

    public GameConfigPersistentInfo GetInfo() {
      return (GameConfigPersistentInfo)Info;
    }

    /// <summary>
    /// The record is saved with the whole game state.
    /// </summary>
    public void SaveGame() {
      Storage.SaveGame();
    }
  }
}
