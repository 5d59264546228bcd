namespace FrostweepGames.VoicePro.DSP.WebRTC
{
    /// <summary>
    /// Values are explicit, so their numbers stay fixed if members are reordered.
    /// </summary>
    public enum AecNlpMode
    {
        KAecNlpConservative = 0,        // Conservative noise and echo suppression.
        KAecNlpModerate = 1,            // Moderate noise and echo suppression.
        KAecNlpAggressive = 2,          // Aggressive noise and echo suppression.
    }
}
