/*
 * Previews the first twenty lines of a delimited text file so the user can choose separators, a
 * header-line count and a column template before loading it. ReadFile keeps the lines that follow
 * the skipped header in content. UpdatePreview rebuilds the table columns from the selected
 * template, builds the delimiter set from the check boxes and splits the kept lines into rows.
 * Every control handler ends in one of these two methods. OK is enabled only when at least one row
 * parses, and pressing it stores the whole file's line count for the caller, while subclasses
 * supply the default template through GetDataTemplate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Tables.Models;
using System.IO;
using Solver;

namespace Geometry.Forms
{
    /// <summary>
    /// Derived dialogs supply only GetDataTemplate; after the dialog closes, the chosen separators,
    /// comment characters, header count, line count and active column tags can be read through the
    /// public properties below.
    /// </summary>
    public abstract class LoadDataDialog : Form
    {

        /// <summary>
        /// Opened twice: once per ReadFile for the preview, and again by CountFileLines when OK is
        /// pressed.
        /// </summary>
        protected string fileName;
        /// <summary>
        /// Rebuilt from the check boxes at the start of every UpdatePreview, so it is set before
        /// UpdateRows first splits a line.
        /// </summary>
        protected char[] delimiter;
        /// <summary>
        /// TrimStart removes any leading run of these characters, so "%#%1 2 3" becomes "1 2 3". A
        /// line starting with a space before the % is left as it is.
        /// </summary>
        protected char[] comment;
        /// <summary>
        /// Holds up to numbLinesRead lines after the skipped header; unread slots stay null, and
        /// both previews stop at the first null.
        /// </summary>
        private string[] content;
        /// <summary>
        /// Caps both the text preview and the parsed rows at twenty lines.
        /// </summary>
        private static readonly int numbLinesRead = 20;
        /// <summary>
        /// Set only by CountFileLines when OK is pressed, and counts every line of the file, header
        /// lines included.
        /// </summary>
        private int lineCount;

        /// <summary>
        /// Passed to the template dialog at construction and given to it again before each Edit
        /// click.
        /// </summary>
        protected DataTemplate defaultDataTemplate;
        /// <summary>
        /// Column count of the selected template; UpdateRows stops at the first line with fewer
        /// fields than this.
        /// </summary>
        protected int NumberColumns;
        /// <summary>
        /// Shares its SelectedIndex with TemplateComboBox, and is replaced by the collection the
        /// template dialog returns when that dialog ends with OK.
        /// </summary>
        protected DataTemplateCollection DataTemplateCollection;
        /// <summary>
        /// Created once in the constructor and shown again on each Edit click.
        /// </summary>
        protected DataTemplateDialog templateDlg;

        Table PreviewTable;
        ColumnModel columnModel1;
        /// <summary>
        /// The designer's X, Y and Z columns are cleared by UpdateTableHeaders as soon as a
        /// template is selected.
        /// </summary>
        TextColumn textColumn1;
        TextColumn textColumn2;
        TextColumn textColumn3;
        /// <summary>
        /// Holds the parsed preview rows; its row count decides whether OK is enabled.
        /// </summary>
        RowModel tableModel1;
        private GroupBox groupBox1;
        private Button Cancel;
        private Button Okay;
        private GroupBox groupBox2;
        private TextBox SepCharTextBox;
        private CheckBox OtherCheckBox;
        private CheckBox SemiCheckBox;
        private CheckBox CommaCheckBox;
        private CheckBox TabCheckBox;
        private CheckBox spaceCheckBox;
        private ComboBox TemplateComboBox;
        private GroupBox groupBox3;
        private Button EditTemplates;
        private Label label1;
        private GroupBox groupBox4;
        private RichTextBox TextPreview;
        private System.ComponentModel.IContainer components = null;
        private NumericUpDown headerLinesNumeric;
        private Label label2;


        /// <summary>
        /// Reads through to the collection on each access, so it follows the last combo box choice
        /// and any collection returned by the template editor.
        /// </summary>
        public DataTemplate selectedTemplate => DataTemplateCollection.SelectedTemplate;
        public string[] ActiveTags => selectedTemplate.GetActiveStringsAsArray();

        public char[] DelimiterChar => delimiter;

        public char[] CommentChar => comment;

        public int LineCount => lineCount;

        /// <summary>
        /// Read straight from the control, whose range is left at the NumericUpDown defaults of 0
        /// to 100 with no decimal places.
        /// </summary>
        public int HeaderLines => (int)headerLinesNumeric.Value;


        /// <summary>
        /// Called first in both constructors, before InitializeComponent and before the derived
        /// constructor body runs, so an override cannot rely on controls or on fields set by that
        /// body.
        /// </summary>
        protected abstract DataTemplate GetDataTemplate();


        /// <summary>
        /// Passing null makes the other constructor build a new collection from the default
        /// template.
        /// </summary>
        public LoadDataDialog(string fileName) : this(fileName, null) { }

        public LoadDataDialog(string fileName, DataTemplateCollection Templates)
        {
            defaultDataTemplate = GetDataTemplate();
            this.DataTemplateCollection = Templates ?? new DataTemplateCollection(defaultDataTemplate);
            templateDlg = new DataTemplateDialog(defaultDataTemplate);
            this.fileName = fileName;
            // Leading % and # characters are trimmed from each previewed line before it is split.
            comment = "%#".ToCharArray();
            // Each designer control gets its starting value before its handler is attached, so no
            // preview code runs inside this call.
            InitializeComponent();
            // On the first call content is still null, so a cancelled missing-file prompt leaves
            // both previews empty.
            ReadFile();
            // Filling the list selects an entry, which fires TemplateComboBox_SelectedIndexChanged
            // and writes the index back to the collection.
            UpdateTemplateList();
            // Still needed when the collection is empty, because then no selection event fires to
            // refresh the preview.
            UpdatePreview();
        }

        private void ReadFile()
        {
            // Read before the file is opened, so this depends on InitializeComponent having
            // created the control.
            int skipLines = (int) headerLinesNumeric.Value;
            // Each Retry checks the path again, and the loop ends only when the file appears or
            // the user cancels.
            while (!File.Exists(fileName))
            {
                DialogResult res = MessageBox.Show("The file you specified no longer exist...", "Quitting operation", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                if (res == DialogResult.Cancel)
                {
                    Close();
                    return;
                }
            }
            // A fresh array on every read, so lines kept under an earlier skip count don't linger
            // in unused slots.
            content = new string[numbLinesRead];
            // Opened with the StreamReader defaults, which read UTF-8 and detect a byte order
            // mark.
            StreamReader sr = new StreamReader(fileName);
            int i = 0;
            // Header lines are discarded; a file shorter than the skip count leaves every slot
            // null.
            while (i < skipLines)
            {
                if (sr.ReadLine() == null) break;
                i++;
            }
            i = 0;
            while (i < numbLinesRead)
            {
                // The null written into the slot where the file ends marks the end for both
                // preview loops.
                if ((content[i] = sr.ReadLine()) == null) break;
                i++;
            }
            sr.Close();
            UpdateTextPreview();
            UpdatePreview();
        }

        private void EditTemplates_Click(object sender, EventArgs e)
        {
            templateDlg.DefaultDataTemplate = defaultDataTemplate;
            templateDlg.DataTemplateCollection = this.DataTemplateCollection;
            // If the editor is cancelled, the collection and the preview stay as they were.
            if (templateDlg.ShowDialog() != DialogResult.OK) return;
            this.DataTemplateCollection = templateDlg.DataTemplateCollection;
            UpdateTemplateList();
            UpdatePreview(); 
        }

        /// <summary>
        /// Headers and delimiters are refreshed even when content is null, so the table columns
        /// still follow the template.
        /// </summary>
        private void UpdatePreview()
        {
            UpdateTableHeaders();
            UpdateCharParam();
            if (content == null) return;
            UpdateRows();
            // Okay stays disabled until at least one line splits into the template's column count.
            if (tableModel1.Rows.Count == 0) Okay.Enabled = false;
            else Okay.Enabled = true;
        }

        /// <summary>
        /// Stops at the first short line instead of skipping it. With three columns, lines "1 2 3",
        /// "4 5", "6 7 8" give one row. Extra fields beyond NumberColumns stay in that row's cells.
        /// </summary>
        private void UpdateRows()
        {
            tableModel1.Rows.Clear();
            int i = 0;
            while (i < numbLinesRead)
            {
                string contentLine = content[i];
                if (contentLine == null) return;
                contentLine = contentLine.TrimStart(comment);
                // Separators next to each other give no empty fields. With space and comma, "1,
                // 2" splits to "1","","","2", and removing the empties leaves "1","2". A blank
                // line splits to no fields at all.
                String[] linePeek = contentLine.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                // When the template has no active columns, NumberColumns is 0 and every non-null
                // line, blank ones included, becomes a row.
                if (linePeek.Length < NumberColumns) return;
                tableModel1.Rows.Add(new Row(linePeek));
                i++;
            }
        }

        /// <summary>
        /// Builds the separator set in a fixed order; with the designer defaults it is space, tab,
        /// comma and semicolon. When nothing is checked, or only Other is checked with an empty
        /// box, it falls back to a single space so Split always has a delimiter.
        /// </summary>
        private void UpdateCharParam()
        {
            string sep = "";
            if (spaceCheckBox.Checked) sep += " ";
            if (TabCheckBox.Checked) sep += '\t';
            if (CommaCheckBox.Checked) sep += ',';
            if (SemiCheckBox.Checked) sep += ';';
            // Each character typed in the box becomes its own separator, so "|:" adds both | and
            // :.
            if (OtherCheckBox.Checked) sep += SepCharTextBox.Text;
            if (sep.Length == 0) sep = " ";
            delimiter = sep.ToCharArray();
        }

        private void UpdateTableHeaders()
        {
            DataTemplate dt = DataTemplateCollection.SelectedTemplate;
            // Without a selected template the previous columns and NumberColumns are kept.
            if (dt == null) return;
            columnModel1.Columns.Clear();
            String[] activeTags = dt.GetActiveStringsAsArray();
            // Also used by UpdateRows as the minimum field count for each row.
            NumberColumns = activeTags.Length;
            for (int i = 0; i < NumberColumns; i++)
            {
                TextColumn col = new TextColumn(activeTags[i]);
                columnModel1.Columns.Add(col);
            }
        }

        /// <summary>
        /// Shows the lines exactly as read, before comment characters are trimmed, so this text can
        /// differ from the parsed table.
        /// </summary>
        private void UpdateTextPreview()
        {
            if (content == null) return;
            int i = 0;
            string preview = "";
            while (i < numbLinesRead)
            {
                string contentLine = content[i];
                if (contentLine == null) break;
                preview += contentLine + "\n";
                i++;
            }
            TextPreview.Text = preview;
        }

        private void UpdateTemplateList()
        {
            TemplateComboBox.Items.Clear();
            int j = DataTemplateCollection.Count;
            // With an empty collection the combo box stays empty, no selection event fires, and
            // the table keeps its previous columns.
            if (j == 0) return;
            for (int i = 0;  i < j; i++)
                TemplateComboBox.Items.Add(DataTemplateCollection[i].Name);
            // Restores the collection's own selection, or picks the first entry when the
            // collection has none.
            if (DataTemplateCollection.SelectedIndex >= 0)
                TemplateComboBox.SelectedIndex = DataTemplateCollection.SelectedIndex;
            else TemplateComboBox.SelectedIndex = 0;
        }

        private void headerLinesNumeric_ValueChanged(object sender, EventArgs e)
        {
            // The skip count changes which lines are kept, so the file is read again rather than
            // re-splitting content.
            ReadFile();
        }

        private void spaceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void TabCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void CommaCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void SemiCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void OtherCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        /// <summary>
        /// Edits are ignored while Other is unchecked, because the box's characters are left out of
        /// the delimiter set then.
        /// </summary>
        private void SepCharTextBox_TextChanged(object sender, EventArgs e)
        {
            if (OtherCheckBox.Checked) UpdatePreview();
        }

        private void TemplateComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The guard stops an index of -1, as in an empty or cleared list, from overwriting the
            // collection's selection.
            if (TemplateComboBox.SelectedIndex >= 0) DataTemplateCollection.SelectedIndex = TemplateComboBox.SelectedIndex;
            UpdatePreview();
        }

        private void Okay_Click(object sender, EventArgs e)
        {
            // The full file is read only at this point; the count includes header and comment
            // lines.
            CountFileLines();
            // Setting DialogResult closes the modal dialog, and it is set only when the preview
            // produced at least one row.
            if (Okay.Enabled) DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The designer already gives this button a Cancel result and makes it the form's
        /// CancelButton, so Escape and this handler end the dialog the same way.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Counts what ReadLine returns, so a trailing newline adds no extra line. "a\nb\n" counts
        /// 2, and an empty file counts 0.
        /// </summary>
        private void CountFileLines()
        {
            StreamReader sr = new StreamReader(fileName);
            int i = 0;
            string line;
            while ((line = sr.ReadLine())!=null) i++;
            sr.Close();
            lineCount = i;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Space, tab, comma and semicolon start checked and Other starts
        /// unchecked. OK is the AcceptButton, so Enter goes through Okay_Click as well.
        /// </summary>
        private void InitializeComponent()
        {
            this.PreviewTable = new Tables.Models.Table();
            this.columnModel1 = new Tables.Models.ColumnModel();
            this.textColumn1 = new Tables.Models.TextColumn();
            this.textColumn2 = new Tables.Models.TextColumn();
            this.textColumn3 = new Tables.Models.TextColumn();
            this.tableModel1 = new Tables.Models.RowModel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Cancel = new System.Windows.Forms.Button();
            this.Okay = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.SepCharTextBox = new System.Windows.Forms.TextBox();
            this.OtherCheckBox = new System.Windows.Forms.CheckBox();
            this.SemiCheckBox = new System.Windows.Forms.CheckBox();
            this.CommaCheckBox = new System.Windows.Forms.CheckBox();
            this.TabCheckBox = new System.Windows.Forms.CheckBox();
            this.spaceCheckBox = new System.Windows.Forms.CheckBox();
            this.TemplateComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.EditTemplates = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.TextPreview = new System.Windows.Forms.RichTextBox();
            this.headerLinesNumeric = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PreviewTable)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.headerLinesNumeric)).BeginInit();
            this.SuspendLayout();
            //
            // PreviewTable
            //
            this.PreviewTable.ColumnModel = this.columnModel1;
            this.PreviewTable.EnableHeaderContextMenu = false;
            this.PreviewTable.FullRowSelect = true;
            this.PreviewTable.GridColor = System.Drawing.SystemColors.AppWorkspace;
            this.PreviewTable.GridLines = Tables.Models.GridLines.Both;
            this.PreviewTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.PreviewTable.Location = new System.Drawing.Point(6, 19);
            this.PreviewTable.Name = "PreviewTable";
            this.PreviewTable.RowModel = this.tableModel1;
            this.PreviewTable.Size = new System.Drawing.Size(448, 172);
            this.PreviewTable.TabIndex = 0;
            this.PreviewTable.Text = "table1";
            //
            // columnModel1
            //
            this.columnModel1.Columns.AddRange(new Tables.Models.Column[] {
            this.textColumn1,
            this.textColumn2,
            this.textColumn3});
            //
            // textColumn1
            //
            this.textColumn1.Text = "X";
            //
            // textColumn2
            //
            this.textColumn2.Text = "Y";
            //
            // textColumn3
            //
            this.textColumn3.Text = "Z";
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.PreviewTable);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 197);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preview...";
            //
            // Cancel
            //
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(522, 351);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 2;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            //
            // Okay
            //
            this.Okay.Location = new System.Drawing.Point(441, 351);
            this.Okay.Name = "Okay";
            this.Okay.Size = new System.Drawing.Size(75, 23);
            this.Okay.TabIndex = 3;
            this.Okay.Text = "OK";
            this.Okay.UseVisualStyleBackColor = true;
            this.Okay.Click += new System.EventHandler(this.Okay_Click);
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.SepCharTextBox);
            this.groupBox2.Controls.Add(this.OtherCheckBox);
            this.groupBox2.Controls.Add(this.SemiCheckBox);
            this.groupBox2.Controls.Add(this.CommaCheckBox);
            this.groupBox2.Controls.Add(this.TabCheckBox);
            this.groupBox2.Controls.Add(this.spaceCheckBox);
            this.groupBox2.Location = new System.Drawing.Point(478, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(120, 140);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Separator Character";
            //
            // SepCharTextBox
            //
            this.SepCharTextBox.Location = new System.Drawing.Point(73, 108);
            this.SepCharTextBox.Name = "SepCharTextBox";
            this.SepCharTextBox.Size = new System.Drawing.Size(30, 20);
            this.SepCharTextBox.TabIndex = 6;
            this.SepCharTextBox.TextChanged += new System.EventHandler(this.SepCharTextBox_TextChanged);
            //
            // OtherCheckBox
            //
            this.OtherCheckBox.AutoSize = true;
            this.OtherCheckBox.Location = new System.Drawing.Point(6, 111);
            this.OtherCheckBox.Name = "OtherCheckBox";
            this.OtherCheckBox.Size = new System.Drawing.Size(61, 17);
            this.OtherCheckBox.TabIndex = 5;
            this.OtherCheckBox.Text = "Other...";
            this.OtherCheckBox.UseVisualStyleBackColor = true;
            this.OtherCheckBox.CheckedChanged += new System.EventHandler(this.OtherCheckBox_CheckedChanged);
            //
            // SemiCheckBox
            //
            this.SemiCheckBox.AutoSize = true;
            this.SemiCheckBox.Checked = true;
            this.SemiCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SemiCheckBox.Location = new System.Drawing.Point(6, 88);
            this.SemiCheckBox.Name = "SemiCheckBox";
            this.SemiCheckBox.Size = new System.Drawing.Size(75, 17);
            this.SemiCheckBox.TabIndex = 3;
            this.SemiCheckBox.Text = "Semicolon";
            this.SemiCheckBox.UseVisualStyleBackColor = true;
            this.SemiCheckBox.CheckedChanged += new System.EventHandler(this.SemiCheckBox_CheckedChanged);
            //
            // CommaCheckBox
            //
            this.CommaCheckBox.AutoSize = true;
            this.CommaCheckBox.Checked = true;
            this.CommaCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CommaCheckBox.Location = new System.Drawing.Point(6, 65);
            this.CommaCheckBox.Name = "CommaCheckBox";
            this.CommaCheckBox.Size = new System.Drawing.Size(61, 17);
            this.CommaCheckBox.TabIndex = 2;
            this.CommaCheckBox.Text = "Comma";
            this.CommaCheckBox.UseVisualStyleBackColor = true;
            this.CommaCheckBox.CheckedChanged += new System.EventHandler(this.CommaCheckBox_CheckedChanged);
            //
            // TabCheckBox
            //
            this.TabCheckBox.AutoSize = true;
            this.TabCheckBox.Checked = true;
            this.TabCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TabCheckBox.Location = new System.Drawing.Point(6, 42);
            this.TabCheckBox.Name = "TabCheckBox";
            this.TabCheckBox.Size = new System.Drawing.Size(45, 17);
            this.TabCheckBox.TabIndex = 1;
            this.TabCheckBox.Text = "Tab";
            this.TabCheckBox.UseVisualStyleBackColor = true;
            this.TabCheckBox.CheckedChanged += new System.EventHandler(this.TabCheckBox_CheckedChanged);
            //
            // spaceCheckBox
            //
            this.spaceCheckBox.AutoSize = true;
            this.spaceCheckBox.Checked = true;
            this.spaceCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.spaceCheckBox.Location = new System.Drawing.Point(6, 19);
            this.spaceCheckBox.Name = "spaceCheckBox";
            this.spaceCheckBox.Size = new System.Drawing.Size(57, 17);
            this.spaceCheckBox.TabIndex = 0;
            this.spaceCheckBox.Text = "Space";
            this.spaceCheckBox.UseVisualStyleBackColor = true;
            this.spaceCheckBox.CheckedChanged += new System.EventHandler(this.spaceCheckBox_CheckedChanged);
            //
            // TemplateComboBox
            //
            this.TemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TemplateComboBox.FormattingEnabled = true;
            this.TemplateComboBox.Location = new System.Drawing.Point(64, 23);
            this.TemplateComboBox.Name = "TemplateComboBox";
            this.TemplateComboBox.Size = new System.Drawing.Size(183, 21);
            this.TemplateComboBox.TabIndex = 5;
            this.TemplateComboBox.SelectedIndexChanged += new System.EventHandler(this.TemplateComboBox_SelectedIndexChanged);
            //
            // groupBox3
            //
            this.groupBox3.Controls.Add(this.EditTemplates);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.TemplateComboBox);
            this.groupBox3.Location = new System.Drawing.Point(12, 215);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(259, 130);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Template";
            //
            // EditTemplates
            //
            this.EditTemplates.Location = new System.Drawing.Point(172, 50);
            this.EditTemplates.Name = "EditTemplates";
            this.EditTemplates.Size = new System.Drawing.Size(75, 23);
            this.EditTemplates.TabIndex = 7;
            this.EditTemplates.Text = "Edit...";
            this.EditTemplates.UseVisualStyleBackColor = true;
            this.EditTemplates.Click += new System.EventHandler(this.EditTemplates_Click);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Template:";
            //
            // groupBox4
            //
            this.groupBox4.Controls.Add(this.TextPreview);
            this.groupBox4.Location = new System.Drawing.Point(278, 215);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(319, 130);
            this.groupBox4.TabIndex = 7;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Text File Preview...";
            //
            // TextPreview
            //
            this.TextPreview.BackColor = System.Drawing.Color.LemonChiffon;
            this.TextPreview.Location = new System.Drawing.Point(6, 18);
            this.TextPreview.Name = "TextPreview";
            this.TextPreview.ReadOnly = true;
            this.TextPreview.Size = new System.Drawing.Size(307, 106);
            this.TextPreview.TabIndex = 0;
            this.TextPreview.Text = "";
            //
            // headerLinesNumeric
            //
            this.headerLinesNumeric.Location = new System.Drawing.Point(484, 176);
            this.headerLinesNumeric.Name = "headerLinesNumeric";
            this.headerLinesNumeric.Size = new System.Drawing.Size(46, 20);
            this.headerLinesNumeric.TabIndex = 8;
            this.headerLinesNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.headerLinesNumeric.ValueChanged += new System.EventHandler(this.headerLinesNumeric_ValueChanged);
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(481, 160);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Skip Header Lines:";
            //
            // LoadDataDialog
            //
            this.AcceptButton = this.Okay;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(609, 386);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.headerLinesNumeric);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.Okay);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadDataDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Load Data Preview...";
            ((System.ComponentModel.ISupportInitialize)(this.PreviewTable)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.headerLinesNumeric)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
