// Stand-in for small UnityEngine utilities: ColorUtility, Plane, SystemInfo, Profiler, the Preserve attribute.
using System;

namespace UnityEngine
{
    public static class ColorUtility
    {
        static string Hex(float v) { return ((int)Mathf.Round(Mathf.Clamp01(v) * 255f)).ToString("X2"); }
        public static string ToHtmlStringRGB(Color c) { return Hex(c.r) + Hex(c.g) + Hex(c.b); }
        public static string ToHtmlStringRGBA(Color c) { return ToHtmlStringRGB(c) + Hex(c.a); }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public Plane(Vector3 a, Vector3 b, Vector3 c) { normal = Vector3.Cross(b - a, c - a).normalized; distance = -Vector3.Dot(normal, a); }
        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(normal, point) + distance; }
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, normal);
            float ndot = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        /// <summary>
        /// Graphics memory, processor frequency and system memory always read 0 in this stub, where
        /// Unity reports the device's real figures.
        /// </summary>
        public static int graphicsMemorySize => 0;
        public static int maxTextureSize => 16384;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        public static bool supportsImageEffects => true;
        public static int systemMemorySize => 0;
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Both methods return the managed heap size from GC.GetTotalMemory in this stub, while
        /// Unity's profiler reports memory held by the engine.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalUnusedReservedMemoryLong() { return 0; }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute { }
}
