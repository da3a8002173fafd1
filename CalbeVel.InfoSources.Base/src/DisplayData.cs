/*
 * Keeps lists of objects that belong to an InfoSource, plus helpers that sort and filter objects
 * by field value. The owned list sets each added item's owner and keeps a name-to-item dictionary.
 * That dictionary is filled as items are added, unless the owner is being designed; then it is
 * built on the first lookup by name. A sort description compares two objects by one field's value,
 * and a list of them compares field by field until one differs. A filter accepts an object whose
 * field value equals a fixed value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace CalbeVel.InfoSources.Base
{
	public struct AfterEntryChangeArgs
	{
		object obj;
		Core.IInfoEntry entry;
		IEnumerable<InfoField> changedFields;

		public object Object { get { return this.obj; } set { this.obj = value; } }
		public Core.IInfoEntry Entry { get { return this.entry; } set { this.entry = value; } }
		public IEnumerable<InfoField> ChangedFields { get { return this.changedFields; } set { this.changedFields = value; } }
	}

	/// <summary>
	/// Add, Insert, Remove, RemoveAt and Clear hide List&lt;T&gt; members, so calls made through a
	/// List&lt;T&gt; reference skip the owner and name bookkeeping.
	/// </summary>
	public class InfoSourceOwnedListOf<T>: List<T>, IList<T> where T: IInfoSourceOwnedObject
	{
		Dictionary<string, T> byName;
		InfoSource owner;

		public InfoSourceOwnedListOf(InfoSource owner)
		{
			this.owner = owner;
			// While designing, the dictionary stays null, so Add and Insert skip name tracking and
			// the string indexer builds it later.
			if (!owner.IsBeingDesigned) this.byName = new Dictionary<string, T>();
		}

		public new void Add(T item)
		{
			base.Add(item);
			item.SetOwner(this.owner);
			if (this.byName != null)
			{
				// Unnamed items stay in the list but cannot be found by name; a repeated name
				// makes Dictionary.Add throw after the item is already listed.
				if (!string.IsNullOrEmpty(item.Name)) this.byName.Add(item.Name, item);
			}
		}

		public new void Insert(int index, T item)
		{
			base.Insert(index, item);
			item.SetOwner(this.owner);
			if (this.byName != null)
			{
				if (!string.IsNullOrEmpty(item.Name)) this.byName.Add(item.Name, item);
			}
		}

		public new bool Remove(T item)
		{
			if (item.Owner == this.owner) // remove owner only if this is the owner's list
				item.SetOwner(null);
			if (this.byName != null && !string.IsNullOrEmpty(item.Name))
				this.byName.Remove(item.Name);
			return base.Remove(item);
		}

		public new void RemoveAt(int index)
		{
			T item = this[index];
			if (item.Owner == this.owner) // remove owner only if this is the owner's list
				item.SetOwner(null);
			if (this.byName != null && !string.IsNullOrEmpty(item.Name))
				this.byName.Remove(item.Name);
			base.RemoveAt(index);
		}

		/// <summary>
		/// Uses the base methods, so the owner and the name index stay unchanged. newIndex counts
		/// positions in the shortened list: moving 0 to 2 in [a,b,c] gives [b,c,a].
		/// </summary>
		public void Move(int oldIndex, int newIndex)
		{
			T item = this[oldIndex];
			base.RemoveAt(oldIndex);
			base.Insert(newIndex, item);
		}

		public new void Clear()
		{
			// Items keep their owner here, unlike in Remove and RemoveAt.
			base.Clear();
			if (this.byName != null)
				this.byName.Clear();
		}

		public T this[string name]
		{
			get
			{
				// Built on first by-name lookup when the list was made while designing; unnamed
				// items are left out as in Add, and the indexer assigns, so a later duplicate name
				// replaces an earlier one. Missing names throw KeyNotFoundException.
				if (this.byName == null)
				{
					this.byName = new Dictionary<string, T>();
					foreach (var v in this)
						if (!string.IsNullOrEmpty(v.Name)) this.byName[v.Name] = v;
				}
				return this.byName[name];
			}
		}
	}

	public class InfoSourceList: InfoSourceOwnedListOf<InfoSource>
	{
		public InfoSourceList(InfoSource owner) : base(owner) { }

		public class InterfaceContainer: Core.Container<Core.IInfoSource>, Core.IInfoSourceList
		{
		}
	}

	public class EntrySortDescription
	{
		InfoField field;
		ListSortDirection direction;

		public EntrySortDescription(InfoField field, ListSortDirection direction)
		{
			this.field = field;
			this.direction = direction;
		}

		public InfoField Field { get { return this.field; } }
		public ListSortDirection Direction { get { return this.direction; } }

		/// <summary>
		/// If only B is comparable, B is compared against A and the sign is flipped back, so the
		/// result still reads from A's side. With A null and B a boxed 5, ascending, the result is
		/// -1 and null sorts first. If neither value is comparable, the two objects count as equal.
		/// </summary>
		public int Compare(object a, object b)
		{
			var valueA = this.field.GetValue(a);
			var valueB = this.field.GetValue(b);
			var comparableA = valueA as IComparable;
			int r;
			if (comparableA != null)
			{
				r = comparableA.CompareTo(valueB);
				return this.Direction == ListSortDirection.Ascending ? r : -r;
			}
			else
			{
				var comparableB = valueB as IComparable;
				if (comparableB != null)
				{
					r = comparableB.CompareTo(valueA);
					return this.Direction == ListSortDirection.Ascending ? -r : r;
				}
			}
			return 0;
		}
	}

	public class EntrySortDescriptions: List<EntrySortDescription>
	{
		public EntrySortDescriptions() { }
		public EntrySortDescriptions(int capacity): base(capacity) { }

		/// <summary>
		/// Descriptions are tried in list order, and the first nonzero result decides; an empty
		/// list returns 0.
		/// </summary>
		public int Compare(object a, object b)
		{
			int r;
			foreach (var d in this)
			{
				r = d.Compare(a, b);
				if (r != 0) return r;
			}
			return 0;
		}
	}

	public class EntryFilter
	{
		public enum ComparisonOperator
		{
			Equal
		}

		InfoField field;
		object value;
		ComparisonOperator op = ComparisonOperator.Equal;

		public EntryFilter(InfoField field, object value)
		{
			this.field = field;
			this.value = value;
		}

		public InfoField Field { get { return this.field; } }
		public object Value { get { return this.value; } }
		public ComparisonOperator Operator { get { return this.op; } }

		public bool Accepts(object obj)
		{
			Debug.Assert(this.Operator == ComparisonOperator.Equal);
			object value = this.field.GetValue(obj);
			// Reference equality covers both values being null or the same instance. Equals then
			// decides, so a boxed int 5 matches int 5 but not long 5.
			if (value == this.value) return true;
			if (value == null || this.value == null) return false;
			return value.Equals(this.value);
		}
	}
}
