/*
 * Shows a RootInfoViewSource as a tree and passes the selected node to a detail frame. A source
 * given to the constructor or to SetSource becomes the DataContext, and Rebuild then refills the
 * tree. Each selection change sets sourceFrame's DataContext to the selected source, or to null
 * for a dummy node or no selection. A converter that negates a bool in both directions is also
 * defined here.
 */
using System.Windows;
using System.Windows.Controls;
using C = System.Collections;
using System.Windows.Data;
using System;
using System.Globalization;

using CalbeVel.InfoViews.Base;

namespace CalbeVel.InfoViews.WPF
{
	/// <summary>
	/// Interaction logic for ExplorerFrame.xaml
	/// </summary>

	public partial class ExplorerFrame : UserControl
	{
		RootInfoViewSource rootSource = null;

		public ExplorerFrame() 
		{
			this.InitializeComponent();
		}

		public ExplorerFrame( RootInfoViewSource source) 
		{
			this.rootSource = source;
			DataContext = source;
			this.InitializeComponent();
			// Runs after InitializeComponent, because tvSources exists only once the XAML is
			// loaded.
			Rebuild();
		}

		public void SetSource( RootInfoViewSource source) 
		{
			this.rootSource = source;
			DataContext = source;
			Rebuild();
		}

		/// <summary>
		/// Needs a non-null rootSource, so the parameterless constructor must be followed by
		/// SetSource.
		/// </summary>
		private void Rebuild( ) 
		{
			// A dummy root is not shown; its children become the top-level nodes. A real root is
			// wrapped in a one-item list so it appears as the single top node.
			if ( rootSource.IsDummy)
				tvSources.ItemsSource = rootSource.NestedSources;
			else {
                tvSources.ItemsSource = new C.ArrayList(new Object[] { rootSource });
			}

            // Called directly with nulls to resync the detail frame with the current selection
            // after the items change.
            tvSources_SelectedItemChanged(null, null);
        }
    
        #region Event Handlers

        private void tvSources_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            InfoViewSource vs = null;
            if (tvSources.SelectedItem != null) {
                vs = (InfoViewSource)tvSources.SelectedItem;
                if (vs.IsDummy)
                    vs = null;
            }

            sourceFrame.DataContext = vs;
        }
		#endregion
	}

    public class BoolNotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Unboxing throws when value is null or not a bool.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return !(bool)value;
        }
    }
}
