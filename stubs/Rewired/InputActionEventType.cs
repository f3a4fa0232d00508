// Stand-in for Rewired's InputActionEventType: the change of an action an input event listens for.
namespace Rewired
{
    public enum InputActionEventType
    {
        ButtonJustPressed,
        ButtonJustReleased
    }
}
