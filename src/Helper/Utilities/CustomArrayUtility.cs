/*
 * Returns the first index whose entry equals the string ordinally, or -1 for no match, null or
 * empty.
 */
using UnityEngine;

namespace Helper.Utilities
{
	public static class CustomArrayUtility
	{
		public static int GetIndexOf(string value, string[] array)
		{
			if (array == null || array.Length == 0)
				return -1;
			
			for (int i = 0; i < array.Length; ++i)
			{
				if (array[i] == value)
					return i;
			}
			
			return -1;
		}
	}
}
