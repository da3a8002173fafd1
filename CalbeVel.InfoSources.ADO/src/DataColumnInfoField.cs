/*
 * Maps one named column of a DataRow onto the InfoField read and write calls, turning DBNull into
 * null when reading and null back into DBNull when writing.
 */
using CalbeVel.InfoSources.Base;
using System;
using System.ComponentModel;
using System.Data;
using System.ComponentModel.Design;


namespace CalbeVel.InfoSources.ADO
{
	public class DataColumnInfoField : InfoField    
	{
		private string columnName;

		public DataColumnInfoField() : base()
		{}

		public DataColumnInfoField(IContainer container) : base(container)
		{
			container.Add(this);
		}

		[Category("General")]
		public string ColumnName
		{
			get	{return columnName;}
			set	{columnName = value;}
		}
		
		public override object GetValue(object obj)
		{
			// The object passed in must be a DataRow, or the cast throws InvalidCastException.
			DataRow row = (DataRow)obj;
			// Looking up a column name the row's table lacks makes the DataRow indexer throw
			// ArgumentException.
			object o= row[ColumnName];
			if (o == System.DBNull.Value)
				o=null;
			return o;
		}
		
		public override void SetValue(object obj, object value)
		{
			DataRow row = (DataRow)obj;

			// A null value is stored as DBNull.Value, so GetValue returns null for it again.
			if (value == null) 
				value = DBNull.Value;
			row[ColumnName]=value;
			
		}

    }
}
