// Stand-in for Unity.Mathematics: float3, and the engine's Vector3 turning into it.
namespace Unity.Mathematics
{
    public struct float3
    {
        public float x, y, z;
        public static implicit operator float3(UnityEngine.Vector3 v) => new float3 { x = v.x, y = v.y, z = v.z };
    }
}
