/*
 * Sets up the WPF settings: the static constructor registers each named setting with its default.
 * Colour, grid-length and data-grid-length settings get descriptors that turn WPF values into
 * stored forms and back. Accessor instances wrap a settings database node. Child accessors are
 * built through CreateChildAccessor and copy their parent's AppGlobals reference, so a root's
 * globals reach every accessor beneath it. Each descriptor's ConvertToDb and ConvertFromDb must
 * undo each other for a saved value to load back the same.
 */
using CalbeVel.InfoViews.Base;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CalbeVel.InfoViews.WPF.Settings
{
    public class Accessor : BaseAccessor
    {
        /// <summary>
        /// Public key for the main frame style setting, and the only registered key kept in a
        /// field.
        /// </summary>
        public static readonly string MAIN_FRAME_STYLE_KEY = "MainFrameStyle";
        /// <summary>
        /// Runs once before Accessor is first used, so every setting and default here is registered
        /// before any instance exists; GridLength defaults are given in pixels, so 200 becomes
        /// GridLength(200).
        /// </summary>
        static Accessor()
        {
            RegisterEnumProp<MainFrameStyle>(MAIN_FRAME_STYLE_KEY, MainFrameStyle.Explorer);
            RegisterColorProp("PrimaryBackgroundColor", System.Windows.Media.Colors.Lavender);
            RegisterColorProp("SecondaryBackgroundColor", System.Windows.Media.Colors.Azure);
            RegisterColorProp("PrimaryGridColor", System.Windows.Media.Colors.White);
            RegisterColorProp("SecondaryGridColor", System.Windows.Media.Colors.Azure);
            RegisterColorProp("CommandButtonColor", System.Windows.Media.Colors.Azure);
            RegisterGridLengthProp("SourceListPanelWidth", 200);
            RegisterDataGridLengthProp("DataGridColumnWidth", System.Windows.Controls.DataGridLength.Auto);
            RegisterProp<double>("MainWindowHeight", 400);
            RegisterProp<double>("MainWindowWidth", 700);
            RegisterEnumProp<WindowState>("MainWindowState", WindowState.Normal);
            RegisterProp<double>("EntryEditWindowWidth", 400);
            RegisterProp<double>("EntryEditWindowHeight", 400);
            RegisterEnumProp<WindowState>("EntryEditWindowState", WindowState.Normal);
            RegisterProp<double>("EntrySelectWindowWidth", 400);
            RegisterProp<double>("EntrySelectWindowHeight", 400);
            RegisterEnumProp<WindowState>("EntrySelectWindowState", WindowState.Normal);
        }

        private AppGlobals globals=null;
        public Accessor(ISettingsDbNode dbNode, AppGlobals globals) : base(dbNode) { this.globals = globals; }
        /// <summary>
        /// The parent must not be null, since its globals are read here.
        /// </summary>
        public Accessor(string name, Accessor parent, ISettingsDbNode dbNode) : base(name, parent, dbNode) { globals = parent.globals; }

        public AppGlobals AppGlobals 
        {
            get { return globals; }
        }

        /// <summary>
        /// Each child is again an Accessor and carries this accessor's globals.
        /// </summary>
        protected override BaseAccessor CreateChildAccessor(string name, ISettingsDbNode dbNode)
        {
            return new Accessor(name, this, dbNode);
        }
        
        protected static void RegisterColorProp(string name, System.Windows.Media.Color defValue)
        {
            properties.Add(new ColorSettingPropertyDescriptor(name, defValue));
        }

        /// <summary>
        /// Wraps the number in a pixel-unit GridLength to form the stored default.
        /// </summary>
        protected static void RegisterGridLengthProp(string name, double defValue)
        {
            properties.Add(new GridLengthSettingPropertyDescriptor(name, new GridLength(defValue) ));
        }

        protected static void RegisterDataGridLengthProp(string name, System.Windows.Controls.DataGridLength defValue)
        {
            properties.Add(new DataGridLengthSettingPropertyDescriptor(name, defValue));
        }
    }

    class ColorSettingPropertyDescriptor : SettingPropertyDescriptor
    {
        public ColorSettingPropertyDescriptor(string name, System.Windows.Media.Color defValue)
            : base(name, typeof(System.Windows.Media.Color), defValue) { }

        /// <summary>
        /// Stores the colour as its hex text; opaque red, for example, becomes "#FFFF0000", which
        /// ColorConverter parses back in ConvertFromDb.
        /// </summary>
        public override object ConvertToDb(object value)
        {
            System.Windows.Media.Color c = (System.Windows.Media.Color)value;
            return c.ToString();
        }

        public override object ConvertFromDb(object value)
        {
            string c = (string)value;
            return System.Windows.Media.ColorConverter.ConvertFromString(c);
        }
    }

    class GridLengthSettingPropertyDescriptor : SettingPropertyDescriptor
    {
        public GridLengthSettingPropertyDescriptor(string name, GridLength defValue)
            : base(name, typeof(GridLength), defValue) { }

        /// <summary>
        /// Only the numeric Value is stored, not the unit type, and ConvertFromDb rebuilds it as a
        /// pixel length.
        /// </summary>
        public override object ConvertToDb(object value)
        {
            GridLength d = (GridLength)value;
            return d.Value;
        }

        /// <summary>
        /// Expects a boxed double; any other stored type throws on the cast.
        /// </summary>
        public override object ConvertFromDb(object value)
        {
            double d = (double)value;
            return new GridLength(d);
        }
    }

    class DataGridLengthSettingPropertyDescriptor : SettingPropertyDescriptor
    {
        private static readonly System.ComponentModel.DoubleConverter doubleConverter = new System.ComponentModel.DoubleConverter();

        public DataGridLengthSettingPropertyDescriptor(string name, System.Windows.Controls.DataGridLength defValue)
            : base(name, typeof(System.Windows.Controls.DataGridLength), defValue) { }

        /// <summary>
        /// Auto is stored as the word "Auto", and any other unit keeps only its number as text, so
        /// a 120-pixel width becomes "120".
        /// </summary>
        public override object ConvertToDb(object value)
        {
            System.Windows.Controls.DataGridLength v = (System.Windows.Controls.DataGridLength)value;
            switch (v.UnitType)
            {
                case DataGridLengthUnitType.Auto: return "Auto";
            }
            return v.Value.ToString();
        }

        public override object ConvertFromDb(object value)
        {
            string s = (string)value;
            switch (s)
            {
                case "Auto": return System.Windows.Controls.DataGridLength.Auto;
            }
            // Text other than "Auto" is parsed as a double and rebuilt as a pixel width; text that
            // is not a number makes DoubleConverter throw.
            return new DataGridLength((double)doubleConverter.ConvertFromString(s));
        }
    }
}
