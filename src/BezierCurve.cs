using System;
using UnityEngine;

/// <summary>
/// A curve through its anchor points in order, one cubic segment between each pair. Positions and
/// handles are offsets from this object's position (its rotation and scale are not applied). Each
/// segment takes an equal share of t, so t is not proportional to length.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    [Serializable]
    public class Anchor
    {
        public Vector3 position;
        // Offsets of the control points from the anchor; zero handles make a straight segment.
        public Vector3 handleIn;
        public Vector3 handleOut;
    }

    public Anchor[] anchors;

    /// <summary>
    /// The world point at t, clamped to 0..1: 0 is the first anchor, 1 the last.
    /// </summary>
    public Vector3 GetPointAt(float t)
    {
        int segments = anchors.Length - 1;
        if (segments < 1)
        {
            return transform.position + anchors[0].position;
        }

        float f = Mathf.Clamp01(t) * segments;
        int i = Mathf.Min((int)f, segments - 1);
        float u = f - i;
        float v = 1f - u;

        Vector3 p0 = anchors[i].position;
        Vector3 p1 = p0 + anchors[i].handleOut;
        Vector3 p3 = anchors[i + 1].position;
        Vector3 p2 = p3 + anchors[i + 1].handleIn;

        return transform.position + p0 * (v * v * v) + p1 * (3f * v * v * u) + p2 * (3f * v * u * u) + p3 * (u * u * u);
    }
}
