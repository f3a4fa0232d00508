// Stand-in for the namespace Sony.PS4.Dialog of the PS4 SDK (NP Toolkit): the console files only name it in a using line, and a namespace needs a type to be seen from another assembly.
namespace Sony.PS4.Dialog
{
    internal static class Placeholder
    {
    }
}
