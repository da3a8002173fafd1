namespace CalbeVel.InfoViews.WPF
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;

	using CalbeVel.Core;
	using CalbeVel.InfoViews.Base;
	using CalbeVel.InfoViews.WPF.Settings;

	/// <summary>
	/// The window an application opens over its root source. It keeps the visual settings in
	/// the user's settings file, shows the sources in the frame that the MainFrameStyle setting
	/// names, and is the views' platform: it runs their work on its dispatcher and shows the
	/// progress of running commands.
	/// </summary>
	public partial class MainWindow : Window, IInfoViewPlatformCallbacks
	{
		SettingsDb settingsDb;
		Accessor settings;
		RootInfoViewSource rootView;
		int progressSuppressions = 0;

		public MainWindow( IInfoSource root )
		{
			InitializeComponent();

			settingsDb = new SettingsDb();
			if( !settingsDb.LoadFrom( SettingsDb.DefaultAppDataPath ) )
				settingsDb.SetEmpty();
			settings = new Accessor( settingsDb.Root, new AppGlobals( this ) );
			rootView = new RootInfoViewSource( root, settings );
			rootView.PlatformCallbacks = this;

			Title = rootView.Title;
			Height = (double)settings.GetValue( "MainWindowHeight" );
			Width = (double)settings.GetValue( "MainWindowWidth" );
			WindowState = (WindowState)settings.GetValue( "MainWindowState" );

			// Preferences' General page writes the frame style into the root view's settings.
			( (INotifyPropertyChanged)rootView.VisualSettings ).PropertyChanged += rootSettings_PropertyChanged;
			ShowFrame();
		}

		public RootInfoViewSource RootView
		{
			get { return rootView; }
		}

		void ShowFrame()
		{
			// The old frame's SourceFrame lets go of its source, so it stops opening edit windows.
			ExplorerFrame explorer = frameHost.Content as ExplorerFrame;
			if( explorer != null )
				explorer.sourceFrame.DataContext = null;
			MenuTabsFrame menuTabs = frameHost.Content as MenuTabsFrame;
			if( menuTabs != null )
				menuTabs.tabs.Items.Clear();
			MainFrameStyle style = (MainFrameStyle)rootView.VisualSettings.GetValue( Accessor.MAIN_FRAME_STYLE_KEY );
			if( style == MainFrameStyle.MenuTabs )
				frameHost.Content = new MenuTabsFrame( rootView );
			else
				frameHost.Content = new ExplorerFrame( rootView );
		}

		void rootSettings_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if( e.PropertyName == Accessor.MAIN_FRAME_STYLE_KEY )
				ExecInMainThread( ShowFrame, false );
		}

		/// <summary>
		/// Opens Preferences over this window's views: the General page and a page for each
		/// source, whose changes take effect at once.
		/// </summary>
		public void ShowPreferences()
		{
			SettingsInfoSet settingsSet = new SettingsInfoSet();
			settingsSet.Source = rootView;
			RootInfoViewSource settingsView = new RootInfoViewSource( settingsSet, settings );
			settingsView.PlatformCallbacks = this;

			Window preferences = new Window();
			preferences.Title = settingsView.Title;
			preferences.Owner = this;
			preferences.Width = 700;
			preferences.Height = 500;
			preferences.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			preferences.Content = new ExplorerFrame( settingsView );
			preferences.ShowDialog();
			settingsView.Dispose();
		}

		void mnuPreferences_Click( object sender, RoutedEventArgs e )
		{
			ShowPreferences();
		}

		void this_Closing( object sender, CancelEventArgs e )
		{
			settings.SetValue( "MainWindowState", WindowState );
			settings.SetValue( "MainWindowHeight", RestoreBounds.IsEmpty ? Height : RestoreBounds.Height );
			settings.SetValue( "MainWindowWidth", RestoreBounds.IsEmpty ? Width : RestoreBounds.Width );
			settingsDb.SaveTo( SettingsDb.DefaultAppDataPath );
		}

		#region IInfoViewPlatformCallbacks

		/// <summary>
		/// Keeps the caller until the worker finishes while the dispatcher goes on, so the worker
		/// can run work on this thread. Shows the execution message and progress unless progress
		/// is suppressed.
		/// </summary>
		public void DisplayBackgroundWork( BackgroundWorker worker, IExecutionControl exec )
		{
			DispatcherFrame frame = new DispatcherFrame();
			Window progress = progressSuppressions > 0 ? null : CreateProgressWindow( exec );
			worker.RunWorkerCompleted += delegate
			{
				frame.Continue = false;
				if( progress != null ) progress.Close();
			};
			if( !worker.IsBusy )
				return;
			if( progress != null )
				progress.ShowDialog();
			else
				Dispatcher.PushFrame( frame );
		}

		Window CreateProgressWindow( IExecutionControl exec )
		{
			TextBlock message = new TextBlock();
			ProgressBar bar = new ProgressBar();
			bar.Height = 16;
			bar.Margin = new Thickness( 0, 6, 0, 6 );
			bar.Maximum = 1;
			TextBlock progressMessage = new TextBlock();
			Button cancel = new Button();
			cancel.Content = "Cancel";
			cancel.MinWidth = 75;
			cancel.HorizontalAlignment = HorizontalAlignment.Right;
			cancel.IsEnabled = exec != null;
			cancel.Click += delegate { exec.Cancel(); cancel.IsEnabled = false; };

			StackPanel panel = new StackPanel();
			panel.Margin = new Thickness( 8 );
			panel.Children.Add( message );
			panel.Children.Add( bar );
			panel.Children.Add( progressMessage );
			panel.Children.Add( cancel );

			Window window = new Window();
			window.Owner = this;
			window.Title = Title;
			window.Width = 360;
			window.SizeToContent = SizeToContent.Height;
			window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			window.ShowInTaskbar = false;
			window.Content = panel;

			// With no execution control the progress is unknown.
			bar.IsIndeterminate = exec == null;
			DispatcherTimer timer = new DispatcherTimer();
			timer.Interval = TimeSpan.FromMilliseconds( 100 );
			timer.Tick += delegate
			{
				if( exec == null ) return;
				float fraction;
				string text;
				exec.GetExecutionProgressAndMessage( out fraction, out text );
				message.Text = exec.GetExecutionMessage();
				bar.IsIndeterminate = fraction < 0;
				if( fraction >= 0 ) bar.Value = fraction;
				progressMessage.Text = text;
			};
			window.Loaded += delegate { timer.Start(); };
			window.Closed += delegate { timer.Stop(); };
			return window;
		}

		public void ExecInMainThread( AsyncCallMethod method, bool waitForFinish )
		{
			if( waitForFinish )
				Dispatcher.Invoke( method );
			else
				Dispatcher.BeginInvoke( method );
		}

		#endregion

		/// <summary>
		/// Background work shows no progress window until the result is disposed, as while a
		/// modal dialog is open.
		/// </summary>
		public IDisposable SuppressProgress()
		{
			++progressSuppressions;
			return new ProgressSuppression( this );
		}

		class ProgressSuppression : IDisposable
		{
			MainWindow owner;

			public ProgressSuppression( MainWindow owner )
			{
				this.owner = owner;
			}

			public void Dispose()
			{
				if( owner != null )
					--owner.progressSuppressions;
				owner = null;
			}
		}
	}
}
