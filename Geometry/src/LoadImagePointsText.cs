using Geometry.Forms;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.DataAnnotations;

namespace Geometry
{
	/// <summary>
	/// Summary description for LoadImagePointsText.
	/// </summary>
	internal class LoadImagePointsText : LoadDataDialog
		{

			#region Overloading of template methods

			/// <summary>
			/// Method override that returns the default ImagePointDataTemplate (X,Y).
			/// </summary>
			/// <returns>DataTemplate</returns>
			protected override DataTemplate GetDataTemplate() { return ImagePointDataTemplate.DefaultTemplate();}
			/// <summary>
			/// Constructor, sets the filename of the file being imported
			/// </summary>
			/// <param name="filename">string containing the path and name of file to be imported.</param>
			public LoadImagePointsText( string filename ) : base( filename )
			{
				Initialize();
			}

			/// <summary>
			/// Constructor, sets the filename of the file being imported and point set templates
			/// </summary>
			/// <param name="filename">string containing the path and name of file to be imported.</param>
			/// <param name="Templates">DataTemplateCollection containing the list of point templates.</param>
			public LoadImagePointsText( string filename, DataTemplateCollection Templates ) : base( filename, Templates )
			{
				Initialize();
			}

			private void Initialize()
			{
				Text = "Load Point Set Preview...";
				defaultDataTemplate = new ImagePointDataTemplate();
				templateDlg.Text = "2D Point Template Editor";
			}

			#endregion

		}

} // Geometry
