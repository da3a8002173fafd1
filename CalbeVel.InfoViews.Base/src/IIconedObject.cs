using System.IO;

namespace CalbeVel.InfoViews.Base
{
    /// <summary>
    /// Callers give the wanted pixel size and visual state per request.
    /// </summary>
    public interface IIconedObject /*Something that can be used to supply an icon*/
    {
        Stream GetIconStream(int hSize, int vSize, bool disabled, bool highlighted);
    }
}
