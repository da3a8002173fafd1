/*
 * Abstract root for data-type descriptors: it keeps a format string, saves it through
 * ISerializable under the key "Format", and leaves the kind, traits and default value to
 * subclasses, which add their own keys after the base ones.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using CalbeVel.InfoSources.Base;
using CalbeVel.InfoSources.Base.Design;
using CalbeVel.Core;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace CalbeVel.InfoSources.Base
{
    /// <summary>
    /// Base class providing unification to common behaviour of DataTypes
    /// </summary>
    [TypeConverter(typeof(ExpandablePolymorphTypeConvertor))]
    [Serializable]
    public abstract partial class BaseDataType : IDataType, ISerializable
	{
        
        #region Public Members

        /// <summary>
        /// Overrides call this first so every subclass writes "Format"; the key must match the one
        /// read in the serialization constructor.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Format", Format);
        }

		/// <summary>
		/// Nested, so inside this class and its subclasses the name Type means this enum, not
		/// System.Type.
		/// </summary>
		public enum Type
		{
			None,
			Boolean,
			DateTime,
			Float,
			Integer,
			String,
			Enum
		};

        abstract internal Type Kind
		{
			get ;
		}

		internal abstract IDataTypeTraits Traits
		{
			get;
		}

		public abstract object GetDefaultValue();

        #endregion
		#region Data Members
		/// <summary>
		/// Format is empty, not null, after the parameterless constructor.
		/// </summary>
		private string format = string.Empty;
		public BaseDataType() {}
		public BaseDataType(string format)
		{
			this.format = format;
		}
		/// <summary>
		/// Reads back what GetObjectData wrote; derived types read their own keys after it.
		/// </summary>
		protected BaseDataType(SerializationInfo info, StreamingContext context)
		{
			this.format = info.GetString("Format");
		}
		#endregion
		#region Properties
		public string Format
		{
			get { return format;}
			set {format = value;}
		}
		#endregion
        #region IDataType Members

        string IDataType.GetFormat()
        {
            return Format;
        }
        #endregion
    }
}
