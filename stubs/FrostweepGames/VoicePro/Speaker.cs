// Stand-in for Frostweep Games' Voice Pro plug-in (FrostweepGames.VoicePro): Speaker, one remote
// participant whose voice the Listener plays. The members the project calls, holding values.
namespace FrostweepGames.VoicePro
{
    public class Speaker
    {
        public Speaker(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>True while this speaker's voice is being played.</summary>
        public bool Playing { get; set; }

        public bool IsMute { get; set; }
    }
}
