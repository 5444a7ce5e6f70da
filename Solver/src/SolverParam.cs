using System;
using System.Globalization;
using System.Linq;

namespace Solver
{
    /// <summary>
    /// Class that contains parameters of non linear solver, especially designed to cope with Levenberg-Marquardt algorithm
    /// </summary>
    public class SolverParam
    {
        /// <summary>
        /// The solving method
        /// </summary>
        private Solver.Method solveMethod;
        /// <summary>
        /// Stop value that must be reached in iterative procedure such that to identify the convergence
        /// </summary>
        private double stopEps = 0.001;
        /// <summary> 
        /// Maximum number of iteration allowed
        /// </summary>
        private int iterMax = 10;
        /// <summary>
        /// Param to be update after EVERY iteration (true, used in case also the corrections are important for further computations) or after convergence only (false, used just to save time)
        /// </summary>
        private bool iterUpdate = false;
        /// <summary>
        /// Compute the solution using weighting
        /// </summary>
        private bool isWeighted = false;
        /// <summary>
        /// Maintain the Jacobian fix (i.e. no numerical recomputation of the Jacobian is performed - it can be useful when we already know the Jacobian)
        /// </summary>
        private bool jacobFixed = false;
        /// <summary>
        /// The stop criterion to test at each iteration step
        /// </summary>
        private Solver.StopEvent stop = StopEvent.NormGradient;
        /// <summary>
        /// Indices of the parameter to track for default "Delta" stop evet criterion (instead of using the entire correction vector)
        /// </summary>
        private int[] index2Track = null;
        /// <summary>
        /// Stop event value/threshold to reach for the default "Delta" stop criterion
        /// </summary>
        private double deltaStopVal = 0;
        /// <summary>
        /// Array containing the normalized values to be reach (in adaptive sense) for each parameter in case of "Delta" stop criterion
        /// </summary>
        private double[] multiDeltaStopVal = null;
        /// <summary>
        /// Use the "Lemniscate" to multiply the stop delta value to improve the convergence of parameters more sensitive to the starting point
        /// </summary>
        private bool multiDelta = false;
        /// <summary>
        /// Mu parameter in LMA
        /// </summary>
        private double mu = 0.25;
        /// <summary>
        /// Minimum value for Alpha parameter during line search
        /// </summary>
        private double minAlpha = 0.01;
        /// <summary>
        /// Boolean to indicate the usage of line search during LMA Algorithm
        /// </summary>
        private bool lineSearch = true;
        /// <summary>
        /// Get/Set the solving method
        /// </summary>
        public Solver.Method SolveMethod { get { return solveMethod; } set { solveMethod = value; } }
        /// <summary>
        /// Get/Set the stop criterion event
        /// </summary>
        public double StopEps { get { return stopEps; } set { stopEps = value; } }
        /// <summary>
        /// Get/Set the maximum number of iteration allowed
        /// </summary>
        public int IterMax { get { return iterMax; } set { iterMax = value; } }
        /// <summary>
        /// Get/Set the correction update.<br></br>
        /// Param to be update after EVERY iteration (true, used in case also the corrections are important for further computations) or after convergence only (false, used just to save time)
        /// </summary>
        public bool IterUpdate { get { return iterUpdate; } set { iterUpdate = value; } }
        /// <summary>
        /// Get/Set the weighting. Set true to account observation weighting
        /// </summary>
        public bool IsWeighted { get { return isWeighted; } set { isWeighted = value; } }
        /// <summary>
        /// Null model has MaxIter == 0 and eps == 0, no convergence is reached
        /// </summary>
        public bool isNull { get { return !(iterMax != 0 && stopEps != 0 && minAlpha != 0) || mu == 0; } }
        /// <summary>
        /// Get/Set to maintain the Jacobian fix (i.e. no numerical recomputation of the Jacobian is performed - it can be useful when we already know the Jacobian)
        /// </summary>
        public bool JacobFixed { get { return jacobFixed; } set { jacobFixed = value; } }
        /// <summary>
        /// Get/Set the stop criterion to track during the iterative procedure
        /// </summary>
        public Solver.StopEvent StopCriteria { get { return stop; } set { if (value == StopEvent.NoEvent) return; stop = value; } }
        /// <summary>
        /// Get/Set the index of parameters on which the "Delta" stop criterion applies
        /// </summary>
        public int[] Index2Track
        {
            get
            {
                if (index2Track == null) return null;
                else
                {
                    int[] returned = new int[index2Track.Length];
                    for (int i = 0; i != index2Track.Length; i++) returned[i] = index2Track[i] + 1;
                    return returned;
                }
            }
            set
            {
                if (value == null) return;
                index2Track = value.Select(i => i - 1).ToArray();
            }
        }
        /// <summary>
        /// Get/Set the threshold (that must be reached in the "Delta" termination criterion) correpsonding to the tracked parameters to account unbalancing of "Delta" termination rule 
        /// </summary>
        public double DeltaStopVal { get { return deltaStopVal; } set { deltaStopVal = value; multiDelta = false; } }
        /// <summary>
        /// Get/Set the vector containing the values (that must be reached in the "Delta" termination criterion) correpsonding to the tracked parameters to account unbalancing of "Delta" termination rule 
        /// </summary>
        public double[] MultiDeltaStopVal
        {
            get { return multiDeltaStopVal; }
            set
            {
                if (value == null) return;
                if (value.Length == index2Track.Length)
                {
                    multiDeltaStopVal = value;
                    multiDelta = true;
                }
                else throw new OverflowException("Index2Track are different from Stop Values...");
            }
        }
        /// <summary>
        /// Get/Set the "MultuDelta" termination rule
        /// </summary>
        public bool MultiDelta { get { return multiDelta; } set { multiDelta = value; } }
        /// <summary>
        /// Get/Set the value of mu parameter
        /// alpha_{k+1} = alpha_k * mu
        /// between [0, 0.5[ suggested [0.25 - 0.45[ . Usually 0.25.
        /// </summary>
        public double Mu { get { return mu; } set { mu = value; } }
        /// <summary>
        /// Get the minimum value of the alpha parameter as described above
        /// </summary>
        public double MinAlpha { get { return minAlpha; } set { minAlpha = value; } }
        /// <summary>
        /// Check if line search is used during LMA
        /// </summary>
        public bool LineSearch { get { return lineSearch; } set { lineSearch = value; } }
        /// <summary>
        /// Upload solver pars from file input
        /// </summary>
        /// <param name="FileName">Filename to read from</param>
        /// <returns></returns>
        public static SolverParam Load(string FileName)
        {
            //Identifiers:
            // 0 - method
            // 1 - is weighted
            // 2 - is jacobian fix
            // 3 - update pars at every iteration
            // 4 - stop criterion
            // 5 - iterationmax
            // 6 - stop eps
            // 7 - use line search
            // 8 - line search mu par
            // 9 - line search minimum alpha par
            // 10 - indices to track, 11 - their stop values, 12 - single delta stop value, 13 - multi delta

            System.IO.StreamReader File = new System.IO.StreamReader(FileName);
            SolverParam returned = new SolverParam();

            string currRow;
            char[] sep = ", ".ToCharArray();
            int id = 0;
            while ((currRow = File.ReadLine()) != null)
            {
                string[] splitted = currRow.Split(sep);
                for (int i = 0; i != splitted.Length; i++)
                {
                    if (splitted[i].Length > 0)
                    {
                        if (splitted[i].StartsWith("#") || splitted[i].StartsWith("%")) break;
                        switch (id)
                        {
                            case 0: returned.SolveMethod = (Method)Enum.Parse(typeof(Method), currRow); break;
                            case 1: returned.IsWeighted = bool.Parse(splitted[i]); break;
                            case 2: returned.JacobFixed = bool.Parse(splitted[i]); break;
                            case 3: returned.IterUpdate = bool.Parse(splitted[i]); break;
                            case 4: returned.StopCriteria = (StopEvent)Enum.Parse(typeof(StopEvent), splitted[i]); break;
                            case 5: returned.IterMax = int.Parse(splitted[i]); break;
                            case 6: returned.StopEps  = double.Parse(splitted[i], CultureInfo.InvariantCulture); break;
                            case 7: returned.LineSearch  = bool.Parse(splitted[i]); break;
                            case 8: returned.Mu  = double.Parse(splitted[i], CultureInfo.InvariantCulture); break;
                            case 9: returned.MinAlpha  = double.Parse(splitted[i], CultureInfo.InvariantCulture); break;
                            case 10: if (splitted[i] == "Null") returned.Index2Track = null;
                                else
                                {
                                    System.Collections.ArrayList values = new System.Collections.ArrayList();
                                    for (int j = i; j != splitted.Length; j++) if (splitted[j].Length > 0) values.Add(int.Parse(splitted[j]));
                                    returned.Index2Track = (int[])values.ToArray(typeof(Int32));
                                }
                                break;
                            case 11: if (splitted[i] == "Null") returned.MultiDeltaStopVal = null;
                                else
                                {
                                    System.Collections.ArrayList values = new System.Collections.ArrayList();
                                    for (int j = i; j != splitted.Length; j++) if (splitted[j].Length > 0) values.Add(double.Parse(splitted[j], CultureInfo.InvariantCulture));
                                    returned.MultiDeltaStopVal = (double[])values.ToArray(typeof(double));
                                }
                                break;
                            case 12: returned.deltaStopVal = double.Parse(splitted[i], CultureInfo.InvariantCulture); break;
                            case 13: returned.MultiDelta = bool.Parse(splitted[i]); break;
                        }
                        id++;
                        break;
                    }
                }
            }
            File.Close();
            return returned;
        }
        /// <summary>
        /// Save solver parameters on file
        /// </summary>
        public void Save() 
        {
            if (isNull) System.Windows.Forms.MessageBox.Show("Solver parameters are not initialized!", "Save suspended");
            string FileName = GetFileName();
            if (FileName == null) return;
            Save(FileName);
        }
        /// <summary>
        /// Get the filename from a save file dialog
        /// </summary>
        /// <returns>Returns the filename form an standard Save File dialog</returns>
        public string GetFileName()
        {
            System.Windows.Forms.SaveFileDialog ofd = new System.Windows.Forms.SaveFileDialog();
            ofd.Title = "Save Solver Parameter";
            ofd.Filter = "Solver File(*.sol)|*.sol|Parameter File(*.par)|*.par|Text File(*.txt)|*.txt|All Files(*.*)| *.*";
            ofd.ShowHelp = true;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) return ofd.FileName;
            else return null;
        }
        /// <summary>
        /// Save the Solver parameters (needed for solving the model) on a file
        /// </summary>
        /// <param name="FileName">String, file comprehensive of directory</param>
        public void Save(string FileName)
        {
            if (isNull) return;
            System.IO.StreamWriter File = new System.IO.StreamWriter(FileName);
            File.WriteLine("#SolverMethod");
            File.WriteLine(solveMethod.ToString());
            File.WriteLine("#Use Weighting");
            File.WriteLine(IsWeighted.ToString());
            File.WriteLine("#Fix Jacobian");
            File.WriteLine(JacobFixed.ToString());
            File.WriteLine("#Update at every iteration (to be implemented)");
            File.WriteLine(IterUpdate.ToString());
            File.WriteLine("#Stop Criterion");
            File.WriteLine(StopCriteria.ToString());
            File.WriteLine("#Max Iteration");
            File.WriteLine(IterMax.ToString());
            File.WriteLine("#Gradient Stop Value");
            File.WriteLine(StopEps.ToString(CultureInfo.InvariantCulture));
            File.WriteLine("#Use Line Search");
            File.WriteLine(LineSearch.ToString());	
            File.WriteLine("#Mu (Line Search)");
            File.WriteLine(Mu.ToString(CultureInfo.InvariantCulture));
            File.WriteLine("#Min Alpha (Line Search)"); 
            File.WriteLine(MinAlpha.ToString(CultureInfo.InvariantCulture));	
            File.WriteLine("#Index to track (Delta Stop Criterion)");
            if (Index2Track != null)
            {
                for (int i = 0; i != index2Track.Length; i++)
                {
                    File.Write(Index2Track[i]);
                    if (i != Index2Track.Length - 1) File.Write(",");
                }
                File.Write("\n");
            }
            else File.WriteLine("Null");
            File.WriteLine("#Stop Values (Delta Stop Criterion)");	
            if (MultiDeltaStopVal != null)
            {
                for (int i = 0; i != MultiDeltaStopVal.Length; i++)
                {
                    File.Write(MultiDeltaStopVal[i].ToString(CultureInfo.InvariantCulture));
                    if (i != MultiDeltaStopVal.Length - 1) File.Write(",");
                }
                File.Write("\n");
            }
            else File.WriteLine("Null");
            File.WriteLine("#Delta Stop Value (Delta Stop Criterion)");
            File.WriteLine(DeltaStopVal.ToString(CultureInfo.InvariantCulture));
            File.WriteLine("#Multi Delta (Delta Stop Criterion)");
            File.WriteLine(MultiDelta.ToString());
            File.Close();
        }
    }
}
