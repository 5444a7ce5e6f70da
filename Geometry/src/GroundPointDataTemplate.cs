/*
 * Describes the columns of a ground point file: the tags come from GroundPointDataTags, a clone
 * carries over the active elements and the name, and the default template selects X, Y, Z.
 */
using System.Windows.Forms;

using Geometry.Forms;

namespace Geometry
{
    public class GroundPointDataTemplate : Geometry.Forms.DataTemplate
    {
        public GroundPointDataTemplate()
            : base()
        {
            tagCollection = new GroundPointDataTags();
        }

        public override Geometry.Forms.DataTemplate Clone()
        {
            GroundPointDataTemplate temp = new GroundPointDataTemplate();
            // The new instance builds its own tag collection in its constructor, so only the
            // active strings and the name are copied across.
            temp.SetActiveElements(GetActiveStringsAsArray());
            temp.Name = Name;
            return temp;
        }

        public static GroundPointDataTemplate DefaultTemplate()
        {
            GroundPointDataTemplate temp = (new GroundPointDataTemplate());
            temp.SetActiveElements(new string[] { "X", "Y", "Z" });
            temp.Name = "X,Y,Z";
            return temp;
        }
    }
}
