namespace GALTARIO.Common.Unity
{
    public enum P2PTargets
    {
        /// <summary>
        /// All includes the sender, Others leaves it out.
        /// </summary>
        All,
        Others
    }
}
