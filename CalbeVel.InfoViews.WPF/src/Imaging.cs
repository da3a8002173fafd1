using System.IO;

namespace CalbeVel.InfoViews.WPF
{
	/// <summary>
	/// Extension helpers that turn an IIconedObject's stored icon stream into a WPF bitmap.
	/// </summary>
	public static class Imaging
	{
		public static System.Windows.Media.Imaging.BitmapSource GetIcon(this InfoViews.Base.IIconedObject source, int hSize, int vSize, bool disabled, bool highlighted)
		{
			Stream stream = source.GetIconStream(hSize, vSize, disabled, highlighted);
			if (stream == null)
				return null;

			// The stream is read as BMP only and just the first frame is used; a null stream
			// yields null instead of an exception. The decoder reads it all at once, so the stream
			// is closed here.
			System.Windows.Media.Imaging.BmpBitmapDecoder bmpDec = new System.Windows.Media.Imaging.BmpBitmapDecoder(stream, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
            System.Windows.Media.Imaging.BitmapSource bitmap = bmpDec.Frames[0];
			stream.Close();
			return bitmap;
		}
    }
}
