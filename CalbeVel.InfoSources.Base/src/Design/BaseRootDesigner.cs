/*
 * Provides an abstract root designer whose design view is a control built by a subclass.
 * Initialize looks up the change, selection and host services and subscribes four overridable
 * hooks to the component added, removed, changed and renamed events. Dispose disposes the view
 * control if it was created and unsubscribes the same hooks. The control is built lazily on first
 * access to MainControl, which GetView triggers for ViewTechnology.Default. Selected reads and
 * switches whether this designer's component is the primary selection.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace CalbeVel.InfoSources.Base.Design {
    public abstract class BaseRootDesigner : ComponentDocumentDesigner, IRootDesigner {

        #region Fields

            private IComponentChangeService changeService;
            private ISelectionService selectionService;
            private IDesignerHost designerHost;

            /// <summary>
            /// Null until MainControl is first read; this designer creates it and disposes it.
            /// </summary>
            private BaseDesignerControl mainControl;

        #endregion

        #region Abstract

        /// <summary>
        /// Called once, from the MainControl getter on its first access.
        /// </summary>
        protected abstract BaseDesignerControl CreateControl();
        #endregion

        #region Ctor

        public BaseRootDesigner()
            : base() {
        }

        #endregion

        #region Initialize

            public override void Initialize(IComponent component) {
                base.Initialize(component);
                // Must follow base.Initialize, which stores the component that GetService goes
                // through.
                InitializeServices();

                // A missing change service leaves the hooks unsubscribed; the other two services
                // are not checked here.
                if (ChangeService != null) {
                    ChangeService.ComponentChanged += new ComponentChangedEventHandler(OnAComponentChanged);
                    ChangeService.ComponentRename += new ComponentRenameEventHandler(OnAComponentRename);
                    ChangeService.ComponentAdded += new ComponentEventHandler(OnComponentAdded);
                    ChangeService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
                }
            }
            private void InitializeServices() {
                changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
                // Each lookup yields null when the service is absent or is of another type.
                designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing) {
            if (mainControl != null) {
                mainControl.Dispose();
            }

            // Removing newly created delegates works because delegates compare equal by target and
            // method, matching the ones added in Initialize.
            if (ChangeService != null) {
                ChangeService.ComponentChanged -= new ComponentChangedEventHandler(OnAComponentChanged);
                ChangeService.ComponentRename -= new ComponentRenameEventHandler(OnAComponentRename);
                ChangeService.ComponentAdded -= new ComponentEventHandler(OnComponentAdded);
                ChangeService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Presettings

        public bool Selected {
            // True only when this designer's component is the primary selection.
            get { return SelectionService.PrimarySelection == Component; }
            set
            {
                // An unchanged value returns early, so no selection change is made.
                if (Selected == value) return;
                // True selects this component and false moves selection to the host's root
                // component; either way the whole current selection is replaced.
                SelectionService.SetSelectedComponents(new object[] { value ? Component : DesignerHost.RootComponent }, SelectionTypes.Replace);
            }
        }

        protected IComponentChangeService ChangeService {
            get { return changeService; }
        }

        protected ISelectionService SelectionService {
            get { return selectionService; }
        }

        protected IDesignerHost DesignerHost {
            get { return designerHost; }
        }

        protected BaseDesignerControl MainControl {
            get {
                // On first access the control is created, OnEnter is called with this designer as
                // sender, and the base designer's Control is passed to SetTrayControl; later reads
                // return the same instance.
                if (mainControl == null) {
                    mainControl = CreateControl();
                    mainControl.OnEnter(this, EventArgs.Empty);
                    mainControl.SetTrayControl(Control);
                }
                return mainControl;
            }
        }

        #pragma warning disable 672

        /// <summary>
        /// Empty hooks for subclasses to override; they fire only if the change service was found
        /// in Initialize.
        /// </summary>
        protected virtual void OnComponentRemoved(object sender, ComponentEventArgs e) { }
        protected virtual void OnComponentAdded(object sender, ComponentEventArgs e) { }
        protected virtual void OnAComponentChanged(object sender, ComponentChangedEventArgs e) { }
        protected virtual void OnAComponentRename(object sender, ComponentRenameEventArgs e) { }

        #pragma warning restore 672
        #endregion

        #region IRootDesigner implementation

        object IRootDesigner.GetView(ViewTechnology technology) {
            // Only ViewTechnology.Default is served, matching SupportedTechnologies; any other
            // value throws NotSupportedException.
            switch (technology) {
                case ViewTechnology.Default: {
                    return MainControl;
                }
                default: {
                    throw new NotSupportedException("The *technology* value is not supported");
                }
            }
        }

        ViewTechnology[] IRootDesigner.SupportedTechnologies {
            get {
                // A new array is built on every read.
                return new ViewTechnology[] { ViewTechnology.Default };
            }
        }
        #endregion

    }
}
