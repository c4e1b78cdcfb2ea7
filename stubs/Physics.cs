// Stand-in for the game engine: 2D box colliders, raycasts against them, and line renderers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// A box of the given size, centred on its object and turned with it.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Casts a ray against the boxes of active objects and fills results nearest first. A ray that
        /// starts inside a box hits it at its start.
        /// </summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance)
        {
            Vector2 dir = new Ray(origin, direction).direction;
            var hits = new List<RaycastHit2D>();

            // Only BoxCollider2D components are cast against here, whereas Unity's raycast also
            // hits the other 2D collider shapes.
            foreach (GameObject root in Engine.Roots.ToList())
                foreach (GameObject gameObject in Engine.ActiveTree(root))
                    foreach (BoxCollider2D box in gameObject.components.OfType<BoxCollider2D>())
                        if (Cast(box, origin, dir, distance, out RaycastHit2D hit))
                            hits.Add(hit);

            int count = Math.Min(hits.Count, results.Length);
            hits.OrderBy(h => h.distance).Take(count).ToList().CopyTo(results);
            return count;
        }

        private static bool Cast(BoxCollider2D box, Vector2 origin, Vector2 dir, float distance, out RaycastHit2D hit)
        {
            hit = default;
            Vector2 right = box.transform.right, up = box.transform.up;
            Vector2 offset = origin - (Vector2)box.transform.position;
            float[] start = { Vector2.Dot(offset, right), Vector2.Dot(offset, up) };
            float[] along = { Vector2.Dot(dir, right), Vector2.Dot(dir, up) };
            // The half extents come from size alone. Unlike Unity, this stub neither scales the
            // box with its transform nor shifts it by a collider offset.
            float[] half = { box.size.x / 2, box.size.y / 2 };

            float enter = 0, exit = distance;
            Vector2 normal = dir * -1;
            for (int axis = 0; axis < 2; axis++)
            {
                Vector2 axisVector = axis == 0 ? right : up;
                if (Math.Abs(along[axis]) < 1e-6f)
                {
                    if (Math.Abs(start[axis]) > half[axis])
                        return false;
                    continue;
                }

                float near = (-Math.Sign(along[axis]) * half[axis] - start[axis]) / along[axis];
                float far = (Math.Sign(along[axis]) * half[axis] - start[axis]) / along[axis];
                if (near > enter)
                {
                    enter = near;
                    normal = axisVector * -Math.Sign(along[axis]);
                }
                exit = Math.Min(exit, far);
            }

            if (enter > exit)
                return false;

            hit = new RaycastHit2D { collider = box, point = origin + dir * enter, normal = normal, distance = enter };
            return true;
        }
    }

    [Serializable]
    public class Material
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        public Material material = new();
        [SerializeField] private List<Vector3> positions = new();

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count < value) positions.Add(Vector3.zero);
                if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }
}
