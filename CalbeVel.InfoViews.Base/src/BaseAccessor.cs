/*
 * Resolves named settings through a chain of accessors. A lookup tries this accessor's in-memory
 * cache first, then its database node (converted through the property descriptor), then, when
 * allowed, the parent accessor, and finally the property's default. Child accessors are created
 * lazily through the abstract factory and held only by weak references, so an unreferenced child
 * is collected and rebuilt on the next open. Setting a value raises PropertyChanged here and
 * cascades it to every live child that last resolved that property through its parent. The
 * registered properties live in one static collection, which is exposed through
 * ICustomTypeDescriptor in place of CLR properties.
 */
namespace CalbeVel.InfoViews.Base
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using CalbeVel.Core.Helpers;

    #endregion

    public abstract class BaseAccessor : INotifyPropertyChanged, ICustomTypeDescriptor, IVisualSettingsAccessor
    {
        #region Construction

        /// <summary>
        /// Root accessor: with no parent, a value missing from the cache and the database falls
        /// straight back to the property default.
        /// </summary>
        public BaseAccessor(ISettingsDbNode dbNode)
        {
            this.name = string.Empty;
            this.dbNode = dbNode;
        }

        public BaseAccessor(string name, BaseAccessor parent, ISettingsDbNode dbNode)
        {
            this.name = name;
            this.parent = parent;
            this.dbNode = dbNode;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The collections are created on first write; readers such as GetValue check for null
        /// instead of forcing allocation.
        /// </summary>
        private void EnsureValueDict()
        {
            if (this.values == null)
                this.values = new Dictionary<SettingPropertyDescriptor, object>();
        }

        private void EnsureChildDict()
        {
            if (this.children == null)
                this.children = new Dictionary<string, WeakReference>();
        }

        private void EnsureInheritedPropDict()
        {
            if (this.inheritedProps == null)
                this.inheritedProps = new HashSet<SettingPropertyDescriptor>();
        }

        #endregion

        #region Member Access

        /// <summary>
        /// Returns the cached child while its weak reference is alive; otherwise drops the stale
        /// entry and builds a new child on the matching database child node, which starts with an
        /// empty cache and no inherited flags.
        /// </summary>
        public IVisualSettingsAccessor OpenChildSettings(string childName)
        {
            this.EnsureChildDict();

            WeakReference w;

            if (this.children.TryGetValue(childName, out w))
            {
                // child found
                IVisualSettingsAccessor child = (IVisualSettingsAccessor) w.Target;

                if (child != null)
                    return child;

                // no more referenced child. child can be removed
                this.children.Remove(childName);
            }

            // child not found or not more referenced
            BaseAccessor baseChild = this.CreateChildAccessor(childName, this.dbNode.OpenChildNode(childName));
            // Held weakly, so the parent does not keep children alive; a caller must hold the
            // child to keep receiving cascaded change events.
            this.children[childName] = new WeakReference(baseChild);

            return baseChild;
        }

        /// <summary>
        /// Returns false when the node has no entry, so ConvertFromDb runs only on stored values.
        /// </summary>
        protected bool TryGetDbValue(SettingPropertyDescriptor prop, out object value)
        {
            // try get value from database
            if (!this.dbNode.TryGetValue(prop.Name, out value))
                return false;
            
            // convert value to display type
            value = prop.ConvertFromDb(value);
            return true;
        }

        /// <summary>
        /// A null value deletes the stored entry rather than writing it, so the property reverts to
        /// inheritance or its default.
        /// </summary>
        protected void SetDbValue(SettingPropertyDescriptor prop, object value)
        {
            if (value == null)
                this.dbNode.DeleteValue(prop.Name);
            else
            {
                // convert value to db type
                value = prop.ConvertToDb(value);
                this.dbNode.SetValue(prop.Name, value);
            }
        }

        /// <summary>
        /// Example: a child with no cached or stored ColumnOrder and a root parent with none either
        /// marks ColumnOrder as inherited and returns the root's default of -1. Only database hits
        /// are cached; inherited and default results are not, so later parent changes stay visible.
        /// </summary>
        public object GetValue(SettingPropertyDescriptor prop, bool searchInParentsOrDefaults)
        {
            object value = null;

            // try direct storage
            if (this.values != null && this.values.TryGetValue(prop, out value))
                return value;

            // try database
            if (this.TryGetDbValue(prop, out value))
            {
                this.EnsureValueDict();
                this.values[prop] = value;
                return value;
            }

            // reading only
            if (!searchInParentsOrDefaults)
                return null;

            if (this.parent != null)
            {
                // try inherited
                this.EnsureInheritedPropDict();
                // The mark makes the parent's FirePropertyChanged forward changes of this property
                // here; it stays until SetValue runs on this accessor.
                this.inheritedProps.Add(prop);

                // The parent is always searched with fallback enabled, so the chain continues up
                // to the root's default.
                return this.parent.GetValue(prop);
            }

            // default only
            return prop.DefaultValue;
        }

        public object GetValue(SettingPropertyDescriptor prop)
        {
            return this.GetValue(prop, true);
        }

        public object GetValue(string propName, bool searchInParentsOrDefaults)
        {
            // The lookup is case-sensitive against the shared static collection.
            SettingPropertyDescriptor prop = (SettingPropertyDescriptor) properties.Find(propName, false);
            return this.GetValue(prop, searchInParentsOrDefaults);
        }

        public object GetValue(string propName)
        {
            return this.GetValue(propName, true);
        }

        /// <summary>
        /// Updates the cache, optionally the database, clears the inherited mark, then reports the
        /// effective value. A null value may resolve through the parent again, which re-marks the
        /// property as inherited. With updateDb false the change lives only in memory.
        /// </summary>
        public void SetValue(SettingPropertyDescriptor prop, object value, bool updateDb)
        {
            // store directly
            this.EnsureValueDict();

            if (value != null)
                this.values[prop] = value;
            else
                this.values.Remove(prop);

            // store in database
            if (updateDb)
                this.SetDbValue(prop, value);

            // clear inherited flag
            if (this.inheritedProps != null)
                this.inheritedProps.Remove(prop);

            // fire event
            this.FirePropertyChanged(prop, this.GetValue(prop));
        }

        public void SetValue(SettingPropertyDescriptor prop, object value)
        {
            this.SetValue(prop, value, true);
        }

        public void SetValue(string propName, object value, bool updateDb)
        {
            SettingPropertyDescriptor prop = (SettingPropertyDescriptor) properties.Find(propName, false);
            this.SetValue(prop, value, updateDb);
        }

        public void SetValue(string propName, object value)
        {
            this.SetValue(propName, value, true);
        }

        /// <summary>
        /// Clears each registered property in the cache and the database, firing one change event
        /// per property.
        /// </summary>
        public void ResetAll()
        {
            foreach (SettingPropertyDescriptor prop in properties)
            {
                this.SetValue(prop, null);
            }
        }

        /// <summary>
        /// Raises the event here, then recurses into each live child that inherits the property, so
        /// grandchildren are reached through their own parent.
        /// </summary>
        protected void FirePropertyChanged(SettingPropertyDescriptor prop, object value)
        {
            // The local copy keeps an unsubscribe between the null check and the call from causing
            // a null invocation.
            PropertyChangedEventHandler handler = this.propertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(prop.Name));
            }

            if (this.children != null)
            {
                // Dead children are collected and removed after the loop because changing the
                // dictionary during enumeration throws.
                var deadKeys = new List<string>();

                foreach (var pair in this.children)
                {
                    var child = (BaseAccessor) pair.Value.Target;

                    if (child == null)
                    {
                        deadKeys.Add(pair.Key);
                        continue;
                    }

                    if (child.inheritedProps != null && child.inheritedProps.Contains(prop))
                        child.FirePropertyChanged(prop, value);
                }

                foreach (var key in deadKeys)
                    this.children.Remove(key);
            }
        }

        #endregion

        #region Static Properties & Helpers

        /// <summary>
        /// Every RegisterProp call adds to this one collection, so all accessor instances expose
        /// every registered property.
        /// </summary>
        protected static readonly PropertyDescriptorCollection properties = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
        private string name;

        public static readonly string COLUMN_ORDER_KEY = "ColumnOrder";

        /// <summary>
        /// Runs before first use of the class, so ColumnOrder is registered with an int default of
        /// -1.
        /// </summary>
        static BaseAccessor()
        {
            RegisterProp(COLUMN_ORDER_KEY, -1);
        }

        /// <summary>
        /// The descriptor's type comes from T, so passing -1 registers an int property.
        /// </summary>
        protected static void RegisterProp<T>(string name, T defValue)
        {
            properties.Add(new SettingPropertyDescriptor(name, typeof (T), defValue));
        }

        /// <summary>
        /// Same as RegisterProp but builds an EnumSettingPropertyDescriptor.
        /// </summary>
        protected static void RegisterEnumProp<T>(string name, T defValue)
        {
            properties.Add(new EnumSettingPropertyDescriptor(name, typeof(T), defValue));
        }

        #endregion

        #region Members

        private BaseAccessor parent = null;
        private ISettingsDbNode dbNode = null;

        /// <summary>
        /// Holds only values read from the database or set on this accessor, never inherited or
        /// default values.
        /// </summary>
        private Dictionary<SettingPropertyDescriptor, object> values = null;
        /// <summary>
        /// Keyed by child name; entries with collected targets are pruned on open and on change
        /// cascades.
        /// </summary>
        private Dictionary<string, WeakReference> children = null;
        /// <summary>
        /// Properties this accessor last resolved through its parent.
        /// </summary>
        private HashSet<SettingPropertyDescriptor> inheritedProps = null;

        #endregion

        #region INotifyPropertyChanged Members

        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Synchronized accessors lock on the instance while a handler is added or removed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { propertyChanged += value; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { propertyChanged -= value; }
        }

        #endregion

        #region ICustomTypeDescriptor Members

        /// <summary>
        /// The descriptor exposes no attributes, converter, editor or events, only the registered
        /// setting properties.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return AttributeCollection.Empty;
        }

        public string GetClassName()
        {
            return this.GetType().Name;
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return this.GetClassName();
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return EventDescriptorCollection.Empty;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return EventDescriptorCollection.Empty;
        }

        /// <summary>
        /// Both overloads ignore any attribute filter and return the full shared collection.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return properties;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return properties;
        }

        /// <summary>
        /// This accessor owns every descriptor, so descriptors receive it as their component.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion

        #region Abstract

        /// <summary>
        /// Called only from OpenChildSettings with the child's database node.
        /// </summary>
        protected abstract BaseAccessor CreateChildAccessor(string name, ISettingsDbNode dbNode);

        #endregion
    }
}
