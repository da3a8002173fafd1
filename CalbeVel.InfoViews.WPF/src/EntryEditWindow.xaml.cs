/*
 * Hosts an edit frame for one InfoViewEntry in a window: the entry becomes the data context of
 * both window and frame, and the frame's close button closes the window.
 */
namespace CalbeVel.InfoViews.WPF
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;

	using CalbeVel.InfoViews.Base;

	/// <summary>
	/// Interaction logic for EntryEditWindow.xaml
	/// </summary>
	public partial class EntryEditWindow : Window
	{
		CalbeVel.InfoViews.Base.InfoViewEntry source;

		public EntryEditWindow()
		{
			InitializeComponent();
			this.editFrame.IsInCloseableWindow = true;
			editFrame.CloseButtonClick += this.editFrame_CloseButtonClick;	
		}

		public EntryEditWindow(CalbeVel.InfoViews.Base.InfoViewEntry source)
		{
			this.source = source;
			// Set before InitializeComponent so bindings created while loading already see the
			// entry.
			this.DataContext = source;

			InitializeComponent();

			this.editFrame.IsInCloseableWindow = true;
			editFrame.CloseButtonClick += this.editFrame_CloseButtonClick;

			editFrame.DataContext = source;
			
		}

		public void SetSource(CalbeVel.InfoViews.Base.InfoViewEntry source)
		{
			// Reference check, so passing the current entry again, or null twice, changes nothing.
			if (this.source == source)
				return;
			
			this.source = source;
			this.DataContext = source;

			this.editFrame.DataContext = source;
		}

		void editFrame_CloseButtonClick(object sender, EventArgs e)
		{
			Close();
		}

		void this_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Detaches the handler the constructors attached when the window is closing.
			editFrame.CloseButtonClick -= this.editFrame_CloseButtonClick;
		}

	}
}
