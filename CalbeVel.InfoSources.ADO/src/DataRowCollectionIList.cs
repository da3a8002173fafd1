/*
 * Wraps a DataRowCollection in the non-generic IList interface by passing each call on to the
 * collection, casting items to DataRow on the way in.
 */
using CalbeVel.InfoSources.Base;
using System;
using System.Collections;
using System.Data;


namespace CalbeVel.InfoSources.ADO
{
	internal class DataRowCollectionIList: IList
	{
		/// <summary>
		/// The wrapped collection is used directly, so changes made through this list show up in
		/// the table and the other way round.
		/// </summary>
		private DataRowCollection rows;
		
		public DataRowCollectionIList(DataRowCollection rows)
		{
			this.rows = rows;
		}

		public int Add(object value)
		{
			rows.Add((DataRow)value);
			// A new row is appended at the end, so its index is the count before adding; with 3
			// rows before, it returns 3.
			return rows.Count-1;
		}

		public void Clear()
		{
			rows.Clear();
		}

		public bool Contains(object value)
		{
			// Relies on IndexOf returning -1 for a row that is not in the collection.
			return (IndexOf(value) != -1);
		}

		public int IndexOf(object value)
		{
			// Passing anything that is not a DataRow makes the cast throw InvalidCastException.
			return rows.IndexOf((DataRow)value);
		}

		public void Insert(int index, object value)
		{
			// DataRowCollection.InsertAt takes the row first and the position second, the reverse
			// of IList.Insert.
			rows.InsertAt((DataRow)value, index);
		}

		public bool IsFixedSize
		{
			// Rows can be added and removed, so the list reports that its size is not fixed.
			get	{return false;}
		}

		public bool IsReadOnly
		{
			get	{return false;}
		}

		public void Remove(object value)
		{
			rows.Remove((DataRow)value);
		}

		public void RemoveAt(int index)
		{
			rows.RemoveAt(index);
		}

		public object this[int index]
		{
			get	{return rows[index];}
			set {throw new NotImplementedException();}
		}

		public void CopyTo(System.Array array, int index)
		{
			rows.CopyTo(array, index);
		}

		public int Count
		{
			get	{return rows.Count;}
		}

		public bool IsSynchronized
		{
			get	{return rows.IsSynchronized;}
		}

		public object SyncRoot
		{
			get	{return rows.SyncRoot;}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return rows.GetEnumerator();
		}
	}
}
