// Stand-in for Rewired's InputAction: an action of the input setup, known by name and id.
namespace Rewired
{
    public class InputAction
    {
        internal InputAction(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; }

        public string name { get; }
    }
}
