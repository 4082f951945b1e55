// A stand-in for the Unity engine's physics: boxes, rays, gravity and collisions. No rotation, no bounce.
using System;
using System.Linq;

namespace UnityEngine
{
    // A box centred on the object's position, sized by its localScale.
    public class Collider : Component { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal GameObject last;

        // The force acts for one physics step on a mass of 1.
        public void AddForce(float x, float y, float z) =>
            velocity += new Vector3(x * Time.fixedDeltaTime, y * Time.fixedDeltaTime, z * Time.fixedDeltaTime);
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Collision(GameObject other) => gameObject = other;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out _, maxDistance);

        // The nearest collider box along the ray; one that the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            foreach (var box in GameObject.Active.Where(g => g.GetComponent<Collider>() != null))
            {
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float half = Math.Abs(box.transform.localScale[axis]) / 2;
                    float low = box.transform.position[axis] - half - origin[axis], high = low + 2 * half;
                    if (direction[axis] == 0)
                    {
                        if (low > 0 || high < 0) near = float.PositiveInfinity;
                        continue;
                    }
                    near = Math.Max(near, Math.Min(low / direction[axis], high / direction[axis]));
                    far = Math.Min(far, Math.Max(low / direction[axis], high / direction[axis]));
                }
                if (near >= 0 && near <= far && near <= maxDistance)
                {
                    maxDistance = near;
                    hit.transform = box.transform;
                }
            }
            return hit.transform != null;
        }

        // Each body falls and moves one axis at a time; a box in the way stops it on that axis.
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.velocity.y -= 9.81f * Time.deltaTime;
                for (int axis = 0; axis < 3 && GameObject.scene.Contains(body.gameObject); axis++)
                {
                    float step = body.velocity[axis] * Time.deltaTime;
                    if (step == 0) continue;
                    var direction = new Vector3();
                    direction[axis] = Math.Sign(step);
                    var t = body.transform;
                    if (!Raycast(t.position, direction, out var hit, Math.Abs(t.localScale[axis]) / 2 + Math.Abs(step)))
                    {
                        t.position[axis] += step;
                        continue;
                    }
                    body.velocity[axis] = 0;
                    // Unlike Unity, which sends OnCollisionEnter each time a contact begins, this
                    // stub skips the call when the body hits the same object as its previous hit,
                    // even after leaving it and coming back.
                    if (hit.transform.gameObject == body.last) continue;
                    body.last = hit.transform.gameObject;
                    Collide(body.gameObject, body.last);
                    Collide(body.last, body.gameObject);
                }
            }
        }

        static void Collide(GameObject one, GameObject other)
        {
            foreach (var script in one.components.OfType<MonoBehaviour>()) script.Send("OnCollisionEnter", new Collision(other));
        }
    }
}
