/*
 * A menu page whose Enter and Exit overrides do nothing.
 */
using UnityEngine;
using Galnovo;

public class MenuHDKartSelectionCommon : AbstractMenuHD
{
    public override void Enter(bool useLastSelection)
    {
    }

    public override void Exit()
    {
    }
}
