// Stand-in for Photon.Realtime.ReceiverGroup: the receivers of a raised event.
namespace Photon.Realtime
{
    public enum ReceiverGroup
    {
        Others = 0,
        All = 1,
        MasterClient = 2
    }
}
