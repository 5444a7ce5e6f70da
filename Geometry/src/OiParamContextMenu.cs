using System;
using System.Windows.Forms;

namespace Geometry
{
	/// <summary>
	/// Define a context menu for dialog opening of orientation parameters
	/// </summary>
	public class OiParamContextMenu : ToolStripMenuItem
	{
		/// <summary>
		/// OiParam object containing parameters.
		/// </summary>
		private OiParam oi;

		/// <summary>
		/// OiParam object containing parameters.
		/// </summary>
		public OiParam Parameters
		{
			get{return oi;}
			set{oi = value;}
		}

		/// <summary>
		/// Event to handle the occurring of the new oi param database;
		/// </summary>
		public event ObjectChanged OnParameterChanged;

		/// <summary>
		/// Event to handle the event of an occurred param saving
		/// </summary>
		public event MethodInvoke OnParameterSave;

		/// <summary>
		/// Class empty constructor
		/// </summary>
		public OiParamContextMenu()
			: base()
		{
			//Define the label of the context menu item
			Initialize();
		}

		/// <summary>
		/// Class constructor with an OiParam initialization
		/// </summary>
		/// <param name="parameters">OiParam object initialization</param>
		public OiParamContextMenu(OiParam parameters)
			: base()
		{
			oi = parameters;
			//Define the label of the context menu item
			Initialize();
		}

		/// <summary>
		/// Class initialization
		/// </summary>
		private void Initialize()
		{
			this.Text = "Interior Orientation";
			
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
		/// Disables Save; and Reset; items if the oi object is null 
		/// Method witten without prototype purposely
		/// </summary>
		/// <returns>Always null</returns>
		private EventHandler CheckVisibleItems()
		{
			if(oi == null)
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
			Forms.OiDialog oiDialog = new Forms.OiDialog();
			if (oi != null) oiDialog.Parameters = oi;
			oiDialog.ShowDialog();

			if (oiDialog.DialogResult == DialogResult.OK)
			{
				oi = oiDialog.Parameters;
				if (OnParameterChanged != null)
					OnParameterChanged(oi);
			}
		}
		
		private void LoadParam_OnClick(object sender, EventArgs e)
		{
			try
			{
				OiParam loaded = OiParam.Load();
				if (loaded == null)
					return;
				oi = loaded;
				if(OnParameterChanged != null)
					OnParameterChanged(oi);
			}
			catch
			{
				MessageBox.Show("Some error occured during Oe parameters loading...\n I'm so sorry!", "Exterior orientation not loaded", MessageBoxButtons.OK);
			}
		}

		private void SaveParam_OnClick(object sender, EventArgs e)
		{
			if(oi != null)
				oi.Save();
			if(OnParameterSave != null)
				OnParameterSave();
		}

		private void ResetParam_OnClick(object sender, EventArgs e)
		{
			oi = null;
			if(OnParameterChanged != null)
				OnParameterChanged(oi);
		}
	}
}
