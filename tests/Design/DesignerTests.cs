/*
 * Each test gets a fresh fixture with a DataTableInfoSource component shown in an
 * InfoSourceDesignerControl on a visible form, and every ComponentChanged event is recorded.
 * Private controls and handlers are reached by reflection. The tests check that adding, removing
 * and moving sources, fields and commands keep the tree, the lists, the model collections and
 * their Order values in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalbeVel.InfoSources.ADO;
using CalbeVel.InfoSources.Base;
using CalbeVel.InfoSources.Base.Design;
using DesignerHost;
using Xunit;

namespace CalbeVel.Tests.Design
{
	/// <summary>
	/// The designer controls in a form over a DesignSurface, as the DesignerHost example shows
	/// them; buttons are pressed by calling their click handlers.
	/// </summary>
	public class DesignerTests : IDisposable
	{
		readonly DesignHost design = new DesignHost();
		readonly Form form = new Form();
		readonly InfoSourceDesignerControl control = new InfoSourceDesignerControl { Dock = DockStyle.Fill };
		readonly DataTableInfoSource root;
		readonly List<string> changes = new List<string>();

		public DesignerTests()
		{
			root = (DataTableInfoSource)design.Host.CreateComponent( typeof( DataTableInfoSource ) );
			form.Controls.Add( control );
			form.Show();
			control.Designer = design.Host.GetDesigner( root );
			IComponentChangeService cs = (IComponentChangeService)design.Host.GetService( typeof( IComponentChangeService ) );
			// Entries look like objectListInfoSource3.Order=2; tests compare this list whole or
			// search it.
			cs.ComponentChanged += ( s, e ) => changes.Add( ( (IInfoSourceOwnedObject)e.Component ).Name + "." + e.Member.Name + "=" + e.NewValue );
		}

		public void Dispose()
		{
			form.Dispose();
			design.Dispose();
		}

		/// <summary>
		/// Reads a private instance field by name; a wrong name makes GetField return null and the
		/// call throw.
		/// </summary>
		static T Get<T>( object o, string field )
		{
			return (T)o.GetType().GetField( field, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( o );
		}

		static void Press( object o, string handler )
		{
			o.GetType().GetMethod( handler, BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( o, new object[] { o, null } );
		}

		TreeView Tree { get { return Get<TreeView>( control, "tvSources" ); } }

		InfoSourceOwnedListDesignerControl FieldsList
		{
			get { return Get<InfoSourceOwnedListDesignerControl>( Get<InfoSourceContentsDesignerControl>( control, "contentsDesignerControl" ), "ctrlFieldsDesigner" ); }
		}

		/// <summary>
		/// The node of under is selected first because the designer adds a newly created source
		/// below the selected node, as the first test checks.
		/// </summary>
		InfoSource AddSource( InfoSource under )
		{
			Tree.SelectedNode = Find( Tree.Nodes, under );
			return (InfoSource)design.Host.CreateComponent( typeof( ObjectListInfoSource ) );
		}

		/// <summary>
		/// Depth-first search by reference equality of Tag; null when no node holds the object.
		/// </summary>
		static TreeNode Find( TreeNodeCollection nodes, object tag )
		{
			foreach( TreeNode n in nodes )
			{
				if( n.Tag == tag ) return n;
				TreeNode found = Find( n.Nodes, tag );
				if( found != null ) return found;
			}
			return null;
		}

		/// <summary>
		/// Renders a node and its children as text, for example this(a(b),c).
		/// </summary>
		static string Shape( TreeNode node )
		{
			return node.Nodes.Count == 0 ? node.Text : node.Text + "(" + string.Join( ",", node.Nodes.Cast<TreeNode>().Select( Shape ) ) + ")";
		}

		/// <summary>
		/// The nested sources' names, marked with '!' where Order is not the list position.
		/// </summary>
		static string Shape( InfoSource source )
		{
			return source.NestedSources.Count == 0 ? source.Name
				: source.Name + "(" + string.Join( ",", source.NestedSources.Select( ( s, i ) => Shape( s ) + ( s.Order == i ? "" : "!" ) ) ) + ")";
		}

		/// <summary>
		/// Names come from DesignHost's NameCreationService, so the sources are
		/// objectListInfoSource1 to 3 in creation order; the top tree node reads this.
		/// </summary>
		[Fact]
		public void AddedSourcesNestUnderTheSelectedNodeAndRemoveGoes()
		{
			InfoSource a = AddSource( root );
			InfoSource b = AddSource( a );
			Assert.Equal( "objectListInfoSource1", a.Name );
			Assert.Same( a, root.NestedSources.Single() );
			Assert.Same( b, a.NestedSources.Single() );
			Assert.Same( root, a.Owner );
			Assert.Equal( "this(objectListInfoSource1(objectListInfoSource2))", Shape( Tree.Nodes[0] ) );
			AddSource( root );
			// A new source takes the next free Order among its siblings.
			Assert.Equal( "(objectListInfoSource1(objectListInfoSource2),objectListInfoSource3)", Shape( (InfoSource)root ).Substring( root.Name.Length ) );

			Tree.SelectedNode = Find( Tree.Nodes, b );
			// Removing b empties a's nested list and clears b's Site, so the component has left
			// the container.
			Press( control, "lnkRemove_LinkClicked" );
			Assert.Empty( a.NestedSources );
			Assert.Null( b.Site );
			Assert.Equal( "this(objectListInfoSource1,objectListInfoSource3)", Shape( Tree.Nodes[0] ) );
		}

		[Fact]
		public void AfterRemovingTheSelectedSourceAnAddedCommandComesOnce()
		{
			// After the removal the top node is selected again before the command is created; root
			// must then hold it once and the list view show it once.
			AddSource( root );
			Press( control, "lnkRemove_LinkClicked" );
			Tree.SelectedNode = Tree.Nodes[0];
			InfoCommand command = (InfoCommand)design.Host.CreateComponent( typeof( InfoCommand ) );
			InfoSourceOwnedListDesignerControl commands = Get<InfoSourceOwnedListDesignerControl>( Get<InfoSourceContentsDesignerControl>( control, "contentsDesignerControl" ), "ctrlCommandsDesigner" );
			Assert.Same( command, root.Commands.Single() );
			Assert.Single( Get<ListView>( commands, "lvItems" ).Items );
		}

		[Fact]
		public void MovesKeepTreeNestedSourcesAndOrdersInStep()
		{
			// Traced from this(1,2,3): up moves 3 before 2; right makes 3 the child of the sibling
			// above it, 1; down moves 1 after 2; left lifts 3 out to follow its parent. model()
			// marks with ! any source whose Order differs from its position, so tree() equal to
			// model() shows the Orders were renumbered too.
			InfoSource a = AddSource( root ), b = AddSource( root ), c = AddSource( root );
			Action<string, InfoSource> press = ( button, source ) => { Tree.SelectedNode = Find( Tree.Nodes, source ); Press( control, button ); };
			Func<string> tree = () => Shape( Tree.Nodes[0] ).Replace( "objectListInfoSource", "" );
			Func<string> model = () => Shape( (InfoSource)root ).Replace( "objectListInfoSource", "" ).Replace( root.Name, "this" );

			press( "btnItemUp_Click", c );
			Assert.Equal( "this(1,3,2)", tree() );
			Assert.Equal( tree(), model() );
			press( "btnItemRight_Click", c );
			Assert.Equal( "this(1(3),2)", tree() );
			Assert.Equal( tree(), model() );
			press( "btnItemDown_Click", a );
			Assert.Equal( "this(2,1(3))", tree() );
			Assert.Equal( tree(), model() );
			press( "btnItemLeft_Click", c );
			Assert.Equal( "this(2,1,3)", tree() );
			Assert.Equal( tree(), model() );
			Assert.Contains( "objectListInfoSource3.Order=2", changes );
		}

		[Fact]
		public void FieldsListFollowsComponentsAndMovesThroughTheChangeService()
		{
			// The fields land in root.Fields in creation order with Orders 0, 1, 2.
			InfoField f1 = (InfoField)design.Host.CreateComponent( typeof( MappedInfoField ) );
			InfoField f2 = (InfoField)design.Host.CreateComponent( typeof( MappedInfoField ) );
			InfoField f3 = (InfoField)design.Host.CreateComponent( typeof( MappedInfoField ) );
			ListView items = Get<ListView>( FieldsList, "lvItems" );
			Assert.Equal( new[] { f1, f2, f3 }, root.Fields );
			Assert.Equal( new[] { 0, 1, 2 }, root.Fields.Select( f => f.Order ) );
			Assert.Equal( new[] { "mappedInfoField1", "mappedInfoField2", "mappedInfoField3" }, items.Items.Cast<ListViewItem>().Select( i => i.Text ) );

			items.Items[2].Selected = true;
			Press( FieldsList, "btnItemUp_Click" );
			Assert.Equal( new[] { f1, f3, f2 }, root.Fields );
			Assert.Equal( new[] { 0, 1, 2 }, root.Fields.Select( f => f.Order ) );
			// Moving the third field up changes exactly two Orders, and changes holds nothing
			// else, so creating the fields recorded no change.
			Assert.Equal( new[] { "mappedInfoField3.Order=1", "mappedInfoField2.Order=2" }, changes );

			// Destroying a component through the host also drops it from Fields and from the list
			// view.
			design.Host.DestroyComponent( f3 );
			Assert.Equal( new[] { f1, f2 }, root.Fields );
			Assert.Equal( new[] { "mappedInfoField1", "mappedInfoField2" }, items.Items.Cast<ListViewItem>().Select( i => i.Text ) );
		}

		[Fact]
		public void FillByTableSchemeCreatesOneFieldPerColumn()
		{
			// Opening the More menu fills its items, which must then be exactly one; clicking it
			// with no DataTable creates no fields.
			Press( FieldsList, "miMore_DropDownOpening" );
			ToolStripItem fill = Get<ToolStripMenuItem>( FieldsList, "miMore" ).DropDownItems.Cast<ToolStripItem>().Single();
			Assert.Equal( "Fill by table scheme", fill.Text );
			Action click = () => FieldsList.GetType().GetMethod( "miMore_DropDownItemClicked", BindingFlags.NonPublic | BindingFlags.Instance )
				.Invoke( FieldsList, new object[] { FieldsList, new ToolStripItemClickedEventArgs( fill ) } );
			click();
			Assert.Empty( root.Fields );

			DataTable table = new DataTable();
			table.Columns.Add( "Name", typeof( string ) ).Caption = "Full name";
			table.Columns.Add( "Age", typeof( int ) );
			table.Columns.Add( "Price", typeof( double ) );
			table.Columns.Add( "Paid", typeof( bool ) );
			table.Columns.Add( "Ordered", typeof( DateTime ) );
			root.DataTable = table;
			click();

			// Each column becomes a DataColumnInfoField: Title is the Caption, which ADO.NET
			// defaults to the column name, and string, int, double, bool and DateTime map to
			// String, Integer, Float, Boolean and DateTime.
			Assert.Equal( new[] { "Name:Full name:String", "Age:Age:Integer", "Price:Price:Float", "Paid:Paid:Boolean", "Ordered:Ordered:DateTime" },
				root.Fields.Cast<DataColumnInfoField>().Select( f => f.ColumnName + ":" + f.Title + ":" + f.DataTypeKind ) );
			Assert.Equal( 5, Get<ListView>( FieldsList, "lvItems" ).Items.Count );
		}
	}
}
