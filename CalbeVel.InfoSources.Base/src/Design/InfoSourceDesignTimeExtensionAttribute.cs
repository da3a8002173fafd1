/*
 * Names a design-time extension by its assembly and type name, and CreateExtension builds it by
 * reflection. A class may carry several of these attributes, and derived classes inherit them.
 */
using System;

namespace CalbeVel.InfoSources.Base.Design
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class InfoSourceDesignTimeExtensionAttribute : Attribute
    {
        string assemblyName;
        string typeName;

        public InfoSourceDesignTimeExtensionAttribute(Type extensionType)
        {
            assemblyName = extensionType.Assembly.FullName;
            typeName = extensionType.FullName;
        }

        public InfoSourceDesignTimeExtensionAttribute(string assemblyName, string typeName)
        {
            this.assemblyName = assemblyName;
            this.typeName = typeName;
        }

        public IInfoSourceDesignTimeExtension CreateExtension()
        {
            // CreateInstance returns an ObjectHandle, which Unwrap turns into the object. The type
            // needs a public parameterless constructor, and the cast throws if the type does not
            // implement IInfoSourceDesignTimeExtension.
            return (IInfoSourceDesignTimeExtension)Activator.CreateInstance(assemblyName, typeName).Unwrap();
        }
    }
}
