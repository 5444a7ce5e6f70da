/*
 * Displacement generator for axis-aligned scaling about a center point, with separate X and Y
 * factors. CalculateDisplField turns each grid cell into the offset from its position to its
 * scaled position. The is… properties classify the current factors. The setters and
 * ChangeParameters refill the kept field at once; the base class's GetDisplacement clones the
 * requested grid and then calls CalculateDisplField.
 */
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public class Scale : Transformation, IDeformGenerator, ITransformation
    {
        double centerX;
        double centerY;
        double scaleX;
        double scaleY;

        public double CenterX
        {
            get { return this.centerX; }
            set { this.centerX = value; CalculateDisplField(); }
        }

        public double CenterY
        {
            get { return this.centerY; }
            set { this.centerY = value; CalculateDisplField(); }
        }

        public double ScaleX
        {
            get { return this.scaleX; }
            set { this.scaleX = value; CalculateDisplField(); }
        }

        public double ScaleY
        {
            get { return this.scaleY; }
            set { this.scaleY = value; CalculateDisplField(); }
        }

        /// <summary>
        /// True when both factors are equal, including when both are negative or both are zero.
        /// </summary>
        public bool isUniform
        {
            get { return this.scaleX == this.scaleY; }
        }

        public bool isReflectX
        {
            get { return this.scaleX < 0 ; }
        }

        public bool isReflectY
        {
            get { return this.scaleY < 0 ; }
        }

        /// <summary>
        /// True when either factor is zero, which collapses that axis onto the center line; the
        /// non-short-circuit | evaluates both comparisons.
        /// </summary>
        public bool isNull
        {
            get { return this.scaleX == 0 | this.scaleY == 0; }
        }


        /// <summary>
        /// True when scaleX is 1, because then scaleX·x − x is 0 and no cell moves in X; the Y
        /// version works the same way.
        /// </summary>
        public bool isNullInX
        {
            get { return this.scaleX == 1; }
        }

        public bool isNullInY
        {
            get { return this.scaleY == 1; }
        }

        public Scale(double centerX, double centerY, double scaleX, double scaleY)
        {
            this.displField = new Displacement();
            this.centerX = centerX;
            this.centerY = centerY;
            this.scaleX = scaleX;
            this.scaleY = scaleY;
        }
        public void ChangeParameters()
        {
            ScaleDialog dialog = new ScaleDialog();
            dialog.CenterX = this.centerX;
            dialog.CenterY = this.centerY;
            dialog.ScaleX = this.scaleX;
            dialog.ScaleY = this.scaleY;
            DialogResult result = dialog.ShowDialog();

            if (result != DialogResult.OK) return;

            centerX = dialog.CenterX;
            centerY = dialog.CenterY;
            scaleX = dialog.ScaleX;
            scaleY = dialog.ScaleY;
            CalculateDisplField();
        }

        public TreeNode GetTransformationNode(string rootPrefix)
        {
            TreeNode scaleNode = new TreeNode();
            scaleNode.Text = rootPrefix + "Scale";
            scaleNode.Nodes.Add("Center: " + centerX.ToString() + " ; " + centerY.ToString());
            scaleNode.Nodes.Add("Scale X: " + scaleX.ToString());
            scaleNode.Nodes.Add("Scale Y: " + scaleY.ToString());

            return scaleNode;
        }

        public DefGeneratorTag GetTransformationTag()
        {
            return new DefGeneratorTag(this);
        }

        /// <summary>
        /// Each offset is (factor − 1) times the distance from the center on that axis. Example:
        /// center (10, 10), scaleX 2 and column 13 give x = 3 and an offset of 2·3 − 3 = 3, so the
        /// cell maps to column 16. FieldX depends only on the column and FieldY only on the row.
        /// </summary>
        protected override void CalculateDisplField()
        {
            int M = displField.FieldX.M;
            int N = displField.FieldX.N;

            double x, y;

            for (int jj = 0; jj != M; jj++)
            {
                y = jj - centerY;

                for (int ii = 0; ii != N; ii++)
                {
                    x = ii - centerX;

                    displField.FieldX.matrix[jj, ii] = scaleX * x - x;

                    displField.FieldY.matrix[jj, ii] = scaleY * y - y;

                }
            }
        }

        public static Scale SetScale()
        {
            ScaleDialog dialog = new ScaleDialog();
            DialogResult result = dialog.ShowDialog();

            // Null tells the caller the user cancelled.
            if (result != DialogResult.OK) return null;

            return new Scale(dialog.CenterX, dialog.CenterY, dialog.ScaleX, dialog.ScaleY);
        }
    }
}
