#region Using directives

using System;

using System.Linq;
using System.Text;


using Algebra;
using Common;
using UnitConversion = Common.UnitConversion;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

#endregion

namespace Geometry
{
    /// <summary>
    /// Definition of the class Rotation3D.
    /// </summary>
    public class Rotation3D : Transform3D
    {
        public static AngleUnit angleTypeDefault = AngleUnit.Degrees;

        public static Rotation3D im2pix = new Rotation3D(180, 0, 0, AngleUnit.Degrees);

        private const double rad2grad = 200 / Math.PI;
        private const double rad2deg = 57.29577951308232;

        private double omega;
        private double fi;
        private double kappa;
        private AngleUnit angType;

        private Matrix rotMat;
        private string name;

        #region Public Properties  

        public AngleUnit DefaultAngleType { get => angleTypeDefault; set { angleTypeDefault = value; } }
        private double angleFactor
        {
            get
            {
                switch (angType)
                {
                    case AngleUnit.Degrees:
                        return rad2deg;
                    case AngleUnit.Gradians:
                        return rad2grad;
                    case AngleUnit.Radians:
                        return 1.0;
                    default:
                        throw new Exception("Angle type not yet implemented");
                }
            }
        }

        public AngleUnit AngType { get => angType; set { angType = value; } }
        public double Omega
        {
            get { return omega * angleFactor; }
            set { omega = value / angleFactor; UpdateRotMatrix(); }
        }
        public double Fi
        {
            get { return fi * angleFactor; }
            set { fi = value / angleFactor; UpdateRotMatrix(); }
        }
        public double Kappa
        {
            get { return kappa * angleFactor; }
            set { kappa = value / angleFactor; UpdateRotMatrix(); }
        }

        [XmlIgnore]
        public double Yaw
        {
            get { return Math.Atan2(rotMat[0, 1], rotMat[0, 0]); }
        }

        [XmlIgnore]
        public double Pitch
        {
            get { return Math.Asin(-rotMat[0, 2]); }
        }

        [XmlIgnore]
        public double Roll
        {
            get { return Math.Atan2(rotMat[1, 2], rotMat[2, 2]); }
        }

        [XmlIgnore]
        public double X
        {
            get { return Math.Atan2(rotMat[1, 2], rotMat[2, 2]) * angleFactor; }
        }

        [XmlIgnore]
        public double Y
        {
            get { return Math.Asin(-rotMat[0, 2]) * angleFactor; }
        }

        [XmlIgnore]
        public double Z
        {
            get { return Math.Atan2(rotMat[0, 1], rotMat[0, 0]) * angleFactor; }
        }

        [NotMapped]
        [XmlIgnore]
        public Matrix RotationMatrix
        {
            get { return rotMat; }
            set
            {
                omega = Math.Atan2(-value[2, 1], value[2, 2]);
                fi = Math.Asin(value[2, 0]);
                kappa = Math.Atan2(-value[1, 0], value[0, 0]);
                UpdateRotMatrix();
            }
        }

        [NotMapped]
        [XmlIgnore]
        public Rotation3D InverseRotation
        {
            get
            {
                Rotation3D R = new Rotation3D();
                R.RotationMatrix = rotMat.Trans();
                R.angType = angType;
                return R;
            }
        }

        [XmlIgnore]
        public string Name { get => name; set { name = value; } }

        #endregion

        #region Constructors

        public Rotation3D() : this(0, 0, 0) { transformationType = TransfType.Rotation; }

        /// <summary>
        /// Constructs a 3D rotation passing the three rotation angles. The angles are assumed to be in the default angle type.
        /// </summary>
        /// <param name="O">rotation around X axis (Omega)</param>
        /// <param name="F">rotation around Y axis (Phi)</param>
        /// <param name="K">rotation around Z axis (kappa)</param>
        
        public Rotation3D(double O, double F, double K)
        {
            transformationType = TransfType.Rotation;
            angType = angleTypeDefault;
            this.omega = O / angleFactor;
            this.fi = F / angleFactor;
            this.kappa = K / angleFactor;
            UpdateRotMatrix();
        }

        /// <summary>
        /// Constructs a 3D rotation passing the three rotation angles and the angle type asumed.
        /// </summary>
        /// <param name="O">rotation around X axis (Omega) in chosen angle type</param>
        /// <param name="F">rotation around Y axis (Phi) in chosen angle type</param>
        /// <param name="K">rotation around Z axis (kappa) in chosen angle type</param>
        /// <param name="angleUnit2Use">angle type to be used i.e. degrees, radians or grads</param>
        public Rotation3D(double O, double F, double K, AngleUnit angleUnit2Use)
        {
            transformationType = TransfType.Rotation;
            angType = angleUnit2Use;
            this.omega = O / angleFactor;
            this.fi = F / angleFactor;
            this.kappa = K / angleFactor;
            UpdateRotMatrix();
        }


        public Rotation3D(Matrix RotationMatrix)
        {
            transformationType = TransfType.Rotation;
            this.RotationMatrix = RotationMatrix;
        }

        /// <summary>
        /// Constructs a 3D rotation passing the rotaion about a 3D vector
        /// </summary>
        /// <param name="axis">3D vector about wich the rotation is done.</param>
        /// <param name="angle">rotation angle</param>
        /// <param name="angleUnit">unit of the rotation angle</param>
        public Rotation3D(Versor3D axis, double angle, AngleUnit angleUnit = AngleUnit.Degrees)
        {
            transformationType = TransfType.Rotation;
            double ang2use= UnitConversion.Convert(angle, angleUnit, AngleUnit.Radians);
            
            double sinTeta = Math.Sin(ang2use);
            double cosTeta = Math.Cos(ang2use);

            Matrix A = new Matrix(3, 3);

            A[0, 0] = cosTeta + axis[0] * axis[0] * (1 - cosTeta);
            A[0, 1] = axis[0] * axis[1] * (1 - cosTeta) - axis[2] * sinTeta;
            A[0, 2] = axis[0] * axis[2] * (1 - cosTeta) + axis[1] * sinTeta;

            A[1, 0] = axis[0] * axis[1] * (1 - cosTeta) + axis[2] * sinTeta;
            A[1, 1] = cosTeta + axis[1] * axis[1] * (1 - cosTeta);
            A[1, 2] = axis[1] * axis[2] * (1 - cosTeta) - axis[0] * sinTeta;

            A[2, 0] = axis[0] * axis[2] * (1 - cosTeta) - axis[1] * sinTeta;
            A[2, 1] = axis[1] * axis[2] * (1 - cosTeta) + axis[0] * sinTeta;
            A[2, 2] = cosTeta + axis[2] * axis[2] * (1 - cosTeta);

            this.RotationMatrix = A;

        }

        /// <summary>
        /// Constructs a 3D rotation passing the 3x3 rotation matrix R Math.NET
        /// </summary>
        /// <param name="R">3x3 rotation matrix</param>
        public Rotation3D(MathNet.Numerics.LinearAlgebra.Matrix<double> R)
        {

            if (R.RowCount != 3 || R.ColumnCount != 3)
                throw new Exception();

            Matrix matR = new Matrix(3,3);

            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) matR[i, j] = R[i, j];
            
            transformationType = TransfType.Rotation;

            this.RotationMatrix = matR;

        }

        #endregion

        private void UpdateRotMatrix()
        {
            rotMat = new Matrix(3, 3);

            rotMat[0, 0] = Math.Cos(fi) * Math.Cos(kappa);
            rotMat[0, 1] = Math.Sin(omega) * Math.Sin(fi) * Math.Cos(kappa) + Math.Cos(omega) * Math.Sin(kappa);
            rotMat[0, 2] = -Math.Cos(omega) * Math.Sin(fi) * Math.Cos(kappa) + Math.Sin(omega) * Math.Sin(kappa);

            rotMat[1, 0] = -Math.Cos(fi) * Math.Sin(kappa);
            rotMat[1, 1] = -Math.Sin(omega) * Math.Sin(fi) * Math.Sin(kappa) + Math.Cos(omega) * Math.Cos(kappa);
            rotMat[1, 2] = Math.Cos(omega) * Math.Sin(fi) * Math.Sin(kappa) + Math.Sin(omega) * Math.Cos(kappa);

            rotMat[2, 0] = Math.Sin(fi);
            rotMat[2, 1] = -Math.Sin(omega) * Math.Cos(fi);
            rotMat[2, 2] = Math.Cos(omega) * Math.Cos(fi);

            h.SetSubMatrix(0, 2, 0, 2, rotMat.matrix);

            invH.SetSubMatrix(0, 2, 0, 2, rotMat.Trans().matrix);
        }

        public Rotation3D Clone()
        {
            return new Rotation3D(Omega, Fi, Kappa, this.AngType);
        }

        /// <summary>
        /// Applies a 3D rotation to the 3D vector X
        /// </summary>
        /// <param name="X">3D point to be rotated</param>
        /// <returns>The resulting point after the rotation</returns>
        public override PointFloat3D Apply(PointFloat3D X)
        {
            Matrix m = new Matrix(new double[] { X.X, X.Y, X.Z });
            Matrix r = this.RotationMatrix * m;
            return new PointFloat3D((float)r.matrix[0, 0], (float)r.matrix[1, 0], (float)r.matrix[2, 0]);
        }

        /// <summary>
        /// Combines the rotation R with the inverse of this rotation
        /// </summary>
        /// <param name="R">rotation to be combined</param>
        /// <returns>The resulting rotation</returns>
        public Rotation3D Apply(Rotation3D R)
        {
            return new Rotation3D(R.RotationMatrix * this.RotationMatrix.Trans());
        }

        /// <summary>
        /// Applies a 3D rotation to the array of 3D vectors X 
        /// </summary>
        /// <param name="X">3D points array to be rotated</param>
        /// <returns>The resulting array of 3D points after the rotation</returns>
        public PointFloat3D[] Apply(PointFloat3D[] X)
        {
            int numPts = X.Length;
            PointFloat3D[] result = new PointFloat3D[numPts];
            for (int i = 0; i < numPts; i++) result[i] = this.Apply(X[i]);
            return result;
        }

        /// <summary>
        /// Applies a 3D rotation to a 3D ground (or survey) point X 
        /// </summary>
        /// <param name="X">3D ground point to be rotated</param>
        /// <returns>The resulting ground point after the rotation</returns>
        public override GroundPoint Apply(GroundPoint X)
        {
            Matrix y = (Matrix)X;
            Matrix r = this * y;
            GroundPoint P = new GroundPoint(r[0], r[1], r[2]);
            P.Name = X.Name;
            P.Id = X.Id;
            return P;
        }

        /// <summary>
        /// Applies a 3D rotation to an array of  3D ground points X 
        /// </summary>
        /// <param name="X">3D point to be rotated</param>
        /// <returns>The resulting ground points after the rotation</returns>
        public GroundPoint[] Apply(GroundPoint[] X)
        {

            int numPts = X.Length;
            GroundPoint[] result = new GroundPoint[numPts];
            for (int i = 0; i < numPts; i++) result[i] = this.Apply(X[i]);
            return result;
        }

        /// <summary>
        /// Applies a 3D rotation to a point cloud
        /// </summary>
        /// <param name="X">point cloud</param>
        /// <returns>The resulting ground points after the rotation</returns>
        public PointCloud Apply(PointCloud X)
        {
            return new PointCloud(this.Apply(X.ToArray()));
        }


        public static Matrix operator *(Rotation3D lhs, Matrix rhs)
        {
            return lhs.rotMat * rhs;
        }

        #region Rotation3d transform operators

        /// <summary>
        /// Rotates the 3D vector passed as argument
        /// </summary>
        /// <param name="lhs">Rotation</param>
        /// <param name="rhs">3D versor</param>
        /// <returns>The resulting rotated 3D vector</returns>
        public static Versor3D operator *(Rotation3D lhs, Versor3D rhs)
        {
            Matrix R = lhs.rotMat * new Matrix((double[])rhs);
            return new Versor3D(R.matrix[0, 0], R.matrix[1, 0], R.matrix[2, 0]);
        }

        public static Rotation3D operator *(Rotation3D lhs, Rotation3D rhs)
        {
            Rotation3D newRot = new Rotation3D();
            newRot.RotationMatrix = lhs.rotMat * rhs.rotMat;
            return newRot;
        }


        #endregion

        #region Rotation related static methods

        public static Rotation3D FromQuaternion(Matrix Q)
        {
            Matrix R = new Matrix(new double[,]
                    {{(Q[0]*Q[0] + Q[1]*Q[1] - Q[2]*Q[2] - Q[3]*Q[3]), (2*Q[1]*Q[2] - 2*Q[0]*Q[3]    ), (2*Q[1]*Q[3] + 2*Q[0]*Q[2]    ) },
                     {(2*Q[1]*Q[2] + 2*Q[0]*Q[3]    ), (Q[0]*Q[0] - Q[1]*Q[1] + Q[2]*Q[2] - Q[3]*Q[3]), (2*Q[2]*Q[3] - 2*Q[0]*Q[1]    ) },
                     {(2*Q[1]*Q[3] - 2*Q[0]*Q[2]    ), (2*Q[2]*Q[3] + 2*Q[0]*Q[1]    ), (Q[0]*Q[0] - Q[1]*Q[1] - Q[2]*Q[2] + Q[3]*Q[3])} });

            return new Rotation3D(R);
        }

        public static Rotation3D FromQuaternion(double[] Q)
        {
            return FromQuaternion(new Matrix(Q));
        }

        public static Rotation3D FromXYZAngles(double x, double y, double z, Common.AngleUnit unit2Use = AngleUnit.Degrees)
        {
            Rotation3D X = new Rotation3D(x, 0, 0, unit2Use);
            Rotation3D Y = new Rotation3D(0, y, 0, unit2Use);
            Rotation3D Z = new Rotation3D(0, 0, z, unit2Use);
            return X*Y*Z;
        }

        #endregion

        #region Object Methods

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;
            const double eps = 1e-323;
            Rotation3D r2comp = (Rotation3D)obj;
            return (Math.Abs(r2comp.omega - this.omega) < eps && Math.Abs(r2comp.fi - this.fi) < eps && Math.Abs(r2comp.kappa - this.kappa) < eps);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("O: {0}; F: {1}; K: {2}", this.Omega.ToString("F03"), this.Fi.ToString("F03"), this.Kappa.ToString("F03"));
        }

        #endregion

        #region Static methods

        public static Rotation3D FromArray(double[] parameters)
        {
            Matrix R = new Matrix(3, 3);
            int id = 0;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    R.matrix[i, j] = parameters[id++];

            return new Rotation3D(R);
        }

        public static Rotation3D Estimate(PointFloat3D[] pt2use1, PointFloat3D[] pt2use2)
        {
            Rotation3DEstimation rotEstim = new Rotation3DEstimation(pt2use1, pt2use2, Solver.Method.AIU, null);
            return rotEstim.Rotation;
        }


        #endregion
    }
}
