/*
 * Tests the solver library. It covers a callback-driven Gauss-Markov fitter, a non-linear
 * least-squares solver that reads its equations from an INonLinearLS problem, RANSAC, guided
 * matching, iterative SVD outlier rejection, residual statistics, SolverParam persistence and two
 * WinForms settings dialogs. The shared fixtures are exact samples of y = 2·e^(0.3·x), two problem
 * adapters, a mean-value model and a sample with two outliers, so each fit can be checked against
 * known answers. Tests that open a modal dialog first call WhenShown, which acts on the dialog
 * from Application.Idle, and only then click the button that blocks in the dialog's loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Algebra;
using Solver;
using Solver.Controls;
using Xunit;

public class SolverTests
{
    /// <summary>
    /// X and Y carry no noise, so every exponential fit should land on a = 2, b = 0.3 to within
    /// rounding; for example Y[1] = 2·e^0.3 ≈ 2.6997.
    /// </summary>
    static readonly double[] X = { 0, 1, 2, 3, 4 };
    static readonly double[] Y = X.Select(x => 2 * Math.Exp(0.3 * x)).ToArray();

    /// <summary>y = a·e^(b·x) fitted through GaussMarkov's events.</summary>
    class ExpProblem : INLLeastSquares
    {
        public int nPar => 2;
        public int nObs => X.Length;
        public bool[] LSActiveParameters { get; set; } = { true, true };
        public SolverParam SolverParameters { get; set; }
        public Matrix InitialGuess { get; set; } = new Matrix(new double[] { 1, 0.1 });
        public LSEquationType EquationType => LSEquationType.Observation;
        public bool IsJacobianNumerical { get; set; }
        public void EstObs(Matrix solution) { }
        /// <summary>
        /// Normal fills these, and Coef, ProjF and Grad read them without recomputing. Those three
        /// therefore assume Normal has already run for the current parameters.
        /// </summary>
        Matrix J, N, r;

        /// <summary>
        /// Returns the plain sum of squared residuals, without a square root or a division by the
        /// count.
        /// </summary>
        public double Sigma0(Matrix p) => X.Select((x, i) => Math.Pow(Y[i] - p[0] * Math.Exp(p[1] * x), 2)).Sum();
        public Matrix Normal(Matrix p)
        {
            // Column 0 holds ∂y/∂a = e^(b·x) and column 1 holds ∂y/∂b = a·x·e^(b·x), one row per
            // observation.
            J = new Matrix(X.Length, 2);
            r = new Matrix(X.Length, 1);
            for (int i = 0; i < X.Length; i++)
            {
                J[i, 0] = Math.Exp(p[1] * X[i]);
                J[i, 1] = p[0] * X[i] * Math.Exp(p[1] * X[i]);
                // This reuses J[i, 0] = e^(b·x_i), so r[i] is the residual Y[i] − a·e^(b·x_i).
                r[i, 0] = Y[i] - p[0] * J[i, 0];
            }
            // Stores JᵀJ in N, where ProjF reads it later, and returns it as the Gauss-Newton
            // normal matrix.
            return N = J.Trans() * J;
        }
        /// <summary>
        /// Jᵀr is the right-hand side of the normal equations (JᵀJ)·δ = Jᵀr.
        /// </summary>
        public Matrix Coef() => J.Trans() * r;
        public double ProjF(Matrix sol) => N.ProjectedResidual(sol);
        /// <summary>
        /// The gradient of ½‖r‖² is −Jᵀr, so this is the slope of the objective along the step sol;
        /// it is negative when the step goes downhill.
        /// </summary>
        public double Grad(Matrix sol) => -Matrix.Dot(sol, J.Trans() * r);
    }

    /// <summary>
    /// Every handler is bound to the same problem instance, so the cached J, N and r are shared
    /// among them.
    /// </summary>
    static GaussMarkov NewGaussMarkov(ExpProblem p)
    {
        var gm = new GaussMarkov(p);
        gm.EvalSigma0 += p.Sigma0;
        gm.EvalNormMatrix += p.Normal;
        gm.EvalCoefMatrix += p.Coef;
        gm.EvalProjF += p.ProjF;
        gm.EvalGrad += p.Grad;
        return gm;
    }

    /// <summary>
    /// Equations of every type for NonLinearLSSolverBase; the solver supplies the normal system,
    /// since the problem returns none.
    /// </summary>
    class Problem : INonLinearLS
    {
        public LSEquationType EquationType { get; set; } = LSEquationType.Observation;
        /// <summary>
        /// The solver is expected to set CurrentSolution before it asks for the known vector or the
        /// kernel, because both are evaluated there.
        /// </summary>
        public double[] CurrentSolution { get; set; }
        public double[] LastSolution { get; set; }
        public double[] Obs, Weights;
        public Func<double[], double[]> Known;
        public Func<double[], Matrix> Kernel;
        public Matrix? Condition;
        public double GetResidualNorm() => -1;
        public void InvalidateSolution() { }
        public void InvalidateResiduals() { }
        /// <summary>
        /// With no normal matrix here, the solver has to build the normal system from the kernel,
        /// the weights and the observations.
        /// </summary>
        public ILinearSolver GetNormalMatrix() => null;
        public double[] GetNormalizedResidual() => null;
        public double[] GetObservationVector() => Obs;
        public double[] GetKnownVector() => Known(CurrentSolution);
        public Matrix GetKernelMatrix() => Kernel(CurrentSolution);
        /// <summary>
        /// For pure condition equations the kernel serves as the condition matrix. Otherwise the
        /// Condition field is used, which stays null unless a test sets it.
        /// </summary>
        public Matrix? GetConditionKernelMatrix() => EquationType == LSEquationType.Condition ? Kernel(CurrentSolution) : Condition;
        /// <summary>
        /// Reports weights only when the Weights array has been set.
        /// </summary>
        public bool GetWeightMatrix(out double[] W) { W = Weights; return W != null; }

        /// <summary>
        /// Both properties start as the same array reference.
        /// </summary>
        public Problem(double[] start) { CurrentSolution = LastSolution = start; }
    }

    /// <summary>y = A·x with A = [[1,0],[0,1],[1,1]], y = (1, 2, 3.3): least squares x = (1.1, 2.1).</summary>
    static Problem Linear(double[] obs = null) => new Problem(new double[] { 0, 0 })
    {
        // Known is linear and Kernel is constant, so a single Gauss-Newton step from (0, 0)
        // reaches the optimum. That step solves [[2,1],[1,2]]·x = (4.3, 5.3).
        Obs = obs ?? new[] { 1, 2, 3.3 },
        Known = x => new[] { x[0], x[1], x[0] + x[1] },
        Kernel = x => new Matrix(new double[,] { { 1, 0 }, { 0, 1 }, { 1, 1 } }),
    };

    /// <summary>
    /// Same model as ExpProblem, in the INonLinearLS form, starting from (1, 0.1).
    /// </summary>
    static Problem Exponential() => new Problem(new double[] { 1, 0.1 })
    {
        Obs = Y,
        Known = p => X.Select(x => p[0] * Math.Exp(p[1] * x)).ToArray(),
        Kernel = p =>
        {
            var J = new Matrix(X.Length, 2);
            // J[i, 1] reuses J[i, 0] = e^(b·x_i) to form a·x·e^(b·x).
            for (int i = 0; i < X.Length; i++) { J[i, 0] = Math.Exp(p[1] * X[i]); J[i, 1] = p[0] * X[i] * J[i, 0]; }
            return J;
        },
    };

    /// <summary>
    /// The digits argument is the number of decimal places xUnit rounds both values to before
    /// comparing them.
    /// </summary>
    static void Close(double[] expected, double[] actual, int digits = 6)
    {
        Assert.Equal(expected.Length, actual.Length);
        // The comparison runs element by element, so a mismatch reports the first differing index.
        for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], digits);
    }

    /// <summary>Mean of the inlier values, residual |v - mean|.</summary>
    class MeanModel : IGuidedMatch, ISVDEstimation<double[], double>
    {
        /// <summary>
        /// A single value set serves both as the guided-match data and as the dataset passed to
        /// EstimateSVD.
        /// </summary>
        public double[] Values;
        public int GuidedMatchDataSetSize => Values.Length;
        public int RansacSampleSize => 1;
        public double GuidedMatchResiduals(double[] param, ref double[] residual)
        {
            // Writes absolute deviations into the caller's array, then returns their root mean
            // square.
            for (int i = 0; i < Values.Length; i++) residual[i] = Math.Abs(Values[i] - param[0]);
            return Math.Sqrt(residual.Select(v => v * v).Average());
        }
        /// <summary>
        /// Replaces param with a fresh one-element array holding the inlier mean.
        /// </summary>
        public void GuidedMatchEstimateParam(int[] inlierIndex, ref double[] param) =>
            param = new[] { inlierIndex.Select(i => Values[i]).Average() };
        public void SetInlier(int[] inlierIndex) { }
        public double[] EstimateSVD(IEnumerable<double> inlier, IEnumerable<double> dataset, out double[] residuals)
        {
            // The model is refit from the inliers only, but residuals are returned for every item
            // in the dataset.
            double mean = inlier.Average();
            residuals = dataset.Select(v => Math.Abs(v - mean)).ToArray();
            return new[] { mean };
        }
    }

    /// <summary>
    /// The first five values average exactly 1.0 (their sum is 5.0), and 10 and 12 lie far outside
    /// any threshold used below.
    /// </summary>
    static readonly double[] Sample = { 1, 1.1, 0.9, 1.05, 0.95, 10, 12 };

    /// <summary>Runs action while a modal dialog of type T is open, then lets the dialog close.</summary>
    static void WhenShown<T>(Action<T> action) where T : Form
    {
        // The variable is declared first so the lambda can refer to itself and unsubscribe.
        EventHandler idle = null;
        idle = (s, e) =>
        {
            // Only a visible form counts, so a dialog that has been created but not yet shown is
            // skipped until a later idle event.
            var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            if (form == null) return;
            // The handler unsubscribes before it runs the action, so the action fires once even if
            // it triggers more idle events.
            Application.Idle -= idle;
            action(form);
        };
        // The caller must subscribe before the click that opens the dialog, because ShowDialog
        // blocks until the dialog closes and only its message loop raises Idle.
        Application.Idle += idle;
    }

    /// <summary>
    /// Controls.Find with true searches nested children, and Single throws if the name matches no
    /// control or more than one.
    /// </summary>
    static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

    // ---- What the part does ----

    [Fact]
    public void LinearLeastSquaresFitsLineWithResiduals()
    {
        // The points (0,1), (1,3), (2,5) and (3,7) lie exactly on y = 1 + 2x, so the expected
        // solution is (1, 2) and all four residuals are zero.
        var A = new Matrix(new double[,] { { 1, 0 }, { 1, 1 }, { 1, 2 }, { 1, 3 } });
        var y = new Matrix(new double[] { 1, 3, 5, 7 });
        var ls = new LinearLS();
        ls.EvalNormMatrix += () => A.Trans() * A;
        ls.EvalCoefMatrix += () => A.Trans() * y;
        ls.EvalResiduals += sol => y - A * sol;
        ls.StartEstimation();
        // new double[4] supplies the four expected zero residuals.
        Close(new double[] { 1, 2 }, ls.Solution);
        Close(new double[4], ls.Residuals);
    }

    [Theory]
    [InlineData(StopEvent.NormGradient, true)]
    [InlineData(StopEvent.NormGradient, false)]
    [InlineData(StopEvent.DeltaSolution, true)]
    [InlineData(StopEvent.DeltaSolution, false)]
    [InlineData(StopEvent.Iteration, true)]
    [InlineData(StopEvent.Iteration, false)]
    public void GaussMarkovFitsExponential(StopEvent stop, bool lineSearch)
    {
        // Six iterations must suffice for every stop mode, including Iteration, which is still
        // expected to report CriteriaReached.
        var sp = new SolverParam { StopCriteria = stop, LineSearch = lineSearch, StopEps = 1e-8, IterMax = 6 };
        // The indices are one-based positions, so 1 and 2 track both a and b.
        sp.Index2Track = new[] { 1, 2 };
        sp.DeltaStopVal = 1e-7;
        // The full Gauss-Newton step from (1, 0.1) raises the objective, so without line search
        // the run starts nearer.
        var p = new ExpProblem { SolverParameters = sp, InitialGuess = new Matrix(lineSearch ? new[] { 1, 0.1 } : new[] { 1.7, 0.4 }) };
        var gm = NewGaussMarkov(p);
        gm.StartEstimation();
        // Precision 5 allows for the tolerances of the stop tests.
        Assert.Equal(Codes.CriteriaReached, gm.Code);
        Close(new[] { 2, 0.3 }, gm.Solution, 5);
    }

    [Theory]
    [InlineData(LSEquationType.Observation)]
    [InlineData(LSEquationType.Condition)]
    [InlineData(LSEquationType.Mixed)]
    public void NonLinearSolverRunsEveryEquationType(LSEquationType type)
    {
        Problem p;
        double[] expected;
        // The expected root (4, 3) satisfies 16 + 9 = 25 and 4 − 3 = 1. It is reached from (3, 2).
        if (type == LSEquationType.Condition)
        {
            // x0² + x1² = 25, x0 - x1 = 1
            p = new Problem(new double[] { 3, 2 })
            {
                EquationType = type,
                Obs = new double[] { 25, 1 },
                Known = x => new[] { x[0] * x[0] + x[1] * x[1], x[0] - x[1] },
                Kernel = x => new Matrix(new[,] { { 2 * x[0], 2 * x[1] }, { 1, -1 } }),
            };
            expected = new double[] { 4, 3 };
        }
        else
        {
            p = Exponential();
            p.EquationType = type;
            if (type == LSEquationType.Mixed)
            {
                // g_i = y_i - a·e^(b·x_i): derivatives by the observations (x_i, y_i)
                var B = new Matrix(X.Length, 2 * X.Length);
                // Row i has entries only in columns 2i and 2i+1, the pair for observation (x_i,
                // y_i), and the derivative by y_i is 1.
                for (int i = 0; i < X.Length; i++) { B[i, 2 * i] = -0.6 * Y[i]; B[i, 2 * i + 1] = 1; }
                p.Condition = B;
            }
            expected = new double[] { 2, 0.3 };
        }
        // DeltaSolution with 1e-9 stops only once the steps become tiny, so a stop before the
        // iteration cap indicates convergence.
        var solver = new NonLinearLSSolverBase(p) { StopCriterion = StopEvent.DeltaSolution, StopEps = 1e-9 };
        Assert.Equal(Codes.CriteriaReached, solver.RunEstimation());
        Close(expected, p.LastSolution);
        Assert.True(solver.Iteration < solver.MaxIterations);
    }

    [Fact]
    public void NonLinearSolverSettingsRoundTrip()
    {
        // A null problem is enough here, because only the settings are serialised.
        var a = new NonLinearLSSolverBase(null)
        {
            InverseCalculationMethod = InverseMethod.CholeskyDecomposition, StopCriterion = StopEvent.NormGradient,
            UseLineSearch = false, IsJacobFixed = true, StopEps = 1e-4, Mu = 0.3, MinAlpha = 0.05, MaxIterations = 7,
        };
        var ms = new MemoryStream();
        a.ToBinary(new BinaryWriter(ms));
        // The stream is rewound so FromBinary reads from the first byte that ToBinary wrote.
        ms.Position = 0;
        var b = new NonLinearLSSolverBase(null);
        // FromBinary fills the existing instance b rather than returning a new one.
        NonLinearLSSolverBase.FromBinary(new BinaryReader(ms), b);
        // The tuple comparison checks all eight settings in one assertion.
        Assert.Equal((a.InverseCalculationMethod, a.StopCriterion, a.UseLineSearch, a.IsJacobFixed, a.StopEps, a.Mu, a.MinAlpha, a.MaxIterations),
            (b.InverseCalculationMethod, b.StopCriterion, b.UseLineSearch, b.IsJacobFixed, b.StopEps, b.Mu, b.MinAlpha, b.MaxIterations));
    }

    [Fact]
    public void RansacMeanValueRejectsOutliers()
    {
        // With a 0.3 threshold, only the five values near 1 can share a model, so the refit mean
        // is exactly 1.0.
        var m = new RansacMeanValue(Sample, 0.3);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, m.InlierIndices);
        Assert.Equal(new[] { 5, 6 }, m.OutlierIndices);
        Assert.Equal(1.0, m.Mean, 10);
    }

    [Fact]
    public void ParallelRansacFindsInliers()
    {
        var model = new RansacMeanValue(Sample, 0.3);
        // The second argument selects the parallel search.
        var r = new Ransac(0.3, true);
        Assert.Equal(RansacResults.OK, r.Start(model));
        r.GetInlierAndOutlierIndex(out int[] inl, out int[] outl, out int nIn, out int nOut);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, inl);
        Assert.Equal(5, r.InlierNumber);
        // The best parameters are checked only to within the threshold, not for equality with the
        // inlier mean.
        Assert.True(Math.Abs(r.BestParameters[0] - 1) < 0.3);
    }

    [Fact]
    public void GuidedMatchRefinesToInlierMean()
    {
        var model = new MeanModel { Values = Sample };
        // The threshold is 0.5 and the start is 1.5, where only some of the values near 1 fall
        // within reach.
        var gm = new GuidedMatch(0.5, new[] { 1.5 });
        Assert.Equal(GuidedMatchResults.OK, gm.Start(model));
        // 1.075, the mean of the two starting inliers, gives 5 inliers; the refit to their mean
        // keeps the count, so the run stops there with that refit.
        Assert.Equal(1.0, gm.BestParameters[0], 10);
        Assert.Equal(5, gm.InlierNumber);
    }

    [Fact]
    public void IterativeSVDRejectsOutliers()
    {
        var svd = new IterativeSVD<double[], double>(new MeanModel(), Sample, null, 3);
        // The outliers 10 and 12 must be dropped for the result to be exactly 1.0.
        Assert.Equal(1.0, svd.Result[0], 10);
        Assert.Equal(Sample.Take(5), svd.Inlier);
    }

    [Fact]
    public void Sigma0FromResiduals()
    {
        var r = new Matrix(new double[] { 3, 4 });
        var w = new Matrix(new double[] { 4, 1 });
        // The residual norm of (3, 4) is 5. With weights (4, 1), 4·9 + 1·16 = 52.
        Assert.Equal(5, Statistics.Sigma0(r), 10);
        Assert.Equal(Math.Sqrt(52), Statistics.Sigma0(r, w), 10);
        // With the arguments 3 and 1, the expected values divide the sums by 2, which is 3 − 1.
        Assert.Equal(Math.Sqrt(25 / 2.0), Statistics.Sigma0(r, 3, 1), 10);
        Assert.Equal(Math.Sqrt(52 / 2.0), Statistics.Sigma0(r, w, 3, 1), 10);
    }

    [Fact]
    public void SolverParamFileRoundTrip()
    {
        var a = new SolverParam
        {
            SolveMethod = Method.LevenbergMarquadt, IsWeighted = true, JacobFixed = true, IterUpdate = true,
            StopCriteria = StopEvent.DeltaSolution, IterMax = 25, StopEps = 1e-5, LineSearch = false, Mu = 0.3, MinAlpha = 0.05,
            Index2Track = new[] { 1, 3 }, DeltaStopVal = 0.5,
        };
        // This is set after Index2Track, because a length that does not match the tracked indices
        // throws (see SolverParamIndexRules).
        a.MultiDeltaStopVal = new[] { 0.1, 0.2 };
        // GetTempFileName creates an empty file that Save then overwrites.
        string file = Path.GetTempFileName();
        a.Save(file);
        var b = SolverParam.Load(file);
        File.Delete(file);
        Assert.Equal((a.SolveMethod, a.IsWeighted, a.JacobFixed, a.IterUpdate, a.StopCriteria, a.IterMax, a.StopEps, a.LineSearch, a.Mu, a.MinAlpha, a.DeltaStopVal, a.MultiDelta),
            (b.SolveMethod, b.IsWeighted, b.JacobFixed, b.IterUpdate, b.StopCriteria, b.IterMax, b.StopEps, b.LineSearch, b.Mu, b.MinAlpha, b.DeltaStopVal, b.MultiDelta));
        Assert.Equal(a.Index2Track, b.Index2Track);
        Assert.Equal(a.MultiDeltaStopVal, b.MultiDeltaStopVal);

        // A culture with a decimal comma saves and loads the same values.
        var culture = Thread.CurrentThread.CurrentCulture;
        // The it-IT culture writes decimals with a comma, so this checks that number formatting in
        // Save and Load does not depend on the current culture.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        try { a.Save(file); b = SolverParam.Load(file); }
        finally { Thread.CurrentThread.CurrentCulture = culture; File.Delete(file); }
        // Only fractional values are rechecked, since they are the ones whose text changes with
        // the culture.
        Assert.Equal((a.StopEps, a.Mu, a.MinAlpha, a.DeltaStopVal), (b.StopEps, b.Mu, b.MinAlpha, b.DeltaStopVal));
        Assert.Equal(a.MultiDeltaStopVal, b.MultiDeltaStopVal);
    }

    [Fact]
    public void SolverParamControlShowsAndReturnsSettings()
    {
        using var form = new Form();
        // Three parameters are defined and the second is inactive, so the tracked positions later
        // come back as 1 and 3.
        var ctrl = new ctrl_SolverParam { Dock = DockStyle.Fill, SolverParFlag = new[] { true, false, true }, ParameterName = new[] { "a", "b", "c" } };
        form.Controls.Add(ctrl);
        // Showing the form creates the control handles before the test sets and reads values.
        form.Show();
        var sp = new SolverParam { SolveMethod = Method.LevenbergMarquadt, StopCriteria = StopEvent.NormGradient, IterMax = 12, JacobFixed = true, LineSearch = false, Mu = 0.3, MinAlpha = 0.05, StopEps = 0.002 };
        ctrl.Parameters = sp;
        // NormGradient is expected to appear as the list item "Gradient".
        Assert.Equal("Gradient", Find<ListBox>(ctrl, "Criteria2use").SelectedItem);
        var back = ctrl.Parameters;
        Assert.Equal((sp.SolveMethod, sp.StopCriteria, sp.IterMax, sp.JacobFixed, sp.LineSearch, sp.Mu, sp.MinAlpha, sp.StopEps),
            (back.SolveMethod, back.StopCriteria, back.IterMax, back.JacobFixed, back.LineSearch, back.Mu, back.MinAlpha, back.StopEps));

        // "Min Delta" opens the delta dialog, whose values come back through Parameters.
        Find<ListBox>(ctrl, "Criteria2use").SelectedIndex = 1;
        // The dialog is accepted unchanged, so its default deltas of 0.001 flow back.
        WhenShown<DeltaStopValuesDialog>(d => Find<Button>(d, "Okay").PerformClick());
        Find<Button>(ctrl, "DeltaStopValButton").PerformClick();
        Assert.Equal(StopEvent.DeltaSolution, ctrl.Parameters.StopCriteria);
        // The active parameters are listed by one-based position, and the inactive "b" is skipped.
        Assert.Equal(new[] { 1, 3 }, ctrl.Parameters.Index2Track);
        Assert.Equal(new[] { 0.001, 0.001 }, ctrl.Parameters.MultiDeltaStopVal);
    }

    [Fact]
    public void DeltaStopDialogReturnsTrackedParameters()
    {
        using var d = new DeltaStopValuesDialog(new[] { "a", "b", "c" }, new[] { true, false, true });
        // Show rather than ShowDialog keeps the test thread running while buttons are clicked.
        d.Show();
        // Sets 0.05 in the single-value dialog and accepts it, before the button below opens that
        // dialog modally.
        WhenShown<UniqueValueDialog>(u => { u.Value = 0.05; u.AcceptButton.PerformClick(); });
        Find<Button>(d, "UniqueVal").PerformClick();
        ((DeltaStopValuesDialog.ParamObject)((IList)Find<DataGridView>(d, "dataGridView1").DataSource)[0]).Use = false;
        Find<Button>(d, "Okay").PerformClick();
        Assert.Equal(DialogResult.OK, d.DialogResult);
        Assert.Equal(new[] { 3 }, d.Index2Track);
        Assert.Equal(new[] { 0.05 }, d.StopValues);
        // A value entered once for all rows leaves the dialog in single-value mode, with StopVal
        // holding that value.
        Assert.False(d.isMulti);
        Assert.Equal(0.05, d.StopVal);
    }

    // ---- Rules and error paths ----

    [Fact]
    public void GaussMarkovRejectsStepThatRaisesObjective()
    {
        // This uses the default guess (1, 0.1), where the full step raises the objective.
        var p = new ExpProblem { SolverParameters = new SolverParam { LineSearch = false } };
        var gm = NewGaussMarkov(p);
        gm.StartEstimation();
        Assert.Equal(Codes.ReductionNotReached, gm.Code);
        // The rejected step leaves the solution at the initial guess.
        Close(new[] { 1, 0.1 }, gm.Solution);
    }

    [Fact]
    public void GaussMarkovDeltaStopComparesMagnitudes()
    {
        // The first step from here lowers both parameters; a signed test would stop at once.
        var sp = new SolverParam { StopCriteria = StopEvent.DeltaSolution, IterMax = 30, Index2Track = new[] { 1, 2 } };
        sp.MultiDeltaStopVal = new[] { 1e-7, 1e-7 };
        var gm = NewGaussMarkov(new ExpProblem { SolverParameters = sp, InitialGuess = new Matrix(new[] { 1.85, 0.73 }) });
        gm.StartEstimation();
        Assert.Equal(Codes.CriteriaReached, gm.Code);
        Close(new[] { 2, 0.3 }, gm.Solution, 5);
    }

    [Fact]
    public void GaussMarkovUsesUpdatedSettings()
    {
        var p = new ExpProblem { SolverParameters = new SolverParam { StopCriteria = StopEvent.Iteration, IterMax = 6 } };
        var gm = NewGaussMarkov(p);
        // The replacement caps the run at 2 iterations instead of the 6 set on the problem.
        gm.UpdateSolveParam(new SolverParam { StopCriteria = StopEvent.Iteration, IterMax = 2 });
        gm.StartEstimation();
        Assert.Equal(2, gm.Iter);
    }

    [Fact]
    public void GaussMarkovTracksDeltasByFullParameterPosition()
    {
        // y = p1 + p2·x + p3·x² with p2 held at 0: the steps hold p1 and p3 only, packed, while
        // Index2Track counts all the parameters, as the delta dialog sets it.
        double[] x = { 0, 1, 2, 3 }, y = x.Select(v => 1 + 2 * v * v).ToArray();
        var sp = new SolverParam { StopCriteria = StopEvent.DeltaSolution, Index2Track = new[] { 1, 3 } };
        sp.MultiDeltaStopVal = new[] { 1e-3, 1e-3 };
        // A 3×1 zero matrix starts all three parameters at 0.
        var p = new ExpProblem { SolverParameters = sp, LSActiveParameters = new[] { true, false, true }, InitialGuess = new Matrix(3, 1) };
        // J has columns only for the two active parameters: 1 for p1 and x² for p3.
        var J = new Matrix(x.Length, 2);
        for (int i = 0; i < x.Length; i++) { J[i, 0] = 1; J[i, 1] = x[i] * x[i]; }
        // The residual uses the full three-element parameter vector, held p2 included.
        Func<Matrix, Matrix> res = q => new Matrix(x.Select((v, i) => y[i] - q[0] - q[1] * v - q[2] * v * v).ToArray());
        Matrix r = default;
        var gm = new GaussMarkov(p);
        gm.EvalSigma0 += q => Matrix.Dot(res(q), res(q));
        // r is refreshed here and EvalCoefMatrix reads it, so the coefficient callback relies on
        // the normal-matrix callback running first in each iteration.
        gm.EvalNormMatrix += q => { r = res(q); return J.Trans() * J; };
        gm.EvalCoefMatrix += () => J.Trans() * r;
        gm.EvalProjF += sol => (J.Trans() * J).ProjectedResidual(sol);
        gm.EvalGrad += sol => -Matrix.Dot(sol, J.Trans() * r);
        gm.StartEstimation();
        Assert.Equal(Codes.CriteriaReached, gm.Code);
        Close(new double[] { 1, 0, 2 }, gm.Solution);
    }

    [Theory]
    [InlineData(LSEquationType.Observation)]
    [InlineData(LSEquationType.Mixed)]
    public void NonLinearSolverStopsAtWeightedSolution(LSEquationType type)
    {
        // Weight 10 on x0 + x1 = 3.3: the weighted optimum is (24/21, 45/21), not (1.1, 2.1).
        var p = Linear();
        p.EquationType = type;
        p.Weights = new double[] { 1, 1, 10 };
        if (type == LSEquationType.Mixed)
            p.Condition = new Matrix(3, 3, MatrixType.Eye);
        var solver = new NonLinearLSSolverBase(p) { StopCriterion = StopEvent.DeltaSolution, StopEps = 1e-9 };
        Assert.Equal(Codes.CriteriaReached, solver.RunEstimation());
        // With weights, the normal system is [[11,10],[10,11]]·x = (34, 35), whose determinant is
        // 21. That gives x0 = (374 − 350)/21 = 24/21 and x1 = (385 − 340)/21 = 45/21.
        Close(new[] { 24 / 21.0, 45 / 21.0 }, p.LastSolution);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void NonLinearSolverTakesExactGaussNewtonStep(bool lineSearch, bool jacobFixed)
    {
        var p = Linear();
        // One iteration is allowed, and the linear problem must reach the optimum in that single
        // step under every combination tested.
        var solver = new NonLinearLSSolverBase(p) { UseLineSearch = lineSearch, IsJacobFixed = jacobFixed, MaxIterations = 1 };
        Assert.Equal(Codes.CriteriaReached, solver.RunEstimation());
        Close(new[] { 1.1, 2.1 }, p.LastSolution);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NonLinearSolverRejectsStepThatRaisesResiduals(bool lineSearch)
    {
        var p = Linear();
        // Negating the kernel turns the computed step away from the optimum, so the residuals
        // grow.
        p.Kernel = x => -new Matrix(new double[,] { { 1, 0 }, { 0, 1 }, { 1, 1 } });
        var solver = new NonLinearLSSolverBase(p) { UseLineSearch = lineSearch };
        Assert.Equal(Codes.ReductionNotReached, solver.RunEstimation());
        // The solution is expected to remain at the start (0, 0).
        Close(new double[] { 0, 0 }, p.LastSolution);
    }

    [Fact]
    public void NonLinearSolverWeightsEquations()
    {
        var p = new Problem(new double[] { 0, 0 })
        {
            // The fourth observation, 100, gets weight 0. The other three lie on 1 + 2x, so one
            // step without line search gives (1, 2) as if the fourth row were absent.
            Obs = new double[] { 1, 3, 5, 100 },
            Weights = new double[] { 1, 1, 1, 0 },
            Known = x => new[] { x[0], x[0] + x[1], x[0] + 2 * x[1], x[0] + 3 * x[1] },
            Kernel = x => new Matrix(new double[,] { { 1, 0 }, { 1, 1 }, { 1, 2 }, { 1, 3 } }),
        };
        new NonLinearLSSolverBase(p) { UseLineSearch = false, MaxIterations = 1 }.RunEstimation();
        Close(new double[] { 1, 2 }, p.LastSolution);
    }

    [Fact]
    public void NonLinearSolverStopsOnGradient()
    {
        // Noisy data: the residuals stay, so only the projected gradient can meet the test.
        var p = Exponential();
        // Noise alternates by index: +0.1 on even positions and −0.1 on odd ones.
        p.Obs = Y.Select((y, i) => y + (i % 2 == 0 ? 0.1 : -0.1)).ToArray();
        var solver = new NonLinearLSSolverBase(p) { StopCriterion = StopEvent.NormGradient };
        Assert.Equal(Codes.CriteriaReached, solver.RunEstimation());
        // Precision 1 allows for the shift that the noise causes in the optimum.
        Close(new[] { 2, 0.3 }, p.LastSolution, 1);
    }

    [Fact]
    public void NonLinearSolverRefusesUnknownEquationType()
    {
        var p = Linear();
        p.EquationType = LSEquationType.Unknown;
        // Any exception type is accepted.
        Assert.ThrowsAny<Exception>(() => new NonLinearLSSolverBase(p).RunEstimation());
    }

    [Fact]
    public void RansacRunsSetIterationsWithoutAdaptation()
    {
        var model = new RansacMeanValue(Sample, 0.3);
        // With adaptation off, the run is expected to use exactly MaxIteration iterations.
        var r = new Ransac(0.3) { AdaptiveIterationNumber = false, MaxIteration = 20 };
        r.Start(model);
        Assert.Equal(20, r.Iteration);
        Assert.Equal(5, r.InlierNumber);
        // the parallel iterations count every one of theirs
        r = new Ransac(0.3, true) { AdaptiveIterationNumber = false, MaxIteration = 50000 };
        r.Start(model);
        Assert.Equal(50000, r.Iteration);
    }

    [Fact]
    public void RansacStartsAfreshOnEachRun()
    {
        var r = new Ransac(0.3);
        r.Start(new RansacMeanValue(Sample, 0.3));
        // The second dataset has three inliers near 5, and the five inliers of the first run must
        // not carry over.
        r.Start(new RansacMeanValue(new[] { 5, 5.1, 4.9, 20 }, 0.3));
        Assert.Equal(3, r.InlierNumber);
        Assert.True(Math.Abs(r.BestParameters[0] - 5) < 0.3);
        foreach (var s in new[] { new Ransac(0.3), new Ransac(0.3, true) })
        {
            // a run on inliers alone lowers the iteration count to nothing; the next run starts from the set count
            s.Start(new RansacMeanValue(new[] { 5, 5, 5.05, 4.95 }, 0.3));
            Assert.Equal(RansacResults.OK, s.Start(new RansacMeanValue(new[] { 7, 7.1, 6.9, 20 }, 0.3)));
            Assert.Equal(3, s.InlierNumber);
        }
    }

    [Fact]
    public void RansacRefusesBadSettings()
    {
        // Each setting is rejected in its own case: a zero threshold, a MaxIteration of 1, a
        // percentage of 1 and an empty dataset.
        Assert.Throws<ArgumentException>(() => new Ransac(0));
        Assert.Throws<ArgumentException>(() => new Ransac().MaxIteration = 1);
        Assert.ThrowsAny<Exception>(() => new Ransac().SetMaxIterationByOutlierPercentage(1));
        Assert.ThrowsAny<Exception>(() => new Ransac().Start(new RansacMeanValue(new double[0], 1)));
    }

    /// <summary>A model whose every minimal solve fails; its residuals need a model.</summary>
    class UnsolvableModel : IRansac
    {
        public int RansacSampleSize => 1;
        public int RansacDataSetSize => 3;
        public bool UseMultipleSolutions => false;
        /// <summary>
        /// Every minimal solve yields a null parameter array.
        /// </summary>
        public void RansacMinParam(int[] indices, ref double[] param) => param = null;
        public void RansacMinParamMultiSolutions(int[] indices, out double[][] param) => param = null;
        /// <summary>
        /// This dereferences param, so calling it with the null from RansacMinParam would throw.
        /// </summary>
        public void RansacResiduals(double[] param, ref double[] residuals) => residuals[0] = param[0];
    }

    [Fact]
    public void RansacReportsFailureWhenNoSampleGivesAModel()
    {
        // The sequential and parallel variants are both checked, the latter with threshold 1.
        foreach (var r in new[] { new Ransac(), new Ransac(1, true) })
        {
            Assert.Equal(RansacResults.MaximumIterationReached, r.Start(new UnsolvableModel()));
            Assert.Null(r.BestParameters);
            Assert.Equal(0, r.InlierNumber);
        }
    }

    [Fact]
    public void GuidedMatchReportsIterationCap()
    {
        // Values 0..9 from 0 with threshold 3 need three passes to settle at 2.
        var model = new MeanModel { Values = Enumerable.Range(0, 10).Select(i => (double)i).ToArray() };
        // Trace: from 0, the inliers are 0..2 with mean 1; then 0..3 with mean 1.5; then 0..4 with
        // mean 2. At 2, the value 5 is exactly 3 away and stays out, so the set is stable. A cap
        // of 2 stops before that.
        var gm = new GuidedMatch(3, new[] { 0.0 }) { MaxIteration = 2 };
        Assert.Equal(GuidedMatchResults.MaximumIterationReached, gm.Start(model));
        gm.MaxIteration = 10;
        Assert.Equal(GuidedMatchResults.OK, gm.Start(model));
        Assert.Equal(5, gm.InlierNumber);
    }

    /// <summary>Estimates 1, 2, 3, 4 in turn; parameter k leaves Counts[k] of ten items as inliers.</summary>
    class ScriptedMatch : IGuidedMatch
    {
        /// <summary>
        /// The array is indexed by the parameter value, so parameters 0..4 give 2, 5, 3, 4 and 4
        /// inliers.
        /// </summary>
        static readonly int[] Counts = { 2, 5, 3, 4, 4 };
        int calls;
        public int GuidedMatchDataSetSize => 10;
        public int RansacSampleSize => 1;
        public double GuidedMatchResiduals(double[] param, ref double[] residual)
        {
            // The first Counts[k] items get residual 0 and the rest get 1, so a 0.5 threshold
            // splits them exactly. The returned summary is always 0.
            for (int i = 0; i < 10; i++) residual[i] = i < Counts[(int)param[0]] ? 0 : 1;
            return 0;
        }
        /// <summary>
        /// The first estimate is 1, then 2, 3 and so on, regardless of the inlier indices.
        /// </summary>
        public void GuidedMatchEstimateParam(int[] inlierIndex, ref double[] param) => param = new double[] { ++calls };
        public void SetInlier(int[] inlierIndex) { }
    }

    [Fact]
    public void GuidedMatchKeepsLargestInlierSet()
    {
        var gm = new GuidedMatch(0.5, new[] { 0.0 });
        gm.Start(new ScriptedMatch());
        // Parameter 1 gave the 5 inliers. Later estimates with fewer inliers must not replace it.
        Assert.Equal(new[] { 1.0 }, gm.BestParameters);
        Assert.Equal(5, gm.InlierNumber);
    }

    /// <summary>Keeps every item but returns larger residuals on each call.</summary>
    class GrowingResiduals : ISVDEstimation<double[], double>
    {
        int calls;
        public double[] EstimateSVD(IEnumerable<double> inlier, IEnumerable<double> dataset, out double[] residuals)
        {
            calls++;
            // Every item gets the same residual 0.01·calls, and the result is the call count.
            residuals = dataset.Select(v => 0.01 * calls).ToArray();
            return new double[] { calls };
        }
    }

    [Fact]
    public void IterativeSVDStopsWhenResidualsGrow()
    {
        // The second call returns larger residuals, so the solver keeps the first result after one
        // iteration.
        var svd = new IterativeSVD<double[], double>(new GrowingResiduals(), Sample, null, 1);
        Assert.Equal(1, svd.Iterations);
        Assert.Equal(new double[] { 1 }, svd.Result);
    }

    [Fact]
    public void IterativeSVDAcceptsInlierRefit()
    {
        // The refit to the four inliers raises the mean residual of all five values, outlier included.
        var svd = new IterativeSVD<double[], double>(new MeanModel(), new[] { 1, 1.1, 0.9, 5, 1.05 }, new[] { 1, 1.1 }, 0.5);
        // The refit is (1 + 1.1 + 0.9 + 1.05)/4 = 1.0125. The mean residual over all five goes
        // from 0.84 at 1.05 to 0.8475 here.
        Assert.Equal(1.0125, svd.Result[0], 10);
        Assert.Equal(new[] { 1, 1.1, 0.9, 1.05 }, svd.Inlier);
    }

    [Fact]
    public void SolverParamFileKeepsCombinedMethodAndSingleDelta()
    {
        var a = new SolverParam { SolveMethod = Method.Ransac | Method.SVD, StopCriteria = StopEvent.DeltaSolution, Index2Track = new[] { 1, 3 } };
        a.MultiDeltaStopVal = new[] { 0.1, 0.2 };
        // The single value is set last, and after loading it is expected to win over the earlier
        // per-index values.
        a.DeltaStopVal = 0.5;
        string file = Path.GetTempFileName();
        a.Save(file);
        var b = SolverParam.Load(file);
        File.Delete(file);
        // The combined method flags are expected to survive the file unchanged.
        Assert.Equal((Method.Ransac | Method.SVD, false, 0.5), (b.SolveMethod, b.MultiDelta, b.DeltaStopVal));
    }

    [Fact]
    public void SolverParamIndexRules()
    {
        var idx = new[] { 1, 2 };
        var sp = new SolverParam { Index2Track = idx };
        // Setting Index2Track must leave the caller's array unchanged.
        Assert.Equal(new[] { 1, 2 }, idx);
        Assert.Equal(new[] { 1, 2 }, sp.Index2Track);
        // One delta for two tracked indices throws OverflowException.
        Assert.Throws<OverflowException>(() => sp.MultiDeltaStopVal = new[] { 0.1 });
        sp.StopCriteria = StopEvent.NoEvent;
        // NoEvent is not kept and reads back as NormGradient.
        Assert.Equal(StopEvent.NormGradient, sp.StopCriteria);

        string file = Path.GetTempFileName();
        new SolverParam { IterMax = 0 }.Save(file);
        // GetTempFileName created the file empty, so a length of 0 shows that Save wrote nothing
        // for IterMax 0.
        Assert.Equal(0, new FileInfo(file).Length);
        File.Delete(file);
    }
}
