/*
 * Platform-specific controller manager whose three overrides (initialization, prompt display and
 * disconnect handling) each throw NotImplementedException when called.
 */
using System;

public class ControllerManagerSwitch : Galnovo.ControllerManager
{
    public override void Initialize(Action<bool> initCallback)
    {
        throw new NotImplementedException();
    }

    public override void ShowControllerPrompt(ControllerArg arg)
    {
        throw new NotImplementedException();
    }

    public override void OnControllerDisconnected(object obj)
    {
        throw new NotImplementedException();
    }
}
