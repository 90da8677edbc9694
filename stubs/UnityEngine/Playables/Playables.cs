// Stand-in for UnityEngine.Playables and UnityEngine.Animations.AnimatorControllerPlayable (a handle StateMachineBehaviour callbacks receive; plays nothing).
namespace UnityEngine.Playables
{
    public interface IPlayable { }
}

namespace UnityEngine.Animations
{
    public struct AnimatorControllerPlayable : Playables.IPlayable { }
}
