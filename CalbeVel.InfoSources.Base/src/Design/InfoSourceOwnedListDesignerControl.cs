/*
 * Shows a list of owned objects in a two-column list view, one row per object with its site name
 * and title, and passes every edit to a pluggable IHandler. RebuildWith installs the handler and
 * fills the rows. After that, the menus ask the handler for creation types and extra actions, and
 * the buttons send it add, remove, move and select requests. The ActOn* methods let the owner push
 * model changes back; each asks the handler first and changes the list view only when the handler
 * returns true. Each row keeps its object in Tag, which FindPositionFor matches and every event
 * handler reads back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalbeVel.InfoSources.Base.Design
{
    public partial class InfoSourceOwnedListDesignerControl : UserControl
    {
        /// <summary>
        /// Set only by RebuildWith and null until then; with a null handler RebuildWith leaves the
        /// list empty.
        /// </summary>
        private IHandler handler = null;

        public InfoSourceOwnedListDesignerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matches the "caption" text the designer assigns, so an unchanged caption is not
        /// serialized.
        /// </summary>
        [DefaultValue("caption")]
        public string CaptionText
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        internal IHandler Handler
        {
            get { return handler; }
        }

        /// <summary>
        /// Replaces the handler and refills the list in the order GetItemsToShow yields.
        /// BeginUpdate/EndUpdate hold off repainting while the list is filled. If newHandler is
        /// null, the list stays empty and More keeps its previous visibility.
        /// </summary>
        public void RebuildWith(IHandler newHandler)
        {
            handler = newHandler;

            lvItems.BeginUpdate();
            lvItems.Items.Clear();

            if (Handler != null)
            {
                foreach (IInfoSourceOwnedObject item in Handler.GetItemsToShow())
                {
                    ListViewItem lvi = new ListViewItem();
                    ResetItem(lvi, item);
                    lvItems.Items.Add(lvi);
                }

                miMore.Visible = Handler.HasAdditionalActions();
            }

            lvItems.EndUpdate();

            // The refilled list has no selection, so this call disables Remove, Up and Down and,
            // when a handler is set, sends it SelectComponent(null).
            lvItems_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true only when the handler accepts the change and the object already has a row,
        /// which is then refreshed in place. If the handler accepts but no row holds the object,
        /// the result is false.
        /// </summary>
        public bool ActOnObjectChanged(IInfoSourceOwnedObject obj)
        {
            if (Handler.ActOnObjectChanged(obj))
            {
                int index = FindPositionFor(obj);
                if (index != -1)
                {
                    ResetItem(lvItems.Items[index], obj);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// As with changes, the row is dropped only when the handler accepts and a row holding the
        /// object is found.
        /// </summary>
        public bool ActOnObjectRemoved(IInfoSourceOwnedObject obj)
        {
            if (Handler.ActOnObjectRemoved(obj))
            {
                int index = FindPositionFor(obj);
                if (index != -1)
                {
                    lvItems.Items.RemoveAt(index);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The new row is always appended last, whatever position the object has in the handler's
        /// own ordering.
        /// </summary>
        public bool ActOnObjectAdded(IInfoSourceOwnedObject obj)
        {
            if (Handler.ActOnObjectAdded(obj))
            {
                ListViewItem lvi = new ListViewItem();
                ResetItem(lvi, obj);
                lvItems.Items.Add(lvi);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Everything the control does with data goes through this contract; the control holds no
        /// list of its own beyond the rows.
        /// </summary>
        public interface IHandler
        {
            IEnumerable<IInfoSourceOwnedObject> GetItemsToShow();
            IEnumerable<Type> GetTypesForCreation();
            bool HasAdditionalActions();
            IEnumerable<IAction> GetAdditionalActions();
            void ExecuteAction(IAction action);
            void CreateNewItem(Type type);
            void DestroyItem(IInfoSourceOwnedObject obj);
            bool ActOnObjectChanged(IInfoSourceOwnedObject obj);
            bool ActOnObjectRemoved(IInfoSourceOwnedObject obj);
            bool ActOnObjectAdded(IInfoSourceOwnedObject obj);
            void SelectComponent(object component);
            void MoveItemUp(IInfoSourceOwnedObject obj);
            void MoveItemDown(IInfoSourceOwnedObject obj);
        }

        /// <summary>
        /// Only Caption is shown in the More menu; the same object is passed back to ExecuteAction
        /// when clicked.
        /// </summary>
        public interface IAction
        {
            string Caption { get; }
        }

        /// <summary>
        /// Clearing the subitems first keeps a reused row from collecting extra title columns when
        /// it is reset again.
        /// </summary>
        private void ResetItem(ListViewItem lvi, IInfoSourceOwnedObject item)
        {
            lvi.Tag = item;
            lvi.SubItems.Clear();
            lvi.Text = item.Site.Name;
            lvi.SubItems.Add(item.Title);
        }

        /// <summary>
        /// Tag is typed object, so == compares references: the row must hold this exact instance.
        /// Linear scan; returns -1 when no row matches.
        /// </summary>
        private int FindPositionFor(IInfoSourceOwnedObject item)
        {
            for (int i = 0; i < lvItems.Items.Count; i++)
            {
                if (lvItems.Items[i].Tag == item)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// MultiSelect is off, so only the first selected index counts. With 3 rows, index 0
        /// enables Down only, index 2 enables Up only, and index 1 enables both; a single row
        /// disables both.
        /// </summary>
        private void lvItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvItems.SelectedIndices.Count == 0)
            {
                if (Handler != null)
                    Handler.SelectComponent(null);
                miRemove.Enabled = false;
                btnItemUp.Enabled = false;
                btnItemDown.Enabled = false;
            }
            else
            {
                int selectedIndex = lvItems.SelectedIndices[0];
                IInfoSourceOwnedObject item = (IInfoSourceOwnedObject)lvItems.Items[selectedIndex].Tag;
                Handler.SelectComponent(item);

                miRemove.Enabled = true;
                btnItemUp.Enabled = selectedIndex > 0;
                btnItemDown.Enabled = selectedIndex < (lvItems.Items.Count - 1);
            }
        }

        /// <summary>
        /// Up is enabled only when the index is above 0, so index - 1 is a valid slot. The row
        /// moves first, then the handler is told, so the list view and the handler's order change
        /// together.
        /// </summary>
        private void btnItemUp_Click(object sender, EventArgs e)
        {
            int index = lvItems.SelectedIndices[0];
            IInfoSourceOwnedObject item = (IInfoSourceOwnedObject)lvItems.Items[index].Tag;

            ListViewItem lvi = lvItems.Items[index];
            lvItems.Items.RemoveAt(index);
            lvItems.Items.Insert(index - 1, lvi);

            Handler.MoveItemUp(item);
        }

        /// <summary>
        /// Down is enabled only below the last index, so index + 1 stays within the list.
        /// </summary>
        private void btnItemDown_Click(object sender, EventArgs e)
        {
            int index = lvItems.SelectedIndices[0];
            IInfoSourceOwnedObject item = (IInfoSourceOwnedObject)lvItems.Items[index].Tag;

            ListViewItem lvi = lvItems.Items[index];
            lvItems.Items.RemoveAt(index);
            lvItems.Items.Insert(index + 1, lvi);

            Handler.MoveItemDown(item);
        }

        /// <summary>
        /// Re-sends the current selection whenever the list gets focus, so the handler's selected
        /// component follows the list again.
        /// </summary>
        private void lvItems_Enter(object sender, EventArgs e)
        {
            if (lvItems.SelectedIndices.Count == 0)
            {
                Handler.SelectComponent(null);
            }
            else
            {
                int selectedIndex = lvItems.SelectedIndices[0];
                IInfoSourceOwnedObject item = (IInfoSourceOwnedObject)lvItems.Items[selectedIndex].Tag;
                Handler.SelectComponent(item);
            }
        }

        /// <summary>
        /// Rebuilt on every opening, so the entries reflect the handler's current types. Each entry
        /// shows the full type name and keeps the Type in Tag for the click handler.
        /// </summary>
        private void miAdd_DropDownOpening(object sender, EventArgs e)
        {
            miAdd.DropDownItems.Clear();

            foreach (Type type in Handler.GetTypesForCreation())
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem();
                tsmi.Text = type.FullName;
                tsmi.Tag = type;
                tsmi.Font = menu.Font;
                miAdd.DropDownItems.Add(tsmi);
            }
        }

        /// <summary>
        /// No row is added here; rows appear only through RebuildWith or ActOnObjectAdded.
        /// </summary>
        private void miAdd_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Handler.CreateNewItem((Type)e.ClickedItem.Tag);
        }

        /// <summary>
        /// Only asks the handler to destroy the object; the row goes away only through
        /// ActOnObjectRemoved or RebuildWith.
        /// </summary>
        private void miRemove_Click(object sender, EventArgs e)
        {
            foreach (int index in lvItems.SelectedIndices)
            {
                ListViewItem lvi = lvItems.Items[index];
                Handler.DestroyItem((IInfoSourceOwnedObject)lvi.Tag);
            }
        }

        /// <summary>
        /// Rebuilt on every opening from GetAdditionalActions; each entry keeps its IAction in Tag.
        /// </summary>
        private void miMore_DropDownOpening(object sender, EventArgs e)
        {
            miMore.DropDownItems.Clear();

            foreach (IAction action in Handler.GetAdditionalActions())
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem();
                tsmi.Text = action.Caption;
                tsmi.Tag = action;
                tsmi.Font = menu.Font;
                miMore.DropDownItems.Add(tsmi);
            }
        }

        private void miMore_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Handler.ExecuteAction((IAction)e.ClickedItem.Tag);
        }
    }
}
