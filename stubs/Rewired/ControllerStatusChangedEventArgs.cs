// Stand-in for Rewired's ControllerStatusChangedEventArgs: the device a connection event is about.
namespace Rewired
{
    public class ControllerStatusChangedEventArgs
    {
        public Controller controller { get; }

        public ControllerType controllerType
        {
            get { return controller.type; }
        }

        public int controllerId
        {
            get { return controller.id; }
        }
    }
}
