// Stand-in for Rewired's Controller: an input device; none sends input here.
using System;

namespace Rewired
{
    public class Controller
    {
        internal Controller(ControllerType type, int id, Guid hardwareTypeGuid)
        {
            this.type = type;
            this.id = id;
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public ControllerType type { get; }

        public int id { get; }

        public Guid hardwareTypeGuid { get; }
    }
}
