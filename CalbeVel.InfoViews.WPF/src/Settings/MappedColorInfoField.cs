/*
 * Presents a color-valued visual setting as an enumerated string field. The static constructor
 * builds one shared list of choices: a "<Default>" entry with an empty value, followed by named
 * WPF colors whose values are their Color.ToString text. Init marks the field as an enum with no
 * data type and hooks the enum-values event, so each request receives that same list. GetValue
 * turns the stored nullable Color into text, using the empty string for null. SetValue parses the
 * text back with ColorConverter and stores null for the empty string, so both directions use the
 * same text forms.
 */
using System;
using System.Collections.Generic;
using CalbeVel.InfoSources.Base;
using System.Data;
using System.ComponentModel;
using System.Windows.Media;
using CalbeVel.Core;

namespace CalbeVel.InfoViews.WPF.Settings
{
   internal class MappedColorInfoField : MappedVisualSettingsInfoField 
   {
      private static readonly string DEFAULT_COLOR_TITLE = "<Default>";
      /// <summary>
      /// The empty string stands for "no color": GetValue returns it for a null stored color and
      /// SetValue turns it back into null, so the default enum entry, GetValue and SetValue must
      /// all agree on this value.
      /// </summary>
      private static readonly string DEFAULT_COLOR_VALUE = string.Empty;
      /// <summary>
      /// Shared by every instance and filled once by the static constructor. The enum handler hands
      /// out this same list object, so any change made through args.Items would be seen by all
      /// color fields.
      /// </summary>
      private static List<IInfoFieldEnumItem> enumItems = new List<IInfoFieldEnumItem>();

      static MappedColorInfoField()
      {
         // The default entry is added first so it heads the choice list; its value matches what
         // GetValue returns when no color is stored.
         enumItems.Add(new InfoFieldEnumItem() { 
            Title = DEFAULT_COLOR_TITLE,
            Value = DEFAULT_COLOR_VALUE
         });

         // Each value is Color.ToString(), the "#AARRGGBB" hex text, which is the same text
         // GetValue produces for a stored color and which ColorConverter parses in SetValue, so a
         // selected item round-trips.
         AddEnumItem("AliceBlue", Colors.AliceBlue);
         AddEnumItem("AntiqueWhite", Colors.AntiqueWhite);
         AddEnumItem("Aqua", Colors.Aqua);
         AddEnumItem("Aquamarine", Colors.Aquamarine);
         AddEnumItem("Azure", Colors.Azure);
         AddEnumItem("Beige", Colors.Beige);
         AddEnumItem("Bisque", Colors.Bisque);
         AddEnumItem("Black", Colors.Black);
         AddEnumItem("BlanchedAlmond", Colors.BlanchedAlmond);
         AddEnumItem("Blue", Colors.Blue);
         AddEnumItem("BlueViolet", Colors.BlueViolet);
         AddEnumItem("Brown", Colors.Brown);
         AddEnumItem("BurlyWood", Colors.BurlyWood);
         AddEnumItem("CadetBlue", Colors.CadetBlue);
         AddEnumItem("Chartreuse", Colors.Chartreuse);
         AddEnumItem("Chocolate", Colors.Chocolate);
         AddEnumItem("Coral", Colors.Coral);
         AddEnumItem("CornflowerBlue", Colors.CornflowerBlue);
         AddEnumItem("Cornsilk", Colors.Cornsilk);
         AddEnumItem("Crimson", Colors.Crimson);
         AddEnumItem("DarkBlue", Colors.DarkBlue);
         AddEnumItem("DarkCyan", Colors.DarkCyan);
         AddEnumItem("DarkGoldenrod", Colors.DarkGoldenrod);
         AddEnumItem("DarkGray", Colors.DarkGray);
         AddEnumItem("DarkGreen", Colors.DarkGreen);
         AddEnumItem("DarkKhaki", Colors.DarkKhaki);
         AddEnumItem("DarkMagenta", Colors.DarkMagenta);
         AddEnumItem("DarkOliveGreen", Colors.DarkOliveGreen);
         AddEnumItem("DarkOrange", Colors.DarkOrange);
         AddEnumItem("DarkOrchid", Colors.DarkOrchid);
         AddEnumItem("DarkRed", Colors.DarkRed);
         AddEnumItem("DarkSalmon", Colors.DarkSalmon);
         AddEnumItem("DarkSeaGreen", Colors.DarkSeaGreen);
         AddEnumItem("DarkSlateBlue", Colors.DarkSlateBlue);
         AddEnumItem("DarkSlateGray", Colors.DarkSlateGray);
         AddEnumItem("DarkTurquoise", Colors.DarkTurquoise);
         AddEnumItem("DarkViolet", Colors.DarkViolet);
         AddEnumItem("DeepPink", Colors.DeepPink);
         AddEnumItem("DeepSkyBlue", Colors.DeepSkyBlue);
         AddEnumItem("DimGray", Colors.DimGray);
         AddEnumItem("DodgerBlue", Colors.DodgerBlue);
         AddEnumItem("Firebrick", Colors.Firebrick);
         AddEnumItem("FloralWhite", Colors.FloralWhite);
         AddEnumItem("ForestGreen", Colors.ForestGreen);
         AddEnumItem("Gainsboro", Colors.Gainsboro);
         AddEnumItem("GhostWhite", Colors.GhostWhite);
         AddEnumItem("Gold", Colors.Gold);
         AddEnumItem("Goldenrod", Colors.Goldenrod);
         AddEnumItem("Gray", Colors.Gray);
         AddEnumItem("Green", Colors.Green);
         AddEnumItem("GreenYellow", Colors.GreenYellow);
         AddEnumItem("Honeydew", Colors.Honeydew);
         AddEnumItem("HotPink", Colors.HotPink);
         AddEnumItem("IndianRed", Colors.IndianRed);
         AddEnumItem("Indigo", Colors.Indigo);
         AddEnumItem("Ivory", Colors.Ivory);
         AddEnumItem("Khaki", Colors.Khaki);
         AddEnumItem("Lavender", Colors.Lavender);
         AddEnumItem("LavenderBlush", Colors.LavenderBlush);
         AddEnumItem("LawnGreen", Colors.LawnGreen);
         AddEnumItem("LemonChiffon", Colors.LemonChiffon);
         AddEnumItem("LightBlue", Colors.LightBlue);
         AddEnumItem("LightCoral", Colors.LightCoral);
         AddEnumItem("LightCyan", Colors.LightCyan);
         AddEnumItem("LightGoldenrodYellow", Colors.LightGoldenrodYellow);
         AddEnumItem("LightGray", Colors.LightGray);
         AddEnumItem("LightGreen", Colors.LightGreen);
         AddEnumItem("LightPink", Colors.LightPink);
         AddEnumItem("LightSalmon", Colors.LightSalmon);
         AddEnumItem("LightSeaGreen", Colors.LightSeaGreen);
         AddEnumItem("LightSkyBlue", Colors.LightSkyBlue);
         AddEnumItem("LightSlateGray", Colors.LightSlateGray);
         AddEnumItem("LightSteelBlue", Colors.LightSteelBlue);
         AddEnumItem("LightYellow", Colors.LightYellow);
         AddEnumItem("Lime", Colors.Lime);
         AddEnumItem("LimeGreen", Colors.LimeGreen);
         AddEnumItem("Linen", Colors.Linen);
         AddEnumItem("Magenta", Colors.Magenta);
         AddEnumItem("Maroon", Colors.Maroon);
         AddEnumItem("MediumAquamarine", Colors.MediumAquamarine);
         AddEnumItem("MediumBlue", Colors.MediumBlue);
         AddEnumItem("MediumOrchid", Colors.MediumOrchid);
         AddEnumItem("MediumPurple", Colors.MediumPurple);
         AddEnumItem("MediumSeaGreen", Colors.MediumSeaGreen);
         AddEnumItem("MediumSlateBlue", Colors.MediumSlateBlue);
         AddEnumItem("MediumSpringGreen", Colors.MediumSpringGreen);
         AddEnumItem("MediumTurquoise", Colors.MediumTurquoise);
         AddEnumItem("MediumVioletRed", Colors.MediumVioletRed);
         AddEnumItem("MidnightBlue", Colors.MidnightBlue);
         AddEnumItem("MintCream", Colors.MintCream);
         AddEnumItem("MistyRose", Colors.MistyRose);
         AddEnumItem("Moccasin", Colors.Moccasin);
         AddEnumItem("NavajoWhite", Colors.NavajoWhite);
         AddEnumItem("Navy", Colors.Navy);
         AddEnumItem("OldLace", Colors.OldLace);
         AddEnumItem("Olive", Colors.Olive);
         AddEnumItem("OliveDrab", Colors.OliveDrab);
         AddEnumItem("Orange", Colors.Orange);
         AddEnumItem("OrangeRed", Colors.OrangeRed);
         AddEnumItem("Orchid", Colors.Orchid);
         AddEnumItem("PaleGoldenrod", Colors.PaleGoldenrod);
         AddEnumItem("PaleGreen", Colors.PaleGreen);
         AddEnumItem("PaleTurquoise", Colors.PaleTurquoise);
         AddEnumItem("PaleVioletRed", Colors.PaleVioletRed);
         AddEnumItem("PapayaWhip", Colors.PapayaWhip);
         AddEnumItem("PeachPuff", Colors.PeachPuff);
         AddEnumItem("Peru", Colors.Peru);
         AddEnumItem("Pink", Colors.Pink);
         AddEnumItem("Plum", Colors.Plum);
         AddEnumItem("PowderBlue", Colors.PowderBlue);
         AddEnumItem("Purple", Colors.Purple);
         AddEnumItem("Red", Colors.Red);
         AddEnumItem("RosyBrown", Colors.RosyBrown);
         AddEnumItem("RoyalBlue", Colors.RoyalBlue);
         AddEnumItem("SaddleBrown", Colors.SaddleBrown);
         AddEnumItem("Salmon", Colors.Salmon);
         AddEnumItem("SandyBrown", Colors.SandyBrown);
         AddEnumItem("SeaGreen", Colors.SeaGreen);
         AddEnumItem("SeaShell", Colors.SeaShell);
         AddEnumItem("Sienna", Colors.Sienna);
         AddEnumItem("Silver", Colors.Silver);
         AddEnumItem("SkyBlue", Colors.SkyBlue);
         AddEnumItem("SlateBlue", Colors.SlateBlue);
         AddEnumItem("SlateGray", Colors.SlateGray);
         AddEnumItem("Snow", Colors.Snow);
         AddEnumItem("SpringGreen", Colors.SpringGreen);
         AddEnumItem("SteelBlue", Colors.SteelBlue);
         AddEnumItem("Tan", Colors.Tan);
         AddEnumItem("Teal", Colors.Teal);
         AddEnumItem("Thistle", Colors.Thistle);
         AddEnumItem("Tomato", Colors.Tomato);
         // Transparent has a zero alpha but is still a real color, so its hex value stays distinct
         // from the empty default entry.
         AddEnumItem("Transparent", Colors.Transparent);
         AddEnumItem("Turquoise", Colors.Turquoise);
         AddEnumItem("Violet", Colors.Violet);
         AddEnumItem("Wheat", Colors.Wheat);
         AddEnumItem("White", Colors.White);
         AddEnumItem("WhiteSmoke", Colors.WhiteSmoke);
         AddEnumItem("Yellow", Colors.Yellow);
         AddEnumItem("YellowGreen", Colors.YellowGreen);
      }

      /// <summary>
      /// A null color would produce an item whose Value is null rather than the empty default
      /// value; every call in the static constructor passes a non-null color.
      /// </summary>
      private static void AddEnumItem(string title, Color? value) 
      {
         enumItems.Add(new InfoFieldEnumItem() { 
            Title = title,
            Value = (value.HasValue ? value.ToString() : null)
         });
      }

      public MappedColorInfoField()
            : base()
      {
         Init();
      }

      /// <summary>
      /// Each class in the chain has its own private Init, and the base constructor runs its Init
      /// before this one runs.
      /// </summary>
      public MappedColorInfoField(IContainer container)
         : base (container)
      {
         container.Add(this);
         Init();
      }

      private void Init()
      {
         // Set through base because the new DataTypeKind and IsEnum declarations below expose only
         // getters.
         base.DataTypeKind = BaseDataType.Type.None;

         // The handler is attached once per constructed instance and supplies the shared color
         // list whenever enum values are requested.
         OnGetEnumValues += new OnGetInfoFieldEnumValues(MappedColorInfoField_OnGetEnumValues);
         base.IsEnum = true;
      }
      
      /// <summary>
      /// These are redeclared with new, not overridden, as read-only and hidden from the designer
      /// and property browser, so the values set by Init cannot be changed or serialized through
      /// this type. Code holding a base-typed reference still reaches the base setters.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      new public BaseDataType.Type DataTypeKind
      {
         get { return base.DataTypeKind; }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      new public BaseDataType DataTypeParams
      {
         get { return base.DataTypeParams; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      new public bool IsEnum
      {
         get { return base.IsEnum; }
      }
      
      public override object GetValue(object obj)
      {
         // The base value is read from the entity's visual settings; a stored value that is
         // neither null nor a Color makes this cast throw InvalidCastException.
         Color? color = (Color?)base.GetValue(obj);

         // A null stored color maps to the empty default value, so the editor shows the
         // "<Default>" entry.
         if (color == null)
            return DEFAULT_COLOR_VALUE;
         else
            return color.ToString();
      }

      public override void SetValue(object obj, object value)
      {
         // The incoming value must be a string or null; any other type throws InvalidCastException
         // here.
         string colorStr = (string)value;

         object colorVal = null;

         // Both null and the empty default text leave colorVal null, which clears the color. Any
         // other text goes to ColorConverter, which accepts names such as "Red" as well as the hex
         // text used by the enum items and throws on text it cannot parse.
         if (colorStr != null && colorStr != DEFAULT_COLOR_VALUE)
            colorVal = ColorConverter.ConvertFromString(colorStr);

         // The parsed Color, or null, is stored as an object, which is the form GetValue later
         // casts back to Color?.
         base.SetValue(obj, colorVal);
      }

      void MappedColorInfoField_OnGetEnumValues(object sender, GetInfoFieldEnumValuesArgs args)
      {
         args.Items = enumItems;
      }
   }
}
