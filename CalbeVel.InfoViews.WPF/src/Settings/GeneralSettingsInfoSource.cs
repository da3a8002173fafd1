/*
 * Builds the "General" settings page, whose one field maps to the "MainFrameStyle" member of the
 * edited object. That object comes from OnGetObject, which returns whatever ViewSet holds. The
 * owner must assign ViewSet before the object is requested.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

using CalbeVel.InfoSources.Base;
using CalbeVel.InfoViews.Base;

using Color = System.Windows.Media.Color;
using Convert = System.Convert;
using CalbeVel.Core;

namespace CalbeVel.InfoViews.WPF.Settings 
{
    class GeneralSettingsInfoSource : BaseSettingsInfoSource 
	{
		public GeneralSettingsInfoSource()
		{
			Init();
		}

		public GeneralSettingsInfoSource( System.ComponentModel.IContainer container)
		{
			// The container then holds this component and disposes it together with the container.
			container.Add(this);
			
			Init();
		}

		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container, which owns fMainFrameStyle because that field was
			// created with it.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        private void Init()
		{
			InitializeComponent();
		}

		private MappedMainFrameStyleField fMainFrameStyle;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( GeneralSettingsInfoSource));
			CalbeVel.InfoSources.Base.IconStackEntry iconStackEntry1 = new CalbeVel.InfoSources.Base.IconStackEntry();
			CalbeVel.InfoSources.Base.IconStackEntry iconStackEntry2 = new CalbeVel.InfoSources.Base.IconStackEntry();
			this.fMainFrameStyle = new CalbeVel.InfoViews.WPF.Settings.MappedMainFrameStyleField(this.components);
			// 
			// fMainFrameStyle
			// 
			this.fMainFrameStyle.EditGroup = this.grpGeneral;
			this.fMainFrameStyle.MappingName = "MainFrameStyle";
			this.fMainFrameStyle.Name = "fMainFrameStyle";
			this.fMainFrameStyle.Order = 5;
			this.fMainFrameStyle.Title = "Window Style";
			// 
			// fields
			// 
			this.Fields.Add(this.fMainFrameStyle);
			iconStackEntry1.Image = ((System.Drawing.Image)(resources.GetObject( "iconStackEntry1.Image")));
			iconStackEntry2.Image = ((System.Drawing.Image)(resources.GetObject( "iconStackEntry2.Image")));
			this.Icons.Add( iconStackEntry1);
			this.Icons.Add( iconStackEntry2);
			this.Title = "General";
			this.OnGetObject += new CalbeVel.InfoSources.Base.SingleObjectInfoSource.GetObjectEventHandler(this.GeneralSettingsInfoSource_OnGetObject);
		}
		#endregion
		InfoViews.Base.RootInfoViewSource viewSet;

		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Browsable( false)]
		public InfoViews.Base.RootInfoViewSource ViewSet 
		{
			get 
			{
				return this.viewSet;
			}

			set 
			{
				this.viewSet = value;
			}
		}

		private void GeneralSettingsInfoSource_OnGetObject(object sender, InfoSources.Base.SingleObjectInfoSource.GetObjectEventArgs args)
		{
			// Handed back unchanged, so the page shows nothing useful while ViewSet is null.
			args.Object = this.ViewSet;
		}
	}
}
