/*
 * Bridges a WPF binding between an Int32 and its text, with Int32Converter formatting in Convert
 * and parsing in ConvertBack.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace CalbeVel.InfoViews.WPF
{
    public class Int32ToTextConverter : IValueConverter
    {

        private Int32Converter converter = null;
        public Int32ToTextConverter()
        {
            converter = new Int32Converter();
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return converter.ConvertToString(value);
        }

        /// <summary>
        /// A value that is not a string fails the cast, and text that is not a whole number, such
        /// as "12.5" or "abc", makes Int32Converter throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return converter.ConvertFromString((string)value);
        }

        #endregion
    }
}
