/*
 * Serializable saved game: a version string and each object's persistent data.
 */
using System.Collections.Generic;

namespace GALTARIO.Common.Model
{
    [System.Serializable()]
    public class GameState
    {
        public string Version;
        public List<PersistentInfo> InfoList;
    }
}
