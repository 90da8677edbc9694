// Stand-in for UnityEngine.AudioListener (a marker component; hears nothing).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
