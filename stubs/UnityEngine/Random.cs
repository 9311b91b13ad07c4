// Stand-in for the Unity engine (not Unity's code): math types (Random).
using System;

namespace UnityEngine
{
    // Engine-wide random numbers from one generator; the host may reseed it with InitState.
    public static class Random
    {
        static System.Random s_rng = new System.Random();

        internal static void InitState(int seed) { s_rng = new System.Random(seed); }

        // Uniform in [0, 1], both ends included.
        public static float value => s_rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // min <= result < max (min when they are equal; reversed bounds give max < result <= min).
        public static int Range(int min, int max)
        {
            if (min < max) return s_rng.Next(min, max);
            if (min > max) return min - s_rng.Next(0, min - max);
            return min;
        }

        // min <= result <= max.
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_rng.NextDouble() * 2 - 1, phi = s_rng.NextDouble() * 2 * Math.PI;
                double r = Math.Sqrt(Math.Max(0, 1 - z * z));
                return new Vector3((float)(r * Math.Cos(phi)), (float)(r * Math.Sin(phi)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Cbrt(s_rng.NextDouble());

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = s_rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(s_rng.NextDouble());
                return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
            }
        }

        // Uniformly distributed over all rotations (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_rng.NextDouble(), u2 = s_rng.NextDouble() * 2 * Math.PI, u3 = s_rng.NextDouble() * 2 * Math.PI;
                double p = Math.Sqrt(1 - u1), q = Math.Sqrt(u1);
                return new Quaternion((float)(p * Math.Sin(u2)), (float)(p * Math.Cos(u2)), (float)(q * Math.Sin(u3)), (float)(q * Math.Cos(u3)));
            }
        }
    }
}
