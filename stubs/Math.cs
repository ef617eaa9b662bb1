// Stand-in for the Unity engine, not the engine: the vector, rotation, curve and number helpers that
// this project calls.
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float _x, float _y) => (x, y) = (_x, _y);

        public static Vector2 one => new Vector2(1, 1);

        public static Vector2 operator *(Vector2 _v, float _f) => new Vector2(_v.x * _f, _v.y * _f);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float _x, float _y, float _z = 0) => (x, y, z) = (_x, _y, _z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        /// <summary>
        /// Here any index other than 0 or 1 gives z, while Unity's indexer throws
        /// IndexOutOfRangeException outside 0 to 2.
        /// </summary>
        public float this[int _axis] => _axis == 0 ? x : (_axis == 1 ? y : z);
        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
        public static Vector3 operator *(Vector3 _v, float _f) => new Vector3(_v.x * _f, _v.y * _f, _v.z * _f);
        public static Vector3 operator *(float _f, Vector3 _v) => _v * _f;

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) => _a + (_b - _a) * System.Math.Clamp(_t, 0, 1);

        // Rounded first, so that -0.001 prints as 0.00.
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})",
            System.Math.Round(x, 2) + 0.0, System.Math.Round(y, 2) + 0.0, System.Math.Round(z, 2) + 0.0);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float _x, float _y, float _z, float _w) => (x, y, z, w) = (_x, _y, _z, _w);

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// The angles in degrees from 0 to 360, turned about z, then x, then y.
        /// </summary>
        public Vector3 eulerAngles => new Vector3(
            Degrees(System.Math.Asin(System.Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(System.Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
            Degrees(System.Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

        public static Quaternion AngleAxis(float _degrees, Vector3 _axis)
        {
            double _half = _degrees * System.Math.PI / 360;
            Vector3 _v = _axis * (float)(System.Math.Sin(_half) / _axis.magnitude);
            return new Quaternion(_v.x, _v.y, _v.z, (float)System.Math.Cos(_half));
        }

        public static Quaternion Euler(Vector3 _euler) => AngleAxis(_euler.y, Vector3.up) *
            AngleAxis(_euler.x, Vector3.right) * AngleAxis(_euler.z, Vector3.forward);

        public static Quaternion Inverse(Quaternion _q) => new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);

        public static Quaternion operator *(Quaternion _a, Quaternion _b) => new Quaternion(
            _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
            _a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
            _a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
            _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            Vector3 _u = new Vector3(_q.x, _q.y, _q.z);
            Vector3 _t = 2 * Cross(_u, _v);
            return _v + _q.w * _t + Cross(_u, _t);
        }

        private static Vector3 Cross(Vector3 _a, Vector3 _b) => new Vector3(_a.y * _b.z - _a.z * _b.y,
            _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);

        private static float Degrees(double _radians) => (float)((_radians * 180 / System.Math.PI % 360 + 360) % 360);
    }

    public static class Mathf
    {
        public static float Sin(float _f) => (float)System.Math.Sin(_f);

        public static float Abs(float _f) => System.Math.Abs(_f);

        public static int Min(int _a, int _b) => System.Math.Min(_a, _b);

        public static int RoundToInt(float _f) => (int)System.Math.Round(_f);

        public static float MoveTowards(float _current, float _target, float _maxDelta) =>
            System.Math.Abs(_target - _current) <= _maxDelta ? _target : _current + System.Math.Sign(_target - _current) * _maxDelta;
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so this never returns _max, while Unity's float Random.Range
        /// can return either end.
        /// </summary>
        public static float Range(float _min, float _max) => _min + (float)s_random.NextDouble() * (_max - _min);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float _x, float _y, float _width, float _height) => (x, y, width, height) = (_x, _y, _width, _height);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float _r, float _g, float _b, float _a = 1) => (r, g, b, a) = (_r, _g, _b, _a);

        public static Color white => new Color(1, 1, 1);
        public static Color cyan => new Color(0, 1, 1);
        public static Color magenta => new Color(1, 0, 1);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float _time, float _value) => (time, value) = (_time, _value);
    }

    /// <summary>
    /// Eases between its keys and holds the end values outside them.
    /// </summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] _keys) => m_keys = _keys;

        public float Evaluate(float _time)
        {
            if (_time <= m_keys[0].time)
            {
                return m_keys[0].value;
            }
            for (int i = 1; i < m_keys.Length; i++)
            {
                if (_time < m_keys[i].time)
                {
                    Keyframe _a = m_keys[i - 1];
                    Keyframe _b = m_keys[i];
                    float _u = (_time - _a.time) / (_b.time - _a.time);
                    return _a.value + (_b.value - _a.value) * _u * _u * (3 - 2 * _u);
                }
            }
            return m_keys[m_keys.Length - 1].value;
        }
    }
}
