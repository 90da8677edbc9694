// Stand-in helper for engine components that are not MonoBehaviours (AudioSource, Animator, Animation, ParticleSystem):
// tells when they become active or inactive, as Unity's OnEnable/OnDisable would.

namespace UnityEngine
{
    internal static class ActiveWatch
    {
        // The core has no hook for this: inside a scene load, Host.Build or Instantiate (EngineLoop.Deferred),
        // objects become active only once the whole block has run, so activation waits until then.
        internal static bool Building => EngineLoop.Building;

        // Returns the new active state when it changed, null otherwise.
        internal static bool? Changed(Component c, bool wasActive)
        {
            bool active = Object.IsAlive(c) && c.gameObject != null && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
            if (active == wasActive || active && Building) return null;
            return active;
        }
    }
}
