using System.ComponentModel;

namespace CalbeVel.InfoViews.WPF
{
	/// <summary>
	/// How the main window shows the sources: the registered MainFrameStyle setting.
	/// </summary>
	public enum MainFrameStyle
	{
		/// <summary>
		/// A tree of the sources beside the shown source.
		/// </summary>
		Explorer,
		/// <summary>
		/// A menu of the sources, each opened in a tab.
		/// </summary>
		[Description( "Menu and tabs" )]
		MenuTabs
	}
}
