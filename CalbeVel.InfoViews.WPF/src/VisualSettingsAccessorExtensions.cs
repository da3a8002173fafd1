/*
 * Casts the settings interface, or an entity's visual settings, to the WPF Accessor; the cast
 * throws if the object is not one.
 */
using CalbeVel.InfoViews.Base;
using CalbeVel.InfoViews.WPF.Settings;
using CalbeVel.InfoSources.Base;

namespace CalbeVel.InfoViews.WPF
{
    public static class VisualSettingsAccessorExtensions
    {
        public static Accessor GetWPFSettings(this IVisualSettingsAccessor acc)
        {
            return (Accessor)acc;
        }
        public static Accessor GetWPFSettings(this BaseInfoViewEntity ent)
        {
            return ent.VisualSettings.GetWPFSettings();
        }
    }
}
