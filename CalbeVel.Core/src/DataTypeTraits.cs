using System;
using System.Collections.Generic;
using System.IO;

namespace CalbeVel.Core
{
	/// <summary>
	/// Reads and writes the values of one data kind in the stream between a source and its views.
	/// </summary>
	public interface IDataTypeTraits
	{
		Type Type { get; }
		object ReadData( BinaryReader reader );
		void WriteData( object data, BinaryWriter writer );
	}

	public class IntDataTraits : IDataTypeTraits
	{
		public Type Type { get { return typeof( int ); } }

		public object ReadData( BinaryReader reader )
		{
			return reader.ReadInt32();
		}

		public void WriteData( object data, BinaryWriter writer )
		{
			writer.Write( Convert.ToInt32( data ) );
		}
	}

	public class DoubleDataTraits : IDataTypeTraits
	{
		public Type Type { get { return typeof( double ); } }

		public object ReadData( BinaryReader reader )
		{
			return reader.ReadDouble();
		}

		public void WriteData( object data, BinaryWriter writer )
		{
			writer.Write( Convert.ToDouble( data ) );
		}
	}

	public class BoolDataTraits : IDataTypeTraits
	{
		public Type Type { get { return typeof( bool ); } }

		public object ReadData( BinaryReader reader )
		{
			return reader.ReadBoolean();
		}

		public void WriteData( object data, BinaryWriter writer )
		{
			writer.Write( Convert.ToBoolean( data ) );
		}
	}

	public class DateTimeDataTraits : IDataTypeTraits
	{
		public Type Type { get { return typeof( DateTime ); } }

		public object ReadData( BinaryReader reader )
		{
			return DateTime.FromBinary( reader.ReadInt64() );
		}

		public void WriteData( object data, BinaryWriter writer )
		{
			writer.Write( Convert.ToDateTime( data ).ToBinary() );
		}
	}

	/// <summary>
	/// A BinaryWriter string, as EnumDataType's traits write the member name.
	/// </summary>
	public class StringDataTraits : IDataTypeTraits
	{
		public Type Type { get { return typeof( string ); } }

		public object ReadData( BinaryReader reader )
		{
			return reader.ReadString();
		}

		public void WriteData( object data, BinaryWriter writer )
		{
			writer.Write( Convert.ToString( data ) );
		}
	}

	/// <summary>
	/// Fields with no data type: the value itself is carried unchanged. Source and views share
	/// one process, so the stream holds a ticket for the value, which reading hands back once.
	/// </summary>
	public class DummyDataTraits : IDataTypeTraits
	{
		static readonly Dictionary<long, object> carried = new Dictionary<long, object>();
		static long lastTicket = 0;

		public Type Type { get { return typeof( object ); } }

		public object ReadData( BinaryReader reader )
		{
			long ticket = reader.ReadInt64();
			lock( carried )
			{
				object data = carried[ticket];
				carried.Remove( ticket );
				return data;
			}
		}

		public void WriteData( object data, BinaryWriter writer )
		{
			long ticket;
			lock( carried )
			{
				ticket = ++lastTicket;
				carried.Add( ticket, data );
			}
			writer.Write( ticket );
		}
	}
}
