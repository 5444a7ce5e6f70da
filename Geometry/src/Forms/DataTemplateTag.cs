using System;


namespace Geometry.Forms
{
	/// <summary>
	/// A tag identifying a data element of a <see cref="DataTemplate"/>
	/// </summary>
	public class DataTemplateTag
	{
		private string name;
		private int id;
		private bool active;

		/// <summary>
		/// Gets or sets whether the tag is active (ie used)
		/// </summary>
		public bool Active
		{
			get { return active; }
			set { active = value; }
		}

		/// <summary>
		/// Gets or sets the position of the tag among the active tags
		/// </summary>
		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets or sets the text of the tag
		/// </summary>
		public string String
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Constructor method creating an unassigned tag
		/// </summary>
		/// <param name="name">The text of the tag</param>
		public DataTemplateTag(string name)
		{
			this.name = name;
			id = -1;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
