/*
 * Shows a menu of info view sources and opens each chosen source as a tab, selecting the existing
 * tab instead of adding a second one. The root source is both the DataContext and the origin of
 * the menu items: a dummy root supplies its nested sources, and any other root is the only entry.
 * Menu items open their submenus on hover. Clicks on dummy entries are swallowed. Each tab's close
 * button removes its source from the tab list.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalbeVel.InfoViews.Base;

namespace CalbeVel.InfoViews.WPF
{
	/// <summary>
	/// Interaction logic for MenuTabsFrame.xaml
	/// </summary>
	public partial class MenuTabsFrame : UserControl
	{
        /// <summary>
        /// Stays null after the parameterless constructor until SetSource is called, and Rebuild
        /// dereferences it, so it must be set before Rebuild runs.
        /// </summary>
        private RootInfoViewSource rootSource = null;

		public MenuTabsFrame()
		{
			this.Init();
		}
        public MenuTabsFrame(RootInfoViewSource source)
        {
            this.rootSource = source;
            this.DataContext = source;
            this.Init();
            this.Rebuild();
        }
        private void Init()
        {
            this.InitializeComponent();
        }
        public void SetSource(RootInfoViewSource source)
        {
            this.rootSource = source;
            this.DataContext = source;
            this.Rebuild();
        }
        private void Rebuild()
        {
            if (this.rootSource.IsDummy)
                this.mnuSources.ItemsSource = this.rootSource.NestedSources;
            else
                this.mnuSources.ItemsSource = new ArrayList(new InfoViewSource[] { this.rootSource });
        }

        private void menuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            InfoViewSource infoViewSource = menuItem.DataContext as InfoViewSource;
            if (infoViewSource.IsDummy)
            {
                e.Handled = true;
                return;
            }
            // Tabs hold the source objects themselves, so IndexOf finds an already open tab, and
            // Add returns the new tab's index.
            int page = this.tabs.Items.IndexOf(infoViewSource);
            if (page == -1)
                page = this.tabs.Items.Add(infoViewSource);
            this.tabs.SelectedIndex = page;
            e.Handled = true;
        }
        private void menuItem_MouseEnter(object sender, MouseEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem.HasItems)
                menuItem.IsSubmenuOpen = true;
        }
        private void menuItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            // A press whose original source shares the item's DataContext is on the item's own
            // header, not inside its submenu, so a parent item with children opens as a tab too.
            if (menuItem.HasItems && ((FrameworkElement)e.OriginalSource).DataContext == menuItem.DataContext)
            {
                menuItem.IsSubmenuOpen = false;
                this.menuItem_Click(sender, e);
            }
            e.Handled = true;
        }

        private void tabCloseButton_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            // The button's DataContext is the source object that menuItem_Click added to the tabs.
            this.tabs.Items.Remove(element.DataContext);
            e.Handled = true;
        }
	}
}
