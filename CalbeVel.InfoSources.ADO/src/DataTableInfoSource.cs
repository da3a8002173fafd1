using System.Xml.Serialization;
using System.Collections;
using System.Data;
using System.ComponentModel;



using CalbeVel.InfoSources.Base;
using CalbeVel.InfoSources.Base.Design;


using CalbeVel.InfoSources.ADO.Design;


namespace CalbeVel.InfoSources.ADO
{
	/// <summary>
	/// Providing an interface to a DataTable of a dataset.
	/// </summary>
	[InfoSourceDesignTimeExtension(typeof(DataTableInfoSourceDesignTimeExtension))]
	public class DataTableInfoSource : AbstractListInfoSource
	{
		#region DataTableInfoSource-Designer generated code

		/// <summary>
		/// Overrides Dipose in order to destroy contained components
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code

		/// <summary>
		/// Initializes the component container
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region DataTableInfoSource-Members

		
		private DataTable dataTable = null;
		#endregion

		#region DataTableInfoSource-Constructors

 		/// <summary>
		/// Constructor
		/// </summary>
		public DataTableInfoSource()
		{
			Init();
		}

		/// <summary>
		/// Constructor using a container
		/// </summary>
		public DataTableInfoSource(System.ComponentModel.IContainer container)
		{
			// Adding to the container lets the container dispose this component along with itself.
			container.Add(this);
			Init();
		}

		private void Init()
		{
			InitializeComponent();
		}
		#endregion

		#region DataTableInfoSource-Access Methods

		/// <summary>
		/// Source data table reference
		/// </summary>
		[Category("General"), 
		Description("Source data table reference"),
		DefaultValue(null)]
		public DataTable DataTable
		{
			get { 
				return dataTable; 
			} 
			set { 
				dataTable = value;
			}
		}
		#endregion

		#region DataTableInfoSource-public methods
		/// <summary>
		/// Gets the IList which is to be used
		/// </summary>
		protected override IList GetInternalList()
		{
			// With no table assigned, the list is null rather than empty.
			if(DataTable==null)
				return null;
			// A new wrapper is built on each call, so a table assigned later takes effect on the
			// next request.
			return new DataRowCollectionIList(DataTable.Rows);
		}

		/// <summary>
		/// Creates an empty item
		/// </summary>
		protected override object CreateEmptyItem()
		{
			// NewRow gives a detached row with the table's columns and defaults; it is not in Rows
			// until added. DataTable must be set before this is called.
			return DataTable.NewRow();
		}
		#endregion
	}
}
