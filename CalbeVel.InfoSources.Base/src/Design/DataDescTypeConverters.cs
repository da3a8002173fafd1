/*
 * Lets the designer show a data description property as expandable sub-properties and save its
 * value into code as a constructor call. ConvertTo answers InstanceDescriptor requests in one of
 * two ways. A subclass that lists constructor properties gets a descriptor built by reflection
 * from their types and current values. The base class lists none, so it hands the request to the
 * converter of the value's own class.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace CalbeVel.InfoSources.Base.Design
{
	/// <summary>
	/// Expands a BaseDataType-typed property into the properties of the value's actual class, and
	/// writes the value into code through that class's own converter.
	/// </summary>
	public class ExpandablePolymorphTypeConvertor : ExpandableObjectConverter
	{
		/// <summary>
		/// The properties whose values the fullest constructor of the class takes, in its order;
		/// null where the value's own converter knows them.
		/// </summary>
		protected virtual string[] ConstructorProperties
		{
			get { return null; }
		}

		/// <summary>
		/// Offering InstanceDescriptor is what lets code serialization ask ConvertTo for a
		/// constructor call.
		/// </summary>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			return destinationType == typeof( InstanceDescriptor ) || base.CanConvertTo( context, destinationType );
		}

		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			if( destinationType == typeof( InstanceDescriptor ) && value != null )
			{
				string[] names = ConstructorProperties;
				if( names == null )
				{
					// The value's own converter is used only when it is a different class; if it
					// were this class, the call would land here again, so base handles it instead.
					TypeConverter own = TypeDescriptor.GetConverter( value );
					if( own.GetType() != GetType() )
						return own.ConvertTo( context, culture, value, destinationType );
				}
				else
				{
					// Each listed name must be a public property of the value's class, and a
					// public constructor taking exactly those property types in that order must
					// exist, e.g. Format then Length for a string description.
					Type[] types = new Type[names.Length];
					object[] arguments = new object[names.Length];
					for( int i = 0; i < names.Length; ++i )
					{
						PropertyInfo property = value.GetType().GetProperty( names[i] );
						types[i] = property.PropertyType;
						arguments[i] = property.GetValue( value, null );
					}
					// True marks the descriptor complete, so no property assignments are written
					// after the constructor call.
					return new InstanceDescriptor( value.GetType().GetConstructor( types ), arguments, true );
				}
			}
			// Null values and other destination types get ExpandableObjectConverter's own
			// handling.
			return base.ConvertTo( context, culture, value, destinationType );
		}
	}

	public class IntDataDescTypeConverter : ExpandablePolymorphTypeConvertor
	{
		protected override string[] ConstructorProperties
		{
			get { return new string[] { "Format", "Minimum", "Maximum" }; }
		}
	}

	public class FloatDataDescTypeConverter : ExpandablePolymorphTypeConvertor
	{
		protected override string[] ConstructorProperties
		{
			get { return new string[] { "Format", "Minimum", "Maximum" }; }
		}
	}

	public class DateTimeDataDescTypeConverter : ExpandablePolymorphTypeConvertor
	{
		protected override string[] ConstructorProperties
		{
			get { return new string[] { "Format", "Minimum", "Maximum" }; }
		}
	}

	public class BoolDataDescTypeConverter : ExpandablePolymorphTypeConvertor
	{
		protected override string[] ConstructorProperties
		{
			get { return new string[] { "Format" }; }
		}
	}

	public class StringDataDescTypeConverter : ExpandablePolymorphTypeConvertor
	{
		protected override string[] ConstructorProperties
		{
			get { return new string[] { "Format", "Length" }; }
		}
	}

	public class EnumDataDescTypeConverter : ExpandablePolymorphTypeConvertor
	{
		protected override string[] ConstructorProperties
		{
			get { return new string[] { "Format", "EnumType" }; }
		}
	}
}
