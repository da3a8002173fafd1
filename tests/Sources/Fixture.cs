/*
 * Builds the shared data for the source tests: a Person model with a nested Address and a Shade
 * enumeration with one titled member, and an ObjectListInfoSource wired to a caller's list through
 * its events. Read and Write look up each named field's data type in the source. They then pack or
 * unpack values with FieldDataPacker or FieldDataUnpacker, using those types in the same order as
 * the names, so names and values must line up one to one. Recorder logs the notices a source
 * sends, and RangeArgs carries a fixed range request for entry export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CalbeVel.Core;
using CalbeVel.InfoSources.Base;

namespace CalbeVel.Tests.Sources
{
	public enum Shade
	{
		/// <summary>
		/// The Description gives Red a title different from its name; the enum-values test expects
		/// "Crimson" as Red's title and "Red" as its value, while Green has no attribute and shows
		/// its own name for both.
		/// </summary>
		[Description( "Crimson" )] Red,
		Green
	}

	public class Address
	{
		public string City { get; set; }
	}

	public class Person
	{
		public int Age { get; set; }
		public double Height { get; set; }
		public bool Active { get; set; }
		public DateTime Born { get; set; }
		public string Name { get; set; }
		public Shade Shade { get; set; }
		public object Tag { get; set; }
		/// <summary>
		/// Home is a field initialized here, so the nested initializers in Sample (Home = { City =
		/// ... }) set City on this existing Address, and a newly built Person never has a null Home
		/// under the dotted mapping "Home.City".
		/// </summary>
		public Address Home = new Address();
	}

	/// <summary>
	/// An ObjectListInfoSource over people, built as the designer writes InitializeComponent.
	/// </summary>
	static class Fixture
	{
		/// <summary>
		/// Creates a mapped field, adds it to the source's Fields and returns it so callers can
		/// adjust it further; the order of these calls becomes the order of the source's fields.
		/// </summary>
		public static MappedInfoField Field( InfoSource source, string name, string mapping, BaseDataType type )
		{
			MappedInfoField field = new MappedInfoField { Name = name, MappingName = mapping, DataTypeParams = type };
			source.Fields.Add( field );
			return field;
		}

		public static ObjectListInfoSource People( List<Person> list )
		{
			ObjectListInfoSource source = new ObjectListInfoSource { Name = "people" };
			// The handler hands back the caller's list itself on every request, so later changes
			// to it (Clear, appended items, edited Persons) show in the next query.
			source.OnGetList += ( s, a ) => a.List = list;
			// New entries start from a Person named "new"; the creation test reads that name back
			// before its first write.
			source.OnCreateEmptyItem += ( s, a ) => a.Item = new Person { Name = "new" };
			Field( source, "Age", "Age", new IntDataType( "N0", 0, 150 ) );
			Field( source, "Height", "Height", new FloatDataType( "F2" ) );
			Field( source, "Active", "Active", new BoolDataType( "" ) );
			Field( source, "Born", "Born", new DateTimeDataType( "d" ) );
			Field( source, "Name", "Name", new StringDataType( "", 20 ) );
			Field( source, "Shade", "Shade", new EnumDataType( "", typeof( Shade ) ) );
			// Tag gets no data type; the tests expect it to carry the object itself through the
			// packed stream and to appear as object in views.
			Field( source, "Tag", "Tag", null );
			Field( source, "City", "Home.City", new StringDataType( "" ) );
			return source;
		}

		/// <summary>
		/// Returns a new list on each call so every test can change its own copy. Ages 30, 20, 40
		/// and cities Oslo, Rome, Oslo give distinct results: sorted by Age ascending it is Bob,
		/// Ann, Cid, and the filter City = Oslo keeps Ann and Cid.
		/// </summary>
		public static List<Person> Sample()
		{
			return new List<Person>
			{
				new Person { Age = 30, Name = "Ann", Shade = Shade.Green, Home = { City = "Oslo" } },
				new Person { Age = 20, Name = "Bob", Home = { City = "Rome" } },
				new Person { Age = 40, Name = "Cid", Home = { City = "Oslo" } },
			};
		}

		public static IDataType[] Types( IInfoSource source, string[] names )
		{
			// First throws InvalidOperationException when no field returned by GetFields has the
			// name, including a field that is disabled and so left out of GetFields.
			return names.Select( n => source.GetFields().First( f => f.GetName() == n ).GetType() ).ToArray();
		}

		public static object[] Read( IInfoSource source, IInfoEntry entry, params string[] names )
		{
			Stream data = source.GetData( entry, names );
			// The types come in the order of the names, so each value is decoded with its own
			// field's type.
			IEnumerator<object> values = new FieldDataUnpacker( Types( source, names ) ).Unpack( new BinaryReader( data ) );
			List<object> res = new List<object>();
			while( values.MoveNext() ) res.Add( values.Current );
			return res.ToArray();
		}

		public static void Write( IInfoSource source, IInfoEntry entry, string[] names, params object[] values )
		{
			MemoryStream data = new MemoryStream();
			// Values are packed in the order given and must follow the order of names.
			new FieldDataPacker( Types( source, names ) ).Pack( data, ( (IEnumerable<object>)values ).GetEnumerator() );
			// Rewinds the stream, which stands at its end after packing, so SetData reads from the
			// first value.
			data.Seek( 0, SeekOrigin.Begin );
			source.SetData( entry, names, data );
		}

		public static string[] Names( IInfoSource source, IInfoEntries entries )
		{
			// Each entry costs a full GetData round trip; the result follows the enumeration order
			// of entries, so it shows both filtering and sorting.
			return entries.Select( e => (string)Read( source, e, "Name" )[0] ).ToArray();
		}
	}

	/// <summary>
	/// Records what a source tells its views.
	/// </summary>
	class Recorder : IInfoSourceCallbacks
	{
		public List<string> Log = new List<string>();

		/// <summary>
		/// A null entry means the whole source was refreshed; any other entry means only that entry
		/// was.
		/// </summary>
		public void OnSourceRefreshed( IInfoEntry entry ) { Log.Add( entry == null ? "refresh" : "refresh entry" ); }
		public void BeginEntryEdit( IInfoEntry entry ) { Log.Add( "edit" ); }
		public void BeginEntryCreate( IInfoEntry entry ) { Log.Add( "create" ); }
	}

	class RangeArgs : IInfoEntriesGetDataArgs
	{
		/// <summary>
		/// A null Begin or End leaves that side of the range open; the export test passes only
		/// field names to get every entry.
		/// </summary>
		public IInfoEntry Begin, End;
		public string[] FieldNames;

		public IInfoEntry GetBegin() { return Begin; }
		public IInfoEntry GetEnd() { return End; }
		public string[] GetFieldNames() { return FieldNames; }
	}
}
