/*
 * Holds the main window passed to the constructor and returns it through a read-only property;
 * nothing in the class changes it afterwards.
 */
using System.IO.Packaging;
using System.Windows.Resources;
using CalbeVel.InfoViews.Base;

namespace CalbeVel.InfoViews.WPF
{
	public class AppGlobals
	{
		private MainWindow mainWindow = null;

		public AppGlobals(MainWindow mainWindow)
		{
			this.mainWindow = mainWindow;
		}
		#region publics
		public MainWindow MainWindow
		{
			get
			{
				return mainWindow;
			}
		}
		#endregion publics
	}
}
