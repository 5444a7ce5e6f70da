		using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;


namespace Geometry.Forms
{
	/// <summary>
	/// An encapsulating class to a collection of <see cref="DataTemplate"/> objects
	/// </summary>
	public class DataTemplateCollection : System.Collections.Generic.IList<DataTemplate>
	{
		private System.Collections.ArrayList templateList;
		private DataTemplate defaultDataTemplate;
		private int selectedTemplateIndex;
		private string fileName;

		#region properties

		/// <summary>
		/// Gets or sets the selected index of the <see cref="DataTemplate"/> in the collection
		/// </summary>
		/// <remarks>
		/// The default value when a collection is generated is 0
		/// </remarks>
		public int SelectedIndex { 
			get { return selectedTemplateIndex; }
			set { if (value < 0 | value > this.Count-1) 
					return;
					selectedTemplateIndex = value;}}

		/// <summary>
		/// Gets the selected <see cref="DataTemplate"/>
		/// </summary>
		public DataTemplate SelectedTemplate { 
			get { 
				if( selectedTemplateIndex <0 | selectedTemplateIndex > this.Count - 1)
					return null;
				else 
					return this[selectedTemplateIndex];}}
		#endregion properties

		/// <summary>
		/// Constructor method for initializing a <see cref="DataTemplateCollection"/> object with default template as a first element
		/// </summary>
		/// <param name="defaultDataTemplate">The default <see cref="DataTemplate"/> for being used when the collection is empty</param>
		public DataTemplateCollection(DataTemplate defaultDataTemplate)
		{
			this.defaultDataTemplate = defaultDataTemplate;
			this.defaultDataTemplate.Name = "Default";
			templateList = new System.Collections.ArrayList();
			templateList.Add(this.defaultDataTemplate);
			selectedTemplateIndex = 0;
		}
		
		/// <summary>
		/// Constructor method for initializing a <see cref="DataTemplateCollection"/> object with template definitions read from a file
		/// </summary>
		/// <param name="defaultDataTemplate">The default <see cref="DataTemplate"/> from which the templates are cloned</param>
		/// <param name="fileName">The file holding the template definitions</param>
		public DataTemplateCollection(DataTemplate defaultDataTemplate, string fileName)
		{
			this.defaultDataTemplate = defaultDataTemplate;
			this.fileName = fileName;
			templateList = new System.Collections.ArrayList();
			selectedTemplateIndex = -1;
			this.LoadTemplateList();
		}

		private void LoadTemplateList()
		{
			FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			BinaryReader br = new BinaryReader(fs);
			string templateType = br.ReadString();
			Type dataTemplateType = Type.GetType(templateType);
			if (this.defaultDataTemplate.GetType() != dataTemplateType)
			{
				br.Close();
				return;
			}
			int templateNum = br.ReadInt32();

			templateList = new System.Collections.ArrayList(templateNum);

			for (int i = 0; i < templateNum; i++)
			{
				templateList.Add(defaultDataTemplate.Clone());
				this[i].Name = br.ReadString();
				int numberActiveElements = br.ReadInt32();
				string[] ActiveElements = new string[numberActiveElements];
				
				for (int j = 0; j < numberActiveElements; j++)
					ActiveElements[j] = br.ReadString();
				
				this[i].SetActiveElements(ActiveElements);
			}
			selectedTemplateIndex = br.ReadInt32();
			br.Close();
			return;
		}


		/// <summary>
		/// Defaul Template at start the selected template index, or the collection's default template when none is selected
		/// </summary>
		public Geometry.Forms.DataTemplate DefaultTemplate
		{
			get 
            { 
                return SelectedTemplate ?? defaultDataTemplate;
            }

        }

        #region IList<DataTemplate>
        public int IndexOf(DataTemplate item)
        {
			return templateList.IndexOf(item);
		}

		public void Insert(int index, DataTemplate item)
        {
			templateList.Insert(index, item);
		}
		public void RemoveAt(int index)
        {
			if (index < 0 | index > this.Count - 1)
				return;
			templateList.RemoveAt(index);
		}

        public DataTemplate this[int index]
		{
			get { return templateList[index] as DataTemplate; }
			set { templateList[index] = value; }
		}
		public void Add(DataTemplate item)
		{
			for (int i = this.Count, j =0; j < i;j++)
			{
				if (this[j].Name == item.Name)
				{
					this[j] = item;
					return;
				}
			}
			templateList.Add(item);
		}
		public void Clear()
		{
			templateList.Clear();
		}
		public bool Contains(DataTemplate item)
		{
			return templateList.Contains(item);
		}
		public void CopyTo(DataTemplate[] array, int arrayIndex)
		{
			templateList.CopyTo(array, arrayIndex);
		}
		public int Count 
		{ get {
				return templateList.Count;
			} }
		public bool IsReadOnly
		{ get {
				return templateList.IsReadOnly;
			} }
		public bool Remove(DataTemplate item)
		{
			templateList.Remove(item);
			return true;
		}
		public System.Collections.Generic.IEnumerator<DataTemplate> GetEnumerator()
		{
			foreach (object template in templateList)
				yield return template as DataTemplate;
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return templateList.GetEnumerator();
		}
		#endregion

		public void Save()
		{
			if (Count == 0)
				return;
			FileStream fs;
			BinaryWriter bw;
			if (fileName == null)
			{
				SaveFileDialog sfd = new SaveFileDialog();

				sfd.Title = "Save Template Definition File";
				sfd.DefaultExt = ".tdf";
				sfd.Filter = "Template Definition File (.tdf)|*.tdf";

				if (sfd.ShowDialog() != DialogResult.OK)
					return;

				fileName = sfd.FileName;
			}

			fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
			bw = new BinaryWriter(fs);

			bw.Write(this[0].GetType().ToString());
			bw.Write(this.Count);

			foreach (DataTemplate template in templateList)
			{
				bw.Write(template.Name);
				int activeElements = template.NumberActiveElements;
				bw.Write(activeElements);
				foreach (string tag in template.GetActiveStringsAsArray())
					bw.Write(tag);
			}
			if (selectedTemplateIndex == -1)
				selectedTemplateIndex = 0;
			bw.Write(selectedTemplateIndex);

			bw.Close();
		} 
		
	}
}
