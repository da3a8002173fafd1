/*
 * Combines a list of entry filters so that an object passes only when every filter accepts it.
 */
using System.Drawing.Design;
using CalbeVel.Core;

namespace CalbeVel.InfoSources.Base
{
	public class EntryFilters : System.Collections.Generic.List<EntryFilter>
	{
		public EntryFilters ()
		{
		}

		public EntryFilters (int capacity) : base (capacity)
		{
		}

		/// <summary>
		/// Checks filters in list order and stops at the first rejection; an empty list accepts any
		/// object.
		/// </summary>
		public bool Accepts (object obj)
		{
			foreach (EntryFilter filter in this) {
				if (!filter.Accepts (obj))
					return false;
			}
			return true;
		}
	}
}
