/*
 * Wraps a field definition together with the entry that owns its data, so a bound view can read,
 * write and watch one field of one entry. Value is read from and written to the owning entry, and
 * DisplayValue is also read from it, so the wrapper keeps no value itself. Change notification
 * runs through an event list built on first subscription. A field group yields such wrappers for
 * each of its fields, built new on every enumeration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using CalbeVel.Core;

namespace CalbeVel.InfoViews.Base {
	public class InfoViewEntryField : INotifyPropertyChanged, IDisposable {
		InfoViewEntry owner;
		InfoViewField field;

		/// <summary>
		/// Shared by all instances and created only when any of them first reads Value. Until then
		/// FireValuePropertyChanged raises no "Value" notice, and the same holds for DisplayValue
		/// with the field below.
		/// </summary>
		private static PropertyChangedEventArgs valuePropertyChangedArgs = null;
		private static PropertyChangedEventArgs valueDisplayPropertyChangedArgs = null;

		static readonly object EVENT_PROPERTYCHANGED = new object();

		public InfoViewEntryField( InfoViewEntry owner, InfoViewField field ) {
			this.owner = owner;
			this.field = field;
		}

		public string Name { get { return this.field.Name; } }
		public string Title { get { return this.field.Title; } }
		public System.Type Type { get { return this.field.EffectiveType; } }
		public bool IsReadOnly { get { return this.field.IsReadOnly; } }

		public bool IsEnum { get { return this.field.IsEnum; } }
		public bool HasEditGroup { get { return this.field.EditGroup != null; } }
		public IEnumerable<InfoFieldEnumItem> EnumItems { get { return this.field.GetEnumItems(); } }
		public InfoFieldEnumItem GetEnumItemByValue( object value ) { return this.field.GetEnumItemByValue( value ); }
		public InfoFieldEnumItem GetEnumItemByTitle( string title ) { return this.field.GetEnumItemByTitle( title ); }
		public InfoViewField ReferencedField { get { return this.field.ReferencedField; } }

		public object Value {
			get {
				if( valuePropertyChangedArgs == null )
					valuePropertyChangedArgs = new PropertyChangedEventArgs( "Value" );
				return this.owner.GetFieldValue( field );
			}
			set { this.owner.SetFieldValue( field, value ); }
		}

		public object DisplayValue {
			get {
				if( valueDisplayPropertyChangedArgs == null )
					valueDisplayPropertyChangedArgs = new PropertyChangedEventArgs( "DisplayValue" );
				return this.owner.GetDisplayFieldValue( field );
			}
		}

		/// <summary>
		/// Built on first subscription, so a wrapper nobody listens to never allocates it.
		/// </summary>
		EventHandlerList events = null;

		private EventHandlerList Events {
			get {
				if( events == null )
					events = new EventHandlerList();
				return events;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged {
			add { Events.AddHandler( EVENT_PROPERTYCHANGED, value ); }
			remove { Events.RemoveHandler( EVENT_PROPERTYCHANGED, value ); }
		}

		/// <summary>
		/// Raises PropertyChanged once for "Value" and once for "DisplayValue", each only if that
		/// property was ever read. Returns at once when no handler was ever added.
		/// </summary>
		internal void FireValuePropertyChanged() {
			if( events == null )
				return;
			PropertyChangedEventHandler handler = (PropertyChangedEventHandler)events[EVENT_PROPERTYCHANGED];
			if( handler != null ) {
				if( valuePropertyChangedArgs != null )
					handler( this, valuePropertyChangedArgs );
				if( valueDisplayPropertyChangedArgs != null )
					handler( this, valueDisplayPropertyChangedArgs );
			}
		}

		public void Dispose() {
			if( events != null )
				events.Dispose();
		}
	}

	public class InfoViewEntryFieldGroup {
		InfoViewEntry owner;
		InfoViewFieldGroup group;

		public InfoViewEntryFieldGroup( InfoViewEntry owner, InfoViewFieldGroup group ) {
			this.owner = owner;
			this.group = group;
		}

		public string Name { get { return this.group.Name; } }
		public string Title { get { return this.group.Title; } }

		/// <summary>
		/// Each enumeration creates new wrappers, so handlers attached to one enumeration's objects
		/// are not on the next one's.
		/// </summary>
		public IEnumerable<InfoViewEntryField> Fields {
			get {
				foreach( InfoViewField field in this.group.Fields )
					yield return new InfoViewEntryField( owner, field );
			}
		}
	}
}
