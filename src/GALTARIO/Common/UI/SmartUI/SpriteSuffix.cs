namespace GALTARIO.Common.UI.SmartUI
{
    // Represents the suffix for a sprite asset name. This allows us to load
    // program-specific suffixes on sprite asset names.
    public enum SpriteSuffix
    {
        /// <summary>
        /// NONE loads the plain asset name; the other members pick a size or aspect variant of it.
        /// </summary>
        NONE,       // no suffix
        SMALL,      // small size
        MEDIUM,     // medium size
        LARGE,      // large size
        /// <summary>
        /// TALL and WIDE pick by aspect rather than size.
        /// </summary>
        TALL,       // aspect: tall
        WIDE,       // aspect: wide
    }
}
