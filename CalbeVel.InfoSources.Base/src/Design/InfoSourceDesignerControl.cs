/*
 * Designer panel that shows the edited InfoSource and its nested sources as a tree, with the root
 * node standing for the edited component itself. Rebuild fills the tree from NestedSources, and
 * designer-host handlers for add, change, rename and remove keep the tree nodes and the nested
 * lists in step. Selecting a node selects its component and hands its designer to the contents
 * pane. The arrow buttons move the selected source up, down, out to its parent's level or into its
 * previous sibling, changing tree and list together and then renumbering Order through the change
 * service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Diagnostics;

using Microsoft.Win32.SafeHandles;
using System.Drawing;
using System.Reflection;


namespace CalbeVel.InfoSources.Base.Design
{
    public class InfoSourceDesignerControl : BaseDesignerControl
    {
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private InfoSourceContentsDesignerControl contentsDesignerControl;
        private System.Windows.Forms.Panel pnlSourceListTop;
        private System.Windows.Forms.Panel pnlSources;
        private System.Windows.Forms.LinkLabel lnkAdd;
        private System.Windows.Forms.LinkLabel lnkRemove;
        private System.Windows.Forms.ContextMenuStrip mnuStripInfoSourceClasses;
        private System.Windows.Forms.TreeView tvSources;
        private System.Windows.Forms.Label lblTreeCaption;
        private System.Windows.Forms.Button btnItemUp;
        private System.Windows.Forms.Button btnItemLeft;
        private System.Windows.Forms.Button btnItemDown;
        private System.Windows.Forms.Button btnItemRight;
        private System.ComponentModel.IContainer components = null;

        public InfoSourceDesignerControl()
        {
            InitializeComponent();
            InitComponentCreationMenuStrip(this.mnuStripInfoSourceClasses, typeof(InfoSource));
        }

        /// <summary>
        /// A null component gives null, which Rebuild checks, but a component that isn't an
        /// InfoSource makes the cast throw.
        /// </summary>
        private InfoSource Source
        {
            get { return (InfoSource)this.Component; }
        }
        
        protected override void Rebuild()
        {
            base.Rebuild();

            // Redrawing is suspended while every node under the root is rebuilt, and EndUpdate
            // below resumes it.
            tvSources.BeginUpdate();

            // The root's Tag must hold the edited source, because OnComponentAdded and the move
            // buttons cast a parent node's Tag to InfoSource, and the root can be that parent.
            RootSourceNode.Tag = this.Source;
            RootSourceNode.Nodes.Clear();
            if (this.Source != null)
            {
                RecursiveFillTree(RootSourceNode, this.Source.NestedSources);
            }
            tvSources.ExpandAll();
            // Changing the selection to the root raises AfterSelect, which selects the component
            // itself and disables Remove and all four arrows.
            tvSources.SelectedNode = RootSourceNode;

            tvSources.EndUpdate();
            tvSources.Select();
        }

        /// <summary>
        /// The key lookup searches only top-level nodes, where InitializeComponent placed the
        /// single node named "-rootSourceNode".
        /// </summary>
        private TreeNode RootSourceNode { get { return tvSources.Nodes["-rootSourceNode"]; } }


        /// <summary>
        /// The Tag links the node to its source for FindNodeFor's reference comparison, and the
        /// caption is the site name, so the source must be sited.
        /// </summary>
        private void ResetItem(TreeNode tvi, InfoSource infs)
        {
            tvi.Tag = infs;
            tvi.Text = infs.Site.Name;
        }

        /// <summary>
        /// Depth-first search below the parent, comparing Tag by reference; it returns the first
        /// match or null and never tests the parent itself.
        /// </summary>
        TreeNode FindNodeFor(TreeNode parent, InfoSource source)
        {
            foreach (TreeNode tn in parent.Nodes)
            {
                if (tn.Tag == source) return tn;
                TreeNode match = FindNodeFor(tn, source);
                if (match != null) return match;
            }//for
            return null;
        }
        /// <summary>
        /// A null source returns null, so OnAComponentChanged can pass the result of an "as" cast
        /// for components that aren't InfoSources.
        /// </summary>
        TreeNode FindNodeFor(InfoSource source)
        {
            if (source != null)
            {
                TreeNode parent = RootSourceNode;
                if (parent.Tag == source) return parent;
                else return FindNodeFor(parent, source);
            }
            return null;
        }


        /// <summary>
        /// Each source's node is added before its children, so sibling order in the tree matches
        /// order in each NestedSources list.
        /// </summary>
        private void RecursiveFillTree(TreeNode parent, InfoSourceList sources)
        {
            foreach (InfoSource infs in sources)
            {
                TreeNode n = new TreeNode();
                ResetItem(n, infs);
                parent.Nodes.Add(n);
                RecursiveFillTree(n, infs.NestedSources);
            }//for
        }


        /////////////////////// smth changed //////////////////////

        protected override void OnAComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnAComponentChanged(sender, e);

            // Changes to the edited component are left to the base handler alone; for a nested
            // source only its node's Tag and caption are refreshed.
            if (e.Component != Component)
            {
                TreeNode node = FindNodeFor(e.Component as InfoSource);
                if (node != null) ResetItem(node, (InfoSource)e.Component);
            }
        }

        protected override void OnAComponentRename(object sender, ComponentRenameEventArgs e)
        {
            // A rename of the edited component itself is skipped; only renames of other components
            // reach the base handler.
            if (e.Component != Component)
            {
                base.OnAComponentRename(sender, e);
            }

        }

        protected override void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            // Components that aren't InfoSources are ignored; for a source, it is unlinked from
            // its owner's list and its node is dropped, and the base handler is not called.
            InfoSource source = e.Component as InfoSource;
            if (source != null)
            {
                InfoSource owner = source.Owner;
                if (owner != null) owner.NestedSources.Remove(source);
                TreeNode toRemove = FindNodeFor(source);
                if (toRemove != null) toRemove.Remove();
            }
        }


        /// <summary>
        /// A new source is nested last under the selected node, or under the root if nothing is
        /// selected, with the next free Order, and then it becomes the selection.
        /// </summary>
        protected override void OnComponentAdded(object sender, ComponentEventArgs e)
        {
            InfoSource source = e.Component as InfoSource;
            if (source != null)
            {
                TreeNode parent = tvSources.SelectedNode;
                if (parent == null) parent = RootSourceNode;
                // Order is the child count before the add, so it equals the new index, e.g. a
                // parent with 3 children gives the new source Order 3.
                source.Order = ((InfoSource)parent.Tag).NestedSources.Count;
                ((InfoSource)parent.Tag).NestedSources.Add(source);
                TreeNode nn = new TreeNode();
                ResetItem(nn, source);
                parent.Nodes.Add(nn);
                tvSources.SelectedNode = nn;
                tvSources.Select();
            }
        }




        /// <summary>
        /// Only the component is destroyed here, and Remove is disabled while the root is selected;
        /// the tree and owner list are updated by OnComponentRemoved.
        /// </summary>
        private void lnkRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TreeNode sel = tvSources.SelectedNode;
            if (sel != null)
            {
                DesignerHost.DestroyComponent((IComponent)sel.Tag);
            }
        }

        private void lnkAdd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The class menu opens just below the link, one pixel in from its left edge.
            mnuStripInfoSourceClasses.Show(this.lnkAdd, 1, lnkAdd.Height);
        }

        private void tvSources_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode sel = tvSources.SelectedNode;

            // With no node or the root selected, the edited component itself is selected, and the
            // contents pane gets this control's own Designer only when the root is selected.
            if (sel == null || sel == RootSourceNode)
            {

                SelectComponent(Component);
                if (sel != null) contentsDesignerControl.Designer = this.Designer;

                lnkRemove.Enabled = false;
                btnItemUp.Enabled = false;
                btnItemDown.Enabled = false;
                btnItemLeft.Enabled = false;
                btnItemRight.Enabled = false;
            }
            else
            {
                InfoSource source = (InfoSource)sel.Tag;

                SelectComponent(source);
                contentsDesignerControl.Designer = DesignerHost.GetDesigner(source);

                lnkRemove.Enabled = true;
                // Up needs a previous sibling and Down a next one; Left needs a grandparent, so it
                // is off directly under the root; Right nests into the previous sibling, so it
                // follows Up.
                btnItemUp.Enabled = sel.PrevNode != null;
                btnItemDown.Enabled = sel.NextNode != null;
                btnItemLeft.Enabled = sel.Parent != RootSourceNode;
                btnItemRight.Enabled = btnItemUp.Enabled;
            }
        }

        /// <summary>
        /// Renumbers Order to 0..n-1 in list order, reporting only the items that change through
        /// OnComponentChanging and OnComponentChanged; e.g. Orders 0,2,5 become 0,1,2, and the
        /// first item gets no notification.
        /// </summary>
        public void RecalcOrders(InfoSourceList list)
        {
            int n = 0;
            foreach (InfoSource it in list)
            {
                if (it.Order != n)
                {
                    // The descriptor is looked up by the name "Order" and passed to both
                    // change-service notifications.
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(it);
                    PropertyDescriptor prop = props["Order"];
                    ChangeService.OnComponentChanging(it, prop);

                    int oldValue = it.Order;
                    it.Order = n;

                    ChangeService.OnComponentChanged(it, prop, oldValue, n);

                }//if

                n++;
            }//for
        }


        private void btnItemUp_Click(object sender, EventArgs e)
        {
            TreeNode node = tvSources.SelectedNode;
            Debug.Assert(node != null);

            TreeNode parentNode = node.Parent;
            int index = node.Index;

            // Removing and reinserting one place earlier moves the node up, e.g. from index 2 to
            // 1; the Up button is enabled only when a previous node exists, so index - 1 is never
            // negative.
            parentNode.Nodes.Remove(node);
            parentNode.Nodes.Insert(index - 1, node);

            InfoSource source = (InfoSource)node.Tag;
            InfoSource owner = (InfoSource)parentNode.Tag;

            // The list position is looked up from the list itself rather than reusing the tree
            // index, then the list is moved by one and renumbered.
            index = owner.NestedSources.IndexOf(source);
            owner.NestedSources.Move(index, index - 1);
            RecalcOrders(owner.NestedSources);

            // Reselecting the moved node keeps it selected so the button states follow its new
            // position.
            tvSources.SelectedNode = node;
            tvSources.Select();
        }

        private void btnItemDown_Click(object sender, EventArgs e)
        {
            TreeNode node = tvSources.SelectedNode;
            Debug.Assert(node != null);

            TreeNode parentNode = node.Parent;
            int index = node.Index;

            // Mirror of the Up handler: the Down button is enabled only when a next node exists,
            // so index + 1 stays within the siblings.
            parentNode.Nodes.Remove(node);
            parentNode.Nodes.Insert(index + 1, node);


            InfoSource source = (InfoSource)node.Tag;
            InfoSource owner = (InfoSource)parentNode.Tag;

            index = owner.NestedSources.IndexOf(source);
            owner.NestedSources.Move(index, index + 1);
            RecalcOrders(owner.NestedSources);

            tvSources.SelectedNode = node;
            tvSources.Select();

        }

        /// <summary>
        /// Moves the source out one level to sit right after its former parent, e.g. B, the first
        /// child of A, becomes the sibling that follows A.
        /// </summary>
        private void btnItemLeft_Click(object sender, EventArgs e)
        {
            TreeNode node = tvSources.SelectedNode;
            Debug.Assert(node != null);
            InfoSource source = (InfoSource)node.Tag;

            TreeNode parentNode = node.Parent;
            // The parent's index is taken before parentNode is replaced by the grandparent below,
            // since it sets where the node is reinserted.
            int parentIndex = parentNode.Index;
            InfoSource owner = (InfoSource)parentNode.Tag;

            parentNode.Nodes.Remove(node);
            owner.NestedSources.Remove(source);
            RecalcOrders(owner.NestedSources);

            parentNode = parentNode.Parent;
            parentNode.Nodes.Insert(parentIndex + 1, node);

            // The grandparent source is reached through owner.Owner, so the former parent must
            // have its Owner set; both the old and new sibling lists are renumbered.
            parentIndex = owner.Owner.NestedSources.IndexOf(owner);
            owner.Owner.NestedSources.Insert(parentIndex + 1, source);
            RecalcOrders(owner.Owner.NestedSources);

            tvSources.SelectedNode = node;
            tvSources.Select();
        }

        /// <summary>
        /// Nests the source as the last child of its previous sibling, removing it from its current
        /// list before adding it to the new one.
        /// </summary>
        private void btnItemRight_Click(object sender, EventArgs e)
        {
            TreeNode node = tvSources.SelectedNode;
            Debug.Assert(node != null);

            TreeNode prevNode = node.PrevNode;
            Debug.Assert(prevNode != null);

            InfoSource source = (InfoSource)node.Tag;

            TreeNode parentNode = node.Parent;
            InfoSource owner = (InfoSource)parentNode.Tag;
            parentNode.Nodes.Remove(node);
            owner.NestedSources.Remove(source);
            RecalcOrders(owner.NestedSources);


            // The previous sibling becomes the new parent, and both the old and new lists are
            // renumbered.
            parentNode = prevNode;
            owner = (InfoSource)parentNode.Tag;
            parentNode.Nodes.Add(node);
            owner.NestedSources.Add(source);
            RecalcOrders(owner.NestedSources);


            tvSources.SelectedNode = node;
            tvSources.Select();

        }

        # region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("this");
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.pnlSources = new System.Windows.Forms.Panel();
            this.tvSources = new System.Windows.Forms.TreeView();
            this.pnlSourceListTop = new System.Windows.Forms.Panel();
            this.btnItemRight = new System.Windows.Forms.Button();
            this.btnItemLeft = new System.Windows.Forms.Button();
            this.btnItemDown = new System.Windows.Forms.Button();
            this.btnItemUp = new System.Windows.Forms.Button();
            this.lblTreeCaption = new System.Windows.Forms.Label();
            this.lnkRemove = new System.Windows.Forms.LinkLabel();
            this.lnkAdd = new System.Windows.Forms.LinkLabel();
            this.contentsDesignerControl = new CalbeVel.InfoSources.Base.Design.InfoSourceContentsDesignerControl();
            this.mnuStripInfoSourceClasses = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.splitHorizontal.Panel1.SuspendLayout();
            this.splitHorizontal.SuspendLayout();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.pnlSources.SuspendLayout();
            this.pnlSourceListTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitHorizontal.Panel1
            // 
            this.splitHorizontal.Panel1.Controls.Add(this.splitContainerMain);
            this.splitHorizontal.Size = new System.Drawing.Size(668, 562);
            this.splitHorizontal.SplitterDistance = 463;
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 0);
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.pnlSources);
            this.splitContainerMain.Panel1.Controls.Add(this.pnlSourceListTop);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.contentsDesignerControl);
            this.splitContainerMain.Size = new System.Drawing.Size(668, 562);
            this.splitContainerMain.SplitterDistance = 258;
            this.splitContainerMain.TabIndex = 0;
            // 
            // pnlSources
            // 
            this.pnlSources.Controls.Add(this.tvSources);
            this.pnlSources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSources.Location = new System.Drawing.Point(0, 67);
            this.pnlSources.Name = "pnlSources";
            this.pnlSources.Size = new System.Drawing.Size(258, 495);
            this.pnlSources.TabIndex = 2;
            // 
            // tvSources
            // 
            this.tvSources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvSources.Location = new System.Drawing.Point(0, 0);
            this.tvSources.Name = "tvSources";
            treeNode1.Name = "-rootSourceNode";
            treeNode1.Text = "this";
            this.tvSources.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.tvSources.Size = new System.Drawing.Size(258, 495);
            this.tvSources.TabIndex = 1;
            this.tvSources.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvSources_AfterSelect);
            // 
            // pnlSourceListTop
            // 
            this.pnlSourceListTop.Controls.Add(this.btnItemRight);
            this.pnlSourceListTop.Controls.Add(this.btnItemLeft);
            this.pnlSourceListTop.Controls.Add(this.btnItemDown);
            this.pnlSourceListTop.Controls.Add(this.btnItemUp);
            this.pnlSourceListTop.Controls.Add(this.lblTreeCaption);
            this.pnlSourceListTop.Controls.Add(this.lnkRemove);
            this.pnlSourceListTop.Controls.Add(this.lnkAdd);
            this.pnlSourceListTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSourceListTop.Location = new System.Drawing.Point(0, 0);
            this.pnlSourceListTop.Name = "pnlSourceListTop";
            this.pnlSourceListTop.Padding = new System.Windows.Forms.Padding(2);
            this.pnlSourceListTop.Size = new System.Drawing.Size(258, 67);
            this.pnlSourceListTop.TabIndex = 1;
            // 
            // btnItemRight
            // 
            this.btnItemRight.Enabled = false;
            this.btnItemRight.FlatAppearance.BorderSize = 0;
            this.btnItemRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnItemRight.Image = global::CalbeVel.InfoSources.Base.Properties.Resources.arrow_right;
            this.btnItemRight.Location = new System.Drawing.Point(209, 34);
            this.btnItemRight.Name = "btnItemRight";
            this.btnItemRight.Size = new System.Drawing.Size(29, 27);
            this.btnItemRight.TabIndex = 6;
            this.btnItemRight.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnItemRight.UseVisualStyleBackColor = true;
            this.btnItemRight.Click += new System.EventHandler(this.btnItemRight_Click);
            // 
            // btnItemLeft
            // 
            this.btnItemLeft.Enabled = false;
            this.btnItemLeft.FlatAppearance.BorderSize = 0;
            this.btnItemLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnItemLeft.Image = global::CalbeVel.InfoSources.Base.Properties.Resources.arrow_left;
            this.btnItemLeft.Location = new System.Drawing.Point(174, 34);
            this.btnItemLeft.Name = "btnItemLeft";
            this.btnItemLeft.Size = new System.Drawing.Size(29, 27);
            this.btnItemLeft.TabIndex = 5;
            this.btnItemLeft.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnItemLeft.UseVisualStyleBackColor = true;
            this.btnItemLeft.Click += new System.EventHandler(this.btnItemLeft_Click);
            // 
            // btnItemDown
            // 
            this.btnItemDown.Enabled = false;
            this.btnItemDown.FlatAppearance.BorderSize = 0;
            this.btnItemDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnItemDown.Image = global::CalbeVel.InfoSources.Base.Properties.Resources.arrow_down;
            this.btnItemDown.Location = new System.Drawing.Point(139, 34);
            this.btnItemDown.Name = "btnItemDown";
            this.btnItemDown.Size = new System.Drawing.Size(29, 27);
            this.btnItemDown.TabIndex = 4;
            this.btnItemDown.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnItemDown.UseVisualStyleBackColor = true;
            this.btnItemDown.Click += new System.EventHandler(this.btnItemDown_Click);
            // 
            // btnItemUp
            // 
            this.btnItemUp.Enabled = false;
            this.btnItemUp.FlatAppearance.BorderSize = 0;
            this.btnItemUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnItemUp.Image = global::CalbeVel.InfoSources.Base.Properties.Resources.arrow_up;
            this.btnItemUp.Location = new System.Drawing.Point(104, 34);
            this.btnItemUp.Name = "btnItemUp";
            this.btnItemUp.Size = new System.Drawing.Size(29, 27);
            this.btnItemUp.TabIndex = 3;
            this.btnItemUp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnItemUp.UseVisualStyleBackColor = true;
            this.btnItemUp.Click += new System.EventHandler(this.btnItemUp_Click);
            // 
            // lblTreeCaption
            // 
            this.lblTreeCaption.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.lblTreeCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTreeCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTreeCaption.Location = new System.Drawing.Point(2, 2);
            this.lblTreeCaption.Margin = new System.Windows.Forms.Padding(10);
            this.lblTreeCaption.Name = "lblTreeCaption";
            this.lblTreeCaption.Size = new System.Drawing.Size(254, 27);
            this.lblTreeCaption.TabIndex = 2;
            this.lblTreeCaption.Text = "InfoSource Tree";
            this.lblTreeCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lnkRemove
            // 
            this.lnkRemove.AutoSize = true;
            this.lnkRemove.Enabled = false;
            this.lnkRemove.Location = new System.Drawing.Point(51, 40);
            this.lnkRemove.Name = "lnkRemove";
            this.lnkRemove.Size = new System.Drawing.Size(46, 13);
            this.lnkRemove.TabIndex = 1;
            this.lnkRemove.TabStop = true;
            this.lnkRemove.Text = "Remove";
            this.lnkRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemove_LinkClicked);
            // 
            // lnkAdd
            // 
            this.lnkAdd.AutoSize = true;
            this.lnkAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkAdd.Location = new System.Drawing.Point(7, 40);
            this.lnkAdd.Name = "lnkAdd";
            this.lnkAdd.Size = new System.Drawing.Size(38, 13);
            this.lnkAdd.TabIndex = 0;
            this.lnkAdd.TabStop = true;
            this.lnkAdd.Text = "Add...";
            this.lnkAdd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkAdd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAdd_LinkClicked);
            // 
            // contentsDesignerControl
            // 
            this.contentsDesignerControl.Designer = null;
            this.contentsDesignerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentsDesignerControl.Enabled = false;
            this.contentsDesignerControl.Location = new System.Drawing.Point(0, 0);
            this.contentsDesignerControl.Name = "contentsDesignerControl";
            this.contentsDesignerControl.Size = new System.Drawing.Size(406, 562);
            this.contentsDesignerControl.TabIndex = 0;
            // 
            // mnuStripInfoSourceClasses
            // 
            this.mnuStripInfoSourceClasses.Name = "mnuStripInfoSourceClasses";
            this.mnuStripInfoSourceClasses.Size = new System.Drawing.Size(61, 4);
            // 
            // InfoSourceDesignerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "InfoSourceDesignerControl";
            this.Size = new System.Drawing.Size(668, 562);          
            this.Controls.SetChildIndex(this.splitHorizontal, 0);
            this.splitHorizontal.Panel1.ResumeLayout(false);
            this.splitHorizontal.ResumeLayout(false);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.pnlSources.ResumeLayout(false);
            this.pnlSourceListTop.ResumeLayout(false);
            this.pnlSourceListTop.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }//class

}//namespace
