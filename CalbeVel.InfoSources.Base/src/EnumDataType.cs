/*
 * Describes a data type whose values are members of a .NET enum, remembered as a System.Type.
 * Values go to binary streams as the text ToString gives and come back through Enum.Parse on the
 * same enum. The enum type also travels through runtime serialization under the "EnumType" key.
 */
using System;
using System.Runtime.Serialization;
using CalbeVel.InfoSources.Base.Design;

namespace CalbeVel.InfoSources.Base
{
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(EnumDataDescTypeConverter))]
    public class EnumDataType : BaseDataType, CalbeVel.Core.IStringDataDesc
    {
        private System.Type type;
        private TypeTraits traits;

        /// <summary>
        /// Leaves the enum type null, so EnumType must be set before the default value or the
        /// traits are used.
        /// </summary>
        public EnumDataType(string fmt)
            : base(fmt)
        {
            traits = new TypeTraits(this);
        }

        public EnumDataType(string fmt, System.Type enumType)
            : base(fmt)
        {
            this.type = enumType;
            traits = new TypeTraits(this);
        }

        protected EnumDataType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the key that GetObjectData writes; the two names must stay equal.
            type = (System.Type)info.GetValue("EnumType", typeof(System.Type));
            traits = new TypeTraits(this);
        }

        public System.Type EnumType
        {
            get { return type; }
            set { type = value; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EnumType", type);
        }

        internal override Type Kind
        {
            get { return Type.Enum; }
        }

        internal override CalbeVel.Core.IDataTypeTraits Traits
        {
            get { return traits; }
        }

        public override object GetDefaultValue()
        {
            // Enum.GetValues orders members by underlying value, so for enum { B = 2, A = 1 } the
            // default is A. This throws if EnumType is null or the enum has no members.
            return System.Enum.GetValues(EnumType).GetValue(0);
        }

        int CalbeVel.Core.IStringDataDesc.GetLength()
        {
            return -1;
        }

        private class TypeTraits : CalbeVel.Core.IDataTypeTraits
        {
            private EnumDataType owner;

            public TypeTraits(EnumDataType owner)
            {
                this.owner = owner;
            }

            System.Type CalbeVel.Core.IDataTypeTraits.Type
            {
                // Reads the owner's property on each call, so a later EnumType change also applies
                // here.
                get { return owner.EnumType; }
            }

            object CalbeVel.Core.IDataTypeTraits.ReadData(System.IO.BinaryReader reader)
            {
                return System.Enum.Parse(owner.EnumType, reader.ReadString());
            }

            void CalbeVel.Core.IDataTypeTraits.WriteData(object data, System.IO.BinaryWriter writer)
            {
                // Flag combinations are written as comma-separated names and undefined values as
                // digits, and Enum.Parse accepts both forms.
                writer.Write(data.ToString());
            }
        }
    }
}
