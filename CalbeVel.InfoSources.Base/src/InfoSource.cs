/*
 * Defines an abstract designer-hosted component that sits in a tree of sources and exposes its
 * nested sources, fields, commands and icons to consumers through the explicit IInfoSource
 * methods. Subclasses supply the data through the abstract entry members, and the base class turns
 * entries into objects with UnwrapEntry. GetData and SetData move field values as packed binary
 * streams, resolving field names against Fields in the order given. Refresh, edit and create
 * requests are wrapped as messages and sent to the root owner, which runs each one at once or
 * queues it in a batch installed with SetMessageBatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using CalbeVel.InfoSources.Base.Design;

using CalbeVel.Core;

namespace CalbeVel.InfoSources.Base
{
	/// <summary>
	/// Abstract base for data sources; a subclass must implement UnwrapEntry, GetMaxEntryCount,
	/// GetEntries and CreateEmptyEntry, which every data path in this class relies on.
	/// </summary>
	[ DesignerSerializer( typeof(BaseRootCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.TypeCodeDomSerializer) )]
	[ ToolboxItem(false) ]
	[ DesignTimeVisible(false) ]
	[ Designer( typeof( InfoSourceDesigner ), typeof(System.ComponentModel.Design.IRootDesigner) ) ]
	public abstract class InfoSource : System.ComponentModel.Component, IInfoSource, IInfoSourceOwnedObject
	{
		private string title = string.Empty;
		private string name = string.Empty;
		private bool enabled = true;
		private bool isDummy = false;
		/// <summary>
		/// The four member lists are created in Init with this source passed to their constructors,
		/// and are exposed read-only, so they are never replaced after construction.
		/// </summary>
		private InfoSourceList sources;
		private InfoFieldList fields;
		private InfoFieldGroupList fieldGroups;
		private InfoCommandList commands;
		/// <summary>
		/// While null, dispatched messages proceed at once; otherwise they are added to this batch.
		/// </summary>
		private CallbackMessageBatch cBatch = null;
		/// <summary>
		/// Filled and emptied only through IInfoSource.SetCallbacks; List.Add does not reject
		/// duplicates, so the same callbacks object can be registered twice.
		/// </summary>
		private List<IInfoSourceCallbacks> callbacks;
		private InfoSource owner;
		/// <summary>
		/// Matches the DefaultValue(99) on Order, so the designer does not serialize the initial
		/// value.
		/// </summary>
		private int order = 99;
		private IconStack icons;
		private InfoCommand listDoubleClickCommand = null;
		private bool allowsInplaceEdit = false;
		private bool needsEditBuffer = true;
		private System.ComponentModel.IContainer components = null;

		public InfoSource()
		{
			Init();
		}

		/// <summary>
		/// Container.Add runs before Init and sites the component, so Site.Name is available to the
		/// Name getter from then on.
		/// </summary>
		public InfoSource( System.ComponentModel.IContainer container ) 
		{
			container.Add(this);
			Init();
		}

		/// <summary>
		/// Both constructors call this; the lists must exist before InitializeComponent or any
		/// property access, since the getters return them without null checks.
		/// </summary>
		private void Init()
		{
			sources = new InfoSourceList(this);
			fields = new InfoFieldList(this);
			fieldGroups = new InfoFieldGroupList(this);
			commands = new InfoCommandList(this);
			callbacks = new System.Collections.Generic.List<IInfoSourceCallbacks>();
			icons = new IconStack();

			InitializeComponent();
		}

		#region Utility definitions

		/// <summary>
		/// Argument to Find; FieldName is resolved through the Fields indexer and FieldValue
		/// becomes the value of a single filter.
		/// </summary>
		public class FindArgs
		{
			public string FieldName { get; set; }
			public object FieldValue { get; set; }
		}

		#endregion

		#region Owner definitions

		/// <summary>
		/// Null for a source with no owner, which RootOwner and IsChildOf treat as the root of the
		/// tree.
		/// </summary>
		[ Browsable(false) ]
		public InfoSource Owner
		{
			get 
			{ 
				return owner; 
			}
		}

		// This method explicitly implements IInfoSourceOwnedObject.SetOwner method.
		void IInfoSourceOwnedObject.SetOwner(InfoSource value)
		{
			owner = value;
		}

		#endregion

		// IInfoSource implementation

		#region Public properties

		[ Description("If the InfoSource is enabled") ]
		[ DefaultValue(true) ]
		[ Category("General") ]
		public bool IsEnabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		[ Description("If the InfoSource used only as titled tree node and doesn't have it's own data") ]
		[ DefaultValue(false) ]
		[ Category("General") ]
		public bool IsDummy
		{
			get { return isDummy; }
			set { isDummy = value; }
		}

		[ Description("InfoSource's list order") ]
		[ DefaultValue(99) ]
		[ Category("General") ]
		[ Browsable(false) ]
		public int Order
		{
			get { return order; }
			set { order = value; }
		}

		[ Description("If the inplace (in a grid cell, for instance) entry editing is allowed") ]
		[ DefaultValue(false) ]
		[ Category("General") ]
		public bool AllowsInplaceEdit
		{
			get { return allowsInplaceEdit; }
			set { allowsInplaceEdit = value; }
		}

		[ Description("If editing of the InfoSource entries must be buffered (with Cancel/Apply buttons)") ]
		[ DefaultValue(true) ]
		[ Category("General") ]
		public bool NeedsEditBuffer
		{
			get { return needsEditBuffer; }
			set { needsEditBuffer = value; }
		}

		[ Description("InfoSource's icons") ]
		[ DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ) ]
		[ Editor( typeof(IconStackEditor), typeof(System.Drawing.Design.UITypeEditor) ) ]
		[ Category("General") ]
		[ MergableProperty(false) ]
		public IconStack Icons
		{
			get { return icons; }
			set { icons = value; }
		}

		/// <summary>
		/// Getter falls back in order: the assigned name, then the site name, then the type's full
		/// name; for example, with name empty and Site.Name "src1" it returns "src1", and with no
		/// site it returns GetType().FullName. The setter turns null into an empty string so the
		/// first check stays consistent.
		/// </summary>
		[ Browsable(false) ]
		public string Name
		{
			get
			{
				// Name property must always return unique name
				string res = name;
				if( string.IsNullOrEmpty(res) && this.Site != null ) res = this.Site.Name;

				if( string.IsNullOrEmpty(res) ) res = this.GetType().FullName;
				return res;
			}
			set { name = value; if( name == null ) name = string.Empty; }
		}

		[ Description("InfoSource's title") ]
		[ DefaultValue("") ]
		[ Category("General") ]
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		[ Description("Command to be executed when user doubleclicks a grid row") ]
		[ DefaultValue(null) ]
		[ Category("General") ]
		public InfoCommand ListDoubleClickCommand
		{ 
			get { return listDoubleClickCommand; }
			set { listDoubleClickCommand = value; }
		}

		[ Browsable(false) ]
		[ DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ) ]
		public InfoSourceList NestedSources
		{
			get { return sources; }
		}

		[ Browsable(false) ]
		[ DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ) ]
		public InfoFieldList Fields
		{
			get { return fields; }
		}

		[ Browsable(false) ]
		[ DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ) ]
		public InfoFieldGroupList FieldGroups
		{
			get { return fieldGroups; }
		}

		[ Browsable(false) ]
		[ DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ) ]
		public InfoCommandList Commands
		{
			get { return commands; }
		}

		#endregion

		#region Public IInfoSource interface methods

		string IInfoSource.GetName()
		{
			return this.Name;
		}

		string IInfoSource.GetTitle()
		{
			return this.Title;
		}

		bool IInfoSource.GetIsDummy()
		{
			return IsDummy;
		}

		int IInfoSource.GetMaxEntryCount()
		{
			return GetMaxEntryCount();
		}

		/// <summary>
		/// Returns null rather than throwing when no double-click command is set.
		/// </summary>
		string IInfoSource.GetListDoubleClickCommandName()
		{
			if( ListDoubleClickCommand == null ) return null;
			return ListDoubleClickCommand.Name;
		}

		bool IInfoSource.GetAllowsInplaceEdit()
		{
			return AllowsInplaceEdit;
		}

		bool IInfoSource.GetNeedsEditBuffer()
		{
			return NeedsEditBuffer;
		}

		/// <summary>
		/// Subclasses override this to report sorting support; the base reports none.
		/// </summary>
		virtual protected bool SupportsSorting
		{
			get
			{
				return false;
			}
		}

		bool IInfoSource.GetSupportsSorting()
		{
			return SupportsSorting;
		}

		/// <summary>
		/// The event fires before the list is read, so handlers may add or enable sources that then
		/// appear in the result. Only direct children are filtered here; a disabled child is left
		/// out together with everything below it.
		/// </summary>
		IInfoSourceList IInfoSource.GetChildSources()
		{	// We need to return enabled child sources only
			FireBeforeGetNestedSources();
			InfoSourceList.InterfaceContainer res 
				= new InfoSourceList.InterfaceContainer();

			foreach( InfoSource src in sources )
				if( src.IsEnabled ) res.Add(src);

			return res;
		}

		CalbeVel.Core.IInfoFieldList IInfoSource.GetFields()
		{	// We need to return enabled fields only
			InfoFieldList.InterfaceContainer res 
				= new InfoFieldList.InterfaceContainer();

			foreach( InfoField field in fields )
				if( field.Enabled ) res.Add(field);

			return res;
		}

		CalbeVel.Core.IInfoCommandList IInfoSource.GetCommands()
		{	// We need to return enabled commands only
			InfoCommandList.InterfaceContainer res 
				= new InfoCommandList.InterfaceContainer();

			foreach( InfoCommand command in commands )
				if( command.Enabled ) res.Add(command);

			return res;
		}

		/// <summary>
		/// Shorthand for the abstract overload with maxCount -1 and no filters or sorts.
		/// </summary>
		protected IInfoEntries GetEntries()
		{
			return GetEntries( -1, null, null );
		}

		/// <summary>
		/// Turns parallel name/value arrays into filter and sort objects, e.g. names ["A","B"] with
		/// values [1,2] give two filters, A=1 and B=2. The length checks are Debug.Assert only, so
		/// in release builds a shorter values array throws IndexOutOfRangeException inside the
		/// loop.
		/// </summary>
		IInfoEntries IInfoSource.GetEntries( int maxCount, string[] filterFieldNames,
			object[] filterValues, string[] sortFieldNames,
			System.ComponentModel.ListSortDirection[] sortFieldDirections )
		{
			EntryFilters filters = null;
			if( filterFieldNames != null )
			{
				Debug.Assert( filterFieldNames.Length == filterValues.Length );
				filters = new EntryFilters( filterFieldNames.Length );

				for( int i=0; i<filterFieldNames.Length; ++i ) 
					filters.Add( new EntryFilter( 
						Fields[filterFieldNames[i]],
						filterValues[i] ) );
			}

			EntrySortDescriptions sorts = null;
			if( sortFieldNames != null )
			{
				Debug.Assert( sortFieldDirections.Length == sortFieldNames.Length );
				sorts = new EntrySortDescriptions( sortFieldNames.Length );

				for( int i=0; i<sortFieldNames.Length; ++i )
					sorts.Add( new EntrySortDescription(
						Fields[sortFieldNames[i]],
						sortFieldDirections[i] ) );
			}

			return GetEntries( maxCount, filters, sorts );
		}

		/// <summary>
		/// Any action kind other than Add or Remove throws; List.Remove drops only the first
		/// matching registration.
		/// </summary>
		void IInfoSource.SetCallbacks( IInfoSourceSetCallbacksArgs args )
		{
			SourceSetCallbacksActionKind actionKind 
				= args.GetAction();

			if( actionKind == SourceSetCallbacksActionKind.Add )
				callbacks.Add( args.GetCallbacks() );
			else if( actionKind == SourceSetCallbacksActionKind.Remove )
				callbacks.Remove( args.GetCallbacks() );
			else throw new NotSupportedException( "Unsupported ActionKind" );
		}

		IImage IInfoSource.GetIcon( IInfoSourceGetIconArgs args )
		{	// Function must return copy of InfoSource's icon whose size corresponds
			// to the size passed in the parameters
			return Icons.GetStretched( args.GetHSize(), args.GetVSize(), args.GetStyle() );
		}

		/// <summary>
		/// The cast throws InvalidCastException if the command is not an InfoCommand; the owner
		/// check then rejects commands from another source before execution starts.
		/// </summary>
		IExecutionControl IInfoSource.ExecuteCommand( IExecuteCommandArgs args )
		{
			InfoCommand command = (InfoCommand)args.GetCommand();
			if( command.Owner != this )
				throw new ArgumentException( "The Command belongs to other InfoSource", "Command" );

			return command.StartExecution( args );
		}

		/// <summary>
		/// Result positions match commandNames; the entry is unwrapped once and the same object is
		/// passed to each command's CheckEnabled.
		/// </summary>
		bool[] IInfoSource.CheckCommandsEnabled( IInfoEntry currentEntry, string[] commandNames )
		{
			bool[] res = new bool[ commandNames.Length ];

			object obj = UnwrapEntry( currentEntry );

			for( int i=0; i<res.Length; ++i )
			{
				InfoCommand cmd = Commands[ commandNames[i] ];
				res[i] = cmd.CheckEnabled( obj );
			}

			return res;
		}

		#region Data accessors

		/// <summary>
		/// A null result means the entry has no object: GetData then packs default values, while
		/// SetData throws.
		/// </summary>
		protected internal abstract object UnwrapEntry( IInfoEntry entry );

		/// <summary>
		/// These iterators are lazy and walk the fields in the same order, so the traits given to
		/// the packer line up with the values packed after them.
		/// </summary>
		internal static IEnumerable<IDataTypeTraits> GetFieldDataTypeTraits( IEnumerable<InfoField> fields )
		{
			foreach( InfoField field in fields )
				yield return field.DataTypeTraits;
		}

		internal static IEnumerator<object> GetFieldDataValues( IEnumerable<InfoField> fields,
			object obj )
		{
			foreach( InfoField field in fields )
				yield return field.GetValue( obj );
		}

		/// <summary>
		/// Fields without DataTypeParams contribute a null value.
		/// </summary>
		internal static IEnumerator<object> GetDefaultFieldDataValues( IEnumerable<InfoField> fields )
		{
			foreach( InfoField field in fields )
				yield return field.DataTypeParams == null ? null : field.DataTypeParams.GetDefaultValue();
		}

		/// <summary>
		/// A null name array means all fields, returning the live Fields list itself rather than a
		/// copy; otherwise fields are resolved by name in the order given.
		/// </summary>
		internal IList<InfoField> FieldNameArrayToFields( string[] fieldNames )
		{
			List<InfoField> res = null;

			if( fieldNames == null )
				res = Fields;
			else
			{
				res = new List<InfoField>( fieldNames.Length );
				foreach( string name in fieldNames )
				{
					InfoField field = Fields[name];
					res.Add( field );
				}
			}

			return res;
		}

		/// <summary>
		/// Unknown or null objects still produce a stream of defaults, so callers always get data
		/// shaped by the requested fields.
		/// </summary>
		Stream IInfoSource.GetData( IInfoEntry entry, string[] fieldNames )
		{
			object obj = UnwrapEntry( entry );
			IList<InfoField> fieldList = FieldNameArrayToFields( fieldNames );
			FieldDataPacker packer = new FieldDataPacker( GetFieldDataTypeTraits( fieldList ) );
			
			MemoryStream memoryStream = new MemoryStream(  );
			BinaryWriter writer = new BinaryWriter( memoryStream );

			if( obj != null )
				packer.Pack( writer, GetFieldDataValues( fieldList, obj ) );
			else
				packer.Pack( writer, GetDefaultFieldDataValues( fieldList ) );

			// Rewinds so the caller reads from the first packed byte; the caller owns the returned
			// stream.
			memoryStream.Seek( 0, SeekOrigin.Begin );
			return memoryStream;
		}

		/// <summary>
		/// Writes unpacked values back in field order, which must match the order used when the
		/// stream was packed.
		/// </summary>
		void IInfoSource.SetData( IInfoEntry entry, string[] fieldNames, Stream data )
		{
			object obj = UnwrapEntry( entry );
			if( obj == null )
			{
				throw new ArgumentException( "No object found" );
			}
			IList<InfoField> fieldList = FieldNameArrayToFields( fieldNames );

			// The using block disposes the caller's stream even when unpacking or SetValue throws.
			using( data )
			{
				FieldDataUnpacker unpacker = new FieldDataUnpacker(
					GetFieldDataTypeTraits( fieldList ) );

				BinaryReader reader = new BinaryReader( data );

				IEnumerator<object> valueEnumerator = unpacker.Unpack( reader );

				// When Unpack returns null, nothing is written and neither the event nor the
				// refresh is raised.
				if( valueEnumerator != null )
				{
					foreach( InfoField field in fieldList )
					{
						valueEnumerator.MoveNext();
						field.SetValue( obj, valueEnumerator.Current );
					}

					// Handlers see the changed object before the refresh message is dispatched.
					FireAfterEntryChange( obj, entry, fieldList );
					BeginRefresh(entry);
				}
			}
		}

		#endregion

		#region Default search support (search in each record (full scan) )

		/// <summary>
		/// Default search builds one equality-style filter and lets GetEntries scan every entry;
		/// subclasses can override with an indexed lookup.
		/// </summary>
		public virtual IEnumerable<IInfoEntry> Find( FindArgs args )
		{
			EntryFilters filters = new EntryFilters(1);
			filters.Add( new EntryFilter( Fields[args.FieldName], args.FieldValue ) );
			return GetEntries( -1, filters, null );
		}

		#endregion
		#region EntryCount support (not very optimal - actually enumerates all entries

		/// <summary>
		/// Requests all entries (maxCount -1) just to compare the count with zero; a null entries
		/// result counts as empty.
		/// </summary>
		public virtual bool HasEntries()
		{
			IInfoEntries ents = GetEntries();
			return ents != null && ents.GetCount() > 0;
		}

		#endregion
		protected abstract int GetMaxEntryCount();

		protected abstract IInfoEntries GetEntries( int maxCount, 
			EntryFilters filters, EntrySortDescriptions sorts );

		protected abstract IInfoEntry CreateEmptyEntry();

		#region Callbacks support

		/// <summary>
		/// Handlers are stored in the component's Events list under a private key object, so no
		/// delegate field is needed.
		/// </summary>
		protected virtual void FireBeforeGetNestedSources()
		{
			EventHandler handler = (EventHandler)Events[EVENT_BEFORE_GETNESTEDSOURCES];
			if( handler != null )
				handler( this, EventArgs.Empty );
		}

		private static readonly object EVENT_BEFORE_GETNESTEDSOURCES = new object();

		public event EventHandler BeforeGetNestedSources
		{
			add { Events.AddHandler( EVENT_BEFORE_GETNESTEDSOURCES, value ); }
			remove { Events.RemoveHandler( EVENT_BEFORE_GETNESTEDSOURCES, value ); }
		}

		#region Entry editing support

		private static readonly object EVENT_AFTER_ENTRYCHANGE = new object();

		/// <summary>
		/// The argument object is only allocated when at least one handler is attached.
		/// </summary>
		protected virtual void FireAfterEntryChange( object obj, IInfoEntry entry,
			IEnumerable<InfoField> changedFields )
		{
			AfterEntryChangeHandler handler
				= (AfterEntryChangeHandler)Events[EVENT_AFTER_ENTRYCHANGE];

			if( handler != null )
			{
				AfterEntryChangeArgs args = new AfterEntryChangeArgs();
				args.Entry = entry;
				args.Object = obj;
				args.ChangedFields = changedFields;

				handler( this, args );
			}
		}

		public event AfterEntryChangeHandler AfterEntryChange
		{
			add { Events.AddHandler( EVENT_AFTER_ENTRYCHANGE, value ); }
			remove { Events.RemoveHandler( EVENT_AFTER_ENTRYCHANGE, value ); }
		}

		#endregion
		#endregion Callbacks support

		#endregion

		#region Internal methods

		/// <summary>
		/// Recurses up the owner chain, e.g. with A owning B and B owning C, C.RootOwner walks C to
		/// B to A and returns A.
		/// </summary>
		[ Browsable(false) ]
		internal InfoSource RootOwner
		{
			get
			{
				return owner != null ? owner.RootOwner : this;
			}
		}

		/// <summary>
		/// True when src is any ancestor, checked parent first and then upward. Passing null
		/// returns true once the root is reached, since the root's Owner is also null.
		/// </summary>
		internal bool IsChildOf( InfoSource src )
		{
			if( src == this.Owner ) return true;
			else if( this.Owner != null ) return Owner.IsChildOf( src );
			else return false;	// src isn't our parent - root is reached
		}

		internal IEnumerable<IInfoSourceCallbacks> Callbacks
		{
			get
			{
				return callbacks;
			}
		}

		internal bool IsBeingDesigned
		{
			get
			{
				return true;
			}
		}


		#region Variour dispatching support

		/// <summary>
		/// Runs the message at once unless a batch is installed on this source.
		/// </summary>
		internal void DispatchMessage( ICallbackMessage message )
		{
			if( cBatch == null )
				message.Proceed();
			else
				cBatch.Add( message );
		}

		/// <summary>
		/// Returns the previous batch so a caller can restore it afterwards; passing null goes back
		/// to immediate dispatch.
		/// </summary>
		internal CallbackMessageBatch SetMessageBatch( CallbackMessageBatch newBatch )
		{
			CallbackMessageBatch res = cBatch;
			cBatch = newBatch;

			return res;
		}
		
		#endregion

		protected bool HasCallbacks
		{
			get { return callbacks.Count > 0; }
		}

		#region Reflection support

		/// <summary>
		/// Messages go through RootOwner, so only a batch installed on the root source affects
		/// requests from anywhere in the tree.
		/// </summary>
		public void BeginRefresh( IInfoEntry entry )
		{
			RootOwner.DispatchMessage
				( new InfoSourceRefreshMessage()
					{
						Source = this,
						Entry = entry
					}
				);
		}

		/// <summary>
		/// Dispatches a refresh message whose Entry is null.
		/// </summary>
		public void BeginRefresh()
		{
			BeginRefresh(null);
		}

		/// <summary>
		/// Dummy sources are rejected before any message is built.
		/// </summary>
		public void BeginEdit( IInfoEntry entry )
		{
			if( this.IsDummy ) 
				throw new NotSupportedException( "Dummy InfoSources don't support any object editing" );

			RootOwner.DispatchMessage
				( new InfoSourceEditEntryMessage()
					{
						Source = this,
						Entry = entry
					}
				);
		}

		/// <summary>
		/// CreateEmptyEntry is called now, when the message is built, even if the message is then
		/// only queued in a batch.
		/// </summary>
		public void BeginCreate()
		{
			if( this.IsDummy ) 
				throw new NotSupportedException( "Dummy InfoSources don't support new record creation" );

			RootOwner.DispatchMessage
				( new InfoSourceCreateEntryMessage()
					{
						Source = this,
						Entry = CreateEmptyEntry()
					}
				);
		}

		#endregion
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on explicit disposal, not from a finalizer; the base
			// Dispose always runs afterwards.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
