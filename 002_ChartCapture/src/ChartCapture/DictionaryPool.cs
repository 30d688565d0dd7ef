/*
 * Keeps a static, process-wide list of string-to-IntPtr dictionaries addressed by integer handles.
 * CreateDictionary appends a new dictionary and returns its index, and ClearDictionary empties the
 * dictionary at that index. Entries are cleared but never removed, so handles stay valid and are
 * not reused.
 */
using System;
using System.Collections.Generic;

namespace ChartCapture
{
	class DictionaryPool
	{
		public static int CreateDictionary()
		{
			// The new dictionary's handle is the list count before adding, so the first call
			// returns 0, the next 1, and so on.
			int index = dictionaries.Count;
			dictionaries.Add(new Dictionary<string, IntPtr>());
			return index;
		}

		public static void ClearDictionary(int index)
		{
			Dictionary<string, IntPtr> dictionary = GetDictionary(index);
			if (dictionary != null)
				dictionary.Clear();
		}

		static Dictionary<string, IntPtr> GetDictionary(int index)
		{
			// Negative or too-large indices give null, so ClearDictionary does nothing for them.
			if (index >= 0)
			{
				if (index < dictionaries.Count)
				{
					return dictionaries[index];
				}
			}
			return null;
		}

		public DictionaryPool()
		{
		}

		static readonly List<Dictionary<string, IntPtr>> dictionaries = 
			new List<Dictionary<string, IntPtr>>();
	}
}
