/*
 * Preview dialog for loading ground point text files: each constructor runs the base setup, then
 * Initialize sets the captions and a ground point default template.
 */
using System.Windows.Forms;

using Geometry.Forms;

namespace Geometry
{
    internal class LoadGroundPointsText : LoadDataDialog
    {
        protected override DataTemplate GetDataTemplate()
        {
            // Each call builds a new X, Y, Z template, so callers do not share one instance.
            return GroundPointDataTemplate.DefaultTemplate();
        }

        public LoadGroundPointsText(string filename)
            : base(filename)
        {
            Initialize();
        }

        public LoadGroundPointsText(string filename, DataTemplateCollection Templates)
            : base(filename, Templates)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.Text = "Load Point Set Preview...";
            defaultDataTemplate = (new GroundPointDataTemplate());
            templateDlg.Text = "3D Point Template Editor";
        }
    }
}
