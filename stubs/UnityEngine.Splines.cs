// Stand-in for the Splines package: only what PlayerController.TowardsSpline names. Nothing calls that method, so
// the nearest-point search is not written.
using System;
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    [Serializable]
    public class Spline
    {
        public List<float3> Knots = new List<float3>();
    }

    public static class SplineUtility
    {
        public static float GetNearestPoint(Spline spline, float3 point, out float3 nearest, out float t) => throw new NotSupportedException();
    }
}
