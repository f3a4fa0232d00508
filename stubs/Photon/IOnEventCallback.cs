// Stand-in for Photon.Realtime.IOnEventCallback: receives raised events.
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}
