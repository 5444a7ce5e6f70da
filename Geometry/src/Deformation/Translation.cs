/*
 * Displacement generator for a uniform shift, where every grid cell gets the same X and Y offset.
 * The constructor creates the field and subscribes CalculateDisplField, so the field can request a
 * refill. The TranslationX and TranslationY setters refill it at once. Parameters come from the
 * constructor, the SetTranslation factory, or ChangeParameters through TranslationDialog.
 */
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public class Translation : Transformation, IDeformGenerator, ITransformation
    {
        double tx;
        double ty;


        public double TranslationX
        {
            get { return tx; }
            set { tx = value; CalculateDisplField(); }
        }

        public double TranslationY
        {
            get { return ty; }
            set { ty = value; CalculateDisplField(); }
        }

        public Translation(double TranslX, double TranslY)
        {
            this.displField = new Displacement();
            this.displField.GenerateDisplField += new DisplacementGenerator(CalculateDisplField);
            this.tx = TranslX;
            this.ty = TranslY;
        }

        public void ChangeParameters()
        {
            TranslationDialog dialog = new TranslationDialog();
            dialog.TranslationX = this.tx;
            dialog.TranslationY = this.ty;
            DialogResult result = dialog.ShowDialog();

            // Cancel leaves tx and ty unchanged.
            if (result != DialogResult.OK) return;            

            tx = dialog.TranslationX;
            ty = dialog.TranslationY;
            CalculateDisplField();

        }

        public TreeNode GetTransformationNode(string rootPrefix)
        {
            TreeNode TranslationNode = new TreeNode();
            TranslationNode.Text = rootPrefix + "Translation";
            TranslationNode.Nodes.Add("Translation X: " + tx.ToString());
            TranslationNode.Nodes.Add("Translation Y: " + ty.ToString());

            return TranslationNode;
        }

        public DefGeneratorTag GetTransformationTag()
        {
            return new DefGeneratorTag(this);
        }

        /// <summary>
        /// Every cell of FieldX gets tx and every cell of FieldY gets ty; the grid size is read
        /// from FieldX alone, so FieldY must have the same shape.
        /// </summary>
        protected override void CalculateDisplField()
        {
            int M = displField.FieldX.M;
            int N = displField.FieldX.N;

            for (int jj = 0; jj != M; jj++)
            {
                for (int ii = 0; ii != N; ii++)
                {
                    displField.FieldX.matrix[jj, ii] = this.tx;
                    displField.FieldY.matrix[jj, ii] = this.ty;
                }
            }
        }

        public static Translation SetTranslation()
        {
            TranslationDialog dialog = new TranslationDialog();
            DialogResult result = dialog.ShowDialog();

            // Null tells the caller the user cancelled.
            if (result != DialogResult.OK) return null;

            return new Translation(dialog.TranslationX, dialog.TranslationY);
        }
    }
}
