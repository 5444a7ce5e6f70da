/*
 * Displacement generator for a rotation by an angle in degrees about a center point. Each grid
 * point's offset is the difference between its rotated position and its original position.
 * CalculateDisplField fills these offsets whenever a parameter setter runs or the field raises its
 * regeneration event. Parameters come from the constructor, the static SetRotation factory, or
 * ChangeParameters via RotationDialog.
 */
using System;
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public class Rotation : Transformation, IDeformGenerator, ITransformation
    {
        double cx;
        double cy;
        double angle;


        /// <summary>
        /// Each setter recomputes the full field immediately, so setting all three properties in
        /// turn does three complete passes.
        /// </summary>
        public double CenterX
        {
            get { return cx; }
            set { cx = value; CalculateDisplField(); }
        }

        public double CenterY
        {
            get { return cy; }
            set { cy = value; CalculateDisplField(); }
        }

        public double Angle
        {
            get { return angle; }
            set { angle = value; CalculateDisplField(); }
        }

        public Rotation(double centerX, double centerY, double angle)
        {
            this.displField = new Displacement();
            this.displField.GenerateDisplField += new DisplacementGenerator(CalculateDisplField);

            cx = centerX;
            cy = centerY;

            this.angle = angle;
        }

        public void ChangeParameters()
        {
            RotationDialog dialog = new RotationDialog();
            dialog.CenterX = this.cx;
            dialog.CenterY = this.cy;
            dialog.Angle = this.angle;
            DialogResult result = dialog.ShowDialog();

            if (result != DialogResult.OK) return;

            cx = dialog.CenterX;
            cy = dialog.CenterY;
            angle = dialog.Angle;
            CalculateDisplField();
        }

        public TreeNode GetTransformationNode(string rootPrefix)
        {
            TreeNode rotationNode = new TreeNode();
            rotationNode.Text = rootPrefix + "Rotation";
            rotationNode.Nodes.Add("Center: " + cx.ToString() + " ; " + cy.ToString());
            rotationNode.Nodes.Add("Angle: " + angle.ToString());

            return rotationNode;
        }

        public DefGeneratorTag GetTransformationTag()
        {
            return new DefGeneratorTag(this);
        }

        /// <summary>
        /// Positions come from the grid's GetX/GetY coordinates rather than raw indices, taken
        /// relative to (cx, cy). The rotated point is (x·cos + y·sin, −x·sin + y·cos), and
        /// subtracting x or y turns it into an offset. Example: at angle 90, a point at x=1, y=0
        /// from the center moves to (0, −1), so both offsets are −1.
        /// </summary>
        protected override void CalculateDisplField()
        {
            // Converts degrees to radians for Math.Cos and Math.Sin.
            double ch = angle / 180.0d * Math.PI;
            double cosch = Math.Cos(ch);
            double sinch = Math.Sin(ch);
            int M = displField.FieldX.M;
            int N = displField.FieldX.N;
            var FieldX = this.displField.FieldX;
            var FieldY = this.displField.FieldY;
            double x, y, yint, yeprim;

            for (int jj = 0; jj != M; jj++)
            {
                y = displField.GetY(jj) - cy;
                yint = y * sinch;
                yeprim = y * cosch;

                for (int ii = 0; ii != N; ii++)
                {
                    x = displField.GetX(ii) - cx;
                    FieldX.matrix[jj, ii] = x * cosch + yint - x;
                    FieldY.matrix[jj, ii] = -x * sinch + yeprim - y;


                }
            }

        }

        public static Rotation SetRotation()
        {
            RotationDialog dialog = new RotationDialog();
            DialogResult result = dialog.ShowDialog();

            // Null tells the caller the user cancelled.
            if (result != DialogResult.OK) return null;
            return new Rotation(dialog.CenterX, dialog.CenterY, dialog.Angle);
        }
    }
}
