/*
 * Component describing a field group that belongs to an InfoSource, holding a name, title, comment
 * and order that the CalbeVel.Core.IInfoFieldGroup getters expose. It implements IComponent by
 * hand, keeping its own site and Disposed handlers, and is hidden from the toolbox and the design
 * surface. Its owner is set only through the explicit IInfoSourceOwnedObject.SetOwner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace CalbeVel.InfoSources.Base
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class InfoFieldGroup : CalbeVel.Core.IInfoFieldGroup, IInfoSourceOwnedObject, IComponent, IDisposable
    {
        InfoSource owner;
        public InfoFieldGroup() { Init(); }
        public InfoFieldGroup(IContainer container)
        {
            // Adding to the container gives the component its site, and a null container throws
            // here.
            container.Add(this);
            Init();
        }

        private void Init() { }
       

        [Browsable(false)]
        public InfoSource Owner
        {
            get { return owner; }
        }
        void IInfoSourceOwnedObject.SetOwner(InfoSource value)
        {
            this.owner = value;
        }

        string name = string.Empty;
        [Browsable(false)]
        public string Name
        {
            // Falls back from the stored name to the site name and then to empty, so it never
            // returns null; e.g. an empty name with site "group1" gives "group1".
            get { string rv = name; if (string.IsNullOrEmpty(rv)) rv = (this.Site != null) ? this.Site.Name : null; if (rv == null) rv = string.Empty; return rv; }
            // Null is stored as empty so the getter's site fallback still applies.
            set { name = value; if (name == null) name = string.Empty; }
        }

        string title = string.Empty;
        [Category("General"), DefaultValue("")]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        string comment = string.Empty;
        [Category("General"), DefaultValue("")]
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// The initial 99 matches DefaultValue, so an unchanged order is treated as the default.
        /// </summary>
        int order = 99;
        [Category("General"), Browsable(false), DefaultValue(99)]
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

#region IInfoFieldGroup Members

        string CalbeVel.Core.IInfoFieldGroup.GetName()
        {
            return this.Name;
        }

        string CalbeVel.Core.IInfoFieldGroup.GetTitle()
        {
            return this.Title;
        }

        string CalbeVel.Core.IInfoFieldGroup.GetComment()
        {
            return this.Comment;
        }

        int CalbeVel.Core.IInfoFieldGroup.GetOrder()
        {
            return this.Order;
        }

#endregion

#region IComponent and IDisposable Members

        /// <summary>
        /// Reachable only through the interface; while holding the instance lock, it removes itself
        /// from its site's container and then raises Disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            lock (this)
            {
                if ((this.site != null) && (this.site.Container != null))
                {
                    this.site.Container.Remove(this);
                }
                EventHandler handler = this.disposedHandler;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private EventHandler disposedHandler;
        public event EventHandler Disposed
        {
            // Synchronized accessors lock the instance, the same lock Dispose takes, so
            // subscribing or unsubscribing cannot interleave with raising the event.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.disposedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.disposedHandler -= value; }
        }

        private ISite site;

        /// <summary>
        /// The site is hidden from serialization and from the property grid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ISite Site
        {
            get { return this.site; }
            set { this.site = value; }
        }

#endregion

    }
}
