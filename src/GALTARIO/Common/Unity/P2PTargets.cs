namespace GALTARIO.Common.Unity
{
    public enum P2PTargets
    {
        /// <summary>
        /// All includes the sender, Others leaves it out.
        /// </summary>
        All,
        Others,
        /// <summary>
        /// The sender itself: the same value as All, which includes the sender, so an offline
        /// messenger delivers to itself what goes to All, and the cast to PhotonTargets stays All.
        /// </summary>
        Me = All
    }
}
