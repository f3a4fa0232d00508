// Stand-in for Cinemachine's ICinemachineCamera: a virtual camera.
namespace Cinemachine
{
    public interface ICinemachineCamera
    {
    }
}
