// Stand-in for the engine's math types: Vector2, Vector3, Quaternion, Mathf, Color, Rect, Random and Space.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>The space a rotation or translation is given in.</summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// <summary>A 2D vector or point.</summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        /// <summary>
        /// Internal in this stub, while Unity's Vector2.sqrMagnitude, magnitude and normalized are
        /// public, so scripts that read them do not compile against it.
        /// </summary>
        internal float sqrMagnitude { get { return x * x + y * y; } }

        internal float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y); } }

        internal Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector2(x / m, y / m) : zero;
            }
        }

        /// <summary>A copy of the vector whose length is at most maxLength.</summary>
        public static Vector2 ClampMagnitude(Vector2 vector, float maxLength)
        {
            if (vector.sqrMagnitude > maxLength * maxLength)
                return vector.normalized * maxLength;
            return vector;
        }

        /// <summary>
        /// This is the only arithmetic operator Vector2 has here, whereas Unity's Vector2 also has
        /// +, - and /.
        /// </summary>
        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        /// <summary>Approximate equality: the difference is shorter than the engine's tolerance.</summary>
        public static bool operator ==(Vector2 lhs, Vector2 rhs)
        {
            float dx = lhs.x - rhs.x, dy = lhs.y - rhs.y;
            // The tolerance is 1e-9 on the squared difference. That is ten times Unity's kEpsilon
            // * kEpsilon of 1e-10, so vectors slightly further apart than Unity allows still
            // compare equal here.
            return dx * dx + dy * dy < Vector3.kSqrEpsilon;
        }

        public static bool operator !=(Vector2 lhs, Vector2 rhs)
        {
            return !(lhs == rhs);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        private bool EqualsExactly(Vector2 other)
        {
            return x.Equals(other.x) && y.Equals(other.y);
        }

        public override bool Equals(object other)
        {
            return other is Vector2 v && EqualsExactly(v);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }

        public override string ToString()
        {
            return "(" + Mathf.F1(x) + ", " + Mathf.F1(y) + ")";
        }
    }

    /// <summary>A 3D vector or point; the engine's world is left-handed, x right, y up, z forward.</summary>
    public struct Vector3
    {
        /// <summary>Squared tolerance of the approximate == and != operators.</summary>
        internal const float kSqrEpsilon = 1e-9f;
        internal const float kEpsilon = 1e-5f;

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>A vector with z zero.</summary>
        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            this.z = 0f;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        /// <summary>
        /// up, left and back are internal here, unlike Unity, where they are public like the
        /// directions above.
        /// </summary>
        internal static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        internal static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        internal static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); } }

        /// <summary>The vector with length 1, or zero when it is too short to have a direction.</summary>
        public Vector3 normalized { get { return Normalize(this); } }

        /// <summary>
        /// Normalize, Dot, Cross, Scale, Max and Min are internal in this stub, whereas Unity
        /// exposes them as public static methods.
        /// </summary>
        internal static Vector3 Normalize(Vector3 v)
        {
            float m = v.magnitude;
            return m > kEpsilon ? new Vector3(v.x / m, v.y / m, v.z / m) : zero;
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        /// <summary>Componentwise product.</summary>
        internal static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        /// <summary>The vector divided by a number (the engine's Vector3 / float).</summary>
        internal static Vector3 Div(Vector3 v, float d)
        {
            // The stub defines no / operator for Vector3, unlike Unity, so dividing a vector by a
            // number goes through this method.
            return new Vector3(v.x / d, v.y / d, v.z / d);
        }

        /// <summary>Componentwise maximum.</summary>
        internal static Vector3 Max(Vector3 a, Vector3 b)
        {
            return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        }

        /// <summary>Componentwise minimum.</summary>
        internal static Vector3 Min(Vector3 a, Vector3 b)
        {
            return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        }

        /// <summary>Linear interpolation, t clamped to 0..1.</summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>The angle in degrees (0..180) between two directions; 0 when either is zero.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            double denominator = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
            if (denominator < 1e-15)
                return 0f;
            double cos = Math.Clamp(Dot(from, to) / denominator, -1.0, 1.0);
            return (float)(Math.Acos(cos) * (180.0 / Math.PI));
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>Approximate equality: the difference is shorter than the engine's tolerance.</summary>
        public static bool operator ==(Vector3 lhs, Vector3 rhs)
        {
            // The tolerance is 1e-9 on the squared difference, ten times Unity's kEpsilon *
            // kEpsilon of 1e-10, so this == is looser than Unity's.
            return (lhs - rhs).sqrMagnitude < kSqrEpsilon;
        }

        public static bool operator !=(Vector3 lhs, Vector3 rhs)
        {
            return !(lhs == rhs);
        }

        private bool EqualsExactly(Vector3 other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && EqualsExactly(v);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return "(" + Mathf.F1(x) + ", " + Mathf.F1(y) + ", " + Mathf.F1(z) + ")";
        }
    }

    /// <summary>A rotation, as a unit quaternion.</summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        /// <summary>
        /// The constructor is internal here, whereas Unity's Quaternion(x, y, z, w) constructor is
        /// public.
        /// </summary>
        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// The rotation as Euler angles in degrees, each in 0..360: rotating by z about the z axis, then by x about
        /// the x axis, then by y about the y axis gives this rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value.x, value.y, value.z); }
        }

        /// <summary>Rotation by z degrees about the z axis, then x degrees about the x axis, then y degrees about the y axis.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * (Math.PI / 360.0), hy = y * (Math.PI / 360.0), hz = z * (Math.PI / 360.0);
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qy * qx * qz, multiplied out
            double qw = cy * cx * cz + sy * sx * sz;
            double qx = cy * sx * cz + sy * cx * sz;
            double qy = sy * cx * cz - cy * sx * sz;
            double qz = cy * cx * sz - sy * sx * cz;
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        /// <summary>Rotation by angle degrees about axis (identity for a zero axis).</summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (len < 1e-9)
                return identity;
            double half = angle * (Math.PI / 360.0);
            double s = Math.Sin(half) / len;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        /// <summary>
        /// The rotation whose forward (z) is forward and whose up (y) is as close to upwards as it can be; identity for
        /// a zero forward.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            double fx = forward.x, fy = forward.y, fz = forward.z;
            double flen = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            if (flen < 1e-9)
                return identity;
            fx /= flen; fy /= flen; fz /= flen;
            // right = upwards x forward
            double rx = upwards.y * fz - upwards.z * fy;
            double ry = upwards.z * fx - upwards.x * fz;
            double rz = upwards.x * fy - upwards.y * fx;
            double rlen = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (rlen < 1e-9)
                return FromToRotation(new Vector3(0f, 0f, 1f), new Vector3((float)fx, (float)fy, (float)fz));
            rx /= rlen; ry /= rlen; rz /= rlen;
            // up = forward x right
            double ux = fy * rz - fz * ry;
            double uy = fz * rx - fx * rz;
            double uz = fx * ry - fy * rx;
            // the matrix whose columns are right, up, forward
            return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
        }

        /// <summary>Interpolation by t (clamped to 0..1) along the shorter way, normalized afterwards.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            if (Dot(a, b) < 0f)
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(
                a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
        }

        /// <summary>Spherical interpolation by t (clamped to 0..1) along the shorter way.</summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            a = Normalize(a);
            b = Normalize(b);
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            double sign = 1.0;
            if (dot < 0.0)
            {
                dot = -dot;
                sign = -1.0;
            }
            double wa, wb;
            if (dot > 0.9999995)
            {
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(Math.Min(dot, 1.0));
                double sinTheta = Math.Sin(theta);
                wa = Math.Sin((1.0 - t) * theta) / sinTheta;
                wb = Math.Sin(t * theta) / sinTheta;
            }
            wb *= sign;
            return Normalize(new Quaternion(
                (float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y),
                (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w)));
        }

        /// <summary>Rotation by rhs, then by lhs.</summary>
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        /// <summary>The point v rotated by q (the engine's q * v).</summary>
        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            // v' = v + w t + q.xyz x t, where t = 2 q.xyz x v
            double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
            // Unity writes this as the operator q * v, which this stub does not define.
            double tx = 2.0 * (qy * v.z - qz * v.y);
            double ty = 2.0 * (qz * v.x - qx * v.z);
            double tz = 2.0 * (qx * v.y - qy * v.x);
            return new Vector3(
                (float)(v.x + qw * tx + (qy * tz - qz * ty)),
                (float)(v.y + qw * ty + (qz * tx - qx * tz)),
                (float)(v.z + qw * tz + (qx * ty - qy * tx)));
        }

        /// <summary>The opposite rotation.</summary>
        internal static Quaternion Inverse(Quaternion q)
        {
            // Inverse, Normalize and Dot are internal, and FromToRotation is private, in this
            // stub, while Unity makes all four public.
            double n = (double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w;
            if (n < 1e-20)
                return new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Quaternion((float)(-q.x / n), (float)(-q.y / n), (float)(-q.z / n), (float)(q.w / n));
        }

        /// <summary>The quaternion scaled to length 1 (identity when it is too short).</summary>
        internal static Quaternion Normalize(Quaternion q)
        {
            double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-9)
                return identity;
            return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
        }

        internal static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        /// <summary>The smallest rotation that turns direction from into direction to.</summary>
        private static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 f = Vector3.Normalize(from), t = Vector3.Normalize(to);
            float d = Vector3.Dot(f, t);
            if (d < -0.999999f)
            {
                // half a turn about any axis perpendicular to from
                Vector3 axis = Vector3.Cross(new Vector3(1f, 0f, 0f), f);
                if (axis.sqrMagnitude < 1e-6f)
                    axis = Vector3.Cross(new Vector3(0f, 1f, 0f), f);
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(f, t);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
        }

        /// <summary>The quaternion of a rotation matrix, given row by row.</summary>
        private static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12,
            double m20, double m21, double m22)
        {
            double qx, qy, qz, qw;
            double trace = m00 + m11 + m22;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            return Normalize(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
        }

        private static Vector3 ToEuler(Quaternion q)
        {
            double n = (double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w;
            if (n < 1e-20)
                return Vector3.zero;
            double s = 2.0 / n;
            double x = q.x, y = q.y, z = q.z, w = q.w;
            // the rotation matrix entries used below; the matrix is Ry * Rx * Rz
            double m00 = 1.0 - s * (y * y + z * z);
            double m02 = s * (x * z + w * y);
            double m10 = s * (x * y + w * z);
            double m11 = 1.0 - s * (x * x + z * z);
            double m12 = s * (y * z - w * x);
            double m20 = s * (x * z - w * y);
            double m22 = 1.0 - s * (x * x + y * y);
            double ex, ey, ez;
            double sinX = -m12;
            if (sinX >= 0.999999)
            {
                ex = Math.PI / 2.0;
                ey = Math.Atan2(-m20, m00);
                ez = 0.0;
            }
            else if (sinX <= -0.999999)
            {
                ex = -Math.PI / 2.0;
                ey = Math.Atan2(-m20, m00);
                ez = 0.0;
            }
            else
            {
                ex = Math.Asin(sinX);
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            return new Vector3(Degrees0To360(ex), Degrees0To360(ey), Degrees0To360(ez));
        }

        private static float Degrees0To360(double radians)
        {
            double d = radians * (180.0 / Math.PI);
            d %= 360.0;
            if (d < 0.0)
                d += 360.0;
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        private bool EqualsExactly(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion q && EqualsExactly(q);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z, w);
        }

        public override string ToString()
        {
            return "(" + Mathf.F1(x) + ", " + Mathf.F1(y) + ", " + Mathf.F1(z) + ", " + Mathf.F1(w) + ")";
        }
    }

    /// <summary>Float math helpers.</summary>
    public static class Mathf
    {
        /// <summary>
        /// PI is internal here, unlike Unity's public Mathf.PI. Repeat below is likewise internal,
        /// while Unity's Mathf.Repeat is public.
        /// </summary>
        internal const float PI = (float)Math.PI;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        public static float Clamp01(float value)
        {
            if (value < 0f)
                return 0f;
            if (value > 1f)
                return 1f;
            return value;
        }

        /// <summary>a + (b - a) * t with t clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        /// <summary>t bounced between 0 and length: it rises to length, falls back to 0, and so on.</summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Math.Abs(t - length);
        }

        /// <summary>t wrapped into 0..length.</summary>
        internal static float Repeat(float t, float length)
        {
            return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        /// <summary>1 for zero or positive, -1 for negative.</summary>
        public static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        /// <summary>One decimal, invariant culture, as the engine prints vector components.</summary>
        internal static string F1(float f)
        {
            return f.ToString("F1", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>An RGBA colour, components 0..1.</summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>An opaque colour.</summary>
        internal Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }

        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        /// <summary>
        /// The yellow below has green and blue close to, but not equal to, Unity's 0.92f and
        /// 0.016f, so an exact Equals against a colour built from Unity's values gives false.
        /// </summary>
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        /// <summary>The engine's yellow, RGBA (1, 0.92, 0.016, 1).</summary>
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        /// <summary>
        /// clear is internal here, while Unity's Color.clear is public.
        /// </summary>
        internal static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        private bool EqualsExactly(Color other)
        {
            return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        }

        public override bool Equals(object other)
        {
            return other is Color c && EqualsExactly(c);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        public override string ToString()
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            return "RGBA(" + r.ToString("F3", ci) + ", " + g.ToString("F3", ci) + ", " + b.ToString("F3", ci) + ", "
                + a.ToString("F3", ci) + ")";
        }
    }

    /// <summary>A rectangle by its corner x, y and its width and height.</summary>
    public struct Rect
    {
        private float m_x, m_y, m_width, m_height;

        public Rect(float x, float y, float width, float height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public float x { get { return m_x; } set { m_x = value; } }
        public float y { get { return m_y; } set { m_y = value; } }
        public float width { get { return m_width; } set { m_width = value; } }
        public float height { get { return m_height; } set { m_height = value; } }

        /// <summary>
        /// xMin through yMax are internal and read-only here, whereas in Unity they are public and
        /// settable.
        /// </summary>
        internal float xMin { get { return m_x; } }
        internal float yMin { get { return m_y; } }
        internal float xMax { get { return m_x + m_width; } }
        internal float yMax { get { return m_y + m_height; } }

        /// <summary>Whether the point is inside: x in [xMin, xMax), y in [yMin, yMax).</summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        private bool EqualsExactly(Rect other)
        {
            return m_x.Equals(other.m_x) && m_y.Equals(other.m_y) && m_width.Equals(other.m_width)
                && m_height.Equals(other.m_height);
        }

        public override bool Equals(object other)
        {
            return other is Rect r && EqualsExactly(r);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(m_x, m_y, m_width, m_height);
        }

        public override string ToString()
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            return "(x:" + m_x.ToString("F2", ci) + ", y:" + m_y.ToString("F2", ci) + ", width:"
                + m_width.ToString("F2", ci) + ", height:" + m_height.ToString("F2", ci) + ")";
        }
    }

    /// <summary>Random numbers from one generator with a fixed seed, so that runs repeat.</summary>
    public static class Random
    {
        internal const int DefaultSeed = 12345;
        /// <summary>
        /// Unity's generator starts from a different seed on each run, unlike this one, which
        /// starts from the same seed every time.
        /// </summary>
        private static System.Random generator = new System.Random(DefaultSeed);
        private static readonly object gate = new object();

        /// <summary>Starts the sequence again from seed.</summary>
        internal static void InitState(int seed)
        {
            // InitState is internal here, while Unity's Random.InitState is public.
            lock (gate)
                generator = new System.Random(seed);
        }

        /// <summary>A number from 0 to 1, both included.</summary>
        private static double Unit()
        {
            lock (gate)
                return generator.Next(0, (1 << 24) + 1) / (double)(1 << 24);
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            float f = (float)(min + (max - (double)min) * Unit());
            return f;
        }

        /// <summary>An int from min included to max excluded; min when max is not above min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            lock (gate)
                return generator.Next(min, max);
        }

        /// <summary>A random rotation, uniformly spread.</summary>
        public static Quaternion rotation
        {
            get
            {
                double u1, u2, u3;
                lock (gate)
                {
                    u1 = generator.NextDouble();
                    u2 = generator.NextDouble();
                    u3 = generator.NextDouble();
                }
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                double t2 = 2.0 * Math.PI * u2, t3 = 2.0 * Math.PI * u3;
                return Quaternion.Normalize(new Quaternion((float)(a * Math.Sin(t2)), (float)(a * Math.Cos(t2)),
                    (float)(b * Math.Sin(t3)), (float)(b * Math.Cos(t3))));
            }
        }
    }
}
