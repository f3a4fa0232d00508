public class ControllerManagerSwitch : Galnovo.ControllerManager
{
}
