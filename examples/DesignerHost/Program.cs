using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using CalbeVel.InfoSources.ADO;
using CalbeVel.InfoSources.Base.Design;

namespace DesignerHost
{
	/// <summary>
	/// Edits a DataTableInfoSource over a CSV file as the designer does in an IDE: the source
	/// tree and its lists in one window, the selected component's properties in another.
	/// </summary>
	static class Program
	{
		[STAThread]
		static int Main( string[] args )
		{
			if( args.Length != 1 )
			{
				Console.Error.WriteLine( "usage: DesignerHost.exe TABLE.csv" );
				return 1;
			}
			Application.EnableVisualStyles();
			using( DesignHost design = new DesignHost() )
			{
				DataTableInfoSource source = (DataTableInfoSource)design.Host.CreateComponent( typeof( DataTableInfoSource ) );
				source.DataTable = DesignHost.ReadCsv( args[0] );
				source.Title = source.DataTable.TableName;

				PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };
				// In an IDE the designed source is the root component; here the surface's UserControl
				// root stands for it.
				design.Selection.SelectionChanged += ( s, e ) =>
					grid.SelectedObject = design.Selection.PrimarySelection == design.Host.RootComponent ? source : design.Selection.PrimarySelection;
				InfoSourceDesignerControl tree = new InfoSourceDesignerControl { Dock = DockStyle.Fill };
				tree.Designer = design.Host.GetDesigner( source );

				// The properties are a tool window of their own, as in an IDE: focus moving to the
				// grid must not leave the designer, which then selects the root component.
				Form form = new Form { Text = "InfoSource designer: " + args[0], Width = 800, Height = 760, StartPosition = FormStartPosition.Manual };
				form.Controls.Add( tree );
				Form properties = new Form { Text = "Properties", Width = 320, Height = 760, StartPosition = FormStartPosition.Manual, Left = 810, ShowInTaskbar = false };
				properties.Controls.Add( grid );
				form.Shown += ( s, e ) => properties.Show( form );
				Application.Run( form );
			}
			return 0;
		}
	}
}
