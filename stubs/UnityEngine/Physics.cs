// Stand-in for the Unity engine: bodies and colliders (spheres and axis-aligned boxes).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force * (1 / mass);
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        /// <summary>The point of this collider nearest to p.</summary>
        internal abstract Vector3 Closest(Vector3 p);

        internal bool Overlaps(Collider other)
        {
            if (this is SphereCollider s) return Vector3.Distance(other.Closest(s.transform.position), s.transform.position) <= s.radius;
            if (other is SphereCollider) return other.Overlaps(this);
            Vector3 a = transform.position, b = other.transform.position, sa = ((BoxCollider)this).size, sb = ((BoxCollider)other).size;
            return Math.Abs(a.x - b.x) * 2 <= sa.x + sb.x && Math.Abs(a.y - b.y) * 2 <= sa.y + sb.y && Math.Abs(a.z - b.z) * 2 <= sa.z + sb.z;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = transform.position, away = p - c;
            float d = away.magnitude;
            return d <= radius ? p : c + away * (radius / d);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// Unlike Unity, whose box colliders have a center offset and turn and scale with their
        /// object, this stub's boxes stay axis-aligned around the object's position.
        /// </summary>
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(Math.Clamp(p.x, c.x - size.x / 2, c.x + size.x / 2),
                Math.Clamp(p.y, c.y - size.y / 2, c.y + size.y / 2), Math.Clamp(p.z, c.z - size.z / 2, c.z + size.z / 2));
        }
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }
}
