using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CalbeVel.InfoViews.Base
{
	/// <summary>
	/// What a view asks of a source's entries: how many (-1 for all), filtered by field values
	/// and sorted by fields, in the form IInfoSource.GetEntries takes.
	/// </summary>
	public class InfoSourceGetEntriesArgs
	{
		public class SortDescription
		{
			public string FieldName { get; set; }
			public ListSortDirection Direction { get; set; }
		}

		public class FieldFilter
		{
			public string FieldName { get; set; }
			public object Value { get; set; }
		}

		public InfoSourceGetEntriesArgs()
		{
			MaxCount = -1;
			Sortings = new List<SortDescription>();
			Filters = new List<FieldFilter>();
		}

		public int MaxCount { get; set; }
		public List<SortDescription> Sortings { get; private set; }
		public List<FieldFilter> Filters { get; private set; }

		/// <summary>
		/// Each of these is null when there is nothing to filter or sort by.
		/// </summary>
		public string[] GetFilterFieldNames() { return Filters.Count == 0 ? null : Filters.Select( f => f.FieldName ).ToArray(); }
		public object[] GetFilterValues() { return Filters.Count == 0 ? null : Filters.Select( f => f.Value ).ToArray(); }
		public string[] GetSortFieldNames() { return Sortings.Count == 0 ? null : Sortings.Select( s => s.FieldName ).ToArray(); }
		public ListSortDirection[] GetSortFieldDirections() { return Sortings.Count == 0 ? null : Sortings.Select( s => s.Direction ).ToArray(); }
	}
}
