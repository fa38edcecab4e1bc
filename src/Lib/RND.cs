/*
 * Returns a random bool that is true when the drawn value is above 0.5, and logs that value.
 */
using System;
using UnityEngine;
namespace Lib
{
	public class RND
	{
		public static bool FlipCoin ()
		{
			float val = UnityEngine.Random.value;
			Debug.Log (val);
			return val > 0.5f;
		}
	}
}
