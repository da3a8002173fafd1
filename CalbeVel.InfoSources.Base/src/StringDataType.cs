/*
 * Describes a string data type as a format passed to BaseDataType plus a Length that defaults to
 * -1. It serializes through GetObjectData and the protected serialization constructor, which write
 * and read Length under the same key beside the base data. It reports its kind as Type.String, its
 * traits as the shared StringDataTraits instance and its default value as null.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

// Disable warning about designer - we are using external one instead.
[assembly:SuppressMessage("Microsoft.Design", "CA1014")]
// Disable warning about using external designer.
[assembly:SuppressMessage("Microsoft.Design", "CA1001")]

namespace CalbeVel.InfoSources.Base
{
	[TypeConverter(typeof(Design.StringDataDescTypeConverter))]
	[Serializable]
	public class StringDataType : BaseDataType, Core.IStringDataDesc
	{
		#region Construction
		public StringDataType(string fmt)
			: base(fmt)
		{
		}

        public StringDataType(string fmt, int length) : this(fmt)
		{
            // The format is handled by the chained constructor first, and the length is stored
            // afterwards.
            this.length = length;
		}

        /// <summary>
        /// Reads the key GetObjectData writes, so the two names must match for deserializing to
        /// succeed.
        /// </summary>
        protected StringDataType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            length = info.GetInt32("Length");
        }
		#endregion

		#region IStringDataDesc Members
		[DefaultValue(-1)]
        public int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Length", Length);
        }

		#endregion

		#region BaseDataType Members

        internal override Type Kind
        {
            get { return Type.String; }
        }

        internal override Core.IDataTypeTraits Traits
        {
            get
            {
                return Core.SimpleSigleton<Core.StringDataTraits>.Instance;
            }
        }

        public override object GetDefaultValue()
        {
            return null;
        }
        #endregion

        #region IStringDataDesc Members

        /// <summary>
        /// Explicit interface member returning the same value as Length.
        /// </summary>
        int Core.IStringDataDesc.GetLength()
        {
            return Length;
        }

        #endregion

        private int length = -1;
    }
}
