// Stand-in for Rewired's Mouse: the one mouse device; it never moves.
using System;

namespace Rewired
{
    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, 0, Guid.Empty)
        {
        }
    }
}
