using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Reflection;

using CalbeVel.Core;
using CalbeVel.Core.Helpers;


namespace CalbeVel.InfoSources.Base
{
    [DefaultProperty("MappingName")]
    public class MappedInfoField : InfoField
    {
        public MappedInfoField()
        {
        }

        public MappedInfoField(IContainer container)
            : base(container)
        {
            container.Add(this);
        }

        [Category("General")]
        public string MappingName
        {
            get { return mappingName; }
            set
            {
                mappingName = value;
            }
        }

        #region Private fields

        private string mappingName;

        #endregion


        #region Overriden methods

        public override object GetValue(object obj)
        {
            return GetValue(obj, MappingName);
        }

        public override void SetValue(object obj, object value)
        {
            SetValue(obj, MappingName, value);
        }            

        #endregion


        #region Static helpers


        private static object GetValue(object obj, string propName)
        {
            if (obj == null)
                throw new ArgumentNullException("obj", "No object specified");

            // GetValue splits at the last dot and recurses on the head, then resolves the tail.
            // So "a.b.c" resolves "a.b" (that is "a", then "b" on it), then "c" on that result.
            int pos = propName.LastIndexOf('.');

            // Loop into tree while can
            if (pos != -1)
            {
                // A null intermediate value makes the recursive call throw ArgumentNullException.
                obj = GetValue(obj, propName.Substring(0, pos));
                propName = propName.Substring(pos + 1);
            }

            // Properties are looked up through the PropertyDescriptor, fields through reflection
            PropertyDescriptor prop = TypeDescriptor.GetProperties(obj).Find(propName, false);
            // Properties take precedence over public fields with the same name.
            if (prop != null)
                return prop.GetValue(obj);
            else
            {
                FieldInfo info = obj.GetType().GetField(propName);
                if (info != null)
                    return info.GetValue(obj);
                else
                    throw new ArgumentException(string.Format("Object doesn't have a item or property with name '{0}'", propName), "MappingName");
            }
        }

        private static void SetValue(object obj, string propName, object value)
        {        
            if (obj == null)
                throw new ArgumentNullException("obj", "No object specified");

            // SetValue splits at the last dot too, reading the whole parent path with GetValue
            // and assigning only the final member. "a.b.c" reads "a.b" and sets "c" on it.
            int pos = propName.LastIndexOf('.');

            // Loop into tree while can
            if (pos != -1)
            {
                obj = GetValue(obj, propName.Substring(0, pos));
                propName = propName.Substring(pos + 1);
            }

            // Properties are looked up through the PropertyDescriptor, fields through reflection
            PropertyDescriptor prop = TypeDescriptor.GetProperties(obj).Find(propName, false);
            if (prop != null)
                prop.SetValue(obj, value);
            else
            {
                FieldInfo info = obj.GetType().GetField(propName);
                // Unlike GetValue, an unknown member name is silently ignored here.
                if (info != null)
                    info.SetValue(obj, value);
            }
        }
        #endregion
    }
}
