// Stand-in for Rewired's Keyboard: the one keyboard device; no key is ever down.
using System;

namespace Rewired
{
    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0, Guid.Empty)
        {
        }
    }
}
