using System;
using System.Collections.Generic;
using CalbeVel.Core;

namespace CalbeVel.InfoViews.Base
{
	/// <summary>
	/// A field of an InfoViewSource. Its visual settings open under its source's; its column
	/// order is kept there as the ColumnOrder setting.
	/// </summary>
	public class InfoViewField : BaseInfoViewEntity
	{
		private InfoViewSource owner;
		private IInfoField field;
		private InfoViewFieldGroup editGroup = null;
		private bool referencesResolved = false;
		private InfoViewField referencedField = null;
		private InfoViewField referencedDisplayField = null;

		internal InfoViewField( InfoViewSource owner, IInfoField field )
			: base( field.GetName(), owner )
		{
			this.owner = owner;
			this.field = field;
		}

		public InfoViewSource Owner { get { return owner; } }
		public string Title { get { return field.GetTitle(); } }
		public int EditGroupOrder { get { return field.GetEditGroupOrder(); } }
		public InfoViewFieldGroup EditGroup { get { return editGroup; } }
		public IDataType Type { get { return field.GetType(); } }
		public bool IsReadOnly { get { return field.GetIsReadOnly(); } }
		public bool IsGridVisible { get { return field.GetIsGridVisible(); } }
		public bool IsEnum { get { return field.GetIsEnum(); } }

		internal void SetEditGroup( InfoViewFieldGroup group )
		{
			editGroup = group;
		}

		/// <summary>
		/// The source field's order until one is stored in the ColumnOrder setting.
		/// </summary>
		public int Order
		{
			get
			{
				int order = (int)VisualSettings.GetValue( BaseAccessor.COLUMN_ORDER_KEY );
				return order < 0 ? field.GetOrder() : order;
			}
			set
			{
				if( value == Order ) return;
				FirePropertyChanging( "Order" );
				VisualSettings.SetValue( BaseAccessor.COLUMN_ORDER_KEY, value );
				FirePropertyChanged( "Order" );
			}
		}

		/// <summary>
		/// The System.Type of the values as they reach the view: the one their traits carry.
		/// </summary>
		public Type EffectiveType
		{
			get { return FieldDataPacker.TraitsOf( Type ).Type; }
		}

		public Type DisplayType { get { return EffectiveType; } }

		public IEnumerable<InfoFieldEnumItem> GetEnumItems()
		{
			IEnumerable<IInfoFieldEnumItem> items = field.GetEnumValues();
			if( items == null ) yield break;
			foreach( IInfoFieldEnumItem item in items )
				yield return item as InfoFieldEnumItem ?? new InfoFieldEnumItem { Title = item.GetTitle(), Value = item.GetValue() };
		}

		public InfoFieldEnumItem GetEnumItemByValue( object value )
		{
			foreach( InfoFieldEnumItem item in GetEnumItems() )
				if( Equals( item.Value, value ) ) return item;
			return null;
		}

		public InfoFieldEnumItem GetEnumItemByTitle( string title )
		{
			foreach( InfoFieldEnumItem item in GetEnumItems() )
				if( item.Title == title ) return item;
			return null;
		}

		/// <summary>
		/// The named field of the referenced source; null when the field names none.
		/// </summary>
		public InfoViewField ReferencedField
		{
			get { ResolveReferences(); return referencedField; }
		}

		/// <summary>
		/// The field of the referenced source whose value is shown instead of this one's.
		/// </summary>
		public InfoViewField ReferencedDisplayField
		{
			get { ResolveReferences(); return referencedDisplayField; }
		}

		private void ResolveReferences()
		{
			if( referencesResolved ) return;
			referencesResolved = true;
			InfoViewSource source = owner.FindInfoSourceByName( field.GetReferencedInfoSourceName() );
			if( source == null ) return;
			referencedField = FieldOf( source, field.GetReferencedFieldName() );
			referencedDisplayField = FieldOf( source, field.GetReferencedDisplayFieldName() );
		}

		private static InfoViewField FieldOf( InfoViewSource source, string name )
		{
			return string.IsNullOrEmpty( name ) ? null : source.FieldByName( name );
		}
	}

	/// <summary>
	/// An edit group of an InfoViewSource, with its fields in their EditGroupOrder.
	/// </summary>
	public class InfoViewFieldGroup
	{
		private InfoViewSource owner;
		private IInfoFieldGroup group;
		private List<InfoViewField> fields = new List<InfoViewField>();

		internal InfoViewFieldGroup( InfoViewSource owner, IInfoFieldGroup group )
		{
			this.owner = owner;
			this.group = group;
		}

		public string Name { get { return group.GetName(); } }
		public string Title { get { return group.GetTitle(); } }
		public int Order { get { return group.GetOrder(); } }
		public IEnumerable<InfoViewField> Fields { get { return fields; } }

		/// <summary>
		/// Fields with equal EditGroupOrder keep the order they were added in.
		/// </summary>
		internal void AddField( InfoViewField field )
		{
			int index = fields.Count;
			while( index > 0 && fields[index - 1].EditGroupOrder > field.EditGroupOrder ) --index;
			fields.Insert( index, field );
		}
	}
}
