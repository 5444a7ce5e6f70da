using Geometry.Forms;
using System.Windows.Forms;
using System.ComponentModel.DataAnnotations;


namespace Geometry
{
	/// <summary>
	/// Tags of the columns of an image point data template.
	/// </summary>
	
	public class ImagePointDataTags : DataTemplateTagCollection
	{

		/// <summary>
		/// ImagePointDataTags constructor.
		/// </summary>
		public ImagePointDataTags()
		{
				tagList = new System.Collections.ArrayList(6);
				tagList.Add(new DataTemplateTag( "Name" ));

				tagList.Add(new DataTemplateTag( "X" ));
				tagList.Add(new DataTemplateTag( "Y" ));

				tagList.Add(new DataTemplateTag( "R" ));
				tagList.Add(new DataTemplateTag( "G" ));
				tagList.Add(new DataTemplateTag( "B" ));
		}


	}
}
