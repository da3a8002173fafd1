/*
 * Concrete descriptors for integer, boolean, floating-point and date-time values, each reporting
 * its Kind, a Traits object and a default value. The integer, float and date-time types also carry
 * a Minimum and Maximum range, exposed through their descriptor interfaces and serialized under
 * "Minimum" and "Maximum" after the base "Format". The boolean type adds nothing beyond the
 * format. Each type's serialization constructor reads back exactly the keys its GetObjectData
 * writes, so the two must be changed together.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using CalbeVel.Core;
using CalbeVel.InfoSources.Base.Design;
using System.Runtime.Serialization;

namespace CalbeVel.InfoSources.Base
{
    public abstract partial class BaseDataType : IDataType, ISerializable
    {
        public enum PersistenceType
        {
            Volatile,
            Constant
        }
    }

    [TypeConverter(typeof(IntDataDescTypeConverter))]
    [Serializable]
    public class IntDataType : BaseDataType, IIntDataDesc
    {
        #region Construciion

        /// <summary>
        /// Overloaded c-tor
        /// </summary>
        public IntDataType(string fmt)
            : base(fmt)
        {
        }

        /// <summary>
        /// Overloaded c-tor
        /// </summary>
        public IntDataType(string fmt, int min, int max)
            : this(fmt)
        {
            // Runs after the fmt-only constructor through this(fmt), so these values replace the
            // full Int32 range set by the field initializers.
            minimum = min;
            maximum = max;
        }

        /// <summary>
        /// Called by the formatter when deserializing; GetInt32 throws if "Minimum" or "Maximum" is
        /// missing, so data that lacks these keys cannot be read back as this type.
        /// </summary>
        protected IntDataType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            minimum = info.GetInt32("Minimum");
            maximum = info.GetInt32("Maximum");
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// DefaultValue matches the field initializer, so designers and serializers that honour the
        /// attribute treat an untouched range as unchanged.
        /// </summary>
        [DefaultValue(int.MinValue)]
        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        [DefaultValue(int.MaxValue)]
        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }
        #endregion

        /// <summary>
        /// mementic handling
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The key names here must stay identical to those read in the serialization
            // constructor.
            info.AddValue("Minimum", Minimum);
            info.AddValue("Maximum", Maximum);
        }

        #region Overrides
        internal override Type Kind
        {
            get { return BaseDataType.Type.Integer; }
        }
        internal override IDataTypeTraits Traits
        {
            // Traits are picked to match Kind: IntDataTraits here, BoolDataTraits,
            // DoubleDataTraits and DateTimeDataTraits in the sibling types.
            get { return SimpleSigleton<IntDataTraits>.Instance; }
        }
        /// <summary>
        /// Boxed Int32 zero, fixed regardless of the range: with Minimum 5 and Maximum 10 this
        /// still returns 0.
        /// </summary>
        public override object GetDefaultValue()
        {
            return 0;
        }
        #endregion
        #region IIntDataDesc Members

        /// <summary>
        /// Explicit interface members forward to the public properties, so a value set through
        /// Minimum or Maximum is what IIntDataDesc callers see.
        /// </summary>
        int IIntDataDesc.GetMinimum()
        {
            return this.Minimum;
        }

        int IIntDataDesc.GetMaximum()
        {
            return this.Maximum;
        }

        #endregion
        private int minimum = Int32.MinValue;
        private int maximum = Int32.MaxValue;
    }

    [TypeConverter(typeof(BoolDataDescTypeConverter))]
    [Serializable]
    public class BoolDataType : BaseDataType, IBoolDataDesc
    {
        public BoolDataType(string fmt)
            : base(fmt)
        {
        }

        /// <summary>
        /// This type writes no keys of its own, so only the base "Format" is read here.
        /// </summary>
        protected BoolDataType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #region Overrides

        internal override Type Kind
        {
            get { return BaseDataType.Type.Boolean; }
        }
        internal override IDataTypeTraits Traits
        {
            get { return SimpleSigleton<BoolDataTraits>.Instance; }
        }
        public override object GetDefaultValue()
        {
            return false;
        }
        #endregion
    }

    [TypeConverter(typeof(FloatDataDescTypeConverter))]
    [Serializable]
    public class FloatDataType : BaseDataType, IFloatDataDesc
    {
        public FloatDataType(string fmt)
            : base(fmt)
        {
        }

        public FloatDataType(string fmt, double min, double max)
            : this(fmt)
        {
            minimum = min;
            maximum = max;
        }

        protected FloatDataType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            minimum = info.GetDouble("Minimum");
            maximum = info.GetDouble("Maximum");
        }

        /// <summary>
        /// Double.MinValue is the most negative double, not the smallest positive one, so the
        /// default range spans every finite value.
        /// </summary>
        [DefaultValue(Double.MinValue)]
        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        [DefaultValue(Double.MaxValue)]
        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }
        /// <summary>
        /// mementic handling
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Minimum", Minimum);
            info.AddValue("Maximum", Maximum);
        }
        #region Overrides

        internal override Type Kind
        {
            get { return BaseDataType.Type.Float; }
        }
        internal override IDataTypeTraits Traits
        {
            get { return SimpleSigleton<DoubleDataTraits>.Instance; }
        }
        public override object GetDefaultValue()
        {
            // The literal 0.0 boxes a double; writing 0 would box an int instead.
            return 0.0;
        }
        #endregion
        #region IFloatDataDesc Members

        double IFloatDataDesc.GetMinimum()
        {
            return Minimum;
        }

        double IFloatDataDesc.GetMaximum()
        {
            return Maximum;
        }
        #endregion

        private double minimum = Double.MinValue;
        private double maximum = Double.MaxValue;
    }

    [TypeConverter(typeof(DateTimeDataDescTypeConverter))]
    [Serializable]
    public class DateTimeDataType : BaseDataType, IDateTimeDataDesc
    {
        public DateTimeDataType(string fmt)
            : base(fmt)
        {
        }

        public DateTimeDataType(string fmt, DateTime min, DateTime max)
            : this(fmt)
        {
            minimum = min;
            maximum = max;
        }

        protected DateTimeDataType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            minimum = info.GetDateTime("Minimum");
            maximum = info.GetDateTime("Maximum");
        }

        public DateTime Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        public DateTime Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }
        /// <summary>
        /// mementic handling
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Minimum", Minimum);
            info.AddValue("Maximum", Maximum);
        }

        #region Overrides
        internal override Type Kind
        {
            get { return BaseDataType.Type.DateTime; }
        }
        internal override IDataTypeTraits Traits
        {
            get { return SimpleSigleton<DateTimeDataTraits>.Instance; }
        }
        public override object GetDefaultValue()
        {
            // default(DateTime) is DateTime.MinValue, the same value both range fields start with.
            return default(DateTime);
        }
        #endregion
        #region IDateTimeDataDesc Members

        DateTime IDateTimeDataDesc.GetMinimum()
        {
            return minimum;
        }

        DateTime IDateTimeDataDesc.GetMaximum()
        {
            return maximum;
        }


        #endregion

        /// <summary>
        /// Not initialized, so after the fmt-only constructor Minimum and Maximum both equal
        /// default(DateTime) and the range holds that single instant until they are set.
        /// </summary>
        private DateTime minimum;
        private DateTime maximum;
    }
}
