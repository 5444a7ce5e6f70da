		using System;


namespace Geometry.Forms
{
	/// <summary>
	/// An absctract class for holding the definition of a Data Template
	/// </summary>
	/// <remarks>
	/// Involves an extension of ID (instance of <see cref="DataTemplateTag"/>) into 
	/// two things in addition of the simple ID usage. First to have a reference to <see cref="DataTemplateTag.String"/>  
	/// as well as a check if the ID is active (ie: used) or not.
	/// </remarks>
	public abstract class DataTemplate
	{
		//the identifying name
		private string name;
		
		
		/// <summary>
		/// A <see cref="DataTemplateTagCollection"/> object which holds the master colection of the possible data elements
		/// os a certain tempalate
		/// </summary>
		/// <remarks>
		/// usually the <see cref="DataTemplateTagCollection.TagList"/> is used as <see cref="System.Web.UI.WebControls.ListBox"/> at a <see cref="System.Windows.Forms.Form"/>
		/// </remarks>
		protected DataTemplateTagCollection tagCollection;

		/// <summary>
		/// An abstract method for performing a copy of this object
		/// </summary>
		/// <returns>A copy of this <see cref="DataTemplate"/></returns>
		public abstract DataTemplate Clone();


		#region properties

		/// <summary>
		/// Gets or sets the name of the Template
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		
		/// <summary>
		/// The master collection of the possible data elements, shown by <see cref="DataTemplateDialog"/>
		/// </summary>
		internal DataTemplateTagCollection TagCollection
		{
			get { return tagCollection; }
		}

		/// <summary>
		/// Returns the number of the IDs that currently are active (ie used)
		/// </summary>
		public int NumberActiveElements { 
			get 
			{
				int retVal = 0;
				for (int i = tagCollection.Count, j = 0; j< i; j++)
					if (tagCollection[j].Active)
						retVal++;
				
				return retVal;
			} }

		/// <summary>
		/// Returns an array with the indices relative to the <see cref="DataTemplateTagCollection.TagList"/> of the active tags
		/// </summary>
		public int[] ActiveElementsIndices
		{	get 
			{
				int numberActiveElements = this.NumberActiveElements;	//read the number of the used tags
				int numberTags = tagCollection.Count;
				
				int[] retVal = new int[numberActiveElements];
				
				for (int i = 0; i < numberTags; i++)
					if (tagCollection[i].Active)
						retVal[tagCollection[i].Id] = i;
				
				return retVal;
			}
		}

		#endregion properties

		/// <summary>
		/// A zero argument constructor
		/// </summary>
		protected DataTemplate()
		{}

		/// <summary>
		/// A method for setting the Ids that are active (ie used) 
		/// </summary>
		/// <param name="activeTags">An array of <see cref="DataTemplateTag.String"/> that are current active</param>
		/// <remarks>
		/// All others are set to inactive
		/// </remarks>
		public void SetActiveElements(string[] activeTags)
		{
			// Strings that name no tag are dropped, so that the ids stay below the active count
			string[] tagStrings = tagCollection.GetTagStrings();
			activeTags = Array.FindAll(activeTags, s => Array.IndexOf(tagStrings, s) >= 0);
			int count = activeTags.Length;
			foreach (DataTemplateTag tag in tagCollection.TagList)
			{
				tag.Active = false;
				for (int i = 0; i < count; i++)
					if (tag.String == activeTags[i])
					{
						tag.Active = true;
						tag.Id = i;
						break;
					}
			}
		}
		/// <summary>
		/// A method to return the array with the active ids as string arrays
		/// </summary>
		public string[] GetActiveStringsAsArray()
		{
			int NumberActiveElements = this.NumberActiveElements;
			string[] retVal = new string[NumberActiveElements];
			int[] ActiveElementsIndices = this.ActiveElementsIndices;
			for (int i = 0; i < NumberActiveElements; i++)
				retVal[i] = ( tagCollection.TagList[ActiveElementsIndices[i]] as DataTemplateTag).String;
			return retVal;
		}

	}


}
