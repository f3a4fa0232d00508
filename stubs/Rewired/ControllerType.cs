// Stand-in for Rewired's ControllerType: the kind of an input device.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }
}
