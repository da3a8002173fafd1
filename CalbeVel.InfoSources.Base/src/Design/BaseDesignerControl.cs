/*
 * A WinForms control for editing a designed component. Assigning Designer moves its
 * component-change handlers from the previously hooked IComponentChangeService to the one reached
 * through the new designer's component site, then calls Rebuild, which by default enables the
 * control only while a designer is set. All services are looked up through that site and come back
 * null when any link is missing. Focus entering any part selects the designed component, and
 * leaving selects the host's root component. A lower split panel, collapsed at start, can host a
 * tray control, and context menus can list discoverable component types and create the chosen one
 * through the designer host.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing;

namespace CalbeVel.InfoSources.Base.Design
{
    public class BaseDesignerControl : UserControl
    {
        #region Designer service
        public IDesigner Designer
        {
            get
            {
                return designer;
            }
            set
            {
                // Reassigning the same designer neither rehooks the handlers nor rebuilds.
                if(designer == value)
                    return;
                // Handlers are detached from the service they were attached to: the old
                // designer's component may already have lost its site, and the service with it.
                if(hookedChangeService != null)
                {
                    hookedChangeService.ComponentChanged -= OnAComponentChanged;
                    hookedChangeService.ComponentRename -= OnAComponentRename;
                    hookedChangeService.ComponentAdded -= OnComponentAdded;
                    hookedChangeService.ComponentRemoved -= OnComponentRemoved;
                }
                designer = value;
                hookedChangeService = ChangeService;
                if(hookedChangeService != null)
                {
                    hookedChangeService.ComponentChanged += OnAComponentChanged;
                    hookedChangeService.ComponentRename += OnAComponentRename;
                    hookedChangeService.ComponentAdded += OnComponentAdded;
                    hookedChangeService.ComponentRemoved += OnComponentRemoved;
                }
                // Runs after the new service is hooked, so an override sees the new Designer and
                // its services.
                Rebuild();
            }
        }

        protected IComponent Component
        {
            get
            {
                return Designer == null ? null : Designer.Component;
            }
        }

        protected IServiceProvider ServiceProvider
        {
            get
            {
                return Component == null ? null : Component.Site;
            }
        }

        /// <summary>
        /// Returns null when there is no designer, component or site, or when the provider has no
        /// service of that type.
        /// </summary>
        protected ServiceType GetService<ServiceType>() where ServiceType:class
        {
            IServiceProvider provider = ServiceProvider;
            if(provider != null)
                return provider.GetService(typeof(ServiceType)) as ServiceType;
            return null;
        }

        protected IComponentChangeService ChangeService
        {
            get
            {
                return this.GetService<IComponentChangeService>();
            }
        }

        protected IDesignerHost DesignerHost
        {
            get
            {
                return this.GetService<IDesignerHost>();
            }
        }

        protected ISelectionService SelectionService
        {
            get
            {
                return this.GetService<ISelectionService>();
            }
        }
        #endregion

        public BaseDesignerControl()
        {
            InitializeComponent();
            // Setting Designer to null on disposal detaches the change handlers from the service.
            Disposed += OnDisposed;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            splitHorizontal = new SplitContainer();
            splitHorizontal.SuspendLayout();
            SuspendLayout();
            // 
            // splitHorizontal
            // 
            splitHorizontal.Dock = DockStyle.Fill;
            splitHorizontal.Location = new Point(0, 0);
            splitHorizontal.Name = "splitHorizontal";
            splitHorizontal.Orientation = Orientation.Horizontal;
            splitHorizontal.Panel1.Leave += OnLeave;
            splitHorizontal.Panel1.Enter += OnEnter;
            splitHorizontal.Panel2.Leave += OnLeave;
            splitHorizontal.Panel2.Enter += OnEnter;
            splitHorizontal.Panel2Collapsed = true;
            splitHorizontal.Size = new Size(725, 963);
            splitHorizontal.SplitterDistance = 883;
            splitHorizontal.TabIndex = 0;
            splitHorizontal.Leave += OnLeave;
            splitHorizontal.Enter += OnEnter;
            // 
            // BaseDesignerControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitHorizontal);
            Enabled = false;
            Name = "BaseDesignerControl";
            Size = new Size(725, 963);
            Leave += OnLeave;
            Enter += OnEnter;
            splitHorizontal.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Subclasses override this to refill their UI for the current Designer, and calling base
        /// keeps the enabled state in step.
        /// </summary>
        protected virtual void Rebuild()
        {
            // Disable control if no designer set.
            Enabled = Designer != null;
        }

        /// <summary>
        /// Shows the lower panel and fills it with tray, leaving it about 75 pixels tall. With a
        /// height of 963, the splitter goes to 888. Each call adds another control to the panel
        /// without removing earlier ones.
        /// </summary>
        public void SetTrayControl(Control tray)
        {
            splitHorizontal.SuspendLayout();
            splitHorizontal.Panel2Collapsed = false;
            splitHorizontal.Panel2.SuspendLayout();
            tray.Dock = DockStyle.Fill;
            splitHorizontal.Panel2.Controls.Add(tray);
            splitHorizontal.SplitterDistance = splitHorizontal.Height - 75;
            splitHorizontal.Panel2.ResumeLayout();
            splitHorizontal.ResumeLayout();
        }

        protected void SelectComponent(object comp)
        {
            ISelectionService srv = SelectionService;
            if(srv == null)
                return;

            // Replaces the whole selection with the single object.
            srv.SetSelectedComponents(new object[] { comp }, SelectionTypes.Replace);
        }

        /// <summary>
        /// Change-service handlers for subclasses, and the base versions do nothing.
        /// </summary>
        protected virtual void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
        }

        protected virtual void OnComponentAdded(object sender, ComponentEventArgs e)
        {
        }

        protected virtual void OnAComponentChanged(object sender, ComponentChangedEventArgs e)
        {
        }

        protected virtual void OnAComponentRename(object sender, ComponentRenameEventArgs e)
        {
        }

        internal void OnEnter(object sender, EventArgs e)
        {
            SelectComponent(Component);
        }

        /// <summary>
        /// Moves the selection back to the root component so the designed component does not stay
        /// selected after focus leaves.
        /// </summary>
        private void OnLeave(object sender, EventArgs e)
        {
            IDesignerHost host = DesignerHost;
            if(host != null)
                SelectComponent(host.RootComponent);
        }

        protected virtual void OnDisposed(object sender, EventArgs args)
        {
            Designer = null;
        }

        protected SplitContainer splitHorizontal;
        private IDesigner designer;
        private IComponentChangeService hookedChangeService;
        private IContainer components = null;

        #region Mouse event handling
        protected void InitComponentCreationMenuStrip(ContextMenuStrip strip, Type componentType)
        {
            // The component base type rides in the strip's Tag and is read back each time the menu
            // opens.
            strip.Tag = componentType;
            strip.Opening += OnComponentCreationMenuStripOpening;
            strip.ItemClicked += OnComponentCreationMenuStripItemClicked;
        }

        private void OnComponentCreationMenuStripOpening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip strip = (ContextMenuStrip)sender;
            // Items are rebuilt on every opening, so the list follows the types the service
            // currently reports.
            strip.Items.Clear();

            ITypeDiscoveryService srv = GetService<ITypeDiscoveryService>();
            // Without a designer or the host's type discovery there is nothing to offer.
            if(srv == null)
            {
                e.Cancel = true;
                return;
            }
            // Passing false includes types from global assemblies. Abstract and generic types are
            // skipped because they cannot be created as they stand.
            foreach(Type t in srv.GetTypes((Type)strip.Tag, false))
            {
                if(t.IsAbstract || t.IsGenericType)
                    continue;

                if(t.IsNotPublic && !t.Assembly.Equals(DesignerHost.RootComponent.GetType().Assembly))
                    // Skip non-public classes from other assemblies.
                    continue;

                // Each item's Tag holds its Type for the click handler.
                strip.Items.Add(t.FullName).Tag = t;
            }

            e.Cancel = false;
        }

        private void OnComponentCreationMenuStripItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Type t = (Type)e.ClickedItem.Tag;
            // The host creates the component and adds it to its container.
            DesignerHost.CreateComponent(t);
        }
        #endregion
    }
}
