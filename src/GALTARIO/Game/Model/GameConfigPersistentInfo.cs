using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
    /// <summary>
    /// Configuration holds all data that should be saved between game runs (in a file, similar to Project Settings in Unity)
    /// </summary>
    [System.Serializable]
    public class GameConfigPersistentInfo : PersistentInfo
    {
        public string Version = "0.0.0";

        public CloudRegionCode PreferredRegion = CloudRegionCode.none;

        public bool ChooseBestRegion = true;
    }
}
