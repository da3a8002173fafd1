/*
 * Customizes the design-time collection editor for icon stack entries. New items are cast to
 * IconStackEntry as they are created, and each entry is listed by its image size and style, or by
 * a placeholder when it has no image.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

namespace CalbeVel.InfoSources.Base.Design
{
	class IconStackEditor : CollectionEditor
	{
		object editValue = null;

		public IconStackEditor(Type type)
			: base(type)
		{

		}

		public override object EditValue(ITypeDescriptorContext context,
										IServiceProvider provider, object value)
		{
			// Holds the value being edited only while the base editor runs, and is reset to null
			// once it returns.
			editValue = value;

			object editedValue = base.EditValue(context, provider, value);

			editValue = null;

			return editedValue;
		}

		protected override object CreateInstance(Type itemType)
		{
			// Throws InvalidCastException if the base editor creates an item that is not an
			// IconStackEntry.
			return (IconStackEntry)base.CreateInstance(itemType);
		}

		protected override string GetDisplayText(object value)
		{
			if(value == null)
                return string.Empty;

			IconStackEntry entry = (IconStackEntry)value;

			if(entry.Image == null)
				return "<empty>";

			// A 32x32 image is listed as "32x32: " followed by its Style.
			return string.Format("{0}x{1}: {2}", entry.Image.Width, entry.Image.Height, entry.Style);
		}
	}
}
