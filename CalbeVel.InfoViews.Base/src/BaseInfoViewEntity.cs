/*
 * Provides an abstract base for named entities that raise property-changing and property-changed
 * notifications and carry a visual-settings accessor. A root entity receives its accessor
 * directly, while a child gets one from its parent's accessor, opened under the child's name.
 * Subclass setters call SetPropertyAndFire, which raises PropertyChanging, assigns, then raises
 * PropertyChanged, and does so only when the value actually differs.
 */
using System;
using System.ComponentModel;

using System.Runtime.CompilerServices;

namespace CalbeVel.InfoViews.Base
{
    public abstract class BaseInfoViewEntity : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string name;
        private PropertyChangedEventHandler propertyChanged;
        private PropertyChangingEventHandler propertyChanging;

        private IVisualSettingsAccessor visualSettings = null;


        protected BaseInfoViewEntity(string name, IVisualSettingsAccessor visualSettings)
        {
            this.name = name;
            this.visualSettings = visualSettings;
        }

        protected BaseInfoViewEntity(string name, BaseInfoViewEntity parent)
        {
            this.name = name;
            // The parent and its VisualSettings must be non-null, or construction throws a
            // NullReferenceException.
            this.visualSettings = parent.VisualSettings.OpenChildSettings(name);
        }

        public string Name { get { return this.name; } }

        public IVisualSettingsAccessor VisualSettings { get { return this.visualSettings; } }

        protected void SetPropertyAndFire<T>(string propertyName, T newValue, ref T variable)
        {

            // Two nulls count as equal and one null as a change; otherwise the new value's Equals
            // decides. For example, replacing "a" with "a" raises no events.
            if ((newValue == null) != (variable == null) || (newValue != null && !newValue.Equals(variable)))
            {
                FirePropertyChanging(propertyName);
                variable = newValue;
                FirePropertyChanged(propertyName);
            }

        }

        protected void FirePropertyChanging(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot leave a null to invoke.
            PropertyChangingEventHandler handler = this.propertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        protected void FirePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks on this instance, so adds and removes for both events are
            // serialized, but raising the events takes no lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.propertyChanged += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.propertyChanged -= value;
            }
        }
        #endregion



        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.propertyChanging += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.propertyChanging -= value;
            }
        }
        #endregion
    }
}
