/*
 * Defines the codes and options shared by the solvers, and NonLinearLSSolverBase, an iterative
 * solver that drives an INonLinearLS problem object. The problem object keeps LastSolution as the
 * accepted iterate and CurrentSolution as the trial one. It supplies residual norms, normal
 * matrices and normalized residuals, and returns a negative or null value when it has none, so the
 * solver falls back to its own computation. Each pass invalidates the object's cached values,
 * solves the normal system for a step, tries it in EvalRed and then checks the stop criterion; the
 * settings round-trip through a binary stream in one fixed order.
 */
using System;
using System.IO;
using Algebra;

namespace Solver
{
    /// <summary>
    /// Mixed is the bitwise union of Observation and Condition: 0x1 | 0x2 = 0x3.
    /// </summary>
    [Flags]
    public enum LSEquationType : int
    {
        Unknown = 0x0,
        Observation = 0x1,
        Condition = 0x2,
        Mixed = 0x3,
        /// <summary>
        /// Gauss-Helmert model: the mixed model.
        /// </summary>
        GaussHelmert = Mixed,
    }

    public enum LSModuleType
    {
        NonLinearParameterEstimation
        ,
        Interpolation
        ,
        ANN
        ,
        SVM
        ,
        SVD
    }
    
    public enum SolverType
    {
        GaussMarkov,
        NormalGuide
    }

    public enum Codes
    {
        NotEstimated,
        CriteriaReached,
        ReductionNotReached,
        MaxIterationReached,
        EstimationInProgress,
    }
    /// <summary>
    /// For iterative steps terminaing criterions
    /// </summary>
    public enum StopEvent
    {
        /// <summary>
        /// No criterion chosen (an unselected list).
        /// </summary>
        NoEvent = -1,
        /// <summary>
        /// Norm of the gradient is smaller than some given value.
        /// </summary>
        NormGradient,
        /// <summary>
        /// for a specific solution is smaller than some given values.
        /// </summary>
        DeltaSolution, 
        /// <summary>
        /// for a specific number of iterations is reached.
        /// </summary>
        Iteration
    }

    public interface INLLeastSquares : Algebra.IParams
    {
        int nPar { get; }
        int nObs { get; }
        bool[] LSActiveParameters { get; set; }
        SolverParam SolverParameters { get; set; }
        Algebra.Matrix InitialGuess { get; set; }
        void EstObs(Algebra.Matrix solution);

        LSEquationType EquationType { get; }

        bool IsJacobianNumerical { get; set; }
    }

	public partial class NonLinearLSSolverBase
    {
        #region Public Members
        /// <summary>
        /// Matrix inversion method.
        /// </summary>
        public Algebra.InverseMethod InverseCalculationMethod { get; set; }
        public StopEvent StopCriterion;
        /// <summary>
        /// Perform a line search operation for the optimal step length reduction.
        /// </summary>
        public bool UseLineSearch { get; set; }
        /// <summary>
        /// Fix the Normal matrix calculation once the coefficient matrix is obtailed.
        /// </summary>
        public bool IsJacobFixed { get; set; }

        /// <summary>
        /// Epsilon value for termination criterion.
        /// </summary>
        public double StopEps { get; set; }
        /// <summary>
        /// mu value, only used in line search.
        /// </summary>
        public double Mu { get; set; }
        /// <summary>
        /// Minimal alpha value for line search.
        /// </summary>
        public double MinAlpha { get; set; }
        /// <summary>
        /// Current iteration.
        /// </summary>
        public int Iteration { get; set; }
        /// <summary>
        /// Maximum allowed iteration.
        /// </summary>
        public int MaxIterations { get; set; }

        #endregion
        #region Protected Members

        protected double f;
        protected double ptgrad = 0;         // point-gradient
        protected int activePar = 0;
        protected Matrix solution;
        protected INonLinearLS estimationClass;

        #endregion
        /// <summary>
        /// Defaults are line search on, Mu 0.25, MinAlpha 0.01, at most 50 iterations, StopEps
        /// 0.001, and stopping on the iteration count.
        /// </summary>
        public NonLinearLSSolverBase(INonLinearLS estimationClass)
        {
            this.estimationClass = estimationClass;
            UseLineSearch = true;

            Mu = 0.25;
            MinAlpha = 1e-2;
            MaxIterations = 50;
            StopEps = 0.001;
            StopCriterion = StopEvent.Iteration;
        }
        public NonLinearLSSolverBase Clone(INonLinearLS estimationClass)
        {
            var newObj = Clone();
            newObj.estimationClass = estimationClass;
            return newObj;
        }
        /// <summary>
        /// MemberwiseClone copies the settings and keeps the same estimationClass reference; only
        /// the solution matrix is cleared. The overload above then points the copy at another
        /// problem.
        /// </summary>
        public NonLinearLSSolverBase Clone()
        {
            var newObj = MemberwiseClone() as NonLinearLSSolverBase;
            newObj.solution = default(Matrix);
            return newObj;
        }
		public Codes RunEstimation()
        {
            // Iteration restarts at zero on every call. Unknown, or any unlisted equation type,
            // throws.
            Iteration = 0;
            switch (estimationClass.EquationType)
            {
                case LSEquationType.Unknown:
                    throw new Exception();
                case LSEquationType.Observation:
                    return RunEstimation_Observation();
                case LSEquationType.Condition:
                    return RunEstimation_Condition();
                case LSEquationType.Mixed:
                    return RunEstimation_Mixed();
                default:
                    throw new Exception();
            }
		}
        /// <summary>
        /// Observation equation solving process.
        /// </summary>
        /// <returns>Result code of the estimation.</returns>
        private Codes RunEstimation_Observation()
        {
            var ret = Codes.EstimationInProgress;

            double[] residual;
            Matrix jacobian;
            ILinearSolver normalMatrix = null;

            // A negative norm from the problem object means it has none, so the residuals are
            // computed here. Either way, f is half the sum of squared residuals.
            f = 0.5 * estimationClass.GetResidualNorm();
            if (f < 0)
                f = 0.5 * GetResiduals(out residual);

            // With a fixed Jacobian, the normal matrix is fetched once before the loop and reused
            // on every pass.
            if (IsJacobFixed)
            {
                estimationClass.InvalidateSolution();
                normalMatrix = estimationClass.GetNormalMatrix();
                if (normalMatrix == null || normalMatrix.isNull)
                    normalMatrix = GetNormalMatrix(out jacobian);
            }

            while (true)
			{
                Iteration++;
                // Invalidating first makes the problem object recompute its matrices at the
                // iterate accepted on the previous pass.
                estimationClass.InvalidateSolution();

                if (!IsJacobFixed)
                {
                    normalMatrix = estimationClass.GetNormalMatrix();
                    if (normalMatrix == null || normalMatrix.isNull)
                        normalMatrix = GetNormalMatrix(out jacobian);
                }

                var NR = estimationClass.GetNormalizedResidual();
				if (NR == null)
                    NR = GetNormalizedResidual();
                solution = normalMatrix.Solve(NR, InverseCalculationMethod);

                if (UseLineSearch)
                    ptgrad = -Matrix.Dot(solution, NR);

                // The step is tried before the stop test, so the criterion is judged on the
                // updated iterate.
                ret = EvalRed();
                if (ret == Codes.ReductionNotReached)
                    return ret;

                switch (StopCriterion)
                {
                    case StopEvent.DeltaSolution: // Norm(Sol)
                        if (CheckDeltaSolutionCriterion())
                            return Codes.CriteriaReached;
                        break;
                    case StopEvent.Iteration: // Iter
                        // With the Iteration criterion, reaching MaxIterations returns
                        // CriteriaReached, so the MaxIterationReached check below only matters for
                        // the other criteria.
                        if (Iteration >= MaxIterations)
                            return Codes.CriteriaReached;
                        break;
                    case StopEvent.NormGradient: // Gradient
                        double projF = normalMatrix.ProjectedResidual(solution);
                        if (projF <= StopEps * (1.0 + Math.Sqrt(2 * f)))
                            return Codes.CriteriaReached;
                        break;
                    default:
                        break;
                }

                if (Iteration >= MaxIterations)
                    return Codes.MaxIterationReached;
            }
        }
        /// <summary>
        /// Evaluate the residual.
        /// </summary>
        /// <returns>Residual of an iteration.</returns>
		private double GetResiduals(out double[] residuals)
		{
            double[] tobs = estimationClass.GetObservationVector(); // starts TObs
            if (tobs == null)
                throw new Exception();

            // evaluates estimated observations
            double[] eKnownVec = estimationClass.GetKnownVector();

            int nObs = tobs.Length;

            // Residual i is the observation minus the known-vector value, and the result is rt·P·r,
            // P the weight of the normal system: unweighted residuals {3, 4} give 25. The known
            // vector must have at least as many entries as the observations.
            residuals = new double[nObs];
            for (int i = 0; i < nObs; i++)
                residuals[i] = tobs[i] - eKnownVec[i];

            return Matrix.Dot(residuals, GetEquationWeight(nObs) * residuals);
		}

        private double GetResiduals()
        {
            double[] res;
            return GetResiduals(out res);
        }
        /// <summary>
        /// Evaluate whether the step length reduction has been done successfully.
        /// </summary>
		private Codes EvalRed()
		{
            double reqRed = 0.0;
            double[] bestSolution = null;
            if (UseLineSearch)
            {
                reqRed = Mu * (-ptgrad);
                double alpha = 1;
                double maxRed = double.MinValue;
                // Each trial starts from LastSolution and scales the step; with MinAlpha 0.01 the
                // lengths tried are 1, 0.5, ..., 0.015625. A trial is accepted at once if the drop
                // in f is at least reqRed times alpha.
                while ( alpha > MinAlpha)
                {
                    estimationClass.CurrentSolution = new Matrix(estimationClass.LastSolution) + alpha * solution;
                    estimationClass.InvalidateResiduals();
                    double newf = 0.5 * estimationClass.GetResidualNorm();
                    if (newf < 0)
                        newf = 0.5 * GetResiduals();
                    double red = f - newf;

                    if (red > maxRed)
                    {
                        maxRed = red;
                        bestSolution = estimationClass.CurrentSolution;
                    }

                    if (red >= reqRed * alpha) // found a reduction
                    {
                        estimationClass.LastSolution = estimationClass.CurrentSolution;
                        f = newf;
                        return Codes.EstimationInProgress;
                    }
                    alpha /= 2;
                }
                // When no trial met the test but some lowered f, the best of them becomes
                // LastSolution, yet the method still reports ReductionNotReached and the run
                // stops.
                if (maxRed > 0)
                    estimationClass.LastSolution = bestSolution;
            }
            else // NO Line Search
            {
                // Without line search, the full step is taken once and kept only if it lowers f
                // strictly.
                estimationClass.CurrentSolution = new Matrix(estimationClass.LastSolution) + solution;
                estimationClass.InvalidateResiduals();
                double newf = 0.5 * estimationClass.GetResidualNorm();
                if (newf < 0)
                    newf = 0.5 * GetResiduals();
                if (newf < f)
                {
                    estimationClass.LastSolution = estimationClass.CurrentSolution;
                    f = newf;
                    return Codes.EstimationInProgress;
                }
            }
            //-- if no improvement ...
            estimationClass.CurrentSolution = estimationClass.LastSolution;
            return Codes.ReductionNotReached;
        }

        /// <summary>
        /// Enums are stored by name and the fields in a fixed order. FromBinary reads them back in
        /// the same order, so the two methods must change together.
        /// </summary>
        public virtual void ToBinary(BinaryWriter bw)
        {
            bw.Write(InverseCalculationMethod.ToString());
            bw.Write(StopCriterion.ToString());
            bw.Write(UseLineSearch);
            bw.Write(IsJacobFixed);

            bw.Write(StopEps);
            bw.Write(Mu);
            bw.Write(MinAlpha);
            bw.Write(MaxIterations);
        }
        /// <summary>
        /// Enum.Parse throws if a stored name no longer exists in the enum.
        /// </summary>
        public static void FromBinary(BinaryReader br, NonLinearLSSolverBase solver)
        {
            solver.InverseCalculationMethod = (InverseMethod) Enum.Parse( typeof(InverseMethod),br.ReadString());
            solver.StopCriterion = (StopEvent) Enum.Parse( typeof(StopEvent),br.ReadString());
            solver.UseLineSearch = br.ReadBoolean();
            solver.IsJacobFixed = br.ReadBoolean();

            solver.StopEps = br.ReadDouble();
            solver.Mu = br.ReadDouble();
            solver.MinAlpha = br.ReadDouble();
            solver.MaxIterations = br.ReadInt32();
        }
	}
}
