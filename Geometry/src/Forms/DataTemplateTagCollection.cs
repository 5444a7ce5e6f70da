		using System;
using System.Collections.Generic;


namespace Geometry.Forms
{
	/// <summary>
	/// Abstract Class for containing the collection of <see cref="DataTemplateTag"/> objects
	/// </summary>
	/// <remarks>
	/// A Usual Implementation involves using the Tag List as a <see cref="System.Web.UI.WebControls.ListBox"/> on a <see cref="System.Windows.Forms.Form"/>
	/// </remarks>
	public abstract class DataTemplateTagCollection
	{
		protected System.Collections.ArrayList tagList;

		/// <summary>
		/// A helper Property generating the list from the <see cref="DataTemplateTag"/> private list
		/// </summary>
		public System.Collections.ArrayList TagList { get { return tagList; } }
		
		/// <summary>
		/// Converts the Collection into a string array 
		/// </summary>
		/// <returns>An array with the <see cref="DataTemplateTag.String"/> of each tag</returns>
		public string[] GetTagStrings()
		{
			int count = tagList.Count;
			string[] retVal = new string[count];
			for (int j = 0; j < count; j++)
				retVal[j] = (tagList[j] as DataTemplateTag).String;
			return retVal;
		}

		/// <summary>
		/// Converts the Collection into a list of strings
		/// </summary>
		/// <returns>A new <see cref="System.Collections.ArrayList"/> with stirngs converted from <see cref="DataTemplateTag.String"/></returns>
		public System.Collections.ArrayList GetTagStringsAsArrayList()
		{
			return new System.Collections.ArrayList(this.GetTagStrings());
		}
		
		/// <summary>
		/// Gets the number of tagList
		/// </summary>
		public int Count
		{
			get { return tagList.Count; }
		}
		
		/// <summary>
		/// Gets the <see cref="DataTemplateTag"/> object at the given index
		/// </summary>
		public DataTemplateTag this[int index]
		{
			get { return tagList[index] as DataTemplateTag; }
		}

		/// <summary>
		/// only used by the Concrete implementation
		/// </summary>
		protected DataTemplateTagCollection()
		{}
	}
}
