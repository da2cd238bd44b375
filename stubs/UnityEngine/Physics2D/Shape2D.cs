// Stand-in for Unity's 2D physics geometry: a collider's world shape (circle or polygon rings) and its tests.
using System;

namespace UnityEngine
{
    internal sealed class Shape2D
    {
        const float Eps = 1e-5f;

        internal Vector2[][] rings; // null for a circle
        internal Vector2 c;
        internal float r;
        internal float x0, y0, x1, y1;

        internal static Shape2D Circle(Vector2 c, float r)
        {
            return new Shape2D { c = c, r = r, x0 = c.x - r, y0 = c.y - r, x1 = c.x + r, y1 = c.y + r };
        }

        internal static Shape2D Poly(Vector2[][] rings)
        {
            var s = new Shape2D { rings = rings, x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue };
            var sum = Vector2.zero;
            int n = 0;
            foreach (var ring in rings)
            {
                foreach (var p in ring)
                {
                    s.x0 = Math.Min(s.x0, p.x); s.y0 = Math.Min(s.y0, p.y);
                    s.x1 = Math.Max(s.x1, p.x); s.y1 = Math.Max(s.y1, p.y);
                    sum += p;
                    n++;
                }
            }
            s.c = n > 0 ? sum / n : Vector2.zero;
            return s;
        }

        internal Shape2D Moved(Vector2 d)
        {
            if (rings == null)
            {
                return Circle(c + d, r);
            }
            var moved = new Vector2[rings.Length][];
            for (int i = 0; i < rings.Length; i++)
            {
                moved[i] = new Vector2[rings[i].Length];
                for (int j = 0; j < rings[i].Length; j++)
                {
                    moved[i][j] = rings[i][j] + d;
                }
            }
            return Poly(moved);
        }

        internal bool BoxHits(float ax0, float ay0, float ax1, float ay1)
        {
            return ax0 <= x1 && ax1 >= x0 && ay0 <= y1 && ay1 >= y0;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        static float SegDist(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude;
            float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len) : 0f;
            return (a + ab * t - p).magnitude;
        }

        // Distance from p to the outline (polygon edges or circle rim).
        internal float EdgeDist(Vector2 p)
        {
            if (rings == null)
            {
                return Math.Abs((p - c).magnitude - r);
            }
            float d = float.MaxValue;
            foreach (var ring in rings)
            {
                for (int i = 0; i < ring.Length; i++)
                {
                    d = Math.Min(d, SegDist(p, ring[i], ring[(i + 1) % ring.Length]));
                }
            }
            return d;
        }

        // Point inside (boundary counts as inside).
        internal bool Contains(Vector2 p)
        {
            if (rings == null)
            {
                return (p - c).sqrMagnitude <= r * r;
            }
            bool inside = false;
            foreach (var ring in rings)
            {
                for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
                {
                    Vector2 a = ring[i], b = ring[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside || EdgeDist(p) <= Eps;
        }

        bool StrictlyContains(Vector2 p) => Contains(p) && EdgeDist(p) > Eps;

        // Overlap with positive depth (shapes that only touch do not overlap).
        internal bool Overlaps(Shape2D o)
        {
            if (!BoxHits(o.x0, o.y0, o.x1, o.y1))
            {
                return false;
            }
            if (rings == null && o.rings == null)
            {
                return (c - o.c).magnitude < r + o.r - Eps;
            }
            if (rings == null || o.rings == null)
            {
                var circle = rings == null ? this : o;
                var poly = rings == null ? o : this;
                return poly.StrictlyContains(circle.c) || poly.EdgeDist(circle.c) < circle.r - Eps;
            }
            foreach (var ra in rings)
            {
                foreach (var rb in o.rings)
                {
                    for (int i = 0; i < ra.Length; i++)
                    {
                        for (int j = 0; j < rb.Length; j++)
                        {
                            if (Crosses(ra[i], ra[(i + 1) % ra.Length], rb[j], rb[(j + 1) % rb.Length]))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return o.StrictlyContains(c) || StrictlyContains(o.c) || o.StrictlyContains(rings[0][0]) || StrictlyContains(o.rings[0][0]);
        }

        static bool Crosses(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            float d1 = Cross(q2 - q1, p1 - q1), d2 = Cross(q2 - q1, p2 - q1);
            float d3 = Cross(p2 - p1, q1 - p1), d4 = Cross(p2 - p1, q2 - p1);
            return ((d1 > Eps && d2 < -Eps) || (d1 < -Eps && d2 > Eps)) && ((d3 > Eps && d4 < -Eps) || (d3 < -Eps && d4 > Eps));
        }

        // Sweeps a circle of radius rad (0: a ray) from o along unit d; earliest contact within maxT.
        // A sweep that starts overlapping hits at t = 0 with the normal against d.
        internal bool Cast(Vector2 o, Vector2 d, float rad, float maxT, out float t, out Vector2 n)
        {
            t = float.MaxValue;
            n = -d;
            if (rad > 0f ? (Contains(o) || EdgeDist(o) < rad) : Contains(o))
            {
                t = 0f;
                return true;
            }
            if (rings == null)
            {
                RayCircle(o, d, c, r + rad, ref t, ref n);
            }
            else
            {
                foreach (var ring in rings)
                {
                    for (int i = 0; i < ring.Length; i++)
                    {
                        Vector2 a = ring[i], b = ring[(i + 1) % ring.Length];
                        var en = new Vector2(a.y - b.y, b.x - a.x).normalized;
                        RaySeg(o, d, a + en * rad, b + en * rad, en, ref t, ref n);
                        if (rad > 0f)
                        {
                            RaySeg(o, d, a - en * rad, b - en * rad, -en, ref t, ref n);
                            RayCircle(o, d, a, rad, ref t, ref n);
                        }
                    }
                }
            }
            return t <= maxT;
        }

        static void RaySeg(Vector2 o, Vector2 d, Vector2 a, Vector2 b, Vector2 en, ref float t, ref Vector2 n)
        {
            var e = b - a;
            float den = Cross(d, e);
            if (Math.Abs(den) < 1e-12f)
            {
                return;
            }
            float tt = Cross(a - o, e) / den, s = Cross(a - o, d) / den;
            if (tt >= 0f && tt < t && s >= 0f && s <= 1f)
            {
                t = tt;
                n = Vector2.Dot(en, d) > 0f ? -en : en;
            }
        }

        static void RayCircle(Vector2 o, Vector2 d, Vector2 cc, float rr, ref float t, ref Vector2 n)
        {
            var m = o - cc;
            float b = Vector2.Dot(m, d), q = m.sqrMagnitude - rr * rr, disc = b * b - q;
            if (disc < 0f)
            {
                return;
            }
            float tt = -b - (float)Math.Sqrt(disc);
            if (tt >= 0f && tt < t)
            {
                t = tt;
                n = (o + d * tt - cc).normalized;
            }
        }
    }
}
