/*
 * Declares a parameterless callback delegate and an entry-edit event handler delegate.
 */
namespace CalbeVel.InfoViews.Base
{
    public delegate void AsyncCallMethod();

    public delegate void EntryEditEventHandler(object sender, EntryEditEventArgs args);
}
