/*
 * Displacement generator whose X and Y offsets at each grid point are two independent
 * second-degree polynomials in the point's position relative to a chosen center. The constructor
 * creates the displacement field and subscribes to it, so the field can ask this object to refill
 * it. CalculateDisplField then writes both component matrices from the current coefficients and
 * center. Parameters come from the constructor, from the static factory that shows
 * QuadDeformDialog, or from ChangeParameters, which edits an existing instance through the same
 * dialog. QuadricParam is the plain six-coefficient holder used for both axes.
 */
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public class QuadricDeformation : Transformation, IDeformGenerator, ITransformation
    {
        QuadricParam DxParam;
        QuadricParam DyParam;
        double centerx;
        double centery;


        public double CenterX
        {
            get { return centerx; }
            set { centerx = value; CalculateDisplField(); }
        }

        public double CenterY
        {
            get { return centery; }
            set { centery = value; CalculateDisplField(); }
        }

        /// <summary>
        /// Setting either coefficient set, or CenterX or CenterY, recomputes the whole field at once.
        /// </summary>
        public QuadricParam DxParameters
        {
            get { return DxParam; }
            set { DxParam = value; CalculateDisplField(); }
        }

        public QuadricParam DyParameters
        {
            get { return DyParam; }
            set { DyParam = value; CalculateDisplField(); }
        }



        public QuadricDeformation(double centerX, double centerY,
            QuadricParam DisplacementX, QuadricParam DisplacementY)
        {
            this.displField = new Displacement();
            // Whenever the displacement raises GenerateDisplField, this instance's current
            // coefficients and center are used to refill it.
            this.displField.GenerateDisplField += new DisplacementGenerator(CalculateDisplField);

            centerx = centerX;
            centery = centerY;
            DxParam = DisplacementX;
            DyParam = DisplacementY;
        }


        public void ChangeParameters()
        {
            QuadDeformDialog dialog = new QuadDeformDialog();
            dialog.CenterX = this.centerx;
            dialog.CenterY = this.centery;
            dialog.XParameters = this.DxParam;
            dialog.YParameters = this.DyParam;

            DialogResult result = dialog.ShowDialog();

            // On Cancel or close, the current center and coefficients stay as they were.
            if (result != DialogResult.OK) return;

            centerx = dialog.CenterX;
            centery = dialog.CenterY;
            DxParam = dialog.XParameters;
            DyParam = dialog.YParameters;
            CalculateDisplField();

        }

        /// <summary>
        /// Builds a two-level tree with one child per axis, each holding six coefficients labelled
        /// a to f in the order x², xy, y², x, y, constant, matching the letters used in
        /// CalculateDisplField.
        /// </summary>
        public TreeNode GetTransformationNode(string rootPrefix)
        {
            TreeNode quadricNode = new TreeNode();
            quadricNode.Text = rootPrefix + "Quadric Displacement";
            quadricNode.Nodes.Add("Displacement X: ");
            // Index of the axis node just added, so that the coefficient entries go under it.
            int index = quadricNode.Nodes.Count - 1;
            quadricNode.Nodes[index].Nodes.Add("a: " + this.DxParam.X2.ToString());
            quadricNode.Nodes[index].Nodes.Add("b: " + this.DxParam.XY.ToString());
            quadricNode.Nodes[index].Nodes.Add("c: " + this.DxParam.Y2.ToString());
            quadricNode.Nodes[index].Nodes.Add("d: " + this.DxParam.X.ToString());
            quadricNode.Nodes[index].Nodes.Add("e: " + this.DxParam.Y.ToString());
            quadricNode.Nodes[index].Nodes.Add("f: " + this.DxParam.C.ToString());

            quadricNode.Nodes.Add("Displacement Y: ");
            index = quadricNode.Nodes.Count - 1;
            quadricNode.Nodes[index].Nodes.Add("a: " + this.DyParam.X2.ToString());
            quadricNode.Nodes[index].Nodes.Add("b: " + this.DyParam.XY.ToString());
            quadricNode.Nodes[index].Nodes.Add("c: " + this.DyParam.Y2.ToString());
            quadricNode.Nodes[index].Nodes.Add("d: " + this.DyParam.X.ToString());
            quadricNode.Nodes[index].Nodes.Add("e: " + this.DyParam.Y.ToString());
            quadricNode.Nodes[index].Nodes.Add("f: " + this.DyParam.C.ToString());

            return quadricNode;
        }

        public DefGeneratorTag GetTransformationTag()
        {
            return new DefGeneratorTag(this);
        }

        /// <summary>
        /// Each cell at row jj, column ii is taken relative to the center, x = ii - centerx and y =
        /// jj - centery, and each component is a·x² + b·xy + c·y² + d·x + e·y + f with its own
        /// coefficients. Example: center (2, 1) and cell jj=3, ii=4 give x=2, y=2; with only d=0.5
        /// and f=1 nonzero, the X displacement is 0.5·2 + 1 = 2.
        /// </summary>
        protected override void CalculateDisplField()
        {
            double x, y;
            // Rows and columns are read from FieldX only, and FieldY is written with the same
            // indices, so both matrices must have the same shape.
            int M = displField.FieldX.M;
            int N = displField.FieldX.N;

            double a = DxParam.X2;
            double b = DxParam.XY;
            double c = DxParam.Y2;
            double d = DxParam.X;
            double e = DxParam.Y;
            double f = DxParam.C;

            double aa = DyParam.X2;
            double bb = DyParam.XY;
            double cc = DyParam.Y2;
            double dd = DyParam.X;
            double ee = DyParam.Y;
            double ff = DyParam.C;

            double forxx, forxy, foryy;
            for (int jj = 0; jj != M; jj++)
            {
                y = jj - centery;
                // y² depends only on the row, so it is computed once per row rather than once per
                // cell.
                foryy = y * y;

                for (int ii = 0; ii != N; ii++)
                {
                    x = ii - centerx;

                    forxx = x * x;
                    forxy = x * y;

                    displField.FieldX.matrix[jj, ii] = a * forxx + b * forxy + c * foryy + d * x + e * y + f;
                    displField.FieldY.matrix[jj, ii] = aa * forxx + bb * forxy + cc * foryy + dd * x + ee * y + ff;

                }
            }
        }


        /// <summary>
        /// Returns null when the user cancels, so callers must check the result before using it.
        /// </summary>
        public static QuadricDeformation SetQuadricDeformation()
        {
            QuadDeformDialog dialog = new QuadDeformDialog();
            DialogResult result = dialog.ShowDialog();

            if (result != DialogResult.OK) return null;

            return new QuadricDeformation(dialog.CenterX, dialog.CenterY, dialog.XParameters, dialog.YParameters);
        }
    }



    /// <summary>
    /// Six coefficients of a quadric in x and y: X2 for x², XY for xy, Y2 for y², X and Y for the
    /// linear terms, and C for the constant.
    /// </summary>
    public class QuadricParam
    {
        double x2;
        double xy;
        double y2;
        double x;
        double y;
        double c;

        public double X2
        {
            get { return x2; }
            set { x2 = value; }
        }
        public double Y2
        {
            get { return y2; }
            set { y2 = value; }
        }
        public double XY
        {
            get { return xy; }
            set { xy = value; }
        }
        public double X
        {
            get { return x; }
            set { x = value; }
        }
        public double Y
        {
            get { return y; }
            set { y = value; }
        }
        public double C
        {
            get { return c; }
            set { c = value; }
        }
        /// <summary>
        /// The argument order is x², xy, y², x, y, constant, which differs from the order in which
        /// the properties are declared.
        /// </summary>
        public QuadricParam(double x2, double xy, double y2, double x, double y, double c)
        {
            this.x2 = x2;
            this.y2 = y2;
            this.xy = xy;
            this.x = x;
            this.y = y;
            this.c = c;
        }



    }
}
