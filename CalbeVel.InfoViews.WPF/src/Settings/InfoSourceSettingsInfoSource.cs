using CalbeVel.InfoSources.Base;
using CalbeVel.InfoViews.Base;

namespace CalbeVel.InfoViews.WPF.Settings
{
	/// <summary>
	/// The preferences page of one view source: the colours of BaseSettingsInfoSource edited on
	/// that source's settings, with one page per field below it.
	/// </summary>
	class InfoSourceSettingsInfoSource : BaseSettingsInfoSource
	{
		InfoViewSource viewSource = null;

		public InfoSourceSettingsInfoSource()
		{
			this.OnGetObject += new GetObjectEventHandler( this_OnGetObject );
		}

		[System.ComponentModel.DefaultValue( null )]
		[System.ComponentModel.Browsable( false )]
		public InfoViewSource ViewSource
		{
			get
			{
				return viewSource;
			}

			set
			{
				this.viewSource = value;

				// As for a field's page: title and name come from the source, and setting null
				// leaves them as they were.
				if( viewSource != null )
				{
					Title = value.Title;
					Name = "__source__" + value.Name;
					foreach( InfoViewField field in value.Fields )
					{
						InfoFieldSettingsInfoSource page = new InfoFieldSettingsInfoSource();
						page.ViewField = field;
						this.NestedSources.Add( page );
					}
				}
			}
		}

		private void this_OnGetObject( object sender, GetObjectEventArgs args )
		{
			// The edited object is the view source itself, null until one is assigned.
			args.Object = this.ViewSource;
		}
	}
}
