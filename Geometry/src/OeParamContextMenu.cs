using System;
using System.Windows.Forms;

namespace Geometry
{
	/// <summary>
	/// Define a context menu for dialog opening of orientation parameters
	/// </summary>
	public class OeParamContextMenu : ToolStripMenuItem
	{
		/// <summary>
		/// OeParam object containing parameters.
		/// </summary>
		private OeParam oe;

		/// <summary>
		/// OeParam object containing parameters.
		/// </summary>
		public OeParam Parameters
		{
			get{return oe;}
			set{oe = value;}
		}

		/// <summary>
		/// Event to handle the occurring of the new oe param database;
		/// </summary>
		public event ObjectChanged OnParameterChanged;

		/// <summary>
		/// Event to handle the event of an occurred param saving
		/// </summary>
		public event MethodInvoke OnParameterSave;

		/// <summary>
		/// Class empty constructor
		/// </summary>
		public OeParamContextMenu(): base()
		{
			//Define the label of the context menu item
			Initialize();
		}

		/// <summary>
		/// Class constructor with an OeParam initialization
		/// </summary>
		/// <param name="parameters">OeParam object initialization</param>
		public OeParamContextMenu(OeParam parameters):base()
		{
			oe = parameters;
			//Define the label of the context menu item
			Initialize();
		}

		/// <summary>
		/// Class initialization
		/// </summary>
		private void Initialize()
		{
			this.Text = "Exterior Orientation";
			
			//Add sub items to the context menu
			ToolStripItem[] subItems = new ToolStripItem[6];
			subItems[0] = new ToolStripMenuItem("Parameters", null, new EventHandler(SetParam_OnClick));
			subItems[1] = new ToolStripSeparator();
			subItems[2] = new ToolStripMenuItem("Load", null, new EventHandler(LoadParam_OnClick));
			subItems[3] = new ToolStripMenuItem("Save", null, new EventHandler(SaveParam_OnClick));
			subItems[4] = new ToolStripSeparator();
			subItems[5] = new ToolStripMenuItem("Reset", null, new EventHandler(ResetParam_OnClick));
			this.DropDownItems.AddRange(subItems);
			this.DropDownOpening += (sender, e) => CheckVisibleItems();
		}

		/// <summary>
		/// Disables Save; and Reset; items if the oe object is null 
		/// Method witten without prototype purposely
		/// </summary>
		/// <returns>Always null</returns>
		private EventHandler CheckVisibleItems()
		{
			if(oe == null)
			{
				this.DropDownItems[3].Enabled = false;
				this.DropDownItems[5].Enabled = false;
			}
			else
			{
				this.DropDownItems[3].Enabled = true;
				this.DropDownItems[5].Enabled = true;
			}
			return null;
		}

		private void SetParam_OnClick(object sender, EventArgs e)
		{
			Forms.OeDialog oeDialog = new Forms.OeDialog();
			if (oe != null) oeDialog.Parameters = oe;
			oeDialog.ShowDialog();

			if (oeDialog.DialogResult == DialogResult.OK)
			{
				oe = oeDialog.Parameters;
				if (OnParameterChanged != null)
					OnParameterChanged(oe);
			}
		}
		
		private void LoadParam_OnClick(object sender, EventArgs e)
		{
			try
			{
				OeParam loaded = OeParam.Load();
				if (loaded == null)
					return;
				oe = loaded;
				if(OnParameterChanged != null)
					OnParameterChanged(oe);
			}
			catch
			{
				MessageBox.Show("Some error occured during Oe parameters loading...\n I'm so sorry!", "Exterior orientation not loaded", MessageBoxButtons.OK);
			}
		}

		private void SaveParam_OnClick(object sender, EventArgs e)
		{
			if(oe != null)
				oe.Save();
			if(OnParameterSave != null)
				OnParameterSave();
		}

		private void ResetParam_OnClick(object sender, EventArgs e)
		{
			oe = null;
			if(OnParameterChanged != null)
				OnParameterChanged(oe);
		}
	}
}
