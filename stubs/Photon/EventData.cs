// Stand-in for Photon's ExitGames.Client.Photon.EventData: a received event (code, content, sending actor).
namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code { get; internal set; }
        public object CustomData { get; internal set; }
        public int Sender { get; internal set; }
    }
}
