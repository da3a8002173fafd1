/*
 * An image plus an IconStyle, which defaults to AddTopLeft, compared by value. Two entries are
 * equal when their styles match and either both images are null or the images are Equal.
 */
using System;
using System.Drawing;
using CalbeVel.Core;
using CalbeVel.Core.Helpers;
using System.ComponentModel;

namespace CalbeVel.InfoSources.Base
{
    public class IconStackEntry
    {
        public IconStackEntry()
        {
            Style = IconStyle.AddTopLeft;
        }

        public Image Image { get; set; }

        [DefaultValue(IconStyle.AddTopLeft)]
        public IconStyle Style { get; set; }

        public override bool Equals(object obj)
        {
            IconStackEntry ise = obj as IconStackEntry;
            if (ise == null)
                return false;

            // An entry with a null Image and one with an image are rejected here, so the later
            // Image.Equals call never runs on a null receiver.
            if ((ise.Style != Style) || ((ise.Image == null) != (Image == null)))
                return false;

            if (Image == null)
                return true;

            return Image.Equals(ise.Image);
        }

        /// <summary>
        /// Built from what Equals compares, so equal entries hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Style.GetHashCode() ^ (Image == null ? 0 : Image.GetHashCode());
        }
    }
}
