/*
 * Provides one labelled numeric entry: a Label followed by a MaskedTextBox that holds the number
 * as text. KeyPress limits keystrokes to digits, the current culture's decimal separator, group
 * separator and negative sign, control keys, and e or E. Validating then repairs text that still
 * fails to parse by trimming characters from the end, and it sets the Error flag. Value and
 * IntValue parse the text again on every read. Label and TextBoxSize call UpdateSize so the text
 * box follows the label and the control wraps both.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

namespace Common.Controls
{
    /// <summary>
    /// Summary description for Vert1DPicker.
    /// </summary>
    public class Vert1DPicker : System.Windows.Forms.UserControl
    {
        #region Private variables
        /// <summary>
        /// Written only by TextBox_Validating: it is true after validation had to trim the text and
        /// false when the text parsed as typed. The constructor starts it as false.
        /// </summary>
        private bool error;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.MaskedTextBox TextBox;
        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructor and Destructor
        /// <summary>
        /// Initializes a new instance of the Vert1DPicker class.
        /// </summary>
        public Vert1DPicker()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Moves the text box to just after the label, replacing the designer's left position
            // of 89.
            UpdateSize();
            error = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets whether the TextBox should be read only.
        /// </summary>
        public bool ReadOnly
        {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }

        /// <summary>
        /// Gets whether the value in the TextBox contains an invalid number.
        /// </summary>
        public bool Error
        { get { return error; } }

        /// <summary>
        /// The label is AutoSize, so new text can change its width. UpdateSize then moves the text
        /// box and resizes the control.
        /// </summary>
        public string Label
        {
            set
            {
                label.Text = value;
                UpdateSize();
            }
            get { return label.Text; }
        }

        /// <summary>
        /// Gets or sets the double value that is displayed in the TextBox.
        /// </summary>
        public double Value
        {
            // Parses with the current culture on every read. double.Parse throws FormatException
            // when the text is not a valid number.
            get { return double.Parse(TextBox.Text); }
            // ToString uses the current culture, the same culture that the getter's Parse uses, so
            // a value written here reads back unchanged.
            set { TextBox.Text = value.ToString(); }
        }

        /// <summary>
        /// Gets the value of the control as an integer.
        /// </summary>
        public int IntValue
        {
            // Reads the text as Value does and rounds it, so "0.0", "2.5" or "1e3" give 0, 2 and 1000.
            get { return Convert.ToInt32(Value); }
        }

        /// <summary>
        /// Gets or sets the size of the TextBox.
        /// </summary>
        public Size TextBoxSize
        {
            get { return TextBox.Size; }
            set 
            { 
                TextBox.Size = value;
                UpdateSize();
            }
        }
        #endregion

        #region Event handlers
        private void TextBox_Enter(object sender, System.EventArgs e)
        {
            // With the whole text selected on entry, the first key typed replaces the old number.
            TextBox.SelectAll();
        }

        private void TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Raises this control's own KeyPress with the text box's event arguments before
            // filtering, so subscribers to the UserControl see keys typed in the box.
            base.OnKeyPress(e);

            // Reading the separators from the current culture keeps the accepted keys in line with
            // what double.Parse accepts.
            NumberFormatInfo numInfo = CultureInfo.CurrentCulture.NumberFormat;

            string decSep = numInfo.NumberDecimalSeparator;
            string groupSep = numInfo.NumberGroupSeparator;
            string negSign = numInfo.NegativeSign;

            // The separators are strings, so they are compared as strings. A single typed
            // character can only match a one-character separator.
            string keyInput = e.KeyChar.ToString();

            if (Char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if (
                keyInput.Equals(decSep) ||
                keyInput.Equals(groupSep) ||
                keyInput.Equals(negSign))
            {
                // Separators and negative sign are OK
            }
            else if (Char.IsControl(e.KeyChar))
            {
                // Backspace, Enter and the copy, cut and paste shortcuts are OK
            }
            else if (e.KeyChar == 'e' | e.KeyChar == 'E')
            {
                // Allow for scientific notation
            }
            else
            {
                // Consume this invalid key and beep
                e.Handled = true;
                // The filter checks each key alone and ignores its position, so text such as "1-2"
                // or "e" can still be typed. Validating then trims such text.
                Console.Beep();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Updates the size of the control.
        /// </summary>
        private void UpdateSize()
        {
            // Get our Height and Width from the individual controls
            Height = Math.Max(TextBox.Size.Height, label.Size.Height) + 6;
            Width = TextBox.Size.Width + label.Size.Width + 10;

            // Then update the left side of the control
            this.TextBox.Left = this.label.Size.Width + 4;
        }

        private void TextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double def;
            // TryParse uses the current culture, the same as the Value getter, so text that passes
            // here can be read by Value.
            bool success = double.TryParse(TextBox.Text, out def);

            if (!success)
            {
                error = true;
                // Removes one character from the end until the text parses. For example, "12.5e"
                // becomes "12.5". The loop always ends: the text shrinks each pass, and once it is
                // empty it is set to "0", which parses.
                while (!success)
                {
                    int length = TextBox.Text.Length;

                    // For example, "-" fails, is trimmed to the empty string, and on the next pass
                    // becomes "0".
                    if (length == 0)
                        TextBox.Text = 0.ToString();
                    else
                        TextBox.Text = TextBox.Text.Remove(TextBox.Text.Length - 1);

                    success = double.TryParse(TextBox.Text, out def);
                }

                // The repaired text is kept and Error stays true until a later validation parses
                // cleanly.
                Console.Beep();
                TextBox.Focus();
            }
            else
                error = false;
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// This method is called whenever this control should dispose of its resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The label and text box sit in Controls and are disposed by base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Forms Designer generated code
		/// <summary> 
		/// Called by the Windows components to initialize this control.
		/// </summary>
		private void InitializeComponent()
		{
			this.label = new System.Windows.Forms.Label();
			this.TextBox = new System.Windows.Forms.MaskedTextBox();
			this.SuspendLayout();
			// 
			// label
			// 
			this.label.AutoSize = true;
			this.label.Location = new System.Drawing.Point(4, 6);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(17, 13);
			this.label.TabIndex = 7;
			this.label.Text = "X:";
			// 
			// TextBox
			// 
			this.TextBox.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
			this.TextBox.Location = new System.Drawing.Point(89, 3);
			this.TextBox.Name = "TextBox";
			this.TextBox.Size = new System.Drawing.Size(100, 20);
			this.TextBox.TabIndex = 6;
			this.TextBox.Text = "0.0";
			this.TextBox.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
			this.TextBox.Enter += new System.EventHandler(this.TextBox_Enter);
			this.TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
			// 
			// Cnt1DPicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label);
			this.Controls.Add(this.TextBox);
			this.Name = "Cnt1DPicker";
			this.Size = new System.Drawing.Size(193, 26);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
