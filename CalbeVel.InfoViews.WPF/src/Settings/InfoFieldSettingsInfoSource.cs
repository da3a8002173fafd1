/*
 * Builds a read-only settings page for one InfoViewField, with Name and Title fields mapped onto
 * it. OnGetObject hands ViewField to the page. Assigning ViewField also copies the field's Title
 * and derives the page's own Name from the field's Name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Media;

using CalbeVel.InfoSources.Base;
using CalbeVel.InfoViews.Base;

using Color = System.Windows.Media.Color;
using Convert = System.Convert;

namespace CalbeVel.InfoViews.WPF.Settings 
{
	class InfoFieldSettingsInfoSource : SingleObjectInfoSource
	{
		public InfoFieldSettingsInfoSource()
		{
			InitializeComponent();
		}

		public InfoFieldSettingsInfoSource( System.ComponentModel.IContainer container)
		{
			container.Add(this);

			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
        /// <summary>
        /// Owns fName and fTitle, which Dispose releases through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private MappedInfoField fName;
		private MappedInfoField fTitle;

		InfoViewField viewField = null;

		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Browsable(false)]
		public InfoViewField ViewField
		{
			get 
			{
				return viewField;
			}

			set 
			{
				this.viewField = value;

                // Assigning null clears viewField but leaves the previous Title and Name in place.
                if (viewField != null) {
                    Title = value.Title;
                    // For example, a field named "Width" gives this page the Name
                    // "__field__Width".
                    Name = "__field__" + value.Name;
                }
            }
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( InfoFieldSettingsInfoSource));
			CalbeVel.InfoSources.Base.IconStackEntry iconStackEntry1 = new CalbeVel.InfoSources.Base.IconStackEntry();
			CalbeVel.InfoSources.Base.IconStackEntry iconStackEntry2 = new CalbeVel.InfoSources.Base.IconStackEntry();
			this.fName = new CalbeVel.InfoSources.Base.MappedInfoField( this.components);
			this.fTitle = new CalbeVel.InfoSources.Base.MappedInfoField( this.components);
			// 
			// fName
			// 
			this.fName.DataTypeParams = null;
			this.fName.IsGridVisible = false;
			this.fName.IsReadOnly = true;
			this.fName.MappingName = "Name";
			this.fName.Name = "fName";
			this.fName.Order = 5;
			this.fName.Title = "Name";
			// 
			// fTitle
			// 
			this.fTitle.DataTypeParams = null;
			this.fTitle.IsReadOnly = true;
			this.fTitle.MappingName = "Title";
			this.fTitle.Name = "fTitle";
			this.fTitle.Order = 6;
			this.fTitle.Title = "Title";
			// 
			// fields
			// 
			this.Fields.Add( this.fName);
			this.Fields.Add( this.fTitle);
			iconStackEntry1.Image = ((System.Drawing.Image)(resources.GetObject( "iconStackEntry1.Image")));
			iconStackEntry2.Image = ((System.Drawing.Image)(resources.GetObject( "iconStackEntry2.Image")));
			this.Icons.Add( iconStackEntry1);
			this.Icons.Add( iconStackEntry2);
			this.NeedsEditBuffer = false;
			this.OnGetObject += new CalbeVel.InfoSources.Base.SingleObjectInfoSource.GetObjectEventHandler( this_OnGetObject);
		}

		private void this_OnGetObject( object sender, GetObjectEventArgs args)
		{
			// Returns the current ViewField, which may be null before one is assigned.
			args.Object = this.ViewField;
		}
		#endregion
	}
}
