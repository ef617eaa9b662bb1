// Stand-in for the Unity engine, not the engine: axis-aligned box colliders and the overlap and ray
// queries that this project calls, computed from the boxes of active objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal Vector3 Min => transform.position - Half;
        internal Vector3 Max => transform.position + Half;
        /// <summary>
        /// This box uses only position and scale and stays axis-aligned. Unity's BoxCollider also
        /// has its own center and size and turns with its transform.
        /// </summary>
        private Vector3 Half => new Vector3(System.Math.Abs(transform.localScale.x), System.Math.Abs(transform.localScale.y),
            System.Math.Abs(transform.localScale.z)) * 0.5f;
    }

    /// <summary>
    /// A box the size of its object's scale around its position.
    /// </summary>
    public class BoxCollider : Collider
    {
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask _mask) => _mask.value;

        public static implicit operator LayerMask(int _value) => new LayerMask { value = _value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 _origin, Vector3 _direction) => (origin, direction) = (_origin, _direction * (1 / _direction.magnitude));
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 _center, float _radius) => Colliders(-1).Where(_c =>
            Enumerable.Range(0, 3).Sum(i => Square(System.Math.Max(0, System.Math.Max(_c.Min[i] - _center[i],
                _center[i] - _c.Max[i])))) <= _radius * _radius).ToArray();

        /// <summary>
        /// The box is taken as axis-aligned: this project only asks with Quaternion.identity.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 _center, Vector3 _halfExtents, Quaternion _orientation, int _mask) =>
            Colliders(_mask).Where(_c => Enumerable.Range(0, 3).All(i => _c.Min[i] < _center[i] + _halfExtents[i] &&
                _c.Max[i] > _center[i] - _halfExtents[i])).ToArray();

        /// <summary>
        /// Gives the nearest box that the ray enters within _maxDistance.
        /// </summary>
        public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance, int _mask)
        {
            _hit = default;
            foreach (Collider _c in Colliders(_mask))
            {
                Vector3 _min = _c.Min;
                Vector3 _max = _c.Max;
                // Because _near starts at 0, a ray that starts inside a box hits it at distance 0.
                // Unity's Raycast does not report a collider that contains the ray's origin.
                float _near = 0;
                float _far = _maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    float _o = _ray.origin[i];
                    float _d = _ray.direction[i];
                    if (System.Math.Abs(_d) < 1e-6f)
                    {
                        _far = (_o < _min[i] || _o > _max[i]) ? -1 : _far;
                        continue;
                    }
                    float _t1 = (_min[i] - _o) / _d;
                    float _t2 = (_max[i] - _o) / _d;
                    _near = System.Math.Max(_near, System.Math.Min(_t1, _t2));
                    _far = System.Math.Min(_far, System.Math.Max(_t1, _t2));
                }
                if (_near <= _far && (_hit.transform is null || _near < _hit.distance))
                {
                    _hit = new RaycastHit { transform = _c.transform, distance = _near };
                }
            }
            return _hit.transform is not null;
        }

        private static float Square(float _f) => _f * _f;

        private static IEnumerable<Collider> Colliders(int _mask) => Engine.s_objects.Where(_go => _go.activeInHierarchy &&
            (_mask & (1 << _go.layer)) != 0).SelectMany(_go => _go.m_components.OfType<Collider>());
    }
}
