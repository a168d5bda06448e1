/*
 * Defines the player's local settings model, with mouse, keyboard and touch sensitivity defaults
 * set in the constructor, a persisted info object holding volume and sensitivity values, and
 * several values read and written straight through Unity's PlayerPrefs. The PlayerPrefs-backed
 * properties and the nickname are stored apart from the persisted info, so their values do not
 * travel with it.
 */
using UnityEngine;

namespace GALTARIO.Game.Model
{
    [System.Serializable]
    public class PersistentLocalSettingsInfo : Common.Model.PersistentInfo
    {
        public bool RecordReplayEnabled;
        public bool InvertControls;        
        /// <summary>
        /// A new info starts with both volumes at 100 and both sensitivities at .5.
        /// </summary>
        public float MusicVolumeLevel = 100;
        public float EffectsVolumeLevel = 100;
        public float Sensitivity = .5f;
        public float LookSensitivity = .5f;
    }

    public class Sensitivity
    {
        public float XSensitivity;        
        public float YSensitivity;        
    }

    public class MouseSensitivity : Sensitivity
    {
        public bool Smooth;        
        public float SmoothTime;        
    }

    public class KeyboardSensitivity : Sensitivity
    {       
        public bool EnchancePrecision;                
    }    

    /// <summary>
    /// Holds no data itself; every copy of this struct reads and writes the same "PlayerName" key,
    /// and an unset key reads back as an empty string.
    /// </summary>
    public struct NetworkPlayerSettings
    {
        public string NickName
        {
            get { return PlayerPrefs.GetString("PlayerName"); }
            set { PlayerPrefs.SetString("PlayerName", value); }
        }
    }

    /// <summary>
    /// The parameterless constructor chains to the ID one with a fresh unassigned ID.
    /// </summary>
    public class Settings : Common.Model.IModel
    {
        public Settings() :
            this(Common.Model.ID.UNASSIGNED)
        {
        }

        public Settings(Common.Model.ID id) : base(id)
        {
        }
    }

    public class LocalSettings : Settings
    {
        public MouseSensitivity MouseSensitivity;
        public KeyboardSensitivity KeyboardSensitivity;
        public Sensitivity TouchSensitivity;
        public NetworkPlayerSettings NetworkPlayerSettings;

        public LocalSettings() :
            this(Common.Model.ID.UNASSIGNED)
        {
        }

        public LocalSettings(Common.Model.ID id) : base(id)
        {
            // GetInfo's cast depends on Info yielding an object of this type.
            _info = new PersistentLocalSettingsInfo();

            MouseSensitivity = new MouseSensitivity()
            {
                XSensitivity = 16f,
                YSensitivity = 8f,
                Smooth = true,
                SmoothTime = 0.01f
            };
            KeyboardSensitivity = new KeyboardSensitivity()
            {
                XSensitivity = .5f,
                YSensitivity = .3f,
                EnchancePrecision = true,
            };
            TouchSensitivity = new Sensitivity()
            {
                XSensitivity = 5f,
                YSensitivity = 3f
            };            

            NetworkPlayerSettings = new NetworkPlayerSettings();
        }

        /// <summary>
        /// Read from PlayerPrefs with a .5 default, separately from the LookSensitivity field in
        /// PersistentLocalSettingsInfo.
        /// </summary>
        public float LookSensitivity
        {
            get { return PlayerPrefs.GetFloat("LookSensitivity", .5f); }
            set { PlayerPrefs.SetFloat("LookSensitivity", value); }
        }
        public float MoveSensitivity
        {
            get { return PlayerPrefs.GetFloat("MoveSensitivity", .5f); }
            set { PlayerPrefs.SetFloat("MoveSensitivity", value); }
        }
        public float GraphicQuality
        {
            // Defaults to 2 when nothing is stored under "GraphicQuality".
            get { return PlayerPrefs.GetFloat("GraphicQuality", 2); }
            set { PlayerPrefs.SetFloat("GraphicQuality", value); }
        }

        public PersistentLocalSettingsInfo GetInfo()
        {
            // Throws InvalidCastException if Info yields an object of any other type.
            return (PersistentLocalSettingsInfo)Info;
        }
    }
}
