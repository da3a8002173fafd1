/*
 * Exposes the owner's entries as a read-only bindable list whose rows are record wrappers around
 * each entry. The entries are fetched lazily from the owner with the current sort arguments and
 * then cached. Applying a sort drops the cache and raises a Reset notice, so the next read fetches
 * the entries again in the new order. Adding, removing, inserting, finding and filtering are not
 * supported: these members return defaults and assert in debug builds. Initialization notices
 * follow BeginInit and EndInit.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CalbeVel.Core;
using System.ComponentModel;
using System.Diagnostics;

namespace CalbeVel.InfoViews.Base {
	class InfoViewEntries : IBindingListView, ICancelAddNew, ITypedList, ISupportInitializeNotification, IDisposable {
		InfoViewSource owner;
		IInfoEntries entries;
		bool endingEdit;
		bool initializing;

		static readonly object EVENT_INITIALIZED = new object();
		static readonly object EVENT_LISTCHANGED = new object();

		EventHandlerList events;

		/// <summary>
		/// Holds the sort descriptions sent to the owner on each fetch; ApplySort and RemoveSort
		/// change it.
		/// </summary>
		InfoSourceGetEntriesArgs args;
		/// <summary>
		/// Index and record of the last indexer read, so repeated reads of one row return the same
		/// record object; -1 means nothing is cached.
		/// </summary>
		int lastIndex = -1;
		InfoViewEntriesRecord lastEntry = null;

		public InfoViewEntries( InfoViewSource owner ) {
			this.owner = owner;
			this.args = new InfoSourceGetEntriesArgs();
			this.events = new EventHandlerList();
		}

		internal InfoViewSource Owner { get { return this.owner; } }

		/// <summary>
		/// Fetches entries from the owner on first use after construction, or after ApplySort
		/// cleared them, passing the current args.
		/// </summary>
		IInfoEntries List {
			get {
				if( this.entries == null ) {
					this.entries = owner.GetNewEntries( args );
				}
				return this.entries;
			}
		}

		public event ListChangedEventHandler ListChanged {
			add { events.AddHandler( EVENT_LISTCHANGED, value ); }
			remove { events.RemoveHandler( EVENT_LISTCHANGED, value ); }
		}
		event EventHandler ISupportInitializeNotification.Initialized {
			add { events.AddHandler( EVENT_INITIALIZED, value ); }
			remove { events.RemoveHandler( EVENT_INITIALIZED, value ); }
		}

		public virtual object AddNew() { return null; }

		/// <summary>
		/// Always signals Reset with no property, which tells bound controls to reread the whole
		/// list.
		/// </summary>
		private void FireListChanged() {
			if( events == null )
				return;
			ListChangedEventHandler handler = (ListChangedEventHandler)events[ EVENT_LISTCHANGED ];
			if( handler != null ) {
				handler( this, new ListChangedEventArgs( ListChangedType.Reset, null ) );
			}
		}

		/// <summary>
		/// Replaces all sortings. For example, one descriptor for field "Title" descending leaves
		/// args.Sortings holding the single item {Title, Descending}. The entry cache and row cache
		/// are then dropped before the Reset notice, so handlers read the new order.
		/// </summary>
		public virtual void ApplySort( ListSortDescriptionCollection sorts ) {
			args.Sortings.Clear();
			foreach( ListSortDescription sort in sorts ) {
				args.Sortings.Add( new InfoSourceGetEntriesArgs.SortDescription() { FieldName = sort.PropertyDescriptor.Name, Direction = sort.SortDirection } );
			}
			this.entries = null;	//forget cached entries
			this.lastIndex = -1;
			FireListChanged();
		}
		public virtual void ApplySort( PropertyDescriptor property, ListSortDirection sort ) {
			ListSortDescriptionCollection sorts = new ListSortDescriptionCollection( 
				new ListSortDescription[] { new ListSortDescription( property, sort ) } );
			ApplySort( sorts );
		}

		public virtual void Clear() { Debug.Assert( false ); }
		/// <summary>
		/// value must be an InfoViewEntriesRecord, otherwise the cast throws; records match by the
		/// entry they wrap, not by object identity.
		/// </summary>
		public virtual bool Contains( object value ) {
			InfoViewEntriesRecord record = (InfoViewEntriesRecord)value;
			return List.IndexOf( record.Origin ) >= 0;
		}
		/// <summary>
		/// Enumerates fresh records, so the copied items are not the record cached by the indexer.
		/// </summary>
		public virtual void CopyTo( Array arr, int index ) {
			foreach( object item in this ) {
				arr.SetValue( item, index++ );
			}
		}
		/// <summary>
		/// Disposes only the record cached by the indexer, and only if it is not disposed already.
		/// </summary>
		public virtual void Dispose() {
			if( lastEntry != null ) {
				if( !lastEntry.IsDisposed )
					lastEntry.Dispose();
				lastEntry = null;
			}
		}
		public void EndEdit() {
			if( endingEdit ) return;
			try {
				endingEdit = true;

			}
			finally {
				endingEdit = false;
			}
		}
		private void EndInitCore() {
			this.initializing = false;
			OnInitialized();
		}
		public virtual int Find( PropertyDescriptor prop, object key ) { Debug.Assert( false ); return 0; }
		public int Find( string propertyName, object key ) { Debug.Assert( false ); return 0; }
		/// <summary>
		/// Yields a new record for each entry on every enumeration.
		/// </summary>
		public virtual IEnumerator GetEnumerator() {
			foreach( IInfoEntry entry in this.List ) {
				yield return new InfoViewEntriesRecord( entry, owner );
			}
		}
		/// <summary>
		/// Only top-level properties are expected; the owner supplies the record columns.
		/// </summary>
		public PropertyDescriptorCollection GetItemProperties( PropertyDescriptor[] listAccessors ) {
			Debug.Assert( listAccessors == null );
			return Owner.GetRecordProperties();
		}
		public virtual string GetListName( PropertyDescriptor[] listAccessors ) { return owner.Name; }
		public virtual int IndexOf( object value ) {
			return this.List.IndexOf( ( (InfoViewEntriesRecord)value ).Origin );
		}
		public virtual void Insert( int index, object value ) { Debug.Assert( false ); }

		private void OnInitialized() {
			EventHandler handler = (EventHandler)events[ EVENT_INITIALIZED ];
			if( handler != null ) {
				handler( this, EventArgs.Empty );
			}
		}
		public virtual int Add( object value ) { Debug.Assert( false ); return 0; }
		public virtual void Remove( object value ) { Debug.Assert( false ); }
		public virtual void RemoveAt( int index ) { Debug.Assert( false ); }
		
		public virtual void RemoveFilter() { }
		public virtual void RemoveSort() {
			args.Sortings.Clear();
		}
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		public virtual void ResetAllowNew() { }
		public void ResetBindings( bool metadataChanged ) { }

		void IBindingList.AddIndex( PropertyDescriptor property ) { Debug.Assert( false ); }
		void IBindingList.RemoveIndex( PropertyDescriptor prop ) { Debug.Assert( false ); }
		void System.ComponentModel.ICancelAddNew.CancelNew( int position ) { }
		void System.ComponentModel.ICancelAddNew.EndNew( int position ) { }
		void System.ComponentModel.ISupportInitialize.BeginInit() {
			// Marks the list as not initialized until EndInit, which IsInitialized reports.
			this.initializing = true;
		}
		void System.ComponentModel.ISupportInitialize.EndInit() {
			EndInitCore();
		}

		public virtual bool AllowEdit { get { return false; } }
		/// <summary>
		/// The setter accepts only false, which is checked by a debug assertion.
		/// </summary>
		public virtual bool AllowNew { get { return false; } set { Debug.Assert( value == false ); } }
		public virtual bool AllowRemove { get { return false; } }
		public virtual int Count { get { return this.List.GetCount(); } }
		public bool IsBindingSuspended { get { return false; } }
		public virtual bool IsFixedSize { get { return false; } }
		public virtual bool IsReadOnly { get { return true; } }
		public virtual bool IsSorted { get { return this.args.Sortings.Count > 0; } }
		
		public virtual bool IsSynchronized { get { return false; } }
		public virtual object this[ int index ] {
			get {
				// Reading the same index twice returns the same record. Reading a different index
				// builds a new record from the cached entries and replaces the cache.
				if( index != lastIndex ) {
					lastIndex = index;
					lastEntry = new InfoViewEntriesRecord( this.List.GetItem( index ), owner );
				}
				return lastEntry;
			}
			// Rows cannot be replaced; setting always throws NotSupportedException.
			set { throw new NotSupportedException( "BindingSource doesn't support indexed item replace" ); }
		}
		public virtual ListSortDescriptionCollection SortDescriptions {
			get { Debug.Assert( false ); return null; }
		}
		public virtual object SyncRoot { get { return this; } }
		public virtual ListSortDirection SortDirection {
			get { Debug.Assert( false ); return ListSortDirection.Ascending; }
		}
		public virtual PropertyDescriptor SortProperty { get { Debug.Assert( false ); return null; } }
		/// <summary>
		/// Support for both simple and advanced sorting is whatever the owner reports.
		/// </summary>
		public virtual bool SupportsAdvancedSorting { get { return Owner.SupportsSorting; } }
		public virtual bool SupportsChangeNotification { get { return true; } }
		public virtual bool SupportsFiltering { get { return false; } }
		public virtual string Filter {
			get { Debug.Assert( false ); return null; }
			set { Debug.Assert( false ); }
		}
		public bool SupportsSearching { get { return false; } }
		public virtual bool SupportsSorting { get { return Owner.SupportsSorting; } }

		bool ISupportInitializeNotification.IsInitialized { get { return !this.initializing; } }
	}
}
