/*
 * An InfoSource that marks itself as a dummy and holds no entries. Its maximum entry count is 0,
 * and fetching or creating entries throws NotSupportedException. Unwrapping an entry also throws,
 * except for a null entry, which returns null. Both constructors go through Init, which sets the
 * base IsDummy flag before building the component container.
 */
using System;
using CalbeVel.Core;
using CalbeVel.Core.Helpers;
using System.ComponentModel;

namespace CalbeVel.InfoSources.Base
{
    public class DummyInfoSource : InfoSource
    {
        #region Components

        private System.ComponentModel.IContainer components = null;

        #endregion

        public DummyInfoSource()
        {
            Init();
        }

        public DummyInfoSource(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            Init();
        }

        private void Init()
        {
            base.IsDummy = true;
            InitializeComponent();
        }

        /// <summary>
        /// Hides the base property with a getter only and keeps it out of the property browser.
        /// DefaultValue(true) matches what Init sets.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public new bool IsDummy
        {
            get { return base.IsDummy; }
        }

        protected override int GetMaxEntryCount()
        {
            return 0;
        }

        protected override IInfoEntries GetEntries(int maxCount, EntryFilters filters, EntrySortDescriptions sorts)
        {
            throw new NotSupportedException();
        }

        protected internal override object UnwrapEntry(IInfoEntry entry)
        {
            if (entry == null)
                return null;
            throw new NotSupportedException();
        }

        protected sealed override IInfoEntry CreateEmptyEntry()
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
