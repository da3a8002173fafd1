/*
 * Bridges a WPF binding between a double and its text, with DoubleConverter formatting in Convert
 * and parsing in ConvertBack.
 */
using System;
using System.Windows.Data;
using System.ComponentModel;
using System.Globalization;

namespace CalbeVel.InfoViews.WPF
{
    public class FloatToTextConverter : IValueConverter
    {
        private DoubleConverter converter = null;
        public FloatToTextConverter()
        {
            converter = new DoubleConverter();
        }
    
        #region IValueConverter Members
    
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return converter.ConvertToString(value);
        }
    
        /// <summary>
        /// The value must be a string or the cast throws, and the binding's culture argument is not
        /// used in either direction.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return converter.ConvertFromString((string)value);
        }
    
        #endregion
    }
}
