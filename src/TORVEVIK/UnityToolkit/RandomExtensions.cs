/*
 * Extension methods on System.Random. They save and restore a generator's internal state through
 * BinaryFormatter and add helpers for coin flips, inclusive integer ranges, list indices and float
 * ranges. On restore, the binder resolves only the System.Random type name and throws
 * SerializationException for any other.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace TORVEVIK.UnityToolkit
{
	//https://docs.microsoft.com/en-US/dotnet/api/system.random?view=netframework-4.7.1#Anchor_3
	public static class RandomExtensions
	{
		public static RandomState Save(this System.Random random)
		{
			var formatter = new BinaryFormatter();
			using (var ms = new System.IO.MemoryStream())
			{
				// Serializing the generator captures its internal state, so a restored copy
				// continues the same sequence from this point.
				formatter.Serialize(ms, random);
				return new RandomState(ms.ToArray());
			}
		}

		public static System.Random Restore(this RandomState state)
		{
			var formatter = new BinaryFormatter();
			formatter.Binder = new RandomOnlyBinder();
			using (var ms = new System.IO.MemoryStream(state.State))
			{
				return (System.Random)formatter.Deserialize(ms);
			}
		}

		private sealed class RandomOnlyBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(System.Random).FullName)
				{
					return typeof(System.Random);
				}
				throw new SerializationException("Unexpected type in random state: " + typeName);
			}
		}

		public static bool Bool(this System.Random random)
        {
			// NextDouble lies in [0, 1), so each outcome has half the range.
			return random.NextDouble() >= 0.5;
        }

		///<summary> Returns a random integer between min and max, inclusive of both min and max... </summary>
		public static int MinMax(this System.Random random, int n1, int n2)
		{
			if(n1 == n2) // trivial case
            {
				return n1;
			}

			// The arguments can come in either order. For MinMax(7, 3): min 3, max 7, diff 4, and
			// the result is 3 + Next() % 5, a value from 3 to 7. Next() is never negative, so the
			// remainder is never negative either.
			int min, max;
			if (n1 < n2)
			{
				min = n1;
				max = n2;
			}
			else
			{
				min = n2;
				max = n1;
			}

			int diff = max - min;
			return min + (random.Next() % (diff + 1));
		}

		public static int ListIndex(this System.Random random, int listCount)
		{
			// Expects listCount to be at least 1.
			return RandomExtensions.MinMax(random, 0, listCount-1);
		}

		public static int ListIndex(this System.Random random, System.Collections.ICollection collection)
		{
			return RandomExtensions.MinMax(random, 0, collection.Count-1);
		}

		public static T ListElem<T>(this System.Random random, System.Collections.Generic.List<T> list)
		{
			var index = random.ListIndex(list);
			return list[index];
		}

		///<summary> Returns a random float between min (inclusive) and max (exclusive)... </summary>
		public static float MinMax(this System.Random random, float min, float max)
		{
			// The range is computed in double. For example, min 2, max 5 and a sample of 0.5 give
			// 3.5.
			var range = (double)max - (double)min;
			var sample = random.NextDouble();
			var scaled = (sample * range) + min;
			return (float)scaled;
		}

	}

	public struct RandomState
	{
		/// <summary>
		/// The struct holds a reference to the byte array, so copies of a RandomState share the
		/// same bytes.
		/// </summary>
		public readonly byte[] State;

		public RandomState(byte[] state)
		{
			State = state;
		}
	}

}
