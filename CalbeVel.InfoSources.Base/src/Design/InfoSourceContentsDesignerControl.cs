/*
 * Builds the designer panel that edits the fields, field groups and commands owned by the
 * InfoSource being designed, laid out as three list editors in nested horizontal splitters.
 * Rebuild gives each list editor a typed OwnedListHanler that wraps the matching owned list and
 * action target, or null when there is no InfoSource. Handlers show only list items that are also
 * sited in the design container, create and destroy items through the designer host, and renumber
 * Order inside component change notifications. Host add, remove and change events are offered to
 * the three editors in turn. Extra actions come from InfoSourceDesignTimeExtensionAttribute on the
 * InfoSource type and are cached until the next Rebuild.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using CalbeVel.Core.Helpers;

#endregion

namespace CalbeVel.InfoSources.Base.Design
{
    /// <summary>
    /// Designer control for list owned objects. Groups several sub controls.
    /// </summary>
    public class InfoSourceContentsDesignerControl : BaseDesignerControl
    {
        /// <summary>
        /// Layout: splitContainerContents sits in Panel1 of splitHorizontal; its top half holds
        /// splitContainerFieldsAndGroups (fields above field groups) and its bottom half holds the
        /// commands editor.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainerContents;
        private InfoSourceOwnedListDesignerControl ctrlFieldsDesigner;
        private InfoSourceOwnedListDesignerControl ctrlCommandsDesigner;
        private InfoSourceOwnedListDesignerControl ctrlFieldGroupsDesigner;
        private System.Windows.Forms.SplitContainer splitContainerFieldsAndGroups;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lazily built cache of extension actions for all targets; null means not yet built, and
        /// Rebuild resets it to null.
        /// </summary>
        private System.Collections.Generic.List<IInfoSourceDesignTimeAction> additionalActions = null;

        public InfoSourceContentsDesignerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        /// <param name="disposing">If true, indicates that the method has been called directly or indirectly by a user's code so managed and unmanaged resources will be disposed. If false, only unmanaged resources will be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.splitContainerContents = new System.Windows.Forms.SplitContainer();
			this.splitContainerFieldsAndGroups = new System.Windows.Forms.SplitContainer();
			this.ctrlFieldsDesigner = new CalbeVel.InfoSources.Base.Design.InfoSourceOwnedListDesignerControl();
			this.ctrlFieldGroupsDesigner = new CalbeVel.InfoSources.Base.Design.InfoSourceOwnedListDesignerControl();
			this.ctrlCommandsDesigner = new CalbeVel.InfoSources.Base.Design.InfoSourceOwnedListDesignerControl();
			this.splitHorizontal.Panel1.SuspendLayout();
			this.splitHorizontal.SuspendLayout();
			this.splitContainerContents.Panel1.SuspendLayout();
			this.splitContainerContents.Panel2.SuspendLayout();
			this.splitContainerContents.SuspendLayout();
			this.splitContainerFieldsAndGroups.Panel1.SuspendLayout();
			this.splitContainerFieldsAndGroups.Panel2.SuspendLayout();
			this.splitContainerFieldsAndGroups.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitHorizontal.Panel1
			// 
			this.splitHorizontal.Panel1.Controls.Add(this.splitContainerContents);
			this.splitHorizontal.Size = new System.Drawing.Size(787, 906);
			this.splitHorizontal.SplitterDistance = 342;
			// 
			// splitContainerContents
			// 
			this.splitContainerContents.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerContents.Location = new System.Drawing.Point(0, 0);
			this.splitContainerContents.Name = "splitContainerContents";
			this.splitContainerContents.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerContents.Panel1
			// 
			this.splitContainerContents.Panel1.Controls.Add(this.splitContainerFieldsAndGroups);
			// 
			// splitContainerContents.Panel2
			// 
			this.splitContainerContents.Panel2.Controls.Add(this.ctrlCommandsDesigner);
			this.splitContainerContents.Size = new System.Drawing.Size(787, 906);
			this.splitContainerContents.SplitterDistance = 455;
			this.splitContainerContents.TabIndex = 0;
			// 
			// splitContainerFieldsAndGroups
			// 
			this.splitContainerFieldsAndGroups.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerFieldsAndGroups.Location = new System.Drawing.Point(0, 0);
			this.splitContainerFieldsAndGroups.Name = "splitContainerFieldsAndGroups";
			this.splitContainerFieldsAndGroups.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerFieldsAndGroups.Panel1
			// 
			this.splitContainerFieldsAndGroups.Panel1.Controls.Add(this.ctrlFieldsDesigner);
			// 
			// splitContainerFieldsAndGroups.Panel2
			// 
			this.splitContainerFieldsAndGroups.Panel2.Controls.Add(this.ctrlFieldGroupsDesigner);
			this.splitContainerFieldsAndGroups.Size = new System.Drawing.Size(787, 455);
			this.splitContainerFieldsAndGroups.SplitterDistance = 226;
			this.splitContainerFieldsAndGroups.TabIndex = 2;
			// 
			// ctrlFieldsDesigner
			// 
			this.ctrlFieldsDesigner.CaptionText = "Fields";
			this.ctrlFieldsDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlFieldsDesigner.Location = new System.Drawing.Point(0, 0);
			this.ctrlFieldsDesigner.Name = "ctrlFieldsDesigner";
			this.ctrlFieldsDesigner.Size = new System.Drawing.Size(787, 226);
			this.ctrlFieldsDesigner.TabIndex = 0;
			// 
			// ctrlFieldGroupsDesigner
			// 
			this.ctrlFieldGroupsDesigner.CaptionText = "Field Groups";
			this.ctrlFieldGroupsDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlFieldGroupsDesigner.Location = new System.Drawing.Point(0, 0);
			this.ctrlFieldGroupsDesigner.Name = "ctrlFieldGroupsDesigner";
			this.ctrlFieldGroupsDesigner.Size = new System.Drawing.Size(787, 225);
			this.ctrlFieldGroupsDesigner.TabIndex = 1;
			// 
			// ctrlCommandsDesigner
			// 
			this.ctrlCommandsDesigner.CaptionText = "Commands";
			this.ctrlCommandsDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlCommandsDesigner.Location = new System.Drawing.Point(0, 0);
			this.ctrlCommandsDesigner.Name = "ctrlCommandsDesigner";
			this.ctrlCommandsDesigner.Size = new System.Drawing.Size(787, 447);
			this.ctrlCommandsDesigner.TabIndex = 1;
			// 
			// InfoSourceDesignerControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "InfoSourceDesignerControl";
			this.Size = new System.Drawing.Size(787, 906);
			this.splitHorizontal.Panel1.ResumeLayout(false);
			this.splitHorizontal.ResumeLayout(false);
			this.splitContainerContents.Panel1.ResumeLayout(false);
			this.splitContainerContents.Panel2.ResumeLayout(false);
			this.splitContainerContents.ResumeLayout(false);
			this.splitContainerFieldsAndGroups.Panel1.ResumeLayout(false);
			this.splitContainerFieldsAndGroups.Panel2.ResumeLayout(false);
			this.splitContainerFieldsAndGroups.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// A plain cast: a null Component gives null, which Rebuild checks for, while a component
        /// of another type throws.
        /// </summary>
        private InfoSource InfoSource
        {
            get { return (InfoSource)this.Component; }
        }
        
        // Enumeration provider strongly typed for a specific owned objects collection
        private class OwnedListHanler<T>
            :
            InfoSourceOwnedListDesignerControl.IHandler
            where T : class, IInfoSourceOwnedObject
        {
            /// <summary>
            /// The owner supplies the designer host, services and action cache, the list is the
            /// InfoSource collection this handler edits, and target selects which extension actions
            /// belong to this editor.
            /// </summary>
            private InfoSourceContentsDesignerControl owner; 
            private InfoSourceOwnedListOf<T> list;
            private InfoSourceDesignTimeActionTarget target;
            public OwnedListHanler(
                InfoSourceContentsDesignerControl owner,
                InfoSourceOwnedListOf<T> list,
                InfoSourceDesignTimeActionTarget target)
            {
                this.owner = owner;
                this.list = list;
                this.target = target;
            }
            #region IHandler Members

            public IEnumerable<IInfoSourceOwnedObject> GetItemsToShow()
            {
                // Takes a snapshot of every component sited in the design container, so list
                // entries that are not sited there are hidden; membership uses ArrayList.Contains,
                // which compares with Equals.
                ArrayList sitedComponents = new ArrayList(owner.Designer.Component.Site.Container.Components);

                foreach (T obj in list)
                {
                    if (sitedComponents.Contains(obj))
                        yield return obj;

                }
                yield break;
            }

            /// <summary>
            /// Enumerating the owner's actions may build the shared action cache on first use.
            /// </summary>
            public bool HasAdditionalActions()
            {
                return owner.HastActionsByTarget(target);
            }

            public IEnumerable<InfoSourceOwnedListDesignerControl.IAction> GetAdditionalActions()
            {
                foreach (IInfoSourceDesignTimeAction a in owner.GetActionsByTarget(target))
                {
                    yield return new AdditionalAction()
                    {
                        Origin = a
                    };
                }
                yield break;
            }
            /// <summary>
            /// Wraps an extension action so the list editor sees only its caption; ExecuteAction
            /// casts back, so it expects only objects produced by GetAdditionalActions.
            /// </summary>
            class AdditionalAction
                :
                InfoSourceOwnedListDesignerControl.IAction
            {
                IInfoSourceDesignTimeAction origin;
                public IInfoSourceDesignTimeAction Origin { get { return origin; } set { origin = value; } }
                
                public string Caption { get { return Origin.Caption; } }
            }

            public void ExecuteAction(InfoSourceOwnedListDesignerControl.IAction action)
            {
                ((AdditionalAction)action).Origin.Execute();
            }

            public IEnumerable<Type> GetTypesForCreation()
            {
                ITypeDiscoveryService typeDiscoveryService = owner.GetService<ITypeDiscoveryService>();
                // The false argument keeps global types in the search, so every concrete subtype
                // of T the service knows about is a candidate.
                foreach (Type type in typeDiscoveryService.GetTypes(typeof(T), false))
                {
                    if (type.IsAbstract || type.IsGenericType)
                        continue;
                    // A non-public type is offered only when it lives in the same assembly as the
                    // root component's type.
                    if (type.IsNotPublic && type.Assembly != owner.DesignerHost.RootComponent.GetType().Assembly)
                        continue;
                    yield return type;
                }
                yield break;
             }

            public void CreateNewItem(Type type)
            {
                // The new component is not put into the list here; ActOnObjectAdded does that when
                // the added notification arrives.
                owner.DesignerHost.CreateComponent(type);
            }

            public void DestroyItem(IInfoSourceOwnedObject obj)
            {
                this.owner.DesignerHost.DestroyComponent((IComponent)obj);
            }

            /// <summary>
            /// Changes nothing in the list; returning true only claims objects of type T so later
            /// editors are not asked.
            /// </summary>
            public bool ActOnObjectChanged(IInfoSourceOwnedObject obj)
            {
                T on = obj as T;
                if (on == null)
                    return false;
                return true;
            }

            public bool ActOnObjectRemoved(IInfoSourceOwnedObject obj)
            {
                T on = (obj as T);
                if (on == null)
                    return false;
                // Returns the result of Remove, so an object of type T that is not in this list
                // yields false and later editors still get the chance.
                return list.Remove(on);
            }

            public bool ActOnObjectAdded(IInfoSourceOwnedObject obj)
            {
                T on = obj as T;
                if (on==null)
                    return false;
                // The new item's Order is the count before adding, so it continues the sequence:
                // with orders 0, 1, 2 present it gets 3.
                on.Order = list.Count;
                list.Add(on);
                return true;
            }

            /// <summary>
            /// Renumbers items to 0..n-1 by list position, raising changing and changed only for
            /// items whose Order differs. Example: after moving C up in A(0), B(1), C(2) the list
            /// is A, C, B, so C is set to 1, B to 2 and A is left alone.
            /// </summary>
            public void RecalcOrders()
            {
                int order = 0;
                foreach (T on in list)
                {
                    int oldOrder = on.Order;
                    if (oldOrder != order)
                    {
                        // Update order inside events-pair.
                        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(on);
                        PropertyDescriptor pd = properties["Order"];
                        
                        owner.ChangeService.OnComponentChanging(on, pd);
                        on.Order = order;
                        owner.ChangeService.OnComponentChanged(on, pd, oldOrder, order);
                    }
                    order++;
                }
            }

            /// <summary>
            /// A null selection falls back to the InfoSource being designed.
            /// </summary>
            public void SelectComponent(object component)
            {
                if (component == null)
                    component = owner.Component;
                owner.SelectComponent(component);
            }

            public void MoveItemUp(IInfoSourceOwnedObject obj)
            {
                // Removes the item and reinserts it one slot earlier, then renumbers; the index
                // must come from the list before removal.
                T item = (T)obj;
                int index = list.IndexOf(item);
                list.Remove(item);
                list.Insert(index - 1, item);
                RecalcOrders();
            }

            public void MoveItemDown(IInfoSourceOwnedObject obj)
            {
                T item = (T)obj;
                // After removal the list is one shorter, so index + 1 lands past the former next
                // item: B in A, B, C has index 1, leaving A, C, then inserting at 2 gives A, C, B.
                int index = list.IndexOf(item);
                list.Remove(item);
                list.Insert(index + 1, item);
                RecalcOrders();
            }

            #endregion
        }

        /// <summary>
        /// Dropping the cache makes GetActionsByTarget read extensions again for the current
        /// InfoSource.
        /// </summary>
        protected override void Rebuild()
        {
            base.Rebuild();
            if (null != additionalActions)
            {
                additionalActions.Clear();
                additionalActions = null;
            }

            if (this.InfoSource != null)
            {
                // Each editor receives its own handler typed to the element class of its
                // collection, so type checks in the handler decide which editor claims an object.
                ctrlFieldsDesigner.RebuildWith(new OwnedListHanler<InfoField>(this, this.InfoSource.Fields,
                    InfoSourceDesignTimeActionTarget.Fields));
                ctrlFieldGroupsDesigner.RebuildWith(new OwnedListHanler<InfoFieldGroup>(this, this.InfoSource.FieldGroups,
                    InfoSourceDesignTimeActionTarget.FieldGroups));
                ctrlCommandsDesigner.RebuildWith(new OwnedListHanler<InfoCommand>(this, this.InfoSource.Commands,
                    InfoSourceDesignTimeActionTarget.Commands));
            }
            else
            {
                // With no InfoSource, passing null clears the editors.
                ctrlFieldsDesigner.RebuildWith(null);
                ctrlFieldGroupsDesigner.RebuildWith(null);
                ctrlCommandsDesigner.RebuildWith(null);
            }
        }

        /// <summary>
        /// Returns on the first yielded action, so only one match is needed; the enumeration may
        /// also build the cache.
        /// </summary>
        protected bool HastActionsByTarget(InfoSourceDesignTimeActionTarget target)
        {
            foreach (IInfoSourceDesignTimeAction action in GetActionsByTarget(target))
            {
                return true;
            }

            return false;
        }

        protected IEnumerable<IInfoSourceDesignTimeAction> GetActionsByTarget(
            InfoSourceDesignTimeActionTarget target)
        {
            // Built once per Rebuild cycle; attributes are searched with inheritance, and each
            // extension gets Designer set before its Actions are read.
            if (additionalActions == null)
            {
                additionalActions = new List<IInfoSourceDesignTimeAction>();
                var attributes = this.InfoSource.GetType().GetCustomAttributes(
                    typeof(InfoSourceDesignTimeExtensionAttribute), true);
                foreach (InfoSourceDesignTimeExtensionAttribute attribute in attributes)
                {
                    IInfoSourceDesignTimeExtension extension = attribute.CreateExtension();
                    extension.Designer = this.Designer;
                    foreach (IInfoSourceDesignTimeAction action in extension.Actions)
                    {
                        additionalActions.Add(action);
                    }
                }
            }
            foreach (IInfoSourceDesignTimeAction action in additionalActions)
            {
                // The cache holds actions for all targets; only those matching the requested
                // target are yielded.
                if (action.Target!=target)
                    continue;
                yield return action;
            }
            yield break;
        }
        /// <summary>
        /// The || chain asks editors in order and stops at the first that returns true; the empty
        /// body means only that stopping matters.
        /// </summary>
        protected override void OnAComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnAComponentChanged(sender, e);
            IInfoSourceOwnedObject changed = (e.Component as IInfoSourceOwnedObject);
            if (changed != null)
            {
                if (ctrlFieldsDesigner.ActOnObjectChanged(changed) ||
                    ctrlFieldGroupsDesigner.ActOnObjectChanged(changed) ||
                    ctrlCommandsDesigner.ActOnObjectChanged(changed)
                    )
                {
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base handling of renames.
        /// </summary>
        protected override void OnAComponentRename(object sender, ComponentRenameEventArgs e)
        {
            base.OnAComponentRename(sender, e);
        }
        /// <summary>
        /// The removed object is offered to the fields, field groups and commands editors in that
        /// order, stopping at the first that reports a removal.
        /// </summary>
        protected override void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            IInfoSourceOwnedObject removed = e.Component as IInfoSourceOwnedObject;
            if (removed != null)
            {
                if (ctrlFieldsDesigner.ActOnObjectRemoved(removed) ||
                    ctrlFieldGroupsDesigner.ActOnObjectRemoved(removed) ||
                    ctrlCommandsDesigner.ActOnObjectRemoved(removed)
                    )
                {
                }

            }
        }
        /// <summary>
        /// Short-circuit evaluation means a new object is appended by at most one editor, the first
        /// one that accepts it.
        /// </summary>
        protected override void OnComponentAdded(object sender, ComponentEventArgs e)
        {
            IInfoSourceOwnedObject added = e.Component as IInfoSourceOwnedObject;
            if (added != null)
            {
                if (ctrlFieldsDesigner.ActOnObjectAdded(added)
                    || ctrlFieldGroupsDesigner.ActOnObjectAdded(added)
                    || ctrlCommandsDesigner.ActOnObjectAdded(added)
                    )
                {
                }
            }
        }
    }
}
