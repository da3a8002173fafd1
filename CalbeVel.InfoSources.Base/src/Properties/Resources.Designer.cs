namespace CalbeVel.InfoSources.Base.Properties
{
	/// <summary>
	/// The bitmaps of Resources.resx (the arrows are blank placeholders).
	/// </summary>
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;

		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if( resourceMan == null )
					resourceMan = new System.Resources.ResourceManager( "CalbeVel.InfoSources.Base.Properties.Resources", typeof( Resources ).Assembly );
				return resourceMan;
			}
		}

		internal static System.Drawing.Bitmap arrow_up { get { return (System.Drawing.Bitmap)ResourceManager.GetObject( "arrow_up" ); } }
		internal static System.Drawing.Bitmap arrow_down { get { return (System.Drawing.Bitmap)ResourceManager.GetObject( "arrow_down" ); } }
		internal static System.Drawing.Bitmap arrow_left { get { return (System.Drawing.Bitmap)ResourceManager.GetObject( "arrow_left" ); } }
		internal static System.Drawing.Bitmap arrow_right { get { return (System.Drawing.Bitmap)ResourceManager.GetObject( "arrow_right" ); } }
	}
}
