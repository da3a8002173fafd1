using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalbeVel.Core;

namespace CalbeVel.InfoViews.Base
{
	/// <summary>
	/// One record of an InfoViewSource, opened for editing. Edits go through the record's edit
	/// buffer when the source needs one.
	/// </summary>
	public class InfoViewEntry : IDisposable
	{
		private InfoViewSource owner;
		private InfoViewEntriesRecord record;
		private List<InfoViewEntryField> ungroupped = null;
		private EventHandler onRefreshed;

		internal InfoViewEntry( InfoViewSource owner, InfoViewEntriesRecord record )
		{
			this.owner = owner;
			this.record = record;
			owner.OnEverythingRefreshed += SourceRefreshed;
			record.PropertyChanged += RecordPropertyChanged;
		}

		public InfoViewSource Owner { get { return owner; } }
		public IInfoEntry Origin { get { return record.Origin; } }
		public bool NeedsEditBuffer { get { return owner.NeedsEditBuffer; } }

		public object GetFieldValue( InfoViewField field ) { return record.GetFieldValue( field ); }
		public void SetFieldValue( InfoViewField field, object value ) { record.SetFieldValue( field, value ); }
		public object GetDisplayFieldValue( InfoViewField field ) { return record.GetDisplayFieldValue( field ); }

		public void BeginEdit() { record.BeginEdit(); }
		public void CancelEdit() { record.CancelEdit(); }
		public void EndEdit() { record.EndEdit(); }
		public void ApplyEdit() { record.ApplyEdit(); }

		/// <summary>
		/// The fields in no edit group, in their order.
		/// </summary>
		public IEnumerable<InfoViewEntryField> UngrouppedEditableFields
		{
			get
			{
				if( ungroupped == null )
				{
					ungroupped = new List<InfoViewEntryField>();
					foreach( InfoViewField field in owner.Fields )
						if( field.EditGroup == null )
							ungroupped.Add( new InfoViewEntryField( this, field ) );
				}
				return ungroupped;
			}
		}

		public IEnumerable<InfoViewEntryFieldGroup> EditGroups
		{
			get
			{
				foreach( InfoViewFieldGroup group in owner.EditFieldGroups )
					yield return new InfoViewEntryFieldGroup( this, group );
			}
		}

		/// <summary>
		/// Raised on the main thread after the source has refreshed and the fields have told
		/// their bindings.
		/// </summary>
		public event EventHandler OnRefreshed
		{
			add { onRefreshed += value; }
			remove { onRefreshed -= value; }
		}

		private void SourceRefreshed( object sender, EventArgs e )
		{
			if( ungroupped != null )
				foreach( InfoViewEntryField field in ungroupped )
					field.FireValuePropertyChanged();
			EventHandler handler = onRefreshed;
			if( handler != null ) handler( this, EventArgs.Empty );
		}

		/// <summary>
		/// Tells the handed-out field of that name that its value changed: a set value, or one
		/// dropped by CancelEdit.
		/// </summary>
		private void RecordPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if( ungroupped != null )
				foreach( InfoViewEntryField field in ungroupped )
					if( field.Name == e.PropertyName )
						field.FireValuePropertyChanged();
		}

		/// <summary>
		/// Stops listening to the source and the record. The record stays with whoever handed it out.
		/// </summary>
		public void Dispose()
		{
			owner.OnEverythingRefreshed -= SourceRefreshed;
			record.PropertyChanged -= RecordPropertyChanged;
			if( ungroupped != null )
				foreach( InfoViewEntryField field in ungroupped )
					field.Dispose();
			ungroupped = null;
		}
	}
}
