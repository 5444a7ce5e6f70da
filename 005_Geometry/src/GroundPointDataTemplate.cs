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
            return new GroundPointDataTemplate();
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
