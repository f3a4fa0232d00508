/*
 * Static numeric helpers: ordered hash combining, inclusive interval overlap, line-versus-box and
 * 2D segment intersection, angle wrapping and half-up rounding. It also holds serializable
 * wrappers around Unity's SmoothDamp functions that keep the velocity between calls.
 * LineIntersectionWithBounds narrows one parameter range axis by axis, using the per-axis slab
 * test and IntersectIntervals.
 */
using System;
using UnityEngine;

namespace Galnovo
{
	public static class Math
	{
		/// <summary>
		/// Multiplying before each add makes argument order matter. A null adds nothing but still
		/// shifts the hash, and int overflow wraps in an unchecked context.
		/// </summary>
		private static void AddObjectToHashCode(ref int outHash, object theObject)
		{
			outHash *= 23;
			if (theObject != null)
			{
				outHash += theObject.GetHashCode();
			}
		}

		/// <summary>
		/// One argument gives 17*23 + its hash code, so null gives 391.
		/// </summary>
		public static int GenerateHashCode(object object1)
		{
			int hash = Math.GENERATE_HASH_CODE_PRIME_NUMBER;
			Math.AddObjectToHashCode(ref hash, object1);
			return hash;
		}

		public static int GenerateHashCode(object object1, object object2)
		{
			int hash = Math.GENERATE_HASH_CODE_PRIME_NUMBER;
			Math.AddObjectToHashCode(ref hash, object1);
			Math.AddObjectToHashCode(ref hash, object2);
			return hash;
		}

		public static int GenerateHashCode(object object1, object object2, object object3)
		{
			int hash = Math.GENERATE_HASH_CODE_PRIME_NUMBER;
			Math.AddObjectToHashCode(ref hash, object1);
			Math.AddObjectToHashCode(ref hash, object2);
			Math.AddObjectToHashCode(ref hash, object3);
			return hash;
		}

		public static int GenerateHashCode(object object1, object object2, object object3, object object4)
		{
			int hash = Math.GENERATE_HASH_CODE_PRIME_NUMBER;
			Math.AddObjectToHashCode(ref hash, object1);
			Math.AddObjectToHashCode(ref hash, object2);
			Math.AddObjectToHashCode(ref hash, object3);
			Math.AddObjectToHashCode(ref hash, object4);
			return hash;
		}

		/// <summary>
		/// Both ends are inclusive.
		/// </summary>
		public static bool IsClamped(float value, float min, float max)
		{
			return value >= min && value <= max;
		}

		/// <summary>
		/// Adds a whole number of turns so the result lands in [shift, shift+360). With shift 0,
		/// -90 becomes 270 and 450 becomes 90; with shift -180, the range is [-180, 180).
		/// </summary>
		public static float NormalizeAngle(float angle, float shift = 0f)
		{
			return angle + Mathf.Ceil((shift - angle) / 360f) * 360f;
		}

		public static float Sqr(float value)
		{
			return value * value;
		}

		public static int Sqr(int value)
		{
			return value * value;
		}

		/// <summary>
		/// Halves round toward positive infinity: 2.5 gives 3 and -2.5 gives -2, unlike banker's
		/// rounding.
		/// </summary>
		public static int Round(float value)
		{
			return Mathf.FloorToInt(value + 0.5f);
		}

		public static void Swap<T>(ref T item1, ref T item2)
		{
			T t = item1;
			item1 = item2;
			item2 = t;
		}

		/// <summary>
		/// An inverted input interval yields the empty marker (+inf, -inf) and false. Otherwise the
		/// outputs are the overlap, which may be reversed when there is none: [0,5] and [3,8] give
		/// [3,5] and true, while [0,2] and [3,4] give [3,2] and false. Touching ends count as
		/// overlap.
		/// </summary>
		public static bool IntersectIntervals(float min1, float max1, float min2, float max2, out float resultMin, out float resultMax)
		{
			bool result;
			if (min1 > max1 || min2 > max2)
			{
				resultMin = float.PositiveInfinity;
				resultMax = float.NegativeInfinity;
				result = false;
			}
			else
			{
				resultMin = Mathf.Max(min1, min2);
				resultMax = Mathf.Min(max1, max2);
				result = (resultMin <= resultMax);
			}
			return result;
		}

		public static bool IntersectIntervals(int min1, int max1, int min2, int max2, out int resultMin, out int resultMax)
		{
			bool result;
			if (min1 > max1 || min2 > max2)
			{
				resultMin = int.MaxValue;
				resultMax = int.MinValue;
				result = false;
			}
			else
			{
				resultMin = Mathf.Max(min1, min2);
				resultMax = Mathf.Min(max1, max2);
				result = (resultMin <= resultMax);
			}
			return result;
		}

		/// <summary>
		/// Finds the parameter range in which lineStart + lambda*lineDelta is inside the box, for
		/// the infinite line. A segment caller must compare the range with [0,1]. From (0,0,0) with
		/// delta (10,0,0) against a box from (2,-1,-1) to (4,1,1), x gives [0.2,0.4] and y and z
		/// give the whole line, so the result is [0.2,0.4]. On false the outputs may hold an
		/// earlier axis's range.
		/// </summary>
		public static bool LineIntersectionWithBounds(Vector3 lineStart, Vector3 lineDelta, Bounds bounds, out float lambdaMin, out float lambdaMax)
		{
			float axisMin;
			float axisMax;
			bool result;
			if (!Math.LineIntersectionWithBounds_Component(lineStart.x, lineDelta.x, bounds.min.x, bounds.max.x, out lambdaMin, out lambdaMax))
			{
				result = false;
			}
			else if (!Math.LineIntersectionWithBounds_Component(lineStart.y, lineDelta.y, bounds.min.y, bounds.max.y, out axisMin, out axisMax))
			{
				result = false;
			}
			else if (!Math.IntersectIntervals(lambdaMin, lambdaMax, axisMin, axisMax, out lambdaMin, out lambdaMax))
			{
				result = false;
			}
			else if (!Math.LineIntersectionWithBounds_Component(lineStart.z, lineDelta.z, bounds.min.z, bounds.max.z, out axisMin, out axisMax))
			{
				result = false;
			}
			else
			{
				result = Math.IntersectIntervals(lambdaMin, lambdaMax, axisMin, axisMax, out lambdaMin, out lambdaMax);
			}
			return result;
		}

		/// <summary>
		/// Moves the slab into coordinates with the line start at zero.
		/// </summary>
		private static bool LineIntersectionWithBounds_Component(float lineStart, float lineDelta, float boundsMin, float boundsMax, out float lambdaMin, out float lambdaMax)
		{
			boundsMin -= lineStart;
			boundsMax -= lineStart;
			float epsilon = 1E-06f;
			bool result;
			// A line parallel to this axis either lies inside the slab, within epsilon, for every
			// lambda or never does.
			if (Mathf.Abs(lineDelta) < epsilon)
			{
				if (epsilon >= boundsMin && -epsilon <= boundsMax)
				{
					lambdaMin = float.NegativeInfinity;
					lambdaMax = float.PositiveInfinity;
					result = true;
				}
				else
				{
					lambdaMin = float.PositiveInfinity;
					lambdaMax = float.NegativeInfinity;
					result = false;
				}
			}
			else
			{
				float inverseDelta = 1f / lineDelta;
				// A negative delta enters at the max side, so the ends swap. Start 5, delta -2 and
				// slab [0,4] give shifted bounds [-5,-1] and lambda [0.5, 2.5].
				if (lineDelta > 0f)
				{
					lambdaMin = boundsMin * inverseDelta;
					lambdaMax = boundsMax * inverseDelta;
				}
				else
				{
					lambdaMax = boundsMin * inverseDelta;
					lambdaMin = boundsMax * inverseDelta;
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Parallel or collinear segments (zero cross product) return false with intersection zero
		/// and percentage -1. Otherwise the outputs describe where the infinite lines cross, even
		/// when the result is false. For p1(0,0), p2(2,0), p3(1,-1) and p4(1,1): cross is -4,
		/// along1 and along2 are 0.5, and the intersection is (1,0).
		/// </summary>
		public static bool SegmentsIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, out Vector2 intersection, out float percentageFromP1)
		{
			percentageFromP1 = -1f;
			intersection = Vector2.zero;
			float segment1X = p2.x - p1.x;
			float segment1Y = p2.y - p1.y;
			float segment2X = p4.x - p3.x;
			float segment2Y = p4.y - p3.y;
			float cross = segment1Y * segment2X - segment1X * segment2Y;
			if (cross == 0f)
			{
				return false;
			}
			float along1 = ((p1.x - p3.x) * segment2Y + (p3.y - p1.y) * segment2X) / cross;
			float along2 = ((p3.x - p1.x) * segment1Y + (p1.y - p3.y) * segment1X) / -cross;
			intersection = new Vector2
			{
				x = p1.x + segment1X * along1,
				y = p1.y + segment1Y * along1
			};
			percentageFromP1 = along1;
			// along1 is the position along p1-p2 and along2 along p3-p4; both must lie within [0,1].
			return along1 >= 0f && along1 <= 1f && along2 >= 0f && along2 <= 1f;
		}

		private static int GENERATE_HASH_CODE_PRIME_NUMBER = 17;

		public const float SQUARE_ROOT_2 = 1.4142135f;

		public const float SQUARE_ROOT_3 = 1.7320508f;

		/// <summary>
		/// m_speed is the velocity that the Unity call updates through its ref argument. Each
		/// smoothed value needs its own instance, and Reset zeroes the velocity before jumping to a
		/// new start.
		/// </summary>
		[Serializable]
		public abstract class SmoothDampBase<T>
		{
			[SerializeField]
			[Tooltip("Approximately the time it will take to reach the target.A smaller value will reach the target faster")]
			protected float m_smoothTime = 1f;

			[SerializeField]
			[Tooltip("Optionally allows you to clamp the maximum speed")]
			protected float m_maxSpeed = float.PositiveInfinity;

			protected T m_speed;

			public SmoothDampBase(float smoothTime = 1f, float maxSpeed = float.PositiveInfinity)
			{
				this.m_smoothTime = smoothTime;
				this.m_maxSpeed = maxSpeed;
			}

			public abstract T Compute(T current, T target, float deltaTime);

			public void Reset()
			{
				this.m_speed = default(T);
			}
		}

		[Serializable]
		public class SmoothDamp : Math.SmoothDampBase<float>
		{
			public SmoothDamp(float smoothTime = 1f, float maxSpeed = float.PositiveInfinity) : base(smoothTime, maxSpeed)
			{
			}

			public override float Compute(float current, float target, float deltaTime)
			{
				return Mathf.SmoothDamp(current, target, ref this.m_speed, this.m_smoothTime, this.m_maxSpeed, deltaTime);
			}
		}

		/// <summary>
		/// Mathf.SmoothDampAngle takes the shorter way round, so moving from 350 to 10 travels +20
		/// degrees through 360 rather than -340.
		/// </summary>
		[Serializable]
		public class SmoothDampAngle : Math.SmoothDamp
		{
			public SmoothDampAngle(float smoothTime = 1f, float maxSpeed = float.PositiveInfinity) : base(smoothTime, maxSpeed)
			{
			}

			public override float Compute(float current, float target, float deltaTime)
			{
				return Mathf.SmoothDampAngle(current, target, ref this.m_speed, this.m_smoothTime, this.m_maxSpeed, deltaTime);
			}
		}

		[Serializable]
		public class SmoothDampVector3 : Math.SmoothDampBase<Vector3>
		{
			public SmoothDampVector3(float smoothTime = 1f, float maxSpeed = float.PositiveInfinity) : base(smoothTime, maxSpeed)
			{
			}

			public override Vector3 Compute(Vector3 current, Vector3 target, float deltaTime)
			{
				return Vector3.SmoothDamp(current, target, ref this.m_speed, this.m_smoothTime, this.m_maxSpeed, deltaTime);
			}
		}
	}
}
