/*
 * Builds image point templates over the six tags Name, X, Y, R, G, B from ImagePointDataTags.
 * Clone copies the active tags and the name into a new template, and DefaultTemplate makes one
 * with only X and Y active, named after them.
 */
using Geometry.Forms;
using System.Windows.Forms;
using System.ComponentModel.DataAnnotations;

namespace Geometry
{
	/// <summary>
	/// Data template for image points.
	/// </summary>
	public class ImagePointDataTemplate : DataTemplate
	{
		/// <summary>
		/// ImagePointDataTemplate constructor.
		/// </summary>
		public ImagePointDataTemplate():base()
		{
			tagCollection = new ImagePointDataTags();

		}
		public override DataTemplate Clone()
		{
			ImagePointDataTemplate temp = new ImagePointDataTemplate();
			temp.SetActiveElements(GetActiveStringsAsArray());
			temp.Name = Name;
			return temp;
		}

		public static ImagePointDataTemplate DefaultTemplate()
		{
			ImagePointDataTemplate temp = new ImagePointDataTemplate();
			temp.SetActiveElements(new string[] { "X", "Y" });
			temp.Name = "X,Y";
			return temp;
		}
	}
}
