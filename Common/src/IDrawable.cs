/*
 * Contract for objects that paint themselves onto a Graphics, with an option to set its clip.
 */
using System.Drawing;

namespace Common
{
    public interface IDrawable
    {
        void Draw(Graphics g, bool setGraphicClip);
    }
}
