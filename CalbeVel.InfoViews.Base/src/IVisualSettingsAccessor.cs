namespace CalbeVel.InfoViews.Base
{
    public interface IVisualSettingsAccessor
    {
        /// <summary>
        /// Settings nest by name; each child is its own accessor.
        /// </summary>
        IVisualSettingsAccessor OpenChildSettings(string childName);
        object GetValue(string propName); /* may return null if doesn't exist*/
        void SetValue(string propName, object value);
    }
}
