// Stand-in for Photon.Pun.IPunObservable: a component that writes its state to, or reads it from, a PhotonStream.
namespace Photon.Pun
{
    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }
}
