/*
 * Stand-in for an outside WinForms table control: the cell event and the edit-start setting.
 * A Cell raises CellEventHandler (sender = the cell) whenever its Text, Data or Checked is set.
 */
using System;

namespace Tables.Events
{
    public delegate void CellEventHandler(object sender, CellEventArgs e);

    public class CellEventArgs : EventArgs
    {
    }
}

namespace Tables.Editors
{
    /// <summary>How the user starts editing a cell; None makes the table read-only.</summary>
    [Flags]
    public enum EditStartAction
    {
        None = 0,
        SingleClick = 1,
        DoubleClick = 2,
        SingleClickSelected = 4
    }
}
