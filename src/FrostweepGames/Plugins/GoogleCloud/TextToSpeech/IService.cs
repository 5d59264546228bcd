/*
 * Declares an init, per-update and dispose lifecycle for a service.
 */
namespace FrostweepGames.Plugins.GoogleCloud.TextToSpeech
{
    public interface IService
    {
        void Init();
        void Update();
        void Dispose();
    }
}
