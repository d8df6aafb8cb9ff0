// Stands in for UnityEngine.Random: a seeded generator so that a run can repeat.
namespace UnityEngine
{
	public static class Random
	{
		static int seedValue = System.Environment.TickCount;
		/// <summary>
		/// A seed gives System.Random's sequence, not Unity's, and value and float Range never
		/// reach their upper end, which Unity's can.
		/// </summary>
		static System.Random rng = new System.Random(seedValue);

		public static int seed
		{
			get { return seedValue; }
			set
			{
				seedValue = value;
				rng = new System.Random(value);
			}
		}

		public static float value
		{
			get { return (float)rng.NextDouble(); }
		}

		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return rng.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1e-4f);
				return v.normalized;
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
		}

		public static Quaternion rotation
		{
			get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
		}
	}
}
