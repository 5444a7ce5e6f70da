/*
 * Holds the gradient colors that OutlookStyleTreeNodeButton.PaintButton reads, one dark and one
 * light color each for the normal, hovering and selected states. The values are static, so a
 * change through any setter applies to every button painted afterward. Nothing here triggers a
 * repaint, so buttons already on screen keep their old colors until they are drawn again.
 */
using System.ComponentModel;
using System.Drawing;

namespace Common.Controls
{
	internal static class OutlookStyleColors
	{
        // default color values
        private static Color gradientButtonDark = Color.FromArgb(178, 193, 140);
        private static Color gradientButtonLight = Color.FromArgb(234, 240, 207);
        private static Color gradientButtonHoverDark = Color.FromArgb(247, 192, 91);
        private static Color gradientButtonHoverLight = Color.FromArgb(255, 255, 220);
        private static Color gradientButtonSelectedDark = Color.FromArgb(239, 150, 21);
        private static Color gradientButtonSelectedLight = Color.FromArgb(251, 230, 148);

        /// <summary>
        /// PaintButton fills a normal button with the light color at the top fading to this dark
        /// color at the bottom. It uses the same pair for disabled buttons, whatever their selected
        /// or hover state.
        /// </summary>
        [ Description("Dark gradient color of the button")]
        [Category("Appearance")]
        public static Color GradientButtonNormalDark
        {
            get
            {
                return gradientButtonDark;
            }
            set
            {
                gradientButtonDark = value;
            }
        }

        [ Description("Light gradient color of the button")]
        [Category("Appearance")]
        public static Color GradientButtonNormalLight
        {
            get
            {
                return gradientButtonLight;
            }
            set
            {
                gradientButtonLight = value;
            }
        }

        /// <summary>
        /// The hover pair is used only for a button that is not selected; a selected button under
        /// the cursor keeps the selected pair.
        /// </summary>
        [ Description("Dark gradient color of the button when the mouse is moving over it")]
        [Category("Appearance")]
        public static Color GradientButtonHoverDark
        {
            get
            {
                return gradientButtonHoverDark;
            }
            set
            {
                gradientButtonHoverDark = value;
            }
        }

        [ Description("Light gradient color of the button when the mouse is moving over it")]
        [Category("Appearance")]
        public static Color GradientButtonHoverLight
        {
            get
            {
                return gradientButtonHoverLight;
            }
            set
            {
                gradientButtonHoverLight = value;
            }
        }

        /// <summary>
        /// For a selected button, the order flips while the cursor is over it. It shows dark at the
        /// top and light at the bottom, where a selected button that is not hovered shows light at
        /// the top.
        /// </summary>
        [ Description("Dark gradient color of the seleced button")]
        [Category("Appearance")]
        public static Color GradientButtonSelectedDark
        {
            get
            {
                return gradientButtonSelectedDark;
            }
            set
            {
                gradientButtonSelectedDark = value;
            }
        }

        [ Description("Light gradient color of the seleced button")]
        [Category("Appearance")]
        public static Color GradientButtonSelectedLight
        {
            get
            {
                return gradientButtonSelectedLight;
            }
            set
            {
                gradientButtonSelectedLight = value;
            }
        }
    }
}
