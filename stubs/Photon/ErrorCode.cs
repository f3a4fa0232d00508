// Stand-in for Photon.Realtime.ErrorCode: the codes of the failed room operations the stand-in reports.
namespace Photon.Realtime
{
    public static class ErrorCode
    {
        public const short GameIdAlreadyExists = 32766;
        public const short GameFull = 32765;
        public const short GameClosed = 32764;
        public const short GameDoesNotExist = 32758;
    }
}
