using System;
using System.ComponentModel;

namespace CalbeVel.InfoViews.Base
{
	/// <summary>
	/// A registered visual setting: its name, type and default. Its value is the one of the
	/// BaseAccessor it is asked about, so a binding path such as VisualSettings.X reaches it.
	/// </summary>
	public class SettingPropertyDescriptor : PropertyDescriptor
	{
		private Type type;
		private object defaultValue;

		public SettingPropertyDescriptor( string name, Type type, object defaultValue )
			: base( name, null )
		{
			this.type = type;
			this.defaultValue = defaultValue;
		}

		public object DefaultValue { get { return defaultValue; } }

		/// <summary>
		/// Turns a value into what the settings file stores: strings, numbers, bools and dates.
		/// </summary>
		public virtual object ConvertToDb( object value ) { return value; }
		public virtual object ConvertFromDb( object value ) { return value; }

		public override object GetValue( object component ) { return ( (BaseAccessor)component ).GetValue( this ); }

		public override void SetValue( object component, object value )
		{
			( (BaseAccessor)component ).SetValue( this, value );
			OnValueChanged( component, EventArgs.Empty );
		}

		public override bool CanResetValue( object component ) { return true; }
		public override void ResetValue( object component ) { SetValue( component, null ); }
		public override bool ShouldSerializeValue( object component ) { return false; }
		public override Type ComponentType { get { return typeof( BaseAccessor ); } }
		public override bool IsReadOnly { get { return false; } }
		public override Type PropertyType { get { return type; } }
	}

	/// <summary>
	/// Enumerations are stored by their member names.
	/// </summary>
	public class EnumSettingPropertyDescriptor : SettingPropertyDescriptor
	{
		public EnumSettingPropertyDescriptor( string name, Type type, object defaultValue )
			: base( name, type, defaultValue )
		{
		}

		public override object ConvertToDb( object value ) { return value.ToString(); }
		public override object ConvertFromDb( object value ) { return Enum.Parse( PropertyType, (string)value ); }
	}
}
