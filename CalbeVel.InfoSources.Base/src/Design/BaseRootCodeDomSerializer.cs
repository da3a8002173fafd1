/*
 * Serializes a designer root type into a CodeDOM type declaration whose designer-generated
 * statements go into a private parameterless InitializeComponent method. GetInitializeMethod
 * creates that method once per type declaration, remembers it in the declaration's UserData and
 * adds a constructor that calls it. GetInitializeMethods locates an existing method of that shape
 * among the declaration's members. Serialize gives the base serializer a wrapper around the given
 * manager that passes every call, property and event straight through to it.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

namespace CalbeVel.InfoSources.Base.Design {
    public class BaseRootCodeDomSerializer : TypeCodeDomSerializer {
        /// <summary>
        /// Key into CodeTypeDeclaration.UserData that matters only by identity; being a private
        /// static instance, no other code can read or overwrite the cached method stored under it.
        /// </summary>
        private static object INIT_METHOD_KEY = new object();

        protected override CodeMemberMethod GetInitializeMethod(IDesignerSerializationManager manager, CodeTypeDeclaration typeDecl, object value) {
            // Repeated calls for the same declaration return the cached method, so the constructor
            // below is added only once per declaration; a missing entry, or one that is not a
            // CodeMemberMethod, yields null and takes the creation path.
            CodeMemberMethod initMethod = typeDecl.UserData[INIT_METHOD_KEY] as CodeMemberMethod;

            if (initMethod == null) {
                initMethod = new CodeMemberMethod();
                initMethod.Name = "InitializeComponent";
                initMethod.Attributes = MemberAttributes.Private;
                // Cached before the constructor is built, so any later call for this declaration
                // skips straight to the return.
                typeDecl.UserData[INIT_METHOD_KEY] = initMethod;

                // The generated constructor has no parameters, and its only statement is
                // this.InitializeComponent().
                CodeConstructor constructor = new CodeConstructor();
                constructor.Statements.Add(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "InitializeComponent", new CodeExpression[0]));

                typeDecl.Members.Add(constructor);
            }
            return initMethod;
        }

        protected override CodeMemberMethod[] GetInitializeMethods(IDesignerSerializationManager manager, CodeTypeDeclaration typeDecl) {
            // Returns the first member that is a method named exactly InitializeComponent
            // (ordinal, case-sensitive match) with no parameters, wrapped in a one-element array;
            // overloads that take parameters are skipped.
            foreach (CodeTypeMember ctm in typeDecl.Members)
            {
                CodeMemberMethod cmm = ctm as CodeMemberMethod;
                if (cmm != null && cmm.Name.Equals("InitializeComponent") && cmm.Parameters.Count == 0)
                    return new CodeMemberMethod[] { cmm };
            }

            // No match yields an empty array rather than null.
            return new CodeMemberMethod[0];
        }


        public override CodeTypeDeclaration Serialize(IDesignerSerializationManager manager, object root, ICollection members)
        {
            // A new proxy is created for each call and holds no state beyond the wrapped manager.
            return base.Serialize(new DesignerSerializationManagerProxy(manager), root, members);
        }

        /// <summary>
        /// Every member forwards to origin; event add and remove go to origin's own events, so
        /// handlers attached through the proxy remain on the original manager after serialization.
        /// </summary>
        class DesignerSerializationManagerProxy : IDesignerSerializationManager, IServiceProvider
        {
            private IDesignerSerializationManager origin;
            public DesignerSerializationManagerProxy(IDesignerSerializationManager origin) { this.origin = origin; }

            public void AddSerializationProvider(IDesignerSerializationProvider provider) { origin.AddSerializationProvider(provider); }

            public ContextStack Context { get { return origin.Context; } }

            public object CreateInstance(Type type, ICollection arguments, string name, bool addToContainer) { return origin.CreateInstance(type, arguments, name, addToContainer); }

            public object GetInstance(string name) { return origin.GetInstance(name); }

            public string GetName(object value) { return origin.GetName(value); }

            public object GetSerializer(Type objectType, Type serializerType) { return origin.GetSerializer(objectType, serializerType); }

            public Type GetType(string typeName) { return origin.GetType(typeName); }

            public PropertyDescriptorCollection Properties { get { return origin.Properties; } }

            public void RemoveSerializationProvider(IDesignerSerializationProvider provider) { origin.RemoveSerializationProvider(provider); }

            public void ReportError(object errorInformation) { origin.ReportError(errorInformation); }

            public event ResolveNameEventHandler ResolveName {
                add { origin.ResolveName += value; }
                remove { origin.ResolveName -= value; }
            }

            public event EventHandler SerializationComplete {
                add { origin.SerializationComplete += value; }
                remove { origin.SerializationComplete -= value; }
            }

            public void SetName(object instance, string name) { origin.SetName(instance, name); }

            public object GetService(Type serviceType) { return origin.GetService(serviceType); }
        }
    }
}
