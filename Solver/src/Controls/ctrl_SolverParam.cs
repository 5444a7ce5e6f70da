/*
 * Edits solver settings in a user control and converts them to and from a SolverParam. The
 * Parameters setter pushes a SolverParam into the list boxes, check boxes, numeric and text fields
 * and into private fields, and the getter builds a fresh SolverParam back from them. Event
 * handlers keep the two iteration boxes equal, enable the line-search fields only while line
 * search is checked, and show the controls that match the chosen stop criterion. The delta-stop
 * values live only in private fields, filled by the setter or by the dialog behind the Modify
 * Values button; that dialog and the Min Delta criterion need SolverParFlag and ParameterName set
 * first.
 */
using System;
using System.Windows.Forms;

namespace Solver.Controls
{
    public partial class ctrl_SolverParam : UserControl
    {
        /// <summary>
        /// Per-parameter flags and names, set only through the write-only properties below; they
        /// are passed to DeltaStopValuesDialog and must both be non-null for the Min Delta
        /// criterion to take effect.
        /// </summary>
        private bool[] solverParFlag;
        private string[] parameterName;
        private int[] ind2trk;

        /// <summary>
        /// Delta-stop settings with no control of their own: copied in by the Parameters setter or
        /// from the dialog, and returned as they are by the getter.
        /// </summary>
        private bool isMulti;
        private double[] multiVal;
        private double deltaStop;

        /// <summary>
        /// Constructor
        /// </summary>
        public ctrl_SolverParam()
        {
            InitializeComponent();
        }

        public bool[] SolverParFlag
        {
            set { solverParFlag = value; }
        }

        public string[] ParameterName 
        {
            set { parameterName = value; }
        }


        public SolverParam Parameters
        {
            get
            {
                SolverParam sParam = new SolverParam();

                // List position 0 is Gauss Markov and 1 is Levenberg Marquadt; no selection (-1)
                // falls back to GaussMarkov.
                switch (SolveMethodList.SelectedIndex)
                {
                    case 0:
                        sParam.SolveMethod = Method.GaussMarkov;
                        break;
                    case 1:
                        sParam.SolveMethod = Method.LevenbergMarquadt;
                        break;
                    default:
                        sParam.SolveMethod = Method.GaussMarkov;
                        break;
                }

                sParam.DeltaStopVal = deltaStop;
                sParam.Index2Track = ind2trk;
                // Only MaxIterNum is read, which is enough because the two iteration boxes mirror
                // each other.
                sParam.IterMax = (int)MaxIterNum.Value;
                sParam.JacobFixed = JacobFixedCheck.Checked;
                sParam.LineSearch = UseLineSearchCheck.Checked;
                sParam.MinAlpha = Double.Parse(minAlpha.Text);
                sParam.Mu = Double.Parse(Mu.Text);
                sParam.MultiDelta = isMulti;
                sParam.MultiDeltaStopVal = multiVal;
                // Relies on the list order Gradient, Min Delta, Max Iteration matching the
                // StopEvent values.
                sParam.StopCriteria = (StopEvent)Criteria2use.SelectedIndex;
                sParam.StopEps = Double.Parse(stopEps.Text);

                return sParam;
            }

            set
            {
                // Unlike the SolveMethod setter, any method other than the two listed throws here.
                switch (value.SolveMethod)
                {
                    case Method.GaussMarkov:
                        SolveMethodList.SelectedIndex = 0;
                        break;
                    case Method.LevenbergMarquadt:
                        SolveMethodList.SelectedIndex = 1;
                        break;
                    default:
                        throw new Exception("Method not implemented!");
                }
                deltaStop = value.DeltaStopVal;
                ind2trk = value.Index2Track;
                // NumericUpDown rejects values outside its range, so an IterMax below the designer
                // minimum of 3 throws.
                MaxIterNum.Value = value.IterMax;
                MaxIterCrit.Value = value.IterMax;
                JacobFixedCheck.Checked = value.JacobFixed;
                UseLineSearchCheck.Checked = value.LineSearch;
                minAlpha.Text = value.MinAlpha.ToString();
                Mu.Text = value.Mu.ToString();
                isMulti = value.MultiDelta;
                multiVal = value.MultiDeltaStopVal;
                // When the index changes, this raises Criteria2use_SelectedIndexChanged, which
                // updates the visible stop controls; for Min Delta without flags and names it
                // shows a message box.
                Criteria2use.SelectedIndex = (int)value.StopCriteria;
                stopEps.Text = value.StopEps.ToString();
            }
        }

        public Method SolveMethod
        {
            get
            {
                switch (SolveMethodList.SelectedIndex)
                {
                    case 0:
                        return Method.GaussMarkov;
                    case 1:
                        return Method.LevenbergMarquadt;
                }
                return Method.GaussMarkov;
            }

            // Values other than the two listed leave the selection unchanged.
            set
            {
                switch (value)
                {
                    case Method.GaussMarkov:
                        SolveMethodList.SelectedIndex = 0;
                        break;
                    case Method.LevenbergMarquadt:
                        SolveMethodList.SelectedIndex = 1;
                        break;
                }
            }
        }
        private void UseLineSearchCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (UseLineSearchCheck.Checked)
            {
                minAlpha.Enabled = true;
                Mu.Enabled = true;
            }
            else
            {
                minAlpha.Enabled = false;
                Mu.Enabled = false;
            }
        }

        private void Criteria2use_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (Criteria2use.SelectedIndex)
            {
                case 0:
                    stopEps.Enabled = true;
                    MaxIterLabel.Visible = false;
                    MaxIterCrit.Visible = false;
                    DeltaStopValButton.Visible = false;
                    break;
                case 1:
                    // Without flags and names the selection still moves to Min Delta, but the
                    // other controls keep their previous state.
                    if (solverParFlag == null | parameterName == null)
                    {
                        MessageBox.Show("Function not usable with this istance");
                    }
                    else
                    {
                        stopEps.Enabled = false;
                        MaxIterLabel.Visible = false;
                        MaxIterCrit.Visible = false;
                        DeltaStopValButton.Visible = true;
                    }
                    break;
                case 2:
                    stopEps.Enabled = false;
                    MaxIterLabel.Visible = true;
                    MaxIterCrit.Visible = true;
                    DeltaStopValButton.Visible = false;
                    break;
            }
        }

        private void MaxIterNum_ValueChanged(object sender, EventArgs e)
        {
            // The two handlers feed each other, but NumericUpDown raises ValueChanged only when
            // the value actually changes, so the echo stops after one round.
            MaxIterCrit.Value = MaxIterNum.Value;
        }

        private void MaxIterCrit_ValueChanged(object sender, EventArgs e)
        {
            MaxIterNum.Value = MaxIterCrit.Value;
        }

        private void DeltaStopValButton_Click(object sender, EventArgs e)
        {
            DeltaStopValuesDialog DeltaForm = new DeltaStopValuesDialog(parameterName, solverParFlag);
            DeltaForm.ShowDialog();
            // Cancel or closing keeps the previous delta-stop fields; only OK copies the four
            // dialog values, which the Parameters getter returns later.
            if (DeltaForm.DialogResult != DialogResult.OK)
                return;

            ind2trk = DeltaForm.Index2Track;
            isMulti = DeltaForm.isMulti;
            multiVal = DeltaForm.StopValues;
            deltaStop = DeltaForm.StopVal;

        }

        private void SolveMethodList_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
