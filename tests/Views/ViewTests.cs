/*
 * Exercises the view layer built on the people source: field and command ordering, the
 * data-binding list with its typed properties, sorting and editing, display values through a
 * referenced source, commands run through platform callbacks, source notices reaching the view,
 * and the settings accessors and database. Props and Column read the binding list as a grid would,
 * through ITypedList property descriptors. Each test builds its own ViewFixture or settings, so no
 * state carries over between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using CalbeVel.Core;
using CalbeVel.InfoSources.Base;
using CalbeVel.InfoViews.Base;
using CalbeVel.Tests.Sources;
using Xunit;

namespace CalbeVel.Tests.Views
{
	public class ViewTests
	{
		/// <summary>
		/// Passing null asks for the properties of the list's own items rather than of a nested
		/// list.
		/// </summary>
		static PropertyDescriptorCollection Props( IEnumerable list )
		{
			return ( (ITypedList)list ).GetItemProperties( null );
		}

		/// <summary>
		/// Reads one property of every record in enumeration order.
		/// </summary>
		static object[] Column( IEnumerable list, string name )
		{
			PropertyDescriptor prop = Props( list )[name];
			return list.Cast<object>().Select( r => prop.GetValue( r ) ).ToArray();
		}

		[Fact]
		public void FieldsComeInOrderWithTheirGroups()
		{
			ViewFixture fx = new ViewFixture( s =>
			{
				// Every field starts at order 10; then Name and City tie at 0 and Age gets 2.
				foreach( InfoField f in s.Fields ) f.Order = 10;
				s.Fields["Name"].Order = 0;
				s.Fields["City"].Order = 0;
				s.Fields["Age"].Order = 2;
				InfoFieldGroup g = new InfoFieldGroup { Name = "g", Title = "G", Order = 1 }, h = new InfoFieldGroup { Name = "h", Order = 0 };
				s.FieldGroups.Add( g );
				s.FieldGroups.Add( h );
				s.Fields["Born"].EditGroup = g;
				s.Fields["Born"].EditGroupOrder = 5;
				s.Fields["Age"].EditGroup = g;
				s.Fields["Age"].EditGroupOrder = 1;
				s.Fields["Tag"].EditGroup = h;
			} );
			// Ties keep the source's order and are renumbered 0..n-1.
			Assert.Equal( new[] { "Name", "City", "Age", "Height", "Active", "Born", "Shade", "Tag" }, fx.View.Fields.Select( f => f.Name ) );
			// The sorted orders 0, 0, 2, 10, 10, 10, 10, 10 become 0 to 7.
			Assert.Equal( Enumerable.Range( 0, 8 ), fx.View.Fields.Select( f => f.Order ) );
			// Group h (order 0) comes before g (order 1); h holds only Tag.
			Assert.Equal( new[] { "h", "g" }, fx.View.EditFieldGroups.Select( g => g.Name ) );
			InfoViewFieldGroup gg = fx.View.EditFieldGroups.Last();
			// Within g, fields follow EditGroupOrder: Age (1) before Born (5).
			Assert.Equal( new[] { "Age", "Born" }, gg.Fields.Select( f => f.Name ) );
			Assert.Same( gg, fx.Field( "Born" ).EditGroup );
			// The renumbered order is kept in the field's settings.
			Assert.Equal( 1, fx.Field( "City" ).VisualSettings.GetValue( BaseAccessor.COLUMN_ORDER_KEY ) );
			// The float field Height surfaces as double, Shade's display type is string as
			// enumerations travel as names, and Tag, with no data type, is object.
			Assert.Equal( typeof( double ), fx.Field( "Height" ).EffectiveType );
			Assert.Equal( typeof( string ), fx.Field( "Shade" ).DisplayType );
			Assert.Equal( typeof( object ), fx.Field( "Tag" ).EffectiveType );
		}

		[Fact]
		public void CommandsAreSortedByOrder()
		{
			ViewFixture fx = new ViewFixture( s =>
			{
				s.Commands.Add( new InfoCommand { Name = "c", Order = 5 } );
				s.Commands.Add( new InfoCommand { Name = "a", Order = 1 } );
				s.Commands.Add( new InfoCommand { Name = "b", Order = 3 } );
			} );
			// Sorted by Order 1, 3, 5, whatever the order in which they were added.
			Assert.Equal( new[] { "a", "b", "c" }, fx.View.Commands.Select( c => c.Name ) );
			Assert.Equal( "b", fx.View.CommandByName( "b" ).Name );
		}

		[Fact]
		public void BindingListCountsIndexesEnumeratesAndSortsInTheSource()
		{
			ViewFixture fx = new ViewFixture();
			IEnumerable list = fx.View.GetBindingSource();
			IBindingList bl = (IBindingList)list;
			Assert.Equal( 3, bl.Count );
			// Indexing the same position twice returns the same record object.
			Assert.Same( bl[1], bl[1] );
			Assert.Equal( "Bob", Props( list )["Name"].GetValue( bl[1] ) );
			Assert.True( bl.SupportsSorting );
			int resets = 0;
			bl.ListChanged += ( s, e ) => { if( e.ListChangedType == ListChangedType.Reset ) ++resets; };
			// ApplySort sorts through the source and raises exactly one Reset.
			bl.ApplySort( Props( list )["Age"], ListSortDirection.Descending );
			Assert.Equal( 1, resets );
			Assert.True( bl.IsSorted );
			// Age descending gives Cid 40, Ann 30, Bob 20.
			Assert.Equal( new object[] { "Cid", "Ann", "Bob" }, Column( list, "Name" ) );
			Assert.Equal( "Ann", Props( list )["Name"].GetValue( bl[1] ) );
			// Records of the same rows from two enumerations are the same keys.
			Assert.Equal( 3, new HashSet<object>( list.Cast<object>().Concat( list.Cast<object>() ) ).Count );
		}

		/// <summary>
		/// Reimplements IInfoSource.GetIcon only to record the requested style.
		/// </summary>
		class StyleSource : ObjectListInfoSource, IInfoSource
		{
			public List<IconStyle> Styles = new List<IconStyle>();
			IImage IInfoSource.GetIcon( IInfoSourceGetIconArgs args ) { Styles.Add( args.GetStyle() ); return null; }
		}

		/// <summary>
		/// Records the requested style in the list it shares with its source.
		/// </summary>
		class StyleCommand : InfoCommand, IInfoCommand
		{
			public List<IconStyle> Styles;
			IImage IInfoCommand.GetIcon( IInfoCommandGetIconArgs args ) { Styles.Add( args.GetStyle() ); return null; }
		}

		[Fact]
		public void HighlightedEnabledItemsAskForTheSelectedIcon()
		{
			StyleSource source = new StyleSource();
			source.OnGetList += ( s, a ) => a.List = new List<Person>();
			source.Commands.Add( new StyleCommand { Name = "c", Styles = source.Styles } );
			RootInfoViewSource view = new RootInfoViewSource( source, TestSettings.Empty() );
			// Both the source and its command are asked once each, and both requests use the
			// Selected style.
			Assert.Null( view.GetIconStream( 16, 16, false, true ) );
			Assert.Null( view.Commands.Single().GetIconStream( 16, 16, false, true ) );
			Assert.Equal( new[] { IconStyle.Selected, IconStyle.Selected }, source.Styles.ToArray() );
		}

		[Fact]
		public void RecordsShowGridVisibleFieldsOnly()
		{
			// Hiding Tag from the grid leaves 7 of the 8 properties, both on the list and on each
			// record's own descriptors.
			ViewFixture fx = new ViewFixture( s => s.Fields["Tag"].IsGridVisible = false );
			PropertyDescriptorCollection props = Props( fx.View.GetBindingSource() );
			Assert.Null( props["Tag"] );
			Assert.Equal( 7, props.Count );
			object rec = ( (IList)fx.View.GetBindingSource() )[0];
			Assert.Equal( 7, TypeDescriptor.GetProperties( rec ).Count );
			Assert.Equal( typeof( int ), props["Age"].PropertyType );
		}

		[Fact]
		public void ValuesAreBufferedUntilAppliedAndDroppedOnCancel()
		{
			ViewFixture fx = new ViewFixture();
			IEnumerable list = fx.View.GetBindingSource();
			object rec = ( (IList)list )[0];
			PropertyDescriptor age = Props( list )["Age"];
			// Outside an edit, a set goes straight to the Person.
			age.SetValue( rec, 31 );
			Assert.Equal( 31, fx.People[0].Age );

			IEditableObject ed = (IEditableObject)rec;
			// Inside BeginEdit the value is buffered: the record reads 32 while the Person keeps
			// 31 until EndEdit.
			ed.BeginEdit();
			age.SetValue( rec, 32 );
			Assert.Equal( 32, age.GetValue( rec ) );
			Assert.Equal( 31, fx.People[0].Age );
			ed.EndEdit();
			Assert.Equal( 32, fx.People[0].Age );

			// ExtractEntry gets the view entry behind a binding record; its edits follow the same
			// buffering, with CancelEdit dropping and ApplyEdit writing.
			InfoViewEntry entry = fx.View.ExtractEntry( rec );
			InfoViewField name = fx.Field( "Name" );
			entry.BeginEdit();
			entry.SetFieldValue( name, "Anna" );
			entry.CancelEdit();
			Assert.Equal( "Ann", entry.GetFieldValue( name ) );
			entry.BeginEdit();
			entry.SetFieldValue( name, "Anne" );
			Assert.Equal( "Ann", fx.People[0].Name );
			entry.ApplyEdit();
			Assert.Equal( "Anne", fx.People[0].Name );
			// With no groups defined, the editable fields come in source order.
			Assert.Equal( new[] { "Age", "Height", "Active", "Born", "Name", "Shade", "Tag", "City" }, entry.UngrouppedEditableFields.Select( f => f.Name ) );
		}

		[Fact]
		public void EntryFieldsTellTheirBindingsOfSetAndCancelledValues()
		{
			ViewFixture fx = new ViewFixture();
			InfoViewEntry entry = fx.View.GetFirstEntry();
			InfoViewEntryField name = entry.UngrouppedEditableFields.Single( f => f.Name == "Name" );
			int told = 0;
			// Counts Value change notices; the set and the cancel that undoes it each raise one.
			name.PropertyChanged += ( s, e ) => { if( e.PropertyName == "Value" ) ++told; };
			Assert.Equal( "Ann", name.Value );
			entry.BeginEdit();
			name.Value = "Anna";
			Assert.Equal( 1, told );
			entry.CancelEdit();
			Assert.Equal( 2, told );
			Assert.Equal( "Ann", name.Value );
		}

		[Fact]
		public void DisplayValuesComeThroughTheReferencedSource()
		{
			ViewFixture fx = new ViewFixture();
			InfoViewField city = fx.Field( "City" );
			// The reference resolves to the Code field of the nested cities source, while Name has
			// no reference.
			Assert.Equal( "Code", city.ReferencedField.Name );
			Assert.Equal( "cities", city.ReferencedField.Owner.Name );
			Assert.Null( fx.Field( "Name" ).ReferencedField );
			PropertyDescriptor prop = Props( fx.View.GetBindingSource() )["City"];
			// The grid property of a referenced field is read-only and yields the referenced Name.
			Assert.True( prop.IsReadOnly );
			Assert.Equal( new object[] { "Oslo, Norway", "Rome, Italy", "Oslo, Norway" }, Column( fx.View.GetBindingSource(), "City" ) );
			// A value with no match in the referenced source shows as it is.
			fx.People[1].Home.City = "Nowhere";
			Assert.Equal( "Nowhere", Column( fx.View.GetBindingSource(), "City" )[1] );
			InfoViewEntry first = fx.View.GetFirstEntry();
			// GetFieldValue returns the stored code, while GetDisplayFieldValue returns the
			// referenced Name.
			Assert.Equal( "Oslo", first.GetFieldValue( city ) );
			Assert.Equal( "Oslo, Norway", first.GetDisplayFieldValue( city ) );
		}

		[Fact]
		public void CommandsRunThroughThePlatformCallbacks()
		{
			int ran = 0;
			ViewFixture fx = new ViewFixture( s =>
			{
				// wait needs a current record and runs on the background worker; the callbacks
				// wait for it, so Age is 99 straight after Execute.
				InfoCommand wait = new InfoCommand { Name = "wait", EnablingStrategy = CommandEnablingStrategy.EnabledIfCurrentRecordExists };
				wait.OnExecute += ( o, a ) => { Thread.Sleep( 50 ); ((Person)a.CurrentItem).Age = 99; Interlocked.Increment( ref ran ); };
				// post uses StaticCall and skips DisplayBackgroundWork, so the count stays at 1;
				// it may finish later, which the polling loop below waits for.
				InfoCommand post = new InfoCommand { Name = "post", PreferredCallMethod = CommandCallMethod.StaticCall, Order = 100 };
				post.OnExecute += ( o, a ) => Interlocked.Increment( ref ran );
				s.Commands.Add( wait );
				s.Commands.Add( post );
			} );
			InfoViewEntry entry = fx.View.GetFirstEntry();
			fx.View.CommandByName( "wait" ).Execute( new InfoViewCommand.ExecutionArgs { CurrentEntry = entry } );
			Assert.Equal( 1, fx.Callbacks.BackgroundWorks );
			Assert.Equal( 99, fx.People[0].Age );
			fx.View.CommandByName( "post" ).Execute( new InfoViewCommand.ExecutionArgs() );
			Assert.Equal( 1, fx.Callbacks.BackgroundWorks );
			// Polls every 10 ms for at most 200 rounds until both handlers have run.
			for( int i = 0; i < 200 && ran < 2; ++i ) Thread.Sleep( 10 );
			Assert.Equal( 2, ran );
			// Results follow the view's command order, wait then post; with no entry, wait is
			// disabled and post stays enabled.
			Assert.Equal( new[] { true, true }, fx.View.CheckCommandsEnabled( entry ) );
			Assert.Equal( new[] { false, true }, fx.View.CheckCommandsEnabled( null ) );
		}

		[Fact]
		public void SourceNoticesReachTheView()
		{
			ViewFixture fx = new ViewFixture();
			List<string> log = new List<string>();
			InfoViewEntry edited = null, created = null;
			fx.View.OnEverythingRefreshed += ( s, e ) => log.Add( "refreshed" );
			fx.View.OnEditEntry += ( s, a ) => { log.Add( "edit" ); edited = a.Entry; };
			fx.View.OnCreateEntry += ( s, a ) => { log.Add( "create" ); created = a.Entry; };
			InfoViewEntry first = fx.View.GetFirstEntry();
			int entryRefreshes = 0;
			first.OnRefreshed += ( s, e ) => ++entryRefreshes;

			// A whole refresh reaches OnEverythingRefreshed and the live first entry's
			// OnRefreshed.
			fx.Source.BeginRefresh();
			// BeginEdit(1) gives the view an entry for Bob.
			fx.Source.BeginEdit( 1 );
			Assert.Equal( "Bob", edited.GetFieldValue( fx.Field( "Name" ) ) );
			fx.Source.BeginCreate();
			// Writing to the created entry appends Eve as the fourth person, and the view then
			// reports another refresh.
			created.SetFieldValue( fx.Field( "Name" ), "Eve" );
			Assert.Equal( new[] { "refreshed", "edit", "create", "refreshed" }, log );
			Assert.Equal( "Eve", fx.People[3].Name );
			Assert.Equal( 2, entryRefreshes );
			// After Dispose the entry gets no more refreshes, so its count stays at 2.
			first.Dispose();
			fx.Source.BeginRefresh();
			Assert.Equal( 2, entryRefreshes );
		}

		[Fact]
		public void SettingsInheritDefaultAndNotifyInheritingChildren()
		{
			TestSettings root = TestSettings.Empty();
			BaseAccessor child = (BaseAccessor)root.OpenChildSettings( "a" );
			BaseAccessor own = (BaseAccessor)root.OpenChildSettings( "b" );
			// Opening the same child name again returns the same accessor.
			Assert.Same( child, root.OpenChildSettings( "a" ) );
			// Width falls back to the registered default 100.0; with false as the second argument,
			// the unset value reads as null.
			Assert.Equal( 100.0, child.GetValue( "Width" ) );
			Assert.Null( child.GetValue( "Width", false ) );
			own.SetValue( "Width", 7.0 );
			List<string> heard = new List<string>();
			child.PropertyChanged += ( s, e ) => heard.Add( "a." + e.PropertyName );
			own.PropertyChanged += ( s, e ) => heard.Add( "b." + e.PropertyName );

			// Only the child without its own Width hears the change and inherits 5.0, while own
			// keeps its 7.0.
			root.SetValue( "Width", 5.0 );
			Assert.Equal( new[] { "a.Width" }, heard );
			Assert.Equal( 5.0, child.GetValue( "Width" ) );
			Assert.Equal( 7.0, own.GetValue( "Width" ) );

			// Bindings reach settings through the accessor's properties.
			PropertyDescriptor dir = TypeDescriptor.GetProperties( own )["Direction"];
			// Setting through the descriptor stores Descending on own.
			dir.SetValue( own, ListSortDirection.Descending );
			Assert.Equal( ListSortDirection.Descending, dir.GetValue( own ) );
			// ResetAll clears own's values, so Width reverts to the parent's 5.0 and Direction to
			// the registered Ascending.
			own.ResetAll();
			Assert.Equal( 5.0, own.GetValue( "Width" ) );
			Assert.Equal( ListSortDirection.Ascending, own.GetValue( "Direction" ) );
			// Keeps child reachable until here, so a collection cannot remove it while the notices
			// are checked.
			GC.KeepAlive( child );
		}

		[Fact]
		public void SettingsDbSavesAndLoads()
		{
			// A fresh directory under the temp path; LoadFrom reports false for the missing file
			// instead of throwing.
			string dir = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			string file = Path.Combine( dir, "ViewSettings.xml" );
			SettingsDb db = new SettingsDb();
			Assert.False( db.LoadFrom( file ) );
			db.SetEmpty();
			TestSettings root = new TestSettings( db.Root );
			BaseAccessor child = (BaseAccessor)root.OpenChildSettings( "a" );
			child.SetValue( "Width", 12.5 );
			child.SetValue( "Direction", ListSortDirection.Descending );
			root.OpenChildSettings( "empty" );
			db.SaveTo( file );
			// Saving leaves out the child that holds no values.
			Assert.DoesNotContain( "empty", File.ReadAllText( file ) );

			SettingsDb loaded = new SettingsDb();
			// Reloading reads back both a double and an enumeration value.
			Assert.True( loaded.LoadFrom( file ) );
			BaseAccessor again = (BaseAccessor)new TestSettings( loaded.Root ).OpenChildSettings( "a" );
			Assert.Equal( 12.5, again.GetValue( "Width" ) );
			Assert.Equal( ListSortDirection.Descending, again.GetValue( "Direction" ) );

			// A file with an unsupported Ver attribute makes LoadFrom throw NotSupportedException.
			File.WriteAllText( file, "<Settings Ver='2.0'/>" );
			Assert.Throws<NotSupportedException>( () => new SettingsDb().LoadFrom( file ) );
			Directory.Delete( dir, true );
		}
	}
}
