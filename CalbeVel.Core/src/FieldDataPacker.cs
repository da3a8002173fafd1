using System;
using System.Collections.Generic;
using System.IO;

namespace CalbeVel.Core
{
	/// <summary>
	/// Writes field values in the stream format between a source and its views: per value a
	/// presence flag, then, unless it is null, the value as its field's traits write it. The
	/// fields are given as traits (sources) or as data types (views).
	/// </summary>
	public class FieldDataPacker
	{
		readonly List<IDataTypeTraits> traits;

		public FieldDataPacker( IEnumerable<IDataTypeTraits> traits )
		{
			this.traits = new List<IDataTypeTraits>( traits );
		}

		public FieldDataPacker( IEnumerable<IDataType> types )
			: this( TraitsOf( types ) )
		{
		}

		public FieldDataPacker( IDataType type )
			: this( new IDataType[] { type } )
		{
		}

		/// <summary>
		/// The traits that carry values of a data type: int, float as double, bool, DateTime,
		/// strings and enumerations as strings, and no type unchanged.
		/// </summary>
		public static IDataTypeTraits TraitsOf( IDataType type )
		{
			if( type == null ) return SimpleSigleton<DummyDataTraits>.Instance;
			if( type is IIntDataDesc ) return SimpleSigleton<IntDataTraits>.Instance;
			if( type is IFloatDataDesc ) return SimpleSigleton<DoubleDataTraits>.Instance;
			if( type is IBoolDataDesc ) return SimpleSigleton<BoolDataTraits>.Instance;
			if( type is IDateTimeDataDesc ) return SimpleSigleton<DateTimeDataTraits>.Instance;
			if( type is IStringDataDesc ) return SimpleSigleton<StringDataTraits>.Instance;
			throw new NotSupportedException( string.Format( "Unsupported data type: {0}", type.GetType() ) );
		}

		internal static IEnumerable<IDataTypeTraits> TraitsOf( IEnumerable<IDataType> types )
		{
			foreach( IDataType type in types )
				yield return TraitsOf( type );
		}

		/// <summary>
		/// Writes one value per field, taken from values in field order.
		/// </summary>
		public void Pack( BinaryWriter writer, IEnumerator<object> values )
		{
			foreach( IDataTypeTraits t in traits )
			{
				if( !values.MoveNext() )
					throw new ArgumentException( "Fewer values than fields", "values" );
				object value = values.Current;
				writer.Write( value != null );
				if( value != null )
					t.WriteData( value, writer );
			}
			writer.Flush();
		}

		/// <summary>
		/// Leaves the stream open, at the end of what was written.
		/// </summary>
		public void Pack( Stream stream, IEnumerator<object> values )
		{
			Pack( new BinaryWriter( stream ), values );
		}

		public void PackFirst( Stream stream, object value )
		{
			Pack( stream, ( (IEnumerable<object>)new object[] { value } ).GetEnumerator() );
		}
	}

	/// <summary>
	/// Reads what FieldDataPacker wrote for the same fields.
	/// </summary>
	public class FieldDataUnpacker
	{
		readonly List<IDataTypeTraits> traits;

		public FieldDataUnpacker( IEnumerable<IDataTypeTraits> traits )
		{
			this.traits = new List<IDataTypeTraits>( traits );
		}

		public FieldDataUnpacker( IEnumerable<IDataType> types )
			: this( FieldDataPacker.TraitsOf( types ) )
		{
		}

		public FieldDataUnpacker( IDataType type )
			: this( new IDataType[] { type } )
		{
		}

		/// <summary>
		/// Reads one record at once and returns its values in field order.
		/// </summary>
		public IEnumerator<object> Unpack( BinaryReader reader )
		{
			List<object> values = new List<object>( traits.Count );
			foreach( IDataTypeTraits t in traits )
				values.Add( reader.ReadBoolean() ? t.ReadData( reader ) : null );
			return values.GetEnumerator();
		}

		public object UnpackFirst( Stream stream )
		{
			IEnumerator<object> values = Unpack( new BinaryReader( stream ) );
			values.MoveNext();
			return values.Current;
		}
	}
}
