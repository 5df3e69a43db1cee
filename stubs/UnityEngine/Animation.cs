// Stand-in of the Unity engine: animation data holders (Animation, AnimationState, Animator); nothing moves.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
    }
}
