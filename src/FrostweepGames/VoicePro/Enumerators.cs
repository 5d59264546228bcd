/*
 * Names the network backends that a speaker can be registered under.
 */
namespace FrostweepGames.VoicePro
{
    public class Enumerators
    {
        public enum NetworkType
        {
            Unknown,
            PUN2,
            Mirror
        }
    }
}
