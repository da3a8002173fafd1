/*
 * Maps a nullable MainFrameStyle setting to and from strings so it can be edited as a list of
 * named choices. A static list is built once: first a default entry with an empty value, then one
 * entry per enum member. GetValue turns the stored style into a member name, or an empty string
 * when none is set, and SetValue parses such names back. Init marks the field as an enum and hooks
 * the enum-values event so it returns the shared list.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using CalbeVel.Core;
using CalbeVel.InfoViews.Base;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using CalbeVel.InfoSources.Base;

namespace CalbeVel.InfoViews.WPF.Settings
{
    internal class MappedMainFrameStyleField: MappedVisualSettingsInfoField
    {
        private static readonly string DEFAULT_STYLE_TITLE = "<Default>";
        private static readonly string DEFAULT_STYLE_VALUE = String.Empty;
        /// <summary>
        /// One list for all instances, filled once by the static constructor and handed out by
        /// reference, so any change to it reaches every field.
        /// </summary>
        private static List<IInfoFieldEnumItem> enumItems = new List<IInfoFieldEnumItem>();

        static MappedMainFrameStyleField()
        {
            enumItems.Add
            (
                new InfoFieldEnumItem 
                { 
                    Title = DEFAULT_STYLE_TITLE, 
                    Value = DEFAULT_STYLE_VALUE 
                }
            );
            Type styleType = typeof(MainFrameStyle);
            foreach (object item in Enum.GetValues(styleType))
            {
                var itemString = item.ToString();
                var fi = styleType.GetField(itemString);
                var attributes = (DescriptionAttribute[])
                    fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                // The title is the member's first Description text if it has one, else its name;
                // the value is always the name, which lets SetValue parse it back.
                var enumItem = new InfoFieldEnumItem
                {
                    Title = attributes.Length > 0
                        ? attributes[0].Description
                        : itemString,
                    Value = itemString
                };
                enumItems.Add(enumItem);
            }
        }

        private static void AddEnumItem(string title, Color? value)
        {
            enumItems.Add
            (
                new InfoFieldEnumItem 
                { 
                    Title = title, 
                    Value = value == null 
                        ? null 
                        : value.ToString() 
                }
            );
        }

        public MappedMainFrameStyleField() { Init(); }

        public MappedMainFrameStyleField(IContainer container)
            : base(container)
        {
            // Registers the component with the supplied container before running the shared Init.
            container.Add(this);            
            Init();
        }

        private void Init()
        {
            base.DataTypeKind = BaseDataType.Type.None;
            base.OnGetEnumValues 
                += new OnGetInfoFieldEnumValues(MappedMainFrameStyleField_OnGetEnumValues);
            base.IsEnum = true;
        }

        /// <summary>
        /// Hides the base members with getter-only versions that stay out of the property grid and
        /// designer serialization, so these values are set only by Init.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new BaseDataType.Type DataTypeKind
        {
            get { return base.DataTypeKind; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new BaseDataType DataTypeParams
        {
            get { return base.DataTypeParams; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool IsEnum
        {
            get { return base.IsEnum; }
        }

        public override object GetValue(object obj)
        {
            var style = (MainFrameStyle?)base.GetValue(obj);
            // A null style reads as the empty default value; any other style reads as its member
            // name.
            if (style == null) return DEFAULT_STYLE_VALUE;
            else return style.ToString();
        }

        public override void SetValue(object obj, object value)
        {
            string styleName = (string)value;
            object mainFrameStyle = null;
            // Null or empty input stores null, the default; any other string must match a member
            // name, or Enum.Parse throws.
            if (styleName != null && styleName != DEFAULT_STYLE_VALUE)
                mainFrameStyle = Enum.Parse(typeof(MainFrameStyle), styleName);
            base.SetValue(obj, mainFrameStyle);
        }

        void MappedMainFrameStyleField_OnGetEnumValues(object sender, GetInfoFieldEnumValuesArgs args)
        {
            args.Items = enumItems;
        }
    }
}
