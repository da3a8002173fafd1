/*
 * Wraps image data for the IImage interface and picks an icon from a stack of entries by exact
 * pixel size. GetStretched scans the entries, saves the match as a bitmap into a memory stream and
 * returns it in an ImageRecord.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Drawing;

using CalbeVel.Core;

#endregion


namespace CalbeVel.InfoSources.Base
{
	#region

	///<exclude/>
	internal class ImageRecord : IImage
	{
		#region Fields

		private string uid;
		private Stream stream;

		#endregion


		#region Properties

		public string Uid
		{
			get { return uid; }
			set { uid = value; }
		}

		public Stream Data
		{
			get { return stream; }
			set { stream = value; }
		}

		#endregion


		#region IImage Members

		string IImage.GetUid()
		{
			return Uid;
		}

		Stream IImage.GetData()
		{
			return Data;
		}

		#endregion
	}

	#endregion




	#region

	[ListBindable(false)]
	public class IconStack : List<IconStackEntry>
	{
		#region public constructor(s)

		public IconStack()
		{
		}

		#endregion

		#region Public methods

		public IImage GetStretched(int hSize, int vSize, IconStyle style)
		{
			IconStackEntry entry = null;


			// Entries without an image are skipped, so a stack holding only such entries still
			// reaches the exception below.
			foreach (IconStackEntry test in this)
			{
				if (test.Image == null)
					continue;

				if (test.Image.Width == hSize && test.Image.Height == vSize)
				{
					// The loop does not stop at a match, so when several entries share the size
					// the last one wins.
					entry = test;
					continue;
				}
			}

			if (entry != null)
			{
				MemoryStream mStream = new MemoryStream();

				entry.Image.Save(mStream, System.Drawing.Imaging.ImageFormat.Bmp);
				// Rewind after Save so the reader gets the bitmap from its first byte.
				mStream.Seek(0, SeekOrigin.Begin);

				return new ImageRecord
				{
					Data = mStream
				};
			}

			// An empty stack returns null, while a non-empty stack with no exact size match
			// throws.
			if (entry == null && Count > 0)
				throw new NotSupportedException("Image stretching is not supported yet");

			return null;
		}

		#endregion
	}

	#endregion
}
