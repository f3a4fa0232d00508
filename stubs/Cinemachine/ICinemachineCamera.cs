// Stand-in for Cinemachine's ICinemachineCamera: a camera the Cinemachine brain can pick by priority.
namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        int Priority { get; set; }
    }
}
