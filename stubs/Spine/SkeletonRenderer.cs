// Stand-in for Spine.Unity.SkeletonRenderer: holds the skeleton a host gives it (an empty one otherwise); draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public Skeleton skeleton;
        public bool valid => skeleton != null;
        public Skeleton Skeleton => skeleton ?? (skeleton = new Skeleton());
    }
}
