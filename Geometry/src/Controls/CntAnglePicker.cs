/*
 * Lets the user enter one angle in degrees, radians or gradians while keeping it stored in
 * degrees. The field angle always holds degrees, and angle2disp holds the same angle in the unit
 * chosen in angleTypeSel. UpdateAngle converts the displayed value to degrees, and
 * UpdateAngle2disp converts degrees to the display unit and pushes the result into AngleBox. A
 * unit change relabels AngleBox and shows the stored degrees in the new unit, so the angle itself
 * does not change.
 */
using System;
using System.Windows.Forms;
using Common;
using Common.Controls;

namespace Geometry.Controls
{
    public partial class CntAnglePicker : UserControl
    {
        /// <summary>
        /// Unit shown in AngleBox; it picks which conversion UpdateAngle and UpdateAngle2disp
        /// apply.
        /// </summary>
        private AngleUnit angleUnit;
        private double angle;
        private double angle2disp;
        private string label;
        public bool Error
        {
            get 
            {
                // Passes on AngleBox's own error state; no check is done here.
                return AngleBox.Error;
            }
        }

        public string Label
        {
            get
            {
                return label; 
            }
            set
            {
                label = value;
                UpdateAngleLabel();
            }
        }
        /// <summary>
        /// The setter takes the value in the currently selected unit, not in degrees, and converts
        /// it into angle. The getter always returns degrees.
        /// </summary>
        public double Angle
        {
            set 
            {
                angle2disp = value;
                AngleBox.Value = angle2disp;
                UpdateAngle();

            }
            get
            {
                return angle;
            }
        }
        public CntAnglePicker()
        {
            InitializeComponent();
            label = "Rotation";
            angleTypeSel.SelectedIndex = 0;
        }

        private void angleTypeSel_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (angleTypeSel.SelectedIndex)
            {
                case 0:
                    angleUnit = AngleUnit.Degrees;
                    break;
                case 1:
                    angleUnit = AngleUnit.Radians;
                    break;
                case 2:
                    angleUnit = AngleUnit.Gradians;
                    break;
                default:
                    // A combo index of -1 (nothing selected), or any index past the three items,
                    // ends here.
                    throw new Exception("Unrecognized Angle Unit");
            }
            UpdateAngleLabel();
            UpdateAngle2disp();
        }

        void UpdateAngle2disp()
        {
            switch(angleUnit)
            {
                case AngleUnit.Degrees:
                    angle2disp = angle;
                    break;
                case AngleUnit.Radians:
                    // Example: 90 degrees becomes 90 × π / 180 ≈ 1.5708 rad.
                    angle2disp = angle * Math.PI / 180.0;
                    break;
                case AngleUnit.Gradians:
                    // A full turn is 400 gradians against 360 degrees, so 90 degrees becomes 100
                    // grad.
                    angle2disp = angle * 200.0 / 180.0;
                    break;
            }
            AngleBox.Value = angle2disp;
        }

        void UpdateAngleLabel()
        {
                        switch(angleUnit)
            {
                case AngleUnit.Degrees:
                    AngleBox.Label = label + " (deg):";
                    break;
                case AngleUnit.Radians:
                    AngleBox.Label = label + " (rad):";
                    break;
                case AngleUnit.Gradians:
                    AngleBox.Label = label+ " (grad):";
                    break;
            }
        }

        void UpdateAngle()
        {
            switch (angleUnit)
            {
                case AngleUnit.Degrees:
                    angle = angle2disp;
                    break;
                case AngleUnit.Radians:
                    // This is the inverse of the radian case in UpdateAngle2disp, so 1.5708 rad
                    // reads back as about 90 degrees.
                    angle = angle2disp * 180.0 / Math.PI;
                    break;
                case AngleUnit.Gradians:
                    angle = angle2disp * 180.0 / 200.0;
                    break;
            }
        }

        private void AngleTextBox_Leave(object sender, EventArgs e)
        {
            // Takes what the user typed, in the current unit, and stores it back as degrees.
            angle2disp = AngleBox.Value;
            UpdateAngle();
        }      
    }
}
