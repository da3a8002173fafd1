/*
 * Describes a hierarchical settings store whose nodes open child nodes and read, write or delete
 * named values.
 */
namespace CalbeVel.InfoViews.Base
{
    public interface ISettingsDbNode
    {
        ISettingsDbNode OpenChildNode(string childName);
        bool TryGetValue(string fieldName, out object value);
        void SetValue(string fieldName, object value);
        void DeleteValue(string fieldName);
    }
}
