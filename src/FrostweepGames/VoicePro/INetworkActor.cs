/*
 * Declares a network participant that has an integer id and a name.
 */
namespace FrostweepGames.VoicePro
{
    public interface INetworkActor
	{
		int Id { get; }
		string Name { get; }
	}
}
