// Stand-in for Unity's 2D physics world. Shapes are taken from the Transforms when colliders or bodies are
// added or changed, and the shapes of the colliders on bodies again at each step (Unity syncs transforms to
// physics at the step); static ones sit in a grid. The step moves the bodies and stops them at walls, then
// finds the contacts and sends OnTrigger*2D / OnCollisionEnter2D. All layers collide with each other.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        sealed class Entry
        {
            internal Collider2D col; // the collider reported: the composite for its parts
            internal Collider2D src; // the collider holding the shape
            internal Rigidbody2D rb;
            internal bool moving;
            internal Shape2D cur;
            internal Vector3 at;
            internal int stamp;
        }

        // An unordered pair of colliders, by reference.
        readonly struct Pair : IEquatable<Pair>
        {
            internal readonly Collider2D a, b;

            internal Pair(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o) => ((object)a == o.a && (object)b == o.b) || ((object)a == o.b && (object)b == o.a);

            public override bool Equals(object o) => o is Pair p && Equals(p);

            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        const float Cell = 4f, Skin = 0.01f;

        internal static bool dirty = true;
        static readonly List<Entry> moving = new List<Entry>(), statics = new List<Entry>(), big = new List<Entry>(), found = new List<Entry>();
        static readonly Dictionary<long, List<Entry>> grid = new Dictionary<long, List<Entry>>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>(); // value: a trigger pair
        static int gx0, gy0, gx1, gy1, stamp;

        [ModuleInitializer]
        internal static void Init()
        {
            EngineHooks.AfterFixedUpdate += dt =>
            {
                if (Physics2D.simulationMode == SimulationMode2D.FixedUpdate)
                {
                    Step(dt);
                }
            };
            EngineHooks.Reset += () =>
            {
                contacts.Clear();
                dirty = true;
                Physics2D.simulationMode = SimulationMode2D.FixedUpdate;
            };
        }

        static void Sync()
        {
            dirty = false;
            moving.Clear();
            statics.Clear();
            big.Clear();
            grid.Clear();
            bodies.Clear();
            bodies.AddRange(EngineCore.LiveComponents<Rigidbody2D>());
            gx0 = gy0 = int.MaxValue;
            gx1 = gy1 = int.MinValue;
            foreach (var c in EngineCore.LiveComponents<Collider2D>())
            {
                if (c is CompositeCollider2D)
                {
                    continue;
                }
                var e = new Entry { col = c, src = c };
                if (c.usedByComposite)
                {
                    var comp = c.GetComponentInParent<CompositeCollider2D>(true);
                    if (comp != null)
                    {
                        e.col = comp;
                    }
                }
                e.rb = e.col.attachedRigidbody;
                e.moving = e.rb != null && e.rb.bodyType != RigidbodyType2D.Static;
                e.cur = c.BuildShape();
                if (e.moving)
                {
                    moving.Add(e);
                    continue;
                }
                if (e.cur == null)
                {
                    continue;
                }
                e.at = c.transform.position;
                statics.Add(e);
                int cx0 = CellOf(e.cur.x0), cy0 = CellOf(e.cur.y0), cx1 = CellOf(e.cur.x1), cy1 = CellOf(e.cur.y1);
                if ((long)(cx1 - cx0 + 1) * (cy1 - cy0 + 1) > 64)
                {
                    big.Add(e);
                    continue;
                }
                gx0 = Math.Min(gx0, cx0); gy0 = Math.Min(gy0, cy0);
                gx1 = Math.Max(gx1, cx1); gy1 = Math.Max(gy1, cy1);
                for (int x = cx0; x <= cx1; x++)
                {
                    for (int y = cy0; y <= cy1; y++)
                    {
                        if (!grid.TryGetValue(Key(x, y), out var list))
                        {
                            grid[Key(x, y)] = list = new List<Entry>();
                        }
                        list.Add(e);
                    }
                }
            }
        }

        static int CellOf(float v) => (int)Math.Floor(Math.Clamp(v, -1e8f, 1e8f) / Cell);

        static long Key(int x, int y) => ((long)x << 32) ^ (uint)y;

        static bool Valid(Entry e)
        {
            return e.src != null && e.src.enabled && e.src.gameObject.activeInHierarchy
                && (e.col == e.src || (e.col != null && e.col.enabled))
                && (e.rb == null || e.rb.simulated);
        }

        // The valid entries whose shape (current for moving bodies) meets the box; fills 'found'.
        static List<Entry> Gather(float x0, float y0, float x1, float y1)
        {
            if (dirty)
            {
                Sync();
            }
            found.Clear();
            stamp++;
            int cx0 = Math.Max(CellOf(x0), gx0), cy0 = Math.Max(CellOf(y0), gy0);
            int cx1 = Math.Min(CellOf(x1), gx1), cy1 = Math.Min(CellOf(y1), gy1);
            for (int x = cx0; x <= cx1; x++)
            {
                for (int y = cy0; y <= cy1; y++)
                {
                    if (grid.TryGetValue(Key(x, y), out var list))
                    {
                        foreach (var e in list)
                        {
                            Take(e, x0, y0, x1, y1);
                        }
                    }
                }
            }
            foreach (var e in big)
            {
                Take(e, x0, y0, x1, y1);
            }
            foreach (var e in moving)
            {
                Take(e, x0, y0, x1, y1);
            }
            return found;
        }

        static void Take(Entry e, float x0, float y0, float x1, float y1)
        {
            if (e.stamp != stamp && e.cur != null && e.cur.BoxHits(x0, y0, x1, y1) && Valid(e))
            {
                e.stamp = stamp;
                found.Add(e);
            }
        }

        static bool Pass(Entry e, int mask, bool triggers)
        {
            return (mask & (1 << e.col.gameObject.layer)) != 0 && (triggers || !e.col.isTrigger);
        }

        internal static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float radius, float distance, int mask, bool triggers)
        {
            var d = direction.normalized;
            var end = origin + d * Math.Min(distance, 1e8f);
            var best = new Dictionary<Collider2D, RaycastHit2D>();
            foreach (var e in Gather(Math.Min(origin.x, end.x) - radius, Math.Min(origin.y, end.y) - radius, Math.Max(origin.x, end.x) + radius, Math.Max(origin.y, end.y) + radius))
            {
                if (Pass(e, mask, triggers) && e.cur.Cast(origin, d, radius, distance, out float t, out var n)
                    && (!best.TryGetValue(e.col, out var old) || t < old.distance))
                {
                    var p = t == 0f ? origin : origin + d * t - n * radius;
                    best[e.col] = new RaycastHit2D(e.col, p, n, t, float.IsInfinity(distance) ? 0f : t / distance);
                }
            }
            var hits = new List<RaycastHit2D>(best.Values);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Colliders overlapping the shape s, or the collider self (when s is null; self is left out).
        internal static int Overlap(Shape2D s, Collider2D self, int mask, bool triggers, List<Collider2D> results)
        {
            results.Clear();
            var shapes = new List<Shape2D>();
            if (s != null)
            {
                shapes.Add(s);
            }
            else if (self != null && self.enabled && self.gameObject.activeInHierarchy)
            {
                if (self is CompositeCollider2D)
                {
                    foreach (var e in Gather(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue))
                    {
                        if (e.col == self)
                        {
                            shapes.Add(e.cur);
                        }
                    }
                }
                else if (self.BuildShape() is Shape2D own)
                {
                    shapes.Add(own);
                }
            }
            foreach (var q in shapes)
            {
                foreach (var e in Gather(q.x0, q.y0, q.x1, q.y1))
                {
                    if (e.col != self && !results.Contains(e.col) && Pass(e, mask, triggers)
                        && (q.rings == null && q.r == 0f ? e.cur.Contains(q.c) : e.cur.Overlaps(q)))
                    {
                        results.Add(e.col);
                    }
                }
            }
            return results.Count;
        }

        internal static int GetContacts(Collider2D c, List<Collider2D> results)
        {
            results.Clear();
            foreach (var p in contacts.Keys)
            {
                if (p.a == c || p.b == c)
                {
                    results.Add(p.a == c ? p.b : p.a);
                }
            }
            return results.Count;
        }

        internal static bool IsTouching(Collider2D a, Collider2D b) => a != null && b != null && contacts.ContainsKey(new Pair(a, b));

        internal static void Step(float dt)
        {
            // A static collider that moved, or a collider destroyed, makes the whole world be taken again.
            dirty = dirty || moving.Exists(e => e.src == null || e.rb == null) || statics.Exists(e => e.src == null || e.src.transform.position != e.at);
            // Here a static collider is taken again only when its position changes, while Unity
            // also picks up rotation and scale changes of a static collider's Transform at the
            // step.
            if (dirty)
            {
                Sync();
            }
            else
            {
                foreach (var e in moving)
                {
                    e.cur = e.src.BuildShape();
                }
            }
            foreach (var b in bodies.ToArray())
            {
                if (b == null)
                {
                    continue;
                }
                var target = b.moveTarget;
                b.moveTarget = null;
                var force = b.force;
                b.force = Vector2.zero;
                if (!b.simulated || b.bodyType == RigidbodyType2D.Static || !b.gameObject.activeInHierarchy)
                {
                    continue;
                }
                var v = b.velocity;
                if (b.bodyType == RigidbodyType2D.Dynamic)
                {
                    v = (v + force * dt) * (1f / (1f + b.drag * dt));
                }
                var freeze = b.constraints;
                if ((freeze & RigidbodyConstraints2D.FreezePositionX) != 0)
                {
                    v.x = 0f;
                }
                if ((freeze & RigidbodyConstraints2D.FreezePositionY) != 0)
                {
                    v.y = 0f;
                }
                b.velocity = v;
                var delta = target.HasValue ? target.Value - b.position : v * dt;
                if (delta.x != 0f || delta.y != 0f)
                {
                    Move(b, delta);
                }
            }
            UpdateContacts();
        }

        // Moves a body by delta, axis by axis in sub-steps; a dynamic body stops at the first non-trigger
        // collider of another body or static object that it did not already overlap.
        static void Move(Rigidbody2D b, Vector2 delta)
        {
            var own = new List<Shape2D>();
            var mine = moving.FindAll(e => (object)e.rb == b && e.cur != null);
            foreach (var e in mine)
            {
                if (b.bodyType == RigidbodyType2D.Dynamic && !e.col.isTrigger && Valid(e))
                {
                    own.Add(e.cur);
                }
            }
            var blockers = new List<Shape2D>();
            float size = float.MaxValue;
            foreach (var s in own)
            {
                size = Math.Min(size, Math.Min(s.x1 - s.x0, s.y1 - s.y0));
                foreach (var e in Gather(s.x0 - Math.Abs(delta.x), s.y0 - Math.Abs(delta.y), s.x1 + Math.Abs(delta.x), s.y1 + Math.Abs(delta.y)))
                {
                    // Colliders that the body already overlaps are not treated as blockers, so the
                    // overlap stays. Unity would push a dynamic body out of colliders it overlaps.
                    if ((object)e.rb != b && !e.col.isTrigger && !own.Exists(o => o.Overlaps(e.cur)))
                    {
                        blockers.Add(e.cur);
                    }
                }
            }
            var moved = Vector2.zero;
            if (blockers.Count == 0)
            {
                moved = delta;
            }
            else
            {
                int n = Math.Clamp((int)Math.Ceiling(delta.magnitude / Math.Max(0.02f, size / 2)), 1, 64);
                var step = delta / n;
                for (int i = 0; i < n; i++)
                {
                    for (int axis = 0; axis < 2; axis++)
                    {
                        var part = axis == 0 ? new Vector2(step.x, 0f) : new Vector2(0f, step.y);
                        if ((part.x == 0f && part.y == 0f) || !Blocked(own, moved + part, blockers))
                        {
                            moved += part;
                            continue;
                        }
                        float lo = 0f, hi = 1f;
                        for (int k = 0; k < 12; k++)
                        {
                            float mid = (lo + hi) / 2;
                            if (Blocked(own, moved + part * mid, blockers))
                            {
                                hi = mid;
                            }
                            else
                            {
                                lo = mid;
                            }
                        }
                        moved += part * lo;
                        // Unity would resolve the contact using the colliders' materials and the
                        // bodies' masses, and it would push a dynamic body that was hit. Here the
                        // mover stops at the wall and loses the part of its velocity that points
                        // into it, and the other body does not move.
                        var v = b.velocity;
                        if (axis == 0)
                        {
                            step.x = 0f;
                            v.x = v.x * part.x > 0f ? 0f : v.x;
                        }
                        else
                        {
                            step.y = 0f;
                            v.y = v.y * part.y > 0f ? 0f : v.y;
                        }
                        b.velocity = v;
                    }
                }
            }
            var t = b.transform;
            var p = t.position;
            t.position = new Vector3(p.x + moved.x, p.y + moved.y, p.z);
            foreach (var e in mine)
            {
                e.cur = e.cur.Moved(moved);
            }
        }

        static bool Blocked(List<Shape2D> own, Vector2 offset, List<Shape2D> blockers)
        {
            foreach (var s in own)
            {
                var m = s.Moved(offset);
                foreach (var w in blockers)
                {
                    if (m.Overlaps(w))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static bool Touches(Shape2D a, Shape2D b)
        {
            return a.Overlaps(b) || a.Moved(new Vector2(Skin, 0f)).Overlaps(b) || a.Moved(new Vector2(-Skin, 0f)).Overlaps(b)
                || a.Moved(new Vector2(0f, Skin)).Overlaps(b) || a.Moved(new Vector2(0f, -Skin)).Overlaps(b);
        }

        // Pairs where one side is a simulated, non-static body; then Enter/Stay/Exit against the last step.
        static void UpdateContacts()
        {
            var now = new Dictionary<Pair, bool>();
            foreach (var e in moving.ToArray())
            {
                var s = e.cur;
                if (s == null || !Valid(e) || !e.rb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (var o in Gather(s.x0 - Skin, s.y0 - Skin, s.x1 + Skin, s.y1 + Skin).ToArray())
                {
                    if ((object)o.rb == e.rb || o.col == e.col)
                    {
                        continue;
                    }
                    bool trigger = e.col.isTrigger || o.col.isTrigger;
                    if (!trigger && e.rb.bodyType != RigidbodyType2D.Dynamic && (o.rb == null || o.rb.bodyType != RigidbodyType2D.Dynamic))
                    {
                        continue;
                    }
                    var key = new Pair(e.col, o.col);
                    if (!now.ContainsKey(key) && (trigger ? s.Overlaps(o.cur) : Touches(s, o.cur)))
                    {
                        now[key] = trigger;
                    }
                }
            }
            var before = contacts;
            contacts = now;
            foreach (var kv in now)
            {
                bool stay = before.ContainsKey(kv.Key);
                if (kv.Value)
                {
                    Dispatch(kv.Key, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D", false);
                }
                else if (!stay)
                {
                    // Unity also sends OnCollisionStay2D and OnCollisionExit2D for collision
                    // pairs. Here a collision pair only gets OnCollisionEnter2D, once, on the step
                    // where it first touches.
                    Dispatch(kv.Key, "OnCollisionEnter2D", true);
                }
            }
            foreach (var kv in before)
            {
                if (kv.Value && !now.ContainsKey(kv.Key))
                {
                    Dispatch(kv.Key, "OnTriggerExit2D", false);
                }
            }
        }

        static void Dispatch(Pair p, string message, bool collision)
        {
            Send(p.a, p.b, message, collision);
            Send(p.b, p.a, message, collision);
        }

        // To the collider's object, and to its body's object when that is another one (as Unity does).
        static void Send(Collider2D self, Collider2D other, string message, bool collision)
        {
            if (self == null)
            {
                return;
            }
            object arg = collision ? new Collision2D(other, self) : (object)other;
            var go = self.gameObject;
            EngineCore.SendMessageToComponents(go, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
            {
                EngineCore.SendMessageToComponents(rb.gameObject, message, arg);
            }
        }
    }
}
