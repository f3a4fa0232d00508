// Stand-in for Photon.Realtime.RaiseEventOptions: who an event goes to (a receiver group, or a list of actors).
namespace Photon.Realtime
{
    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
        public int[] TargetActors;
    }
}
