/*
 * Provides a settings source with five colour fields, each carrying a mapping name, split between
 * two field groups, plus one command that restores defaults. Both constructors call
 * InitializeComponent, which creates every field, group and command inside the components
 * container. It then adds them to the inherited Commands, FieldGroups and Fields collections and
 * wires the reset handler. NeedsEditBuffer is switched off.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

using CalbeVel.InfoSources.Base;
using CalbeVel.InfoViews.Base;

using Color = System.Windows.Media.Color;
using Convert = System.Convert;
using CalbeVel.Core;

namespace CalbeVel.InfoViews.WPF.Settings {
    /// <summary>
    /// Colour preferences split into two groups. Field orders run from 0 to 4, and subclasses
    /// continue from 5.
    /// </summary>
    class BaseSettingsInfoSource : SingleObjectInfoSource {
        private MappedColorInfoField fPrimaryBGColor;
        private MappedColorInfoField fSecondaryBGColor;
        private MappedColorInfoField fPrimaryGridColor;
        private MappedColorInfoField fSecondaryGridColor;
        private MappedColorInfoField fCommandButtonColor;
        private InfoCommand cmdResetAll;
        /// <summary>
        /// Protected so subclasses can put their own fields into this group, as
        /// GeneralSettingsInfoSource does.
        /// </summary>
        protected InfoFieldGroup grpGeneral;
        /// <summary>
        /// Holds the grid and command-button colours, field orders 2 to 4.
        /// </summary>
        private InfoFieldGroup grpSourceBased;

        public BaseSettingsInfoSource() {
            InitializeComponent();
        }

        /// <summary>
        /// The given container owns this source; its own parts go into the separate components
        /// container instead.
        /// </summary>
        public BaseSettingsInfoSource(System.ComponentModel.IContainer container) {
            container.Add(this);

            InitializeComponent();
        }

        private void cmdResetAll_OnExecute(object sender, InfoCommandExecArgs args) {
            // The current item must be a BaseInfoViewEntity whose VisualSettings is an Accessor.
            // Anything else makes the cast throw.
            Accessor settings = (Accessor)(((BaseInfoViewEntity)args.CurrentItem).VisualSettings);
            settings.ResetAll();
            // Refresh so the editors show the reset values.
            BeginRefresh();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Owns every part made in InitializeComponent; Dispose releases them only when disposing
        /// is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseSettingsInfoSource));
            CalbeVel.InfoSources.Base.IconStackEntry iconStackEntry1 = new CalbeVel.InfoSources.Base.IconStackEntry();
            CalbeVel.InfoSources.Base.IconStackEntry iconStackEntry2 = new CalbeVel.InfoSources.Base.IconStackEntry();
            this.fPrimaryBGColor = new CalbeVel.InfoViews.WPF.Settings.MappedColorInfoField(this.components);
            this.grpGeneral = new CalbeVel.InfoSources.Base.InfoFieldGroup(this.components);
            this.fSecondaryBGColor = new CalbeVel.InfoViews.WPF.Settings.MappedColorInfoField(this.components);
            this.fPrimaryGridColor = new CalbeVel.InfoViews.WPF.Settings.MappedColorInfoField(this.components);
            this.grpSourceBased = new CalbeVel.InfoSources.Base.InfoFieldGroup(this.components);
            this.fSecondaryGridColor = new CalbeVel.InfoViews.WPF.Settings.MappedColorInfoField(this.components);
            this.fCommandButtonColor = new CalbeVel.InfoViews.WPF.Settings.MappedColorInfoField(this.components);
            this.cmdResetAll = new InfoCommand(this.components);
            // 
            // fPrimaryBGColor
            // 
            this.fPrimaryBGColor.EditGroup = this.grpGeneral;
            this.fPrimaryBGColor.MappingName = "PrimaryBackgroundColor";
            this.fPrimaryBGColor.Name = "fPrimaryBGColor";
            this.fPrimaryBGColor.Order = 0;
            this.fPrimaryBGColor.Title = "Primary Background Color";
            // 
            // grpGeneral
            // 
            this.grpGeneral.Name = "grpGeneral";
            this.grpGeneral.Order = 0;
            this.grpGeneral.Title = "General layout and colors";
            // 
            // fSecondaryBGColor
            // 
            this.fSecondaryBGColor.EditGroup = this.grpGeneral;
            this.fSecondaryBGColor.MappingName = "SecondaryBackgroundColor";
            this.fSecondaryBGColor.Name = "fSecondaryBGColor";
            this.fSecondaryBGColor.Order = 1;
            this.fSecondaryBGColor.Title = "Secondary Background Color";
            // 
            // fPrimaryGridColor
            // 
            this.fPrimaryGridColor.EditGroup = this.grpSourceBased;
            this.fPrimaryGridColor.MappingName = "PrimaryGridColor";
            this.fPrimaryGridColor.Name = "fPrimaryGridColor";
            this.fPrimaryGridColor.Order = 2;
            this.fPrimaryGridColor.Title = "Primary Grid Color";
            // 
            // grpSourceBased
            // 
            this.grpSourceBased.Name = "grpSourceBased";
            this.grpSourceBased.Order = 1;
            this.grpSourceBased.Title = "List and record presentation";
            // 
            // fSecondaryGridColor
            // 
            this.fSecondaryGridColor.EditGroup = this.grpSourceBased;
            this.fSecondaryGridColor.MappingName = "SecondaryGridColor";
            this.fSecondaryGridColor.Name = "fSecondaryGridColor";
            this.fSecondaryGridColor.Order = 3;
            this.fSecondaryGridColor.Title = "Secondary Grid Color";
            // 
            // fCommandButtonColor
            // 
            this.fCommandButtonColor.EditGroup = this.grpSourceBased;
            this.fCommandButtonColor.MappingName = "CommandButtonColor";
            this.fCommandButtonColor.Name = "fCommandButtonColor";
            this.fCommandButtonColor.Order = 4;
            this.fCommandButtonColor.Title = "Command Button Color";
            // 
            // cmdResetAll
            // 
            this.cmdResetAll.Comment = "Sets all fields to their default values";
            iconStackEntry1.Image = ((System.Drawing.Image)(resources.GetObject("iconStackEntry1.Image")));
            iconStackEntry2.Image = ((System.Drawing.Image)(resources.GetObject("iconStackEntry2.Image")));
            this.cmdResetAll.Icons.Add(iconStackEntry1);
            this.cmdResetAll.Icons.Add(iconStackEntry2);
            this.cmdResetAll.Name = "cmdResetAll";
            this.cmdResetAll.Order = 0;
            this.cmdResetAll.Title = "Reset All";
            this.cmdResetAll.OnExecute += new CalbeVel.InfoSources.Base.InfoCommandExecHandler(this.cmdResetAll_OnExecute);
            // 
            // commands
            // 
            this.Commands.Add(this.cmdResetAll);
            // 
            // fieldGroups
            // 
            this.FieldGroups.Add(this.grpGeneral);
            this.FieldGroups.Add(this.grpSourceBased);
            // 
            // fields
            // 
            this.Fields.Add(this.fPrimaryBGColor);
            this.Fields.Add(this.fSecondaryBGColor);
            this.Fields.Add(this.fPrimaryGridColor);
            this.Fields.Add(this.fSecondaryGridColor);
            this.Fields.Add(this.fCommandButtonColor);
            this.NeedsEditBuffer = false;
        }
        #endregion
    }
}
