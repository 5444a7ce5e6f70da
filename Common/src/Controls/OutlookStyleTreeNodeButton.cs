using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Common.Controls
{
	//
	// This class represents the button that is painted on the internal Panel created to support has an
	// Outlook like navigation
	//
	public class OutlookStyleTreeNodeButton
	{
        //
        // Indicates wether the button is enabled
        //
        [Description("Indicates wether the button is enabled")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        //
        // The image that will be drawn on the button
        //
        [Description("The image that will be displayed on the button")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                parent.Invalidate();
            }
        }

        //
        // Allow the user to associate his own data with the buttons
        //
        [Description("User-defined data to be associated with the button")]
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        //
        // The text that will be displayed on the Button
        //
        [Description("The text that will be displayed on the button")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                parent.Invalidate();
            }
        }

        //
        // The button height
        //
        [Description("Altezza del bottone")]
        [Category("Layout")]
        public int Height
        {
            get
            {
                return parent == null ? 30 : parent.HeaderHeight;
            }
        }

        //
        // The button width
        //
        public int Width
        {
            get
            {
                return parent == null ? 60 : parent.Width - 2;
            }
        }


        //
        // Button fields
        //

        // indicates wether the button is enabled
        private bool enabled = true;

        // button image
        protected Image image = null;

        // the object owning the tag - same as the reference to the parent control
        protected OutlookStyleTreeNode parent;

        // the tag
        protected object tag = null;

        // button text
        protected string text = "PROVA" ;


        //
        // Constructor and destructor
        //
        public OutlookStyleTreeNodeButton(OutlookStyleTreeNode parent)
        {
            this.parent = parent;
            text = "PROVA";

        }

        //
        // Drawing
        //
        public void PaintButton(Graphics graphics, int x, int y, bool IsSelected, bool IsHovering)
        {
            Brush brush;
            Rectangle buttonRect = new Rectangle(0, y, Width, Height);

            // paint background
            if ( enabled )
            {
                if ( IsSelected )
                    if ( IsHovering )
                        brush = new LinearGradientBrush(buttonRect, OutlookStyleColors.GradientButtonSelectedDark, OutlookStyleColors.GradientButtonSelectedLight, 90f);
                    else
                        brush = new LinearGradientBrush(buttonRect, OutlookStyleColors.GradientButtonSelectedLight, OutlookStyleColors.GradientButtonSelectedDark, 90f);
                else
                    if ( IsHovering )
                        brush = new LinearGradientBrush(buttonRect, OutlookStyleColors.GradientButtonHoverLight, OutlookStyleColors.GradientButtonHoverDark, 90f);
                    else
                        brush = new LinearGradientBrush(buttonRect, OutlookStyleColors.GradientButtonNormalLight, OutlookStyleColors.GradientButtonNormalDark, 90f);
            }
            else
            {
                brush = new LinearGradientBrush(buttonRect, OutlookStyleColors.GradientButtonNormalLight, OutlookStyleColors.GradientButtonNormalDark, 90f);
            }
            graphics.FillRectangle(brush, x, y, Width, Height);
            brush.Dispose();

            // draw button text
            if ( text.Length > 0 )
                graphics.DrawString(Text, parent.Font, Brushes.Black, 36f, y + Height / 2 - parent.Font.Height / 2);

            // draw icon
            if ( image != null )
            {
                    graphics.DrawImage(image, 18 - image.Width / 2, y + Height / 2 - image.Height / 2, image.Width, image.Height);

            }

        }
	}
}
