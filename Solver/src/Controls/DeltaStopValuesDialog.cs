/*
 * Shows the flagged parameters in a grid where the user picks which ones to track and sets a
 * maximum change for each. The constructor builds one ParamObject per true entry of ParFlag, in
 * order. After the dialog closes, the caller reads the results through the properties. StopValues
 * and Index2Track walk ParFlag again in that same order to map the rows back to the original
 * parameter positions.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Solver.Controls
{
    public partial class DeltaStopValuesDialog : Form
    {
        /// <summary>
        /// One grid row; Id is the row's position among the flagged parameters, not its index in
        /// ParFlag.
        /// </summary>
        public class ParamObject
        {
            private int index;
            private string nome;
            private bool usa;
            private double valore;

            public ParamObject(int ind, string name, bool use, double val)
            {
                index = ind;
                nome = name;
                usa = use;
                valore = val;
            }

            public int Id
            {
                get { return index; }
            }

            public string ParameterName
            {
                get { return nome; }
            }

            public bool Use
            {
                get { return usa; }
                set { usa = value; }
            }

            public double MinValue
            {
                get { return valore; }
                set { valore = value; }
            }
        }


        private ArrayList list;
        /// <summary>
        /// Kept so rows in list can be mapped back to their original parameter positions.
        /// </summary>
        private bool[] parFlag;

        public int ValueCount
        {
            get
            {
                int cont = 0;
                foreach (ParamObject po in list)
                    if (po.Use) cont++;
                return cont;
            }
        }

        public bool isMulti
        {
            get
            {
                // Zero used parameters also counts as multi, so isMulti is false only when exactly
                // one row is used.
                if (ValueCount == 1)
                    return false;
                else
                    return true;
            }
        }

        public double[] StopValues
        {
            get
            {
                double[] values = new double[ValueCount];
                int cont = 0;
                int cont2 = 0;
                // cont2 advances only on flagged positions, keeping it aligned with list, while
                // cont advances only on used rows.
                for (int i = 0; i != parFlag.Length; i++)
                {
                    if (parFlag[i])
                    {
                        if (((ParamObject)list[cont2]).Use)
                        {
                            values[cont] = ((ParamObject)list[cont2]).MinValue;
                            cont++;
                        }
                        cont2++;
                    }
                }
                return values;
            }
        }
        public int[] Index2Track
        {
            get
            {
                int[] ind = new int[ValueCount];
                int cont = 0;
                int cont2 = 0;
                for (int i = 0; i != parFlag.Length; i++)
                {
                    if (parFlag[i])
                    {
                        if (((ParamObject)list[cont2]).Use)
                        {
                            // Stores the 1-based original position; with ParFlag {false,true,true}
                            // and only the second row used, the result is {3}.
                            ind[cont] = i + 1;
                            cont++;
                        }
                        cont2++;
                    }
                }
                return ind;
            }
        }

        public double StopVal
        {
            get
            {
                // Gives the single used row's value, or 0 whenever isMulti is true.
                if (isMulti)
                    return 0;
                else
                    return StopValues[0];
            }
        }

        public DeltaStopValuesDialog(string[] ParName, bool[] ParFlag)
        {
            InitializeComponent();

            list = new ArrayList();
            parFlag = ParFlag;
            int cont = 0;
            for (int i = 0; i != ParFlag.Length; i++)
            {
                if (parFlag[i])
                    list.Add(new ParamObject(cont++, ParName[i], true, 0.001));
            }
            // Binds the grid directly to the ParamObjects, so cell edits change list in place.
            dataGridView1.DataSource = list;
        }

        private void Okay_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void setAllTrue_Click(object sender, EventArgs e)
        {
            for (int i = 0; i != list.Count; i++)
                ((ParamObject)list[i]).Use = true;

            // The ArrayList raises no change notifications, so the grid is repainted to show the
            // new values.
            dataGridView1.Invalidate();
        }

        private void setAllFalse_Click(object sender, EventArgs e)
        {
            for (int i = 0; i != list.Count; i++)
                ((ParamObject)list[i]).Use = false;

            dataGridView1.Invalidate();
        }

        private void UniqueVal_Click(object sender, EventArgs e)
        {
            UniqueValueDialog uvForm = new UniqueValueDialog();
            uvForm.ShowDialog();
            // Only OK applies the value; it overwrites MinValue on every row regardless of Use.
            if (uvForm.DialogResult != DialogResult.OK)
                return;

            for (int i = 0; i != list.Count; i++)
                ((ParamObject)list[i]).MinValue = uvForm.Value;

            dataGridView1.Invalidate();
        }
    }
}
