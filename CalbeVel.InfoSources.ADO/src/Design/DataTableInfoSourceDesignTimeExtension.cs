/*
 * Gives the DataTableInfoSource designer an action that fills its fields from the table's columns.
 * The action reads the source's DataTable and creates one DataColumnInfoField component for each
 * column through the designer host. Each field copies the column's caption and name and gets a
 * data type kind chosen from the column's CLR type.
 */
using System;
using System.Data;
using System.ComponentModel.Design;
using System.Diagnostics;
using CalbeVel.InfoSources.Base;
using CalbeVel.InfoSources.Base.Design;

namespace CalbeVel.InfoSources.ADO.Design
{
	public class DataTableInfoSourceDesignTimeExtension : InfoSourceDesignTimeExtension
	{
		public DataTableInfoSourceDesignTimeExtension()
		{
			// The action is registered in the constructor so it is available as soon as the
			// extension exists.
			AddAction(new AutogenerateFieldsAction(this));

		}


		/// <summary>
		/// Its Target value puts the "Fill by table scheme" command among the field actions.
		/// </summary>
		private class AutogenerateFieldsAction : InfoSourceDesignTimeAction
		{
			public AutogenerateFieldsAction(DataTableInfoSourceDesignTimeExtension owner) : base(owner)
			{
				this.Caption="Fill by table scheme";
				this.Target=InfoSourceDesignTimeActionTarget.Fields;
			}
			
			public override void Execute()
			{
				DataTableInfoSource source = (DataTableInfoSource)Owner.Designer.Component;
				
				DataTable dataTable = source.DataTable;
				// With no table set, the action returns without creating any fields.
				if (dataTable==null)
					return;
				
				IServiceProvider sp =  Owner.Designer.Component.Site;
				// The host comes from the component's site; creating fields through it rather than
				// with new makes them components sited in the designer.
				IDesignerHost dh = (IDesignerHost)sp.GetService(typeof(IDesignerHost));

				foreach (DataColumn column in dataTable.Columns)
				{
					DataColumnInfoField field = (DataColumnInfoField)dh.CreateComponent(typeof(DataColumnInfoField));
					field.Title = column.Caption;
					field.ColumnName = column.ColumnName;
					Type dataType = column.DataType;
					// For example, a double column becomes Float. Column types outside these five,
					// such as decimal or long, reach Debug.Assert, and the field keeps whatever
					// DataTypeKind it was created with.
					if (dataType.Equals(typeof(DateTime)))
						field.DataTypeKind = BaseDataType.Type.DateTime;
					else if (dataType.Equals(typeof(bool)))
						field.DataTypeKind = BaseDataType.Type.Boolean;
					else if (dataType.Equals(typeof(double)))
						field.DataTypeKind = BaseDataType.Type.Float;
					else if (dataType.Equals(typeof(int)))
						field.DataTypeKind = BaseDataType.Type.Integer;
					else if (dataType.Equals(typeof(string)))
						field.DataTypeKind = BaseDataType.Type.String;
					else Debug.Assert(false);
				}
			}
		}
		
	}
}
