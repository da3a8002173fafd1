/*
 * Builds a "Preferences" root with two children: the General page, and a "Pages" group. The Source
 * setter forwards the root view set to the General page. Pages is filled on its first
 * BeforeGetNestedSources with one InfoSourceSettingsInfoSource per nested source of Source.
 */
using System;
using System.ComponentModel;

using CalbeVel.InfoSources.Base;
using CalbeVel.InfoViews.Base;

namespace CalbeVel.InfoViews.WPF.Settings 
{
	class SettingsInfoSet : DummyInfoSource 
	{
		public SettingsInfoSet()
		{
			InitializeComponent();
		}

		public SettingsInfoSet( System.ComponentModel.IContainer container) 
		{
			container.Add( this);
			InitializeComponent();
		}

		RootInfoViewSource source;

		GeneralSettingsInfoSource infoRootSettings;
		[System.ComponentModel.Browsable( false)]
		public InfoViews.Base.RootInfoViewSource Source 
		{
			get 
			{
				return this.source;
			}

			set 
			{
				this.source = value;
				// Works because infoRootSettings is created by InitializeComponent in both
				// constructors.
				this.infoRootSettings.ViewSet = value;
			}
		}

		DummyInfoSource pagesDummyInfoSource;

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SettingsInfoSet));
			CalbeVel.InfoSources.Base.IconStackEntry iconStackEntry1 = new CalbeVel.InfoSources.Base.IconStackEntry();
			CalbeVel.InfoSources.Base.IconStackEntry iconStackEntry2 = new CalbeVel.InfoSources.Base.IconStackEntry();
			this.infoRootSettings = new CalbeVel.InfoViews.WPF.Settings.GeneralSettingsInfoSource( this.components);
			this.pagesDummyInfoSource = new CalbeVel.InfoSources.Base.DummyInfoSource( this.components);
			// 
			// infoRootSettings
			// 
			this.infoRootSettings.Name = "infoRootSettings";
			this.infoRootSettings.Title = "General";
			// 
			// pagesDummyInfoSource
			// 
			iconStackEntry1.Image = ((System.Drawing.Image)(resources.GetObject( "iconStackEntry1.Image")));
			iconStackEntry2.Image = ((System.Drawing.Image)(resources.GetObject( "iconStackEntry2.Image")));
			this.pagesDummyInfoSource.Icons.Add( iconStackEntry1);
			this.pagesDummyInfoSource.Icons.Add( iconStackEntry2);
			this.pagesDummyInfoSource.Name = "pagesDummyInfoSource";
			this.pagesDummyInfoSource.Title = "Pages";
			this.pagesDummyInfoSource.BeforeGetNestedSources += new System.EventHandler(this.pagesDummyInfoSource_BeforeGetNestedSources);
			// 
			// nestedSources
			// 
			this.NestedSources.Add( this.infoRootSettings);
			this.NestedSources.Add( this.pagesDummyInfoSource);
			this.Title = "Preferences";
		}

		private void pagesDummyInfoSource_BeforeGetNestedSources(object sender, System.EventArgs e) 
		{
			// Fills the group only while it is empty. After that, the pages stay as built even if
			// Source changes.
			if ( ! ( pagesDummyInfoSource.NestedSources.Count == 0 )) 
				return;
			
			// Source must be set before Pages is expanded; otherwise this dereferences null.
			foreach ( InfoViewSource vs in Source.NestedSources )
			{
				// Created without a container, so the components container does not dispose these
				// pages.
				InfoSourceSettingsInfoSource page = new InfoSourceSettingsInfoSource();
				page.ViewSource = vs;
				
				this.pagesDummyInfoSource.NestedSources.Add( page);
			}
		}
		#region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        #endregion
	}
}
