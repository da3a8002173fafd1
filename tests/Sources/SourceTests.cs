/*
 * Exercises the info sources directly through IInfoSource, IInfoEntries and IInfoField, without
 * any view layer. Most tests build the people source from Fixture, query entries with cap, filter
 * and sort arguments, and move values through the packed-stream helpers. Others cover generic,
 * single-object and DataTable sources, creation and edit notices, command running and enabling,
 * nested source, field and command visibility, icons, enumeration values, mapped and integral
 * fields, range export, enumerator moves and the design-time serialization of data type
 * parameters. Each test builds its own sources and lists, so no state carries over between them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CalbeVel.Core;
using CalbeVel.Core.Helpers;
using CalbeVel.InfoSources.ADO;
using CalbeVel.InfoSources.Base;
using Xunit;

namespace CalbeVel.Tests.Sources
{
	public class SourceTests
	{
		/// <summary>
		/// Short names for the sort directions passed next to the sort field names.
		/// </summary>
		static readonly ListSortDirection Asc = ListSortDirection.Ascending, Desc = ListSortDirection.Descending;

		/// <summary>
		/// A GenericListInfoSource over its own sample list; Bookmarks exposes the base class's
		/// ActiveBookmarks count so the test can see whether entries dropped without Dispose are
		/// released.
		/// </summary>
		class PeopleList : GenericListInfoSource<Person>
		{
			public List<Person> Items = Fixture.Sample();
			public override List<Person> GetList() { return Items; }
			protected override object CreateEmptyItem() { return new Person(); }
			public int Bookmarks { get { return ActiveBookmarks.Count; } }
		}

		[Fact]
		public void ObjectListFiltersSortsAndCaps()
		{
			IInfoSource src = Fixture.People( Fixture.Sample() );
			// GetEntries takes a cap (-1 for none), filter field names with their required values,
			// and sort field names with directions; with all of them null the list order Ann, Bob,
			// Cid comes back.
			Assert.Equal( new[] { "Ann", "Bob", "Cid" }, Fixture.Names( src, src.GetEntries( -1, null, null, null, null ) ) );
			// The filter City = Oslo keeps Ann (30) and Cid (40); sorting by Age descending gives
			// Cid then Ann.
			Assert.Equal( new[] { "Cid", "Ann" }, Fixture.Names( src, src.GetEntries( -1, new[] { "City" }, new object[] { "Oslo" }, new[] { "Age" }, new[] { Desc } ) ) );
			// The cap applies before sorting: the first two in list order, then sorted.
			Assert.Equal( new[] { "Bob", "Ann" }, Fixture.Names( src, src.GetEntries( 2, null, null, new[] { "Age" }, new[] { Asc } ) ) );
			// GetCount reports the capped count of 2, not the three items in the list.
			Assert.Equal( 2, src.GetEntries( 2, null, null, null, null ).GetCount() );
		}

		[Fact]
		public void GenericSingleAndDataTableSourcesList()
		{
			PeopleList generic = new PeopleList();
			// Only Name and Age are registered, which is enough for the Age sort and the Name
			// readout.
			Fixture.Field( generic, "Name", "Name", new StringDataType( "" ) );
			Fixture.Field( generic, "Age", "Age", new IntDataType( "" ) );
			IInfoSource g = generic;
			// Ages 20, 30, 40 give Bob, Ann, Cid.
			Assert.Equal( new[] { "Bob", "Ann", "Cid" }, Fixture.Names( g, g.GetEntries( -1, null, null, new[] { "Age" }, new[] { Asc } ) ) );
			// Entries read and dropped without Dispose leave no bookmarks behind once collected.
			IInfoEntries all = g.GetEntriesOf();
			// 3000 reads of entries that are never disposed, with a forced collection every 100
			// reads, would leave up to 3000 bookmarks if each entry held one for good; the bound
			// of 1000 leaves room for entries not yet collected when the count is read.
			for( int i = 0; i < 3000; ++i )
			{
				all.GetItem( i % 3 );
				if( i % 100 == 0 ) GC.Collect();
			}
			Assert.True( generic.Bookmarks < 1000, generic.Bookmarks + " bookmarks" );

			SingleObjectInfoSource single = new SingleObjectInfoSource();
			single.OnGetObject += ( s, a ) => a.Object = new Person { Name = "Only" };
			Fixture.Field( single, "Name", "Name", new StringDataType( "" ) );
			IInfoSource so = single;
			// A single-object source reports a maximum of one entry and yields the object set in
			// OnGetObject.
			Assert.Equal( 1, so.GetMaxEntryCount() );
			Assert.Equal( new[] { "Only" }, Fixture.Names( so, so.GetEntries( -1, null, null, null, null ) ) );

			DataTable table = new DataTable();
			table.Columns.Add( "Name", typeof( string ) );
			table.Columns.Add( "Age", typeof( int ) );
			table.Rows.Add( "Ann", 30 );
			table.Rows.Add( "Bob", 20 );
			table.Rows.Add( "Cid", 20 );
			// Dan's Age is DBNull; the test expects it to read back through the packed stream as
			// null.
			table.Rows.Add( "Dan", DBNull.Value );
			DataTableInfoSource dt = new DataTableInfoSource { DataTable = table };
			dt.Fields.Add( new DataColumnInfoField { Name = "Name", ColumnName = "Name", DataTypeParams = new StringDataType( "" ) } );
			dt.Fields.Add( new DataColumnInfoField { Name = "Age", ColumnName = "Age", DataTypeParams = new IntDataType( "" ) } );
			IInfoSource d = dt;
			// The filter Age = 20 keeps Bob and Cid, and sorting Name descending puts Cid first.
			Assert.Equal( new[] { "Cid", "Bob" }, Fixture.Names( d, d.GetEntries( -1, new[] { "Age" }, new object[] { 20 }, new[] { "Name" }, new[] { Desc } ) ) );
			// With no sort, index 3 is the fourth row, Dan.
			IInfoEntry dan = d.GetEntries( -1, null, null, null, null ).GetItem( 3 );
			Assert.Null( Fixture.Read( d, dan, "Age" )[0] );
			// Writing through the source stores the boxed int 5 straight into the DataRow,
			// replacing the DBNull.
			Fixture.Write( d, dan, new[] { "Age" }, 5 );
			Assert.Equal( 5, table.Rows[3]["Age"] );
		}

		[Fact]
		public void ValuesOfEveryKindTravelBothWays()
		{
			List<Person> list = Fixture.Sample();
			IInfoSource src = Fixture.People( list );
			IInfoEntry ann = src.GetEntries( -1, null, null, null, null ).GetItem( 0 );
			// All eight fields of the people source: one per data type kind, plus the untyped Tag
			// and the dotted City.
			string[] names = { "Age", "Height", "Active", "Born", "Name", "Shade", "Tag", "City" };
			object tag = new object();
			DateTime born = new DateTime( 1990, 5, 6, 7, 8, 9 );
			// Name is written as null to check that a null string survives packing and reaches the
			// object.
			Fixture.Write( src, ann, names, 31, 1.75, true, born, null, Shade.Red, tag, "Bergen" );

			// Entry 0 of the unsorted enumeration is the first list item, so p is the Person that
			// received the writes.
			Person p = list[0];
			Assert.Equal( new object[] { 31, 1.75, true, born, null, Shade.Red, tag, "Bergen" },
				new object[] { p.Age, p.Height, p.Active, p.Born, p.Name, p.Shade, p.Tag, p.Home.City } );
			// Enumerations travel as names; the untyped field carries the very object.
			Assert.Equal( new object[] { 31, 1.75, true, born, null, "Red", tag, "Bergen" }, Fixture.Read( src, ann, names ) );
		}

		[Fact]
		public void BeginCreateAppendsTheNewObjectOnFirstSetData()
		{
			List<Person> list = Fixture.Sample();
			ObjectListInfoSource source = Fixture.People( list );
			IInfoSource src = source;
			Recorder rec = new Recorder();
			IInfoEntry created = null;
			// Two callback sinks are added: the Recorder logs every notice, while CreateCatcher
			// keeps the entry handed to BeginEntryCreate.
			src.SetCallbacks( new InfoSourceSetCallbacksArgs { Action = SourceSetCallbacksActionKind.Add, Callbacks = rec } );
			src.SetCallbacks( new InfoSourceSetCallbacksArgs { Action = SourceSetCallbacksActionKind.Add, Callbacks = new CreateCatcher( e => created = e ) } );

			// BeginCreate announces an entry whose object comes from OnCreateEmptyItem; the object
			// is not in the list yet.
			source.BeginCreate();
			// Before any write, the entry reads the empty item's name "new".
			Assert.Equal( new object[] { "new" }, Fixture.Read( src, created, "Name" ) );
			Fixture.Write( src, created, new[] { "Name", "Age" }, "Eve", 22 );

			// The first SetData appends the object, so the list grows from 3 to 4 with Eve at
			// index 3.
			Assert.Equal( 4, list.Count );
			Assert.Equal( "Eve", list[3].Name );
			Assert.Equal( 22, list[3].Age );
			Assert.Equal( new object[] { "Eve" }, Fixture.Read( src, created, "Name" ) );
			// The append sends a refresh for that entry only, not a whole-source refresh.
			Assert.Equal( new[] { "create", "refresh entry" }, rec.Log );
		}

		[Fact]
		public void NewEntryWithoutAnObjectReadsTheDefaults()
		{
			// This source has no OnCreateEmptyItem handler, so a created entry has no object
			// behind it.
			ObjectListInfoSource source = new ObjectListInfoSource();
			source.OnGetList += ( s, a ) => a.List = new List<Person>();
			Fixture.Field( source, "Age", "Age", new IntDataType( "" ) );
			Fixture.Field( source, "Tag", "Tag", null );
			IInfoEntry created = null;
			( (IInfoSource)source ).SetCallbacks( new InfoSourceSetCallbacksArgs { Action = SourceSetCallbacksActionKind.Add, Callbacks = new CreateCatcher( e => created = e ) } );
			source.BeginCreate();
			// With no object to read, Age reads as its type default 0 and the untyped Tag as null.
			Assert.Equal( new object[] { 0, null }, Fixture.Read( source, created, "Age", "Tag" ) );
		}

		/// <summary>
		/// Passes only the created entry to the given action and ignores the other notices.
		/// </summary>
		class CreateCatcher : IInfoSourceCallbacks
		{
			readonly Action<IInfoEntry> onCreate;
			public CreateCatcher( Action<IInfoEntry> onCreate ) { this.onCreate = onCreate; }
			public void OnSourceRefreshed( IInfoEntry entry ) { }
			public void BeginEntryEdit( IInfoEntry entry ) { }
			public void BeginEntryCreate( IInfoEntry entry ) { onCreate( entry ); }
		}

		[Fact]
		public void BeginEditChecksTheIndex()
		{
			ObjectListInfoSource source = Fixture.People( Fixture.Sample() );
			Recorder rec = new Recorder();
			( (IInfoSource)source ).SetCallbacks( new InfoSourceSetCallbacksArgs { Action = SourceSetCallbacksActionKind.Add, Callbacks = rec } );
			// Index 2 is the last of the three people and is accepted; 3 and -1 fall outside 0..2
			// and throw before any notice, so only one edit is logged.
			source.BeginEdit( 2 );
			Assert.Throws<ArgumentOutOfRangeException>( () => source.BeginEdit( 3 ) );
			Assert.Throws<ArgumentOutOfRangeException>( () => source.BeginEdit( -1 ) );
			Assert.Equal( new[] { "edit" }, rec.Log );
		}

		[Fact]
		public void CommandRunsWithProgressAndBatchesNotices()
		{
			// The command belongs to the child; root only nests the child, which the last assert
			// uses to show that another source refuses the command.
			ObjectListInfoSource root = Fixture.People( Fixture.Sample() );
			ObjectListInfoSource child = Fixture.People( Fixture.Sample() );
			root.NestedSources.Add( child );
			Recorder rec = new Recorder();
			( (IInfoSource)child ).SetCallbacks( new InfoSourceSetCallbacksArgs { Action = SourceSetCallbacksActionKind.Add, Callbacks = rec } );

			InfoCommand cmd = new InfoCommand { Name = "touch" };
			child.Commands.Add( cmd );
			object seen = null;
			int noticesDuringRun = -1;
			// The handler raises three notices while it runs; the count taken there is expected to
			// be 0, because notices raised during execution are held back and delivered after the
			// run.
			cmd.OnExecute += ( s, a ) =>
			{
				seen = a.CurrentItem;
				child.BeginRefresh();
				child.BeginEdit( 0 );
				child.BeginCreate();
				noticesDuringRun = rec.Log.Count;
				// Progress 25 out of 200 is reported later as 25 / 200 = 0.125.
				a.Execution.MaxProgress = 200;
				a.Execution.Progress = 25;
				a.Execution.ProgressMessage = "quarter";
			};
			IInfoSource src = child;
			// Entry 1 in list order is Bob, whose object the handler should receive as
			// CurrentItem.
			IInfoEntry bob = src.GetEntries( -1, null, null, null, null ).GetItem( 1 );
			IExecutionControl exec = src.ExecuteCommand( new ExecuteCommandArgs { Command = cmd, CurrentEntry = bob } );
			// Before Execute the control gives the default wait message and a progress below zero.
			Assert.Equal( "Please wait...", exec.GetExecutionMessage() );
			Assert.True( exec.GetExecutionProgress() < 0 );
			exec.Execute();

			Assert.Equal( "Bob", ( (Person)seen ).Name );
			Assert.Equal( 0, noticesDuringRun );
			// After Execute the held notices arrive in the order they were raised: whole refresh,
			// edit, create.
			Assert.Equal( new[] { "refresh", "edit", "create" }, rec.Log );
			float progress;
			string message;
			exec.GetExecutionProgressAndMessage( out progress, out message );
			Assert.Equal( 0.125f, progress );
			Assert.Equal( "quarter", message );
			// Commands of another source are refused.
			Assert.Throws<ArgumentException>( () => ( (IInfoSource)root ).ExecuteCommand( new ExecuteCommandArgs { Command = cmd } ) );
		}

		[Fact]
		public void CommandsAreEnabledByTheirStrategy()
		{
			List<Person> list = Fixture.Sample();
			ObjectListInfoSource source = Fixture.People( list );
			// Adds one command per CommandEnablingStrategy value, named after that value, so each
			// result array follows the enum's declaration order.
			string[] names = Enum.GetNames( typeof( CommandEnablingStrategy ) );
			foreach( string n in names )
				source.Commands.Add( new InfoCommand { Name = n, EnablingStrategy = (CommandEnablingStrategy)Enum.Parse( typeof( CommandEnablingStrategy ), n ) } );
			// CheckCurrentRecord asks this handler, which enables it only for people older than
			// 25.
			source.Commands["CheckCurrentRecord"].OnEnableCheck += ( s, a ) => a.Enabled = ( (Person)a.CurrentItem ).Age > 25;
			IInfoSource src = source;
			IInfoEntries entries = src.GetEntries( -1, null, null, null, null );

			Func<IInfoEntry, bool[]> check = e => src.CheckCommandsEnabled( e, names );
			// Enabled, Disabled, EnabledIfCurrentRecordExists, EnabledIfRecordsExists, CheckCurrentRecord
			Assert.Equal( new[] { true, false, true, true, true }, check( entries.GetItem( 0 ) ) );
			// Bob is 20, so only CheckCurrentRecord changes to false.
			Assert.Equal( new[] { true, false, true, true, false }, check( entries.GetItem( 1 ) ) );
			list.Clear();
			// With the list emptied and no current entry, every strategy that depends on records
			// reports false.
			Assert.Equal( new[] { true, false, false, false, false }, check( null ) );
		}

		[Fact]
		public void OnlyEnabledChildrenFieldsAndCommandsAreHandedOut()
		{
			DummyInfoSource root = new DummyInfoSource { Name = "root" };
			ObjectListInfoSource on = Fixture.People( Fixture.Sample() ), off = Fixture.People( Fixture.Sample() );
			on.Name = "on";
			off.Name = "off";
			root.NestedSources.Add( on );
			root.NestedSources.Add( off );
			// BeforeGetNestedSources runs before the child list is handed out, so disabling off
			// here drops it from the result.
			root.BeforeGetNestedSources += ( s, e ) => off.IsEnabled = false;
			Assert.Equal( new[] { "on" }, ( (IInfoSource)root ).GetChildSources().Select( c => c.GetName() ) );

			// Disabling Tag hides it from GetFields, leaving 7 of the 8 fields.
			on.Fields["Tag"].Enabled = false;
			on.Commands.Add( new InfoCommand { Name = "a" } );
			on.Commands.Add( new InfoCommand { Name = "b", Enabled = false } );
			IInfoSource src = on;
			Assert.DoesNotContain( "Tag", src.GetFields().Select( f => f.GetName() ) );
			Assert.Equal( 7, src.GetFields().Count() );
			Assert.Equal( new[] { "a" }, src.GetCommands().Select( c => c.GetName() ) );
			Assert.Throws<NotSupportedException>( () => root.BeginCreate() );
		}

		[Fact]
		public void IconsAreFoundByExactSize()
		{
			ObjectListInfoSource source = Fixture.People( Fixture.Sample() );
			IInfoSource src = source;
			InfoSourceGetIconArgs args = new InfoSourceGetIconArgs { HSize = 16, VSize = 16 };
			// With no icons registered, GetIcon returns null.
			Assert.Null( src.GetIcon( args ) );
			source.Icons.Add( new IconStackEntry { Image = new Bitmap( 16, 16 ) } );
			source.Icons.Add( new IconStackEntry { Image = new Bitmap( 24, 24 ) } );
			// Only the 16×16 image matches the requested size, and its returned data decodes back
			// to that size.
			using( Image img = Image.FromStream( src.GetIcon( args ).GetData() ) )
				Assert.Equal( new Size( 16, 16 ), img.Size );
			// Two default IconStackEntry instances compare equal, so the set keeps one.
			Assert.Single( new HashSet<IconStackEntry> { new IconStackEntry(), new IconStackEntry() } );
			args.HSize = args.VSize = 32;
			// Once icons exist but none is 32×32, the source throws instead of returning null as
			// it did with no icons.
			Assert.Throws<NotSupportedException>( () => src.GetIcon( args ) );
		}

		[Fact]
		public void EnumValuesComeFromTheTypeOrTheEvent()
		{
			ObjectListInfoSource source = Fixture.People( Fixture.Sample() );
			IInfoField shade = source.Fields["Shade"];
			// Titles come from the Description attribute where one is present; values are the
			// member names.
			Assert.Equal( new[] { "Crimson:Red", "Green:Green" }, shade.GetEnumValues().Select( i => i.GetTitle() + ":" + i.GetValue() ) );
			// Age is not an enumeration, so it has no value list.
			Assert.Null( ( (IInfoField)source.Fields["Age"] ).GetEnumValues() );

			// An OnGetEnumValues handler replaces the list drawn from the type; shade refers to
			// the same field object, so the next call goes through the handler.
			source.Fields["Shade"].OnGetEnumValues += ( s, a ) => a.Items = new[] { new InfoFieldEnumItem { Title = "Only", Value = 1 } };
			Assert.Equal( new[] { "Only" }, shade.GetEnumValues().Select( i => i.GetTitle() ) );
		}

		[Fact]
		public void MappedFieldsFollowDottedPaths()
		{
			Person p = new Person();
			InfoField city = new MappedInfoField { MappingName = "Home.City" };
			// SetValue walks to the existing Address in Home and sets City there.
			city.SetValue( p, "Lima" );
			Assert.Equal( "Lima", p.Home.City );
			Assert.Equal( "Lima", city.GetValue( p ) );
			// A path can continue through members of built-in types: "Lima" has 4 characters.
			Assert.Equal( 4, new MappedInfoField { MappingName = "Home.City.Length" }.GetValue( p ) );
			// A segment that names no member throws ArgumentException, and a null object throws
			// ArgumentNullException.
			Assert.Throws<ArgumentException>( () => new MappedInfoField { MappingName = "Home.Nowhere" }.GetValue( p ) );
			Assert.Throws<ArgumentNullException>( () => city.GetValue( null ) );
		}

		[Fact]
		public void IntegralFieldsAskTheirEvents()
		{
			Dictionary<object, object> store = new Dictionary<object, object>();
			IntegralInfoField field = new IntegralInfoField();
			// With no handlers attached, the integral field returns null.
			Assert.Null( field.GetValue( "k" ) );
			// The handlers keep values in a dictionary keyed by the object, so the value lives
			// outside the object.
			field.OnGetValue += ( s, a ) => a.Value = store.TryGetValue( a.Object, out object v ) ? v : null;
			field.OnSetValue += ( s, a ) => store[a.Object] = a.Value;
			field.SetValue( "k", 7 );
			Assert.Equal( 7, field.GetValue( "k" ) );
		}

		[Fact]
		public void EntriesExportRangesInListOrder()
		{
			IInfoSource src = Fixture.People( Fixture.Sample() );
			IInfoEntries all = src.GetEntries( -1, null, null, null, null );
			IInfoEntries sorted = src.GetEntries( -1, null, null, new[] { "Age" }, new[] { Asc } );
			// Unpacks the exported stream one record at a time until its end; each record holds
			// the single Name string.
			Func<RangeArgs, string[]> export = a =>
			{
				BinaryReader reader = new BinaryReader( all.GetData( a ) );
				FieldDataUnpacker unp = new FieldDataUnpacker( new IDataType[] { new StringDataType( "" ) } );
				List<string> res = new List<string>();
				while( reader.BaseStream.Position < reader.BaseStream.Length )
				{
					IEnumerator<object> v = unp.Unpack( reader );
					v.MoveNext();
					res.Add( (string)v.Current );
				}
				return res.ToArray();
			};
			string[] name = { "Name" };
			Assert.Equal( new[] { "Ann", "Bob", "Cid" }, export( new RangeArgs { FieldNames = name } ) );
			// Begin alone runs from Bob to the end of the list.
			Assert.Equal( new[] { "Bob", "Cid" }, export( new RangeArgs { Begin = all.GetItem( 1 ), FieldNames = name } ) );
			// Begin and end are list positions: Bob (first when sorted) to Ann.
			Assert.Equal( new string[0], export( new RangeArgs { Begin = sorted.GetItem( 0 ), End = sorted.GetItem( 1 ), FieldNames = name } ) );
			// Reversed, Begin is Ann at list position 0 and End is Bob at position 1, so both are
			// exported, with the end included.
			Assert.Equal( new[] { "Ann", "Bob" }, export( new RangeArgs { Begin = sorted.GetItem( 1 ), End = sorted.GetItem( 0 ), FieldNames = name } ) );
			IInfoEntries other = Fixture.People( Fixture.Sample() ).GetEntriesOf();
			// An entry from another source's enumeration used as Begin throws ArgumentException.
			Assert.Throws<ArgumentException>( () => all.GetData( new RangeArgs { Begin = other.GetItem( 0 ) } ) );
		}

		[Fact]
		public void EnumeratorMovesAreClamped()
		{
			IInfoSource src = Fixture.People( Fixture.Sample() );
			IInfoEntries entries = src.GetEntries( -1, null, null, new[] { "Age" }, new[] { Asc } );
			// The enumerator starts at the given entry, sorted index 1, which is Ann (ages sort
			// Bob 20, Ann 30, Cid 40).
			IInfoSourceEnumerator en = entries.GetEnumerator( entries.GetItem( 1 ) );
			Assert.Equal( "Ann", Fixture.Read( src, en.Current, "Name" )[0] );
			// MoveNext(4) from index 1 can move only one step, to Cid at index 2, and returns the
			// number of steps taken.
			Assert.Equal( 1, en.MoveNext( 4 ) );
			Assert.Equal( "Cid", Fixture.Read( src, en.Current, "Name" )[0] );
			// At the last entry a plain MoveNext returns false.
			Assert.False( en.MoveNext() );
			// Moving back 5 from index 2 stops at index 0 after two steps and returns -2.
			Assert.Equal( -2, en.MoveNext( -5 ) );
			Assert.Equal( "Bob", Fixture.Read( src, en.Current, "Name" )[0] );
			// Enumerating the entries again still yields all three after the enumerator's moves.
			Assert.Equal( 3, entries.Count() );
		}

		[Fact]
		public void DataTypeParamsRoundTripThroughInstanceDescriptorsAndTheFormatter()
		{
			// One instance of each data type, each built with non-default parameters so a dropped
			// value would show in the comparison.
			BaseDataType[] types =
			{
				new IntDataType( "N0", 1, 9 ), new FloatDataType( "F1", -1.5, 2.5 ), new BoolDataType( "B" ),
				new DateTimeDataType( "d", new DateTime( 2000, 1, 1 ), new DateTime( 2001, 1, 1 ) ),
				new StringDataType( "S", 12 ), new EnumDataType( "E", typeof( Shade ) ),
			};
			// Takes the DataTypeParams descriptor from InfoField, so the converter under test is
			// the one a designer uses for that property.
			PropertyDescriptor paramsProp = TypeDescriptor.GetProperties( typeof( InfoField ) )["DataTypeParams"];
			foreach( BaseDataType type in types )
			{
				// The property's converter knows only BaseDataType; it expands and writes the value
				// as its actual class.
				TypeConverter conv = paramsProp.Converter;
				Assert.True( conv.GetPropertiesSupported() );
				string[] props = conv.GetProperties( type ).Cast<PropertyDescriptor>().Select( p => p.Name ).ToArray();
				Assert.Contains( "Format", props );
				InstanceDescriptor desc = (InstanceDescriptor)conv.ConvertTo( type, typeof( InstanceDescriptor ) );
				// The descriptor uses the constructor with the most parameters, so every parameter
				// is carried as an argument.
				Assert.Equal( type.GetType().GetConstructors().Max( c => c.GetParameters().Length ), desc.Arguments.Count );
				MemoryStream saved = new MemoryStream();
				// The same value is also stored with BinaryFormatter, which needs the data type
				// classes to be serializable.
				new BinaryFormatter().Serialize( saved, type );
				saved.Position = 0;
				// Both copies, one rebuilt from the descriptor and one deserialized, must have the
				// original's class and agree on every property.
				foreach( object copy in new[] { desc.Invoke(), new BinaryFormatter().Deserialize( saved ) } )
				{
					Assert.Equal( type.GetType(), copy.GetType() );
					foreach( PropertyDescriptor p in TypeDescriptor.GetProperties( type ) )
						Assert.Equal( p.GetValue( type ), p.GetValue( copy ) );
				}
			}
		}
	}

	static class SourceExtensions
	{
		/// <summary>
		/// Returns all entries with no cap, filter or sort, in list order.
		/// </summary>
		public static IInfoEntries GetEntriesOf( this IInfoSource src )
		{
			return src.GetEntries( -1, null, null, null, null );
		}
	}
}
