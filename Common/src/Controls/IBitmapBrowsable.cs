/*
 * Contract for an item that exposes an image and its file name for browsing.
 */
using System.Drawing;

namespace Common.Controls
{
    public interface IBitmapBrowsable
    {
        Image Image { get; }
        string FileName { get; }
    }
}
