using System;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;

using CalbeVel.Core;

namespace CalbeVel.InfoSources.Base
{
	/// <summary>
	/// Represents info source field.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public abstract class InfoField : IInfoField, IInfoSourceOwnedObject, IComponent
	{
		#region Event keys

			/// <summary>
			/// Static key objects are matched by identity and shared by all instances. Each
			/// instance keeps its own handlers under them.
			/// </summary>
			private static object EVENT_GETENUMVALUES = new object();
			private static object EVENT_DISPOSE = new object();

		#endregion

		#region Variables

			// General events

				private EventHandlerList events;

			// General

				private InfoSource owner;
				private ISite site;
				private string title = string.Empty;
				private string name = string.Empty;
				private bool readOnly = false;
				private bool gridVisible = true;
				/// <summary>
				/// Initial values here must match the DefaultValue attributes on the properties, or
				/// the designer will serialize values that were never changed.
				/// </summary>
				private int order = 99;
				private int editGroupOrder = 99;
				private InfoFieldGroup editGroup = null;
				private BaseDataType dataType = null;
				private BaseDataType.PersistenceType persistenceType = BaseDataType.PersistenceType.Volatile;
				private bool enabled = true;

			// Enum

				private bool isEnum = false;

			// Referencing

				private InfoSource referencedInfoSource = null;
				private string referencedFieldName = string.Empty;
				private string referencedDisplayFieldName = string.Empty;

		#endregion

		#region Constructors & initialization

			/// <summary>
			/// Initializes a new instance of the <see cref="InfoField"/> class.
			/// </summary>
			public InfoField()
			{
				Init();
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="InfoField"/> class using the specified container.
			/// </summary>
			public InfoField(System.ComponentModel.IContainer container)
			{
				// Adding to the container gives the component its site, and Name can take its
				// value from that site.
				container.Add(this);
				Init();
			}

			void Init()
			{
			}

			#region IInfoSourceOwnedObject Members

			/// <summary>
			/// Gets the owner.
			/// Sets this field's owner and makes it possible to unwrap field value from the owner's entries.
			/// </summary>
			/// <value>The owner.</value>
			[Browsable(false)]
			public InfoSource Owner
			{
				get { return owner; }
			}

			/// <summary>
			/// Implemented explicitly, so the owner can only be set through IInfoSourceOwnedObject.
			/// Owner itself stays read-only.
			/// </summary>
			void IInfoSourceOwnedObject.SetOwner(InfoSource value)
			{
				owner = value;
			}

			#endregion

		#endregion

		#region Value access

			/// <summary>
			/// Gets the field value of the specified object.
			/// </summary>
			/// <param name="obj">The object holding the value.</param>
			/// <returns>The field value.</returns>
			public abstract object GetValue(object obj);

			/// <summary>
			/// Sets the field value of the specified object.
			/// </summary>
			/// <param name="obj">The object holding the value.</param>
			/// <param name="value">The new value.</param>
			public abstract void SetValue(object obj, object value);

		#endregion

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="InfoField"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		[Description("")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>Name.</value>
		[Description("Unique (within the InfoSource) field name")]
		[Browsable(false)]
		public string Name
		{
			get
			{
				string s = name;
				// An empty name falls back to the site name, and the result is never null. With
				// name empty and a site named field1, Name is field1.
				if (string.IsNullOrEmpty(s) && Site != null) s = Site.Name;
				if (s == null) s = string.Empty;
				return s;
			}
			set
			{
				name = value;
				// Null is stored as empty, so the getter's fallback to the site name covers both
				// cases.
				if (name == null) name = string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the title. Equivalent to HeaderText of DataGridView.
		/// </summary>
		/// <value>Title.</value>
		[Category("General")]
		[DefaultValue("")]
		[Description("Is used for labels, column titles and things like that")]
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is read only. 
		/// Equivalent to ReadOnly of DataGridView columns.
		/// </summary>
		/// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
		[DefaultValue(false)]
		[Description("Is the field for read only")]
		[Category("General")]
		public bool IsReadOnly
		{
			get { return readOnly; }
			set { readOnly = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is grid visible. Equivalent to (Grid.Columns[DisplayName].Visible).
		/// </summary>
		/// <value><c>true</c> if this instance is grid visible; otherwise, <c>false</c>.</value>
		[Description("Is the field allowed to be shown in a grid")]
		[Category("General")]
		[DefaultValue(true)]
		public bool IsGridVisible
		{
			get { return gridVisible; }
			set { gridVisible = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether fields values are in set of predefined values.
		/// </summary>
		[DefaultValue(false)]
		[Description("If the field may have only one of predefined values")]
		[Category("General")]
		public bool IsEnum
		{
			get { return isEnum; }
			set { isEnum = value; }
		}

		/// <summary>
		/// Gets or sets the order. Equivalent to DisplayIndex of DataGridView.
		/// </summary>
		/// <value>Order.</value>
		[Category("General")]
		[DefaultValue(99)]
		[Browsable(false)]
		[Description("Field order")]
		public int Order
		{
			get { return order; }
			set { order = value; }
		}

		/// <summary>
		/// Gets or sets the field edit group order. Is used sort fields within the Edit group.
		/// </summary>
		/// <value>EditGroupOrder.</value>
		[Description("Field order within the edit group")]
		[DefaultValue(99)]
		[Category("Groups")]
		public int EditGroupOrder
		{
			get { return editGroupOrder; }
			set { editGroupOrder = value; }
		}

		/// <summary>
		/// Gets or sets the field edit group.
		/// </summary>
		/// <value>The edit group.</value>
		[DefaultValue(null)]
		[Description("Field edit group")]
		[Category("Groups")]
		public InfoFieldGroup EditGroup
		{
			get { return editGroup; }
			set { editGroup = value; }
		}

		/// <summary>
		/// Gets or sets the persistence type.
		/// </summary>
		/// <value>Persistence type.</value>
		[Category("General")]
		[DefaultValue(BaseDataType.PersistenceType.Volatile)]
		[Description("")]
		public BaseDataType.PersistenceType PersistenceType
		{
			get { return persistenceType; }
			set { persistenceType = value; }
		}

		/// <summary>
		/// Gets or sets the type of field's values.
		/// Use this value if you need IntType/StringType/.../EnumType but don't have parametrized type (IntDataType/StringDataType/.../EnumDataType).
		/// If designed type if EnumType then IsEnum becames true.
		/// </summary>
		/// <value>Field values type.</value>
		/// <remarks>See also DataTypeParams.</remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Field values type")]
		[Category("General")]
		[DefaultValue(BaseDataType.Type.None)]
		public BaseDataType.Type DataTypeKind
		{
			get
			{
				// The kind is not stored. It is read from DataTypeParams, with null meaning None,
				// which is why this property is hidden from designer serialization and
				// DataTypeParams carries the state.
				if (DataTypeParams == null)
					return BaseDataType.Type.None;
				else
					return DataTypeParams.Kind;
			}
			set
			{
				// Setting the kind it already has returns here. The existing DataTypeParams and
				// their parameters are kept rather than replaced by a fresh, empty instance.
				if (value == DataTypeKind)
					return;
				switch (value)
				{
					case BaseDataType.Type.None:		DataTypeParams = null; break;
					case BaseDataType.Type.String:		DataTypeParams = new StringDataType(string.Empty); break;
					case BaseDataType.Type.Integer:		DataTypeParams = new IntDataType(string.Empty); break;
					case BaseDataType.Type.Boolean:		DataTypeParams = new BoolDataType(string.Empty); break;
					case BaseDataType.Type.Float:		DataTypeParams = new FloatDataType(string.Empty); break;
					case BaseDataType.Type.DateTime:	DataTypeParams = new DateTimeDataType(string.Empty); break;
					// Choosing Enum also turns IsEnum on. Switching to another kind later never
					// turns it back off.
					case BaseDataType.Type.Enum:
						DataTypeParams = new EnumDataType(string.Empty); 
						IsEnum = true;
						break;
					// Unknown kinds throw before any assignment, so DataTypeParams stays as it
					// was.
					default: throw new NotImplementedException(string.Format("Unsupported DataTypeKind: {0}", value));
				}
			}
		}

		/// <summary>
		/// Gets or sets the parameters of field's type.
		/// </summary>
		[Description("")]
		[Category("General")]
		public BaseDataType DataTypeParams
		{
			get { return dataType; }
			set { dataType = value; }
		}

		internal IDataTypeTraits DataTypeTraits
		{
			get
			{
				// This is never null. A field without DataTypeParams uses the one shared
				// DummyDataTraits instance.
				if (DataTypeParams == null)
					return SimpleSigleton<DummyDataTraits>.Instance;
				else
					return DataTypeParams.Traits;
			}
		}

		/// <summary>
		/// Gets or sets the name of the referenced info source.
		/// </summary>
		[Category("Referencing")]
		[DefaultValue(null)]
		[Description("An InfoSource to which the field is referenced")]
		public InfoSource ReferencedInfoSource
		{
			get { return referencedInfoSource; }
			set { referencedInfoSource = value; }
		}

		/// <summary>
		/// Gets or sets the name of the referenced field.
		/// </summary>
		[Description("Field name within the Referenced InfoSource")]
		[Category("Referencing")]
		[DefaultValue("")]
		public string ReferencedFieldName 
		{
			get { return referencedFieldName; }
			set { referencedFieldName = value; }
		}
	
		/// <summary>
		/// Gets or sets the name of the referenced field for displaying.
		/// </summary>
		[DefaultValue("")]
		[Description("Optional field name (from the the Referenced InfoSource) to display it's value instead of Referenced Field")]
		[Category("Referencing")]
		public string ReferencedDisplayFieldName
		{
			get { return referencedDisplayFieldName; }
			set { referencedDisplayFieldName = value; }
		}

		#region GetXxx

			string IInfoField.GetName()
			{
				return Name;
			}

			string IInfoField.GetTitle()
			{
				return Title;
			}

			bool IInfoField.GetIsReadOnly()
			{
				return IsReadOnly;
			}

			bool IInfoField.GetIsGridVisible()
			{
				return IsGridVisible;
			}

			bool IInfoField.GetIsEnum()
			{
				return IsEnum;
			}

			IEnumerable<IInfoFieldEnumItem> IInfoField.GetEnumValues()
			{
				// A subscribed OnGetEnumValues handler takes precedence. The reflection path below
				// runs only when no handler is attached.
				OnGetInfoFieldEnumValues e = (OnGetInfoFieldEnumValues)Events[EVENT_GETENUMVALUES];
				if (e == null)
				{
					// Without an EnumDataType that holds an EnumType, the result is null rather
					// than an empty list.
					EnumDataType et = DataTypeParams as EnumDataType;
					if (et != null && et.EnumType != null)
					{
						List<IInfoFieldEnumItem> items = new List<IInfoFieldEnumItem>();
						// There is one item per value, in Enum.GetValues order. Value is the
						// member name, not the number. Title is the member's Description attribute
						// text, or else the name. A member Red marked with Description "Crimson"
						// gives Title Crimson and Value Red.
						foreach (var v in Enum.GetValues(et.EnumType))
						{
							string vs = v.ToString();
							FieldInfo fi = et.EnumType.GetField(vs);
							DescriptionAttribute[] da = (DescriptionAttribute[]) fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
							InfoFieldEnumItem item = new InfoFieldEnumItem()
							{
								Title = da.Length > 0 ? da[0].Description : vs,
								Value = vs,
							};
							items.Add(item);
							
						}
						return items;
					}
					else
						return null;
				}
				else
				{
					GetInfoFieldEnumValuesArgs args = new GetInfoFieldEnumValuesArgs();
					// Every attached handler sees the same args, so the last one to set Items
					// wins. Items is returned as left, null included.
					e(this, args);
					return args.Items;
				}
			}

			IDataType IInfoField.GetType()
			{
				return DataTypeParams;
			}

			int IInfoField.GetOrder()
			{
				return Order;
			}

			int IInfoField.GetEditGroupOrder()
			{
				return EditGroupOrder;
			}

			IInfoFieldGroup IInfoField.GetEditGroup()
			{
				return EditGroup;
			}

			string IInfoField.GetReferencedInfoSourceName()
			{
				// Returns null, not an empty string, when no source is referenced.
				if (ReferencedInfoSource != null)
					return ReferencedInfoSource.Name;
				else
					return null;
			}

			string IInfoField.GetReferencedFieldName()
			{
				return ReferencedFieldName;
			}

			string IInfoField.GetReferencedDisplayFieldName()
			{
				return ReferencedDisplayFieldName;
			}

		#endregion

		#region Event declarations

			/// <summary>
			/// Is rised to request enumerated values of the field.
			/// </summary>
			public event OnGetInfoFieldEnumValues OnGetEnumValues
			{
				add { Events.AddHandler(EVENT_GETENUMVALUES, value); }
				remove { Events.RemoveHandler(EVENT_GETENUMVALUES, value); }
			}

			/// <summary>
			/// You can subscribe to this event to perform necesssary actions when the objects are disposed.
			/// Occurs in response to a call to Dispose method.
			/// This event is occured before Container.Remove.
			/// </summary>
			public event System.EventHandler Disposed
			{
				add { Events.AddHandler(EVENT_DISPOSE, value); }
				remove { Events.RemoveHandler(EVENT_DISPOSE, value); }
			}

		#endregion

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			// Dispose locks on this instance. The component is taken out of its container first,
			// then Disposed handlers run, then the handler list is dropped.
			Monitor.Enter(this);
			try
			{
				// Remove from the site. This will also Dispose the object
				if (site != null && site.Container != null) site.Container.Remove(this);

				// A null list means no handler was ever added. After the first Dispose the list is
				// null, so a repeated call does not raise Disposed again unless a handler was
				// added in between.
				if (events != null)
				{
					// For anybody who needs to know about disposing
					System.EventHandler eh = (System.EventHandler)Events[EVENT_DISPOSE];
					if (eh != null) eh(this, System.EventArgs.Empty);

					events.Dispose();
					events = null;
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		#endregion

		#region IComponent Members

		/// <summary>
		/// Site object assigned to the curent component.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ISite Site
		{
			get { return site; }
			set { site = value; }
		}

		/// <summary>
		/// Event list for event managment
		/// </summary>
		protected EventHandlerList Events
		{
			get
			{
				// Created on first use, so a component with no handlers never allocates a list.
				if (events == null)
				{
					events = new EventHandlerList();
				}
				return events;
			}
		}

		#endregion
	}
}
