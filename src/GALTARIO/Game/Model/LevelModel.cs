using System;

namespace GALTARIO.Game.Model
{
    /// <summary>
    /// A level from LevelModelLoader; Type stays SINGLE_PLAYER when the loader sets none. A level
    /// has no per-player state, so Info stays null.
    /// </summary>
    [Serializable]
    public class LevelModel : Common.Model.IModel
    {
        public string LevelName;
        public string Description;
        public string UnitySceneName;
        public LevelType Type;

        public LevelModel(Common.Model.ID id) : base(id)
        {
        }
    }
}
