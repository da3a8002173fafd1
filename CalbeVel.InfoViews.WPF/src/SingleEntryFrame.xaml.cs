/*
 * Hosts the editor for a single InfoViewEntry. On each DataContext change it fills two item lists
 * from the entry's ungrouped editable fields and its edit groups. It also cancels the edit on the
 * previous entry, begins one on the new entry and rebuilds again whenever that entry raises
 * OnRefreshed. The OK, Cancel and Apply buttons end, cancel or apply the edit, and OK and Cancel
 * also raise CloseButtonClick. EditorTemplateSelector picks each field's editor template from this
 * control's resources, and InfoFieldEnumItemConverter maps enum values to titles and back for the
 * combo boxes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CalbeVel.InfoViews.Base;
using System.Diagnostics;

namespace CalbeVel.InfoViews.WPF
{
	/// <summary>
	/// Interaction logic for SingleEntryFrame.xaml
	/// </summary>
	public partial class SingleEntryFrame : UserControl
	{
		/// <summary>
		/// The entry currently being edited, kept so the next DataContext change can cancel its
		/// edit and detach from its OnRefreshed event.
		/// </summary>
		InfoViewEntry oldDataContext = null;
		/// <summary>
		/// A single instance serves every enum combo box, since each binding passes its own field
		/// as ConverterParameter.
		/// </summary>
		InfoFieldEnumItemConverter enumConverter = null;
		public SingleEntryFrame()
		{
			InitializeComponent();
			enumConverter = new InfoFieldEnumItemConverter();
			// Going through the setter, rather than leaving the field's default, sets the initial
			// button visibility right after InitializeComponent creates the buttons.
			IsInCloseableWindow = false;
		}

		/// <summary>
		/// Hides the base property with a typed one; the cast throws if the base DataContext holds
		/// anything other than an InfoViewEntry or null.
		/// </summary>
		public new InfoViewEntry DataContext
		{
			get
			{
				return (InfoViewEntry)base.DataContext;
			}
			set
			{
				base.DataContext = value;
			}
		}

		public override void BeginInit()
		{
			base.BeginInit();
			// Stored under the key the markup looks up, and given this control so it can read the
			// editor templates from Resources.
			this.Resources["editorTemplateSelector"] = new EditorTemplateSelector(this);
		}

		#region Events
		#region Behavior Properties
		[Browsable(false)]
		[DefaultValue(false)]
        public bool IsInCloseableWindow
        {
            get
            {
                return isInCloseableWindow;
            }
            set
            {
                isInCloseableWindow = value;
                CheckButtonsVisibility();
            }
        }
        bool isInCloseableWindow;
		#endregion Behavior Properties

		public event EventHandler CloseButtonClick;

		/// <summary>
		/// Switching entries cancels any unsaved edit on the old entry before the new entry's edit
		/// begins.
		/// </summary>
		private void this_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Rebuild();
			if (oldDataContext!=null)
			{
				oldDataContext.CancelEdit();
				// Detaching with a new delegate works because delegates compare equal by target
				// and method.
				oldDataContext.OnRefreshed -= new EventHandler(source_OnRefreshed);
			}
			oldDataContext = DataContext;
			if (oldDataContext!=null)
			{
				oldDataContext.BeginEdit();
				oldDataContext.OnRefreshed+=new EventHandler(source_OnRefreshed);
			}
			CheckButtonsVisibility();
		}

		public void Rebuild()
		{
			if (DataContext==null)
			{
				fieldsControlList.ItemsSource=null;
				fieldGroupsControlList.ItemsSource=null;
			} else
			{
				fieldsControlList.ItemsSource=DataContext.UngrouppedEditableFields;
				fieldGroupsControlList.ItemsSource=DataContext.EditGroups;
			}
		}

		Visibility FromBool(bool visible)
		{
			// Hidden keeps the button's layout space, unlike Collapsed.
			return visible?Visibility.Visible:Visibility.Hidden;
		}

		void CheckButtonsVisibility()
		{
			btnOk.Visibility=FromBool(IsInCloseableWindow);
			// For example, with IsInCloseableWindow false and NeedsEditBuffer true, OK is hidden
			// while Cancel and Apply are shown.
			btnCancel.Visibility=FromBool(IsInCloseableWindow || (DataContext!=null && DataContext.NeedsEditBuffer));
			btnApply.Visibility=FromBool(DataContext!=null && DataContext.NeedsEditBuffer);
		}

		private void source_OnRefreshed(object sender, EventArgs e)
		{
			Rebuild();
		}

		#region Enum editing support
		private void enumComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			// Built in code so the combo box's own field can be passed as ConverterParameter;
			// TwoWay sends the chosen title back through ConvertBack into the field's Value.
			Binding binding = new Binding("Value");
			binding.Source=comboBox.DataContext;
			binding.Converter=enumConverter;
			binding.ConverterParameter=comboBox.DataContext;
			binding.Mode=BindingMode.TwoWay;
			BindingOperations.SetBinding(comboBox, ComboBox.TextProperty, binding);
		}
		#endregion

		void Close()
		{
			if (CloseButtonClick!=null)
				CloseButtonClick(this, EventArgs.Empty);
		}

		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			DataContext.EndEdit();
			Close();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DataContext.CancelEdit();
			Close();
			// Outside a closeable window the frame stays on screen, so a new edit session restarts
			// on the same entry.
			if (!this.IsInCloseableWindow)
			{
				DataContext.BeginEdit();
			}
		}

		private void btnApply_Click(object sender, RoutedEventArgs e)
		{
			DataContext.ApplyEdit();
		}

		private void btnSelectReference_Click(object sender, RoutedEventArgs e)
		{
			InfoViewEntryField field = (InfoViewEntryField)((Control)sender).DataContext;
			EntrySelectWindow selectWindow = new EntrySelectWindow();
			selectWindow.Owner = Application.Current.MainWindow;
			System.Diagnostics.Debug.Assert(field.ReferencedField!=null);
			// A true result means the choice was confirmed: a null selection clears the value,
			// otherwise the referenced field's value is copied from the chosen entry.
			if (selectWindow.Execute(field.ReferencedField.Owner))
			{
				InfoViewEntry selected = selectWindow.SelectedEntry;
				if (selected==null)
					field.Value = null;
				else
					field.Value = selected.GetFieldValue(field.ReferencedField);
			}
			// Marks the click handled so it does not bubble further.
			e.Handled = true;
		}
		#endregion Events
	}



	public class EditorTemplateSelector : DataTemplateSelector
	{
		public EditorTemplateSelector(SingleEntryFrame frame)
		{
			this.frame = frame;
		}

		SingleEntryFrame frame;

		DataTemplate GetResource(string name)
		{
			return (DataTemplate)frame.Resources[name];
		}

		/// <summary>
		/// Enum and reference checks come before the type checks, so an int-typed enum field gets
		/// the enum editor. A read-only field of any other type falls back to the text editor, and
		/// anything else asserts and returns null.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			InfoViewEntryField field = (InfoViewEntryField)item;
			Type type = field.Type;

			if (field.IsEnum)
				return GetResource("enumEditorTemplate");
			if (field.ReferencedField!=null)
				return GetResource("referenceEditorTemplate");
			if (type.Equals(typeof(DateTime)))
				return GetResource("dateEditorTemplate");
			if (type.Equals(typeof(bool)))
				return GetResource("boolEditorTemplate");
			if (type.Equals(typeof(double)))
				return GetResource("floatEditorTemplate");
			if (type.Equals(typeof(int)))
				return GetResource("intEditorTemplate");
			if (type.Equals(typeof(string)))
				return GetResource("textEditorTemplate");
			if (field.IsReadOnly)
				return GetResource("textEditorTemplate");
			Debug.Assert(false);
			return null;
		}
	}


	#region Converters
	public class InfoFieldEnumItemConverter : IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			InfoViewEntryField field = (InfoViewEntryField)parameter;
			CalbeVel.Core.InfoFieldEnumItem item = field.GetEnumItemByValue(value);
			return item.Title;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			InfoViewEntryField field = (InfoViewEntryField)parameter;
			string stringValue = (string)value;
			// Empty or null text becomes a null value instead of a title lookup.
			if (string.IsNullOrEmpty(stringValue))
				return null;
			return field.GetEnumItemByTitle(stringValue).Value;
		}
		#endregion
	}
	#endregion
}
