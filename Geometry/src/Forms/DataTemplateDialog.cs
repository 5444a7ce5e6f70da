		using System;
using System.Collections.Generic;
using Common.Controls;
using System.Windows.Forms;

namespace Geometry.Forms
{
	/// <summary>
	/// A <see cref="System.Windows.Forms.Form"/> for managing <see cref="DataTemplate"/> objects
	/// </summary>
	/// <remarks>
	/// Includes options for adding, changing and deleting <see cref="DataTemplate"/> objects
	/// </remarks>
	public partial class DataTemplateDialog : Form
	{
		private DataTemplate defaultDataTemplate;
		private DataTemplateCollection dataTemplateCollection;


		#region properties

		public Common.Controls.StringListPicker TemplateListPicker
		{
			get { return this.ListPicker; }
		}

		/// <summary>
		/// Property that sets a collection of <see cref="DataTemplate"/>
		/// </summary>
		public DataTemplateCollection DataTemplateCollection 
		{
			get{ return dataTemplateCollection;}
			set 
			{ 
				dataTemplateCollection = value;
				this.UpdateTemplateCollectionList();
			}
		}

		public DataTemplate DefaultDataTemplate
		{
			get { return defaultDataTemplate; }
			set
			{
				defaultDataTemplate = value;
				if (defaultDataTemplate.Name == null)
					ListPicker.ListLabel = "NewTemplate";
				else
					ListPicker.ListLabel = defaultDataTemplate.Name;
				UpdateValues();
			}
		}

		#endregion properties

		/// <summary>
		/// Constructor method creating a new <see cref="DataTemplateDialog"/>
		/// </summary>
		/// <param name="defaultDataTemplate">The default <see cref="DataTemplate"/></param>
		public DataTemplateDialog(DataTemplate defaultDataTemplate)
		{
			InitializeComponent();
			this.DefaultDataTemplate = defaultDataTemplate;
			this.DataTemplateCollection = new DataTemplateCollection(this.defaultDataTemplate);
		}
		
		/// <summary>
		/// Constructor method creating a new <see cref="DataTemplateDialog"/> linked 
		/// to an existing <see cref="DataTemplateCollection"/> object
		/// </summary>
		/// <param name="collection">the existing <see cref="DataTemplateCollection"/> object</param>
		public DataTemplateDialog(DataTemplateCollection collection)
		{
			InitializeComponent();
			this.DefaultDataTemplate = collection.DefaultTemplate;
			this.DataTemplateCollection = collection;
		}
		#region Methods

		/// <summary>
		/// Offers every column of the default template to the list picker
		/// </summary>
		private void UpdateValues()
		{
			ListPicker.ListCollection = new List<CustomizableList> { new CustomizableList(defaultDataTemplate.TagCollection.GetTagStringsAsArrayList(), ListPicker.ListLabel) };
		}
		
		#endregion Methods

		#region Event Handlers

		private void OK_Click(object sender, EventArgs e)
		{

			if (templateCollectionBox.SelectedIndex >= 0)
				dataTemplateCollection.SelectedIndex = templateCollectionBox.SelectedIndex;
			this.DialogResult = DialogResult.OK;
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void AddTemplate_Click(object sender, EventArgs e)
		{
			DataTemplate newTemplate = GetTemplateDefinition();
			this.dataTemplateCollection.Add(newTemplate);
			this.UpdateTemplateCollectionList();
			templateCollectionBox.SelectedIndex = templateCollectionBox.Items.Count - 1;
		}
		private void UpdateTemplateCollectionList()
		{
			templateCollectionBox.Items.Clear();

			int NumberDataTemplates = dataTemplateCollection.Count;
			if (NumberDataTemplates == 0)
				return;
			
			for(int i = 0;i < NumberDataTemplates ;i++)
				templateCollectionBox.Items.Add(dataTemplateCollection[i].Name);
			if (dataTemplateCollection.SelectedIndex >= 0 & dataTemplateCollection.SelectedIndex < dataTemplateCollection.Count)
				templateCollectionBox.SelectedIndex = dataTemplateCollection.SelectedIndex;
			else
				templateCollectionBox.SelectedIndex = 0;
		}

		private DataTemplate GetTemplateDefinition()
		{
			DataTemplate retVal = defaultDataTemplate.Clone();
			// The columns chosen in the list picker, in their order; the template takes the name typed
			// beside Add, or else is named after its columns
			string[] columns = (string[])ListPicker.ListCollection[0].SelectedItems.ToArray(typeof(string));
			retVal.SetActiveElements(columns);
			string name = templateNameBox.Text.Trim();
			retVal.Name = name.Length > 0 ? name : string.Join(",", columns);

			return retVal;
		}


		private void SaveTemplate_Click(object sender, EventArgs e)
		{
			dataTemplateCollection.Save();
		}

		private void DeleteTemplate_Click(object sender, EventArgs e)
		{
			int currentIndex = templateCollectionBox.SelectedIndex;
			if (currentIndex < 0)
				return;
			int newIndex;
			if (currentIndex == 0)
			{
				if (templateCollectionBox.Items.Count == 1)
					newIndex = -1;
				else
					newIndex = currentIndex;
			}
			else
			{
				newIndex = currentIndex - 1;
			}
			
			dataTemplateCollection.RemoveAt(currentIndex);
			this.UpdateTemplateCollectionList();
			templateCollectionBox.SelectedIndex = newIndex;
		}

		private void templateCollectionBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			dataTemplateCollection.SelectedIndex = templateCollectionBox.SelectedIndex;
		}
		
		#endregion Event Handlers
	}
}
