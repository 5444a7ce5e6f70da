/*
 * Shows a label centred above a masked text box that holds one number. Keystrokes that cannot be
 * part of a number are discarded as they are typed. When the box is validated, any text that still
 * fails to parse is trimmed from the end until it does, and Error is set. Value and IntValue parse
 * the text with the current culture on every read, and Label and TextBoxSize call UpdateSize so
 * the control keeps fitting its children.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace Common.Controls
{
	public class Horiz1DPicker : UserControl
	{
        /// <summary>
        /// Set by TextBox_Validating when the text had to be repaired, and cleared only by a later
        /// validation whose text parses as typed.
        /// </summary>
        private bool error;

        private Label label;

        private MaskedTextBox TextBox;
        #region properties


        public bool ReadOnly
        {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }
        public bool Error { get { return error; } }
        public string Label
        {
            get { return label.Text; }
            set
            {
                this.label.Text = value;
                UpdateSize();
            }
        }
        public double Value
        {
            // Parses with the current culture and throws if the text is not a number. The setter
            // formats with the same culture, so a value it writes reads back.
            get { return double.Parse(TextBox.Text); }
            set { TextBox.Text = value.ToString(); }
        }
        public int IntValue
        {
            // Reads the text as Value does and rounds it, so text such as "0.0" gives 0.
            get { return Convert.ToInt32(Value); }
        }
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

        private System.ComponentModel.IContainer components = null;
		#region constructors
        public Horiz1DPicker()
        {
            InitializeComponent();
            UpdateSize();
            error = false;
        }
        #endregion

        #region event handlers
        private void TextBox_Enter(object sender, EventArgs e)
        {
            TextBox.SelectAll();
        }

        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Raises this control's own KeyPress event before the key is filtered.
            base.OnKeyPress(e);

            // Stores the current culture's numeric formatting information in a NumberFormatInfo object.
            NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

            //Extract the decimal separator, the group separator and the negative sign from the NumberFormatInfo object.
            string decimalSeparator = numberFormatInfo.NumberDecimalSeparator;
            string thousandsSeparator = numberFormatInfo.NumberGroupSeparator;
            string negativeSign = numberFormatInfo.NegativeSign;

            string keyInput = e.KeyChar.ToString();

            if (Char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if (keyInput.Equals(decimalSeparator) || keyInput.Equals(thousandsSeparator) || keyInput.Equals(negativeSign))
            {
                // Decimal separator, thousands separator and negative sign are also OKs
            }
            else if (Char.IsControl(e.KeyChar))
            {
                //Backspace, Enter and the copy, cut and paste shortcuts are OK
            }
            else if (!(e.KeyChar == 'e' || e.KeyChar == 'E'))
            {
                // The letters e and E fall through unhandled so exponent notation can be typed,
                // and anything else is dropped with a beep. Characters in the wrong order, such as
                // "1-2", still get through, and TextBox_Validating repairs them.
                e.Handled = true; //discard input
                System.Console.Beep();
            }
        }
        #endregion

        #region private methods
        private void UpdateSize()
        {
            // Example: a 100 by 20 box with a 17 by 13 label gives a control 36 high and 100 wide,
            // with the label at x 41 and the box at x 0.
            Height = TextBox.Size.Height + label.Size.Height + 3;
            Width = Math.Max(TextBox.Size.Width, label.Size.Width);

            //center the label and the text box
            label.Left = (Width - label.Width) / 2;
            TextBox.Left = (Width - TextBox.Width) / 2;
        }
        private void TextBox_Validating(object sender, CancelEventArgs e)
        {
            double x;
            bool result = double.TryParse(TextBox.Text, out x);

            if (result == false)
            {
                error = true;
                // Trims one character at a time until the text parses. Empty text becomes "0", so
                // the loop always ends. Example, with a period as the decimal separator: "12e"
                // fails and becomes "12".
                while (result == false)
                {
                    int length = TextBox.Text.Length;
                    if (length == 0)
                        TextBox.Text = 0.ToString();
                    else
                        TextBox.Text = TextBox.Text.Remove(TextBox.Text.Length - 1);
                    result = double.TryParse(TextBox.Text, out x);
                }

                Console.Beep();
                TextBox.Focus();
            }
            else
                error = false;

        }




        #endregion
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
            this.label.Location = new System.Drawing.Point(42, 0);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(17, 13);
            this.label.TabIndex = 9;
            this.label.Text = "X:";
            // 
            // TextBox
            // 
            this.TextBox.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.TextBox.Location = new System.Drawing.Point(0, 16);
            this.TextBox.Name = "TextBox";
            this.TextBox.Size = new System.Drawing.Size(100, 20);
            this.TextBox.TabIndex = 8;
            this.TextBox.Text = "0.0";
            this.TextBox.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
            this.TextBox.Enter += new System.EventHandler(this.TextBox_Enter);
            this.TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
            // 
            // Vert1DPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label);
            this.Controls.Add(this.TextBox);
            this.Name = "Vert1DPicker";
            this.Size = new System.Drawing.Size(100, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
