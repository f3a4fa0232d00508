// Stand-in for Photon.Realtime.AuthenticationValues: the user id the client connects with.
namespace Photon.Realtime
{
    public class AuthenticationValues
    {
        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; }
    }
}
