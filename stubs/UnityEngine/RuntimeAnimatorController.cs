// Stand-in for UnityEngine's RuntimeAnimatorController: an Animator's state machine asset (none ship here).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
