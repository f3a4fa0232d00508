// Stand-in for Photon.Realtime.RaiseEventOptions: who an event goes to (a receiver group).
namespace Photon.Realtime
{
    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
    }
}
