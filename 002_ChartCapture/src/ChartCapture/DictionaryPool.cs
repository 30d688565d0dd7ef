using System;
using System.Collections.Generic;

namespace ChartCapture
{
	class DictionaryPool
	{
		/// <summary>
		/// Returns the new dictionary's index. Indexes stay stable because entries are never
		/// removed.
		/// </summary>
		public static int CreateDictionary()
		{
			int rootsCount = MS_roots.Count;
			MS_roots.Add(new Dictionary<string, IntPtr>());
			return rootsCount;
		}

		/// <summary>
		/// An out-of-range index is ignored. Clearing keeps the slot.
		/// </summary>
		public static void ClearDictionary(int index)
		{
			Dictionary<string, IntPtr> dictionary;
			dictionary = getTemporaryObjects(index);
			if (dictionary != null)
				dictionary.Clear();
		}

		static Dictionary<string, IntPtr> getTemporaryObjects(int index)
		{
			if (index >= 0)
			{
				if (index < MS_roots.Count)
				{
					return MS_roots[index];
				}
			}
			return null;
		}

		public DictionaryPool()
		{
		}

		static readonly List<Dictionary<string, IntPtr>> MS_roots = 
			new List<Dictionary<string, IntPtr>>();
	}
}
