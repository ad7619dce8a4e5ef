// Stand-in for Unity's engine (UnityEngine): plain 2D physics. Axis-aligned boxes, bodies that fall under gravity
// and land on solid colliders, and trigger messages; no rotation, friction or joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each Step moves the live bodies, landing falling ones on solid boxes, then compares the
    /// overlapping trigger pairs with the previous step's set to send Enter, Stay or Exit.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 Size { get { return Vector2.zero; } }

        // On itself or the nearest parent.
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // The box around its position + offset, scaled by its own localScale.
        internal void Box(out float x0, out float y0, out float x1, out float y1)
        {
            // Only the collider's own localScale is used, so a parent's scale does not change the
            // box, unlike Unity, which sizes colliders by their world scale.
            Vector3 s = transform.localScale, p = transform.position;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hx = Size.x * Math.Abs(s.x) / 2f, hy = Size.y * Math.Abs(s.y) / 2f;
            x0 = cx - hx; x1 = cx + hx; y0 = cy - hy; y1 = cy + hy;
        }

        internal bool Live { get { return !destroyed && enabledField && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 Size { get { return size; } }
    }

    // Mass 1; Force is applied over one frame, Impulse at once.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            gravity = new Vector2(0f, -9.81f);
            touching.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Runtime.bodies.ToArray())
                if (!rb.destroyed && rb.gameObject.activeInHierarchy) Move(rb, dt);
            Triggers();
        }

        // Falls under gravity and stops on top of a solid collider of another body or object.
        static void Move(Rigidbody2D rb, float dt)
        {
            rb.velocity += gravity * (rb.gravityScale * dt);
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity.x = 0f;
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity.y = 0f;
            Vector3 p = rb.transform.position;
            float dx = rb.velocity.x * dt, dy = rb.velocity.y * dt;
            // Its own solid colliders make its body; without any it is a point.
            float bx0 = p.x, bx1 = p.x, bottom = p.y;
            bool first = true;
            foreach (Collider2D c in Runtime.colliders)
            {
                if (c.isTrigger || !c.Live || !ReferenceEquals(c.attachedRigidbody, rb)) continue;
                float x0, y0, x1, y1;
                c.Box(out x0, out y0, out x1, out y1);
                bx0 = first ? x0 : Math.Min(bx0, x0); bx1 = first ? x1 : Math.Max(bx1, x1); bottom = first ? y0 : Math.Min(bottom, y0);
                first = false;
            }
            // Solid colliders stop a body only while it falls. Sideways and upward moves pass
            // through them here, whereas Unity blocks motion in every direction.
            if (dy < 0f)
            {
                float best = float.NegativeInfinity;
                foreach (Collider2D c in Runtime.colliders)
                {
                    if (c.isTrigger || !c.Live || ReferenceEquals(c.attachedRigidbody, rb)) continue;
                    float x0, y0, x1, y1;
                    c.Box(out x0, out y0, out x1, out y1);
                    if (x1 > bx0 + dx && x0 < bx1 + dx && y1 <= bottom + 1e-3f && y1 >= bottom + dy && y1 > best) best = y1;
                }
                if (best > float.NegativeInfinity)
                {
                    dy = best - bottom;
                    rb.velocity.y = 0f;
                }
            }
            rb.transform.position = new Vector3(p.x + dx, p.y + dy, p.z);
        }

        // A pair with a trigger and a body on at least one side sends Enter / Stay / Exit to both colliders'
        // objects and to their bodies' objects.
        static void Triggers()
        {
            List<Collider2D> cols = Runtime.colliders.FindAll(c => c.Live);
            Rigidbody2D[] rbs = cols.ConvertAll(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (!a.isTrigger && !b.isTrigger || rbs[i] is null && rbs[j] is null || ReferenceEquals(rbs[i], rbs[j])) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach (var p in now) Send(p, before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in before)
                if (!now.Contains(p)) Send(p, "OnTriggerExit2D");
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            float ax0, ay0, ax1, ay1, bx0, by0, bx1, by1;
            a.Box(out ax0, out ay0, out ax1, out ay1);
            b.Box(out bx0, out by0, out bx1, out by1);
            return ax0 <= bx1 && bx0 <= ax1 && ay0 <= by1 && by0 <= ay1;
        }

        static void Send((Collider2D a, Collider2D b) p, string message)
        {
            To(p.a, p.b, message);
            To(p.b, p.a, message);
        }

        static void To(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed) return;
            Runtime.Message(self.gameObject, message, other);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb is not null && !ReferenceEquals(rb.gameObject, self.gameObject)) Runtime.Message(rb.gameObject, message, other);
        }

        // The press goes to the collider under it that is nearest the camera (lowest z); among equals the last created.
        internal static void MouseDown()
        {
            Camera cam = Camera.main;
            if (cam is null) return;
            Vector3 w = cam.ScreenToWorldPoint(Input.mousePosition);
            Collider2D hit = null;
            float z = float.MaxValue;
            foreach (Collider2D c in Runtime.colliders)
            {
                if (!c.Live) continue;
                float x0, y0, x1, y1;
                c.Box(out x0, out y0, out x1, out y1);
                float cz = c.transform.position.z;
                if (w.x >= x0 && w.x <= x1 && w.y >= y0 && w.y <= y1 && cz <= z)
                {
                    z = cz;
                    hit = c;
                }
            }
            if (hit is not null) Runtime.Message(hit.gameObject, "OnMouseDown", null);
        }
    }
}
