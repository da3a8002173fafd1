using System;
using System.Windows.Data;
using CalbeVel.InfoViews.Base;

namespace CalbeVel.InfoViews.WPF
{
	/// <summary>
	/// IValueConverter конвертирует IIconedObject в BitmapSource с размерами 24x24.
	/// </summary>
	public class IconedObjectToNormal24x24ImageConverter: IValueConverter
	{
		/// <summary>
		/// Конвертация из IIconedObject в BitmapSource
		/// </summary>
		///	<param name="value">
		///	Источник данных. Может принимать значение null или значение типа
		///	IIconedObject.
		///	</param>
		/// <returns>
		/// Объект типа BitmapSource, если value имеет иконку и ее метод
		/// IIconedObject.GetIconStream возвращает не пустой поток; в противном случае null.
		/// </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Anything that is not an IIconedObject, including null, converts to no image.
			IIconedObject ic = value as IIconedObject;
			if (ic!=null)
			{
				// Asks for the normal state at 24x24: not disabled, not highlighted.
				return ic.GetIcon(24, 24, false, false);
			}
			return null;
		}

		/// <summary>
		/// One-way only; binding back from an image to the object is not supported.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

}
