using System;
using Algebra;

namespace Geometry {
    /// <summary>
    /// The projective point defination in 2D and contained the coordinates.
    /// This Class for use in Adjust Computation (improved speed!)
    /// </summary>
    public class PointF2D : PointFloat2D {
        /// <summary>
        /// Class Member: Normalization factor
        /// </summary>
        protected float hw;

        #region Data Access / Modification

        /// <summary>
        /// The cartesian coordinates of the point
        /// </summary>
        public float[] Pt {
            get {
                return new float[]{
        hx / hw,
        hy / hw
      };
            }
            set {
                hx = value[0];
                hy = value[1];
                hw = 1.0f;
            }
        }

        /// <summary>
        /// The projective coordinates of the point
        /// </summary>
        public float[] HPt {
            get {
                return new float[]{
        hx,
        hy,
        hw
      };
            }
            set {
                hx = value[0];
                hy = value[1];
                hw = value[2];
            }
        }

        /// <summary>
        /// x normalized
        /// </summary>
        public new float X {
            get {
                return hx / hw;
            }
            set {
                hx = value * hw;
            }
        }

        /// <summary>
        /// y normalized
        /// </summary>
        public new float Y {
            get {
                return hy / hw;
            }
            set {
                hy = value * hw;
            }
        }

        /// <summary>
        /// normalization factor
        /// </summary>
        public float W {
            get {
                return hw;
            }
            set {
                hw = value;
            }
        }

        #endregion Data Access / Modification


        #region Constructors

        /// <summary>
        /// Standard constructor
        /// </summary>
        public PointF2D( ) : base() {
            hw = 1.0f;
        }

        /// <summary>
        /// X,Y constructor: W = 1.0
        /// </summary>
        /// <param name="x">
        /// the x coordinate
        /// </param>
        /// <param name="y">
        /// the y coordinate
        /// </param>
        public PointF2D( float x, float y ) {
            hx = x;
            hy = y;
            hw = 1;
        }

        /// <summary>
        /// X,Y constructor
        /// </summary>
        /// <param name="x">
        /// the x coordinate
        /// </param>
        /// <param name="y">
        /// the y coordinate
        /// </param>
        /// <param name="w">
        /// the normalization factor
        /// </param>
        public PointF2D( float x, float y, float w ) {
            hx = x;
            hy = y;
            hw = w;
        }

        /// <summary>
        /// 2d or 3d array constructor
        /// </summary>
        /// <param name="point">
        /// the array with coordinates
        /// </param>
        public PointF2D( float[] point ) {
            switch( point.Length ) {
                case 2:
                    hx = point[0];
                    hy = point[1];
                    hw = 1.0f;
                    break;
                case 3:
                    hx = point[0];
                    hy = point[1];
                    hw = point[2];
                    break;
                default:
                    throw new ArgumentException( "Coordinate dimensions is not correct" );
            }
        }

        /// <summary>
        /// 2d or 3d array constructor
        /// </summary>
        /// <param name="point">
        /// the array with coordinates
        /// </param>
        public PointF2D( Matrix point ) {
            if( !point.isVector )
                throw new ArgumentException( "You need to use a 2/3 length vector!" );

            switch( point.Length ) {
                case 2:
                    hw = 1.0f;
                    break;
                case 3:
                    hw = (float)point[2];
                    break;
                default:
                    throw new ArgumentException( "You need to use a 2/3 length vector!" );
            }
            hx = (float)point[0];
            hy = (float)point[1];
        }

        #endregion Constructors


        #region Operators


        /// <summary>
        /// Implements implicit conversion for type PointF2D
        /// </summary>
        /// <param name="pt"></param>
        public static implicit operator PointF2D( System.Drawing.PointF pt ) {
            return new PointF2D( pt.X, pt.Y );
        }

        /// <summary>
        /// Implements implicit conversion for type PointF2D
        /// </summary>
        /// <param name="pt"></param>
        public static implicit operator PointF2D( System.Drawing.Point pt ) {
            return new PointF2D( pt.X, pt.Y );
        }

        /// <summary>
        /// Implements explicit conversion for type PointF2D
        /// </summary>
        /// <param name="pt"></param>
        public static explicit operator PointF2D( PointD2D pt ) {
            return new PointF2D( (float)pt.X, (float)pt.Y );
        }

        /// <summary>
        /// Uses the Pt property to determine equality.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        public static bool operator ==( PointF2D lhs, PointF2D rhs ) {
            if( ((object)lhs) == null || ((object)rhs) == null ) { return ((object)lhs) == ((object)rhs); }
            return (lhs.X == rhs.X & lhs.Y == rhs.Y);
        }


        /// <summary>
        /// Uses the Pt property to determine equality.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        public static bool operator !=( PointF2D lhs, PointF2D rhs ) {
            if( ((object)lhs) == null || ((object)rhs) == null ) { return ((object)lhs) != ((object)rhs); }
            return !(lhs.X == rhs.X & lhs.Y == rhs.Y);
        }

        /// <summary>
        /// translate
        /// </summary>
        /// <param name="x">
        /// array of points
        /// </param>
        /// <param name="P">
        /// translation Vector
        /// </param>
        public static PointF2D[] operator +( PointF2D[] x, PointF2D P ) {
            int n = x.Length;
            PointF2D[] Xt = new PointF2D[n];
            for( int i = 0; i != n; i++ )
                Xt[i] = new PointF2D( x[i].Pt[0] + P.Pt[0], x[i].Pt[1] + P.Pt[1] );
            return Xt;
        }

        /// <summary>
        /// translate
        /// </summary>
        /// <param name="x">Points's array to be translated </param>
        /// <param name="P">The translation vector</param>
        /// <returns>the translated points</returns>
        public static PointF2D[] operator -( PointF2D[] x, PointF2D P ) {
            int n = x.Length;
            PointF2D[] Xt = new PointF2D[n];
            for( int i = 0; i != n; i++ )
                Xt[i] = new PointF2D( x[i].Pt[0] - P.Pt[0], x[i].Pt[1] - P.Pt[1] );
            return Xt;
        }

        #endregion Operators


        #region Instance methods


        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>
        /// copy os this
        /// </returns>
        public new PointF2D Clone( ) {
            return new PointF2D( hx, hy, hw );
        }

        #endregion Instance methods


        #region Static methods

        /// <summary>
        /// Returns the centroid of the PointF array
        /// </summary>
        /// <param name="x">Point's array</param>
        /// <returns></returns>
        public static PointF2D Centroid( PointF2D[] x ) {
            int n = x.Length;
            float xI = 0, yI = 0;
            for( int i = 0; i != n; i++ ) {
                xI += x[i].Pt[0];
                yI += x[i].Pt[1];
            }
            return new PointF2D( xI / n, yI / n );
        }

        /// <summary>
        /// Returns the centroid of the PointF array
        /// </summary>
        /// <param name="x">Point's array</param>
        /// <returns></returns>
        public static float[] Centroid( float[,] x ) {
            int n = x.GetLength( 0 );
            double xI = 0, yI = 0;
            for( int i = 0; i != n; i++ ) {
                xI += x[i, 0];
                yI += x[i, 1];
            }
            return new float[]{ (float)xI / n, (float)yI / n };
        }

        /// <summary>
        /// Calculates the polar inertial of the point array
        /// </summary>
        /// <param name="x">The PointF array</param>
        /// <returns></returns>
        public static float PolarInertia( PointF2D[] x ) {
            int n = x.Length;
            float s2 = 0.0f;
            for( int i = 0; i != n; i++ )
                s2 += (x[i].Pt[0] * x[i].Pt[0] + x[i].Pt[1] * x[i].Pt[1]);
            return s2;
        }

        /// <summary>
        /// Calculates the polar inertial of the point array
        /// </summary>
        /// <param name="x">The PointF array</param>
        /// <returns></returns>
        public static float PolarInertia( float[,] x ) {
            int n = x.GetLength( 0 );
            double s2 = 0.0;
            for( int i = 0; i != n; i++ )
                s2 += (x[i, 0] * x[i, 0] + x[i, 1] * x[i, 1]);
            return (float)s2;
        }

        /// <summary>
        /// Calculates the polar inertial of the point array
        /// </summary>
        /// <param name="x">The PointF array</param>
        /// <returns></returns>
        public static float AvgPolarInertia( PointF2D[] x ) {
            int n = x.Length;
            float s2 = 0.0f;
            for( int i = 0; i != n; i++ )
                s2 += (x[i].Pt[0] * x[i].Pt[0] + x[i].Pt[1] * x[i].Pt[1]);
            return s2 / n;
        }


        /// <summary>
        /// Calculates the polar inertial of the point array
        /// </summary>
        /// <param name="x">The PointF array</param>
        /// <returns></returns>
        public static double AvgPolarInertia( float[,] x ) {
            int n = x.GetLength( 0 );
            double s2 = 0.0;
            for( int i = 0; i != n; i++ )
                s2 += (x[i, 0] * x[i, 0] + x[i, 1] * x[i, 1]);
            return s2 / n;
        }


        /// <summary>
        /// Calculates the NormMatrix of the Point Array
        /// </summary>
        /// <param name="x">The PointF array</param>
        /// <returns></returns>
        public static Helmert2D NormMatrix( PointF2D[] x ) {
            int n = x.Length;

            PointF2D A0 = Centroid( x );
            double[] tr = { -A0.X, -A0.Y };
            PointF2D[] Xs = new PointF2D[n];
            for( int i = 0; i < n; i++ )
                Xs[i] = new PointF2D( x[i].X - A0.X, x[i].Y - A0.Y );
            float scale = (float)Math.Sqrt( 2.0 / AvgPolarInertia( Xs ) );

            return new Helmert2D( tr, 0, scale );
        }


        /// <summary>
        /// calculates the norm matrix of the points's array
        /// </summary>
        /// <param name="x">point's array</param>
        /// <returns></returns>
        public static Helmert2D NormMatrix( float[,] x ) {
            int n = x.GetLength( 0 );
            float[,] xs = new float[n, 2];
            float[] A0 = Centroid( x );
            double[] tr = { -A0[0], -A0[1] };
            for( int i = 0; i != n; i++ ) {
                xs[i, 0] = x[i, 0] - A0[0];
                xs[i, 1] = x[i, 1] - A0[1];
            }
            double scale = Math.Sqrt( 2.0 / AvgPolarInertia( xs ) );

            return new Helmert2D( tr, 0, scale );
        }
        
        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt">
        /// 2d point
        /// </param>
        /// <param name="TraslVector">
        /// translational vector
        /// </param>
        /// <returns>
        /// translated point
        /// </returns>
        public static PointF2D Translate( PointF2D pt, float[] TraslVector ) {
            if( TraslVector.Length != 2 )
                throw new Exception( "Wrong Array Size" );
            return new PointF2D( pt.hx + (TraslVector[0] * pt.hw),
                                 pt.hy + (TraslVector[1] * pt.hw),
                                 pt.hw );
        }

        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt">
        /// 2d point
        /// </param>
        /// <param name="TraslVector">
        /// translational vector
        /// </param>
        /// <returns>
        /// translated point
        /// </returns>
        public static PointF2D Translate( PointF2D pt, double[] TraslVector ) {
            if( TraslVector.Length != 2 )
                throw new Exception( "Wrong Array Size" );
            float X = (float)(pt.X + TraslVector[0]);
            float Y = (float)(pt.Y + TraslVector[1]);
            return new PointF2D( X, Y );
        }

        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt">
        /// 2d point
        /// </param>
        /// <param name="TraslVector">
        /// translational vector
        /// </param>
        /// <returns>
        /// translated point
        /// </returns>
        public static PointF2D Translate( PointF2D pt, Matrix TraslVector ) {
            if( !TraslVector.isVector )
                throw new Exception( "You must use a vector" );
            return Translate( pt, (double[])TraslVector );
        }
        
        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt">
        /// 2d point
        /// </param>
        /// <param name="Direction">
        /// Direction 2dVersor
        /// </param>
        /// <param name="Length">
        /// Length of the displecement
        /// </param>
        /// <returns>
        /// translated point
        /// </returns>
        public static PointF2D Translate( PointF2D pt, Versor2D Direction, double Length ) {
            if( Direction.isNull )
                throw new Exception( "The 2d Versor must be initialized" );
            double[] TraslVector = { Direction[0] * Length, Direction[1] * Length };
            return Translate( pt, TraslVector );
        }
        
        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt1">
        /// first P2D
        /// </param>
        /// <param name="pt2">
        /// second P2D
        /// </param>
        /// <returns>
        /// Distance in cartesian space
        /// </returns>
        public static double Distance( PointF2D pt1, PointF2D pt2 ) {
            return Math.Sqrt( Math.Pow( pt1.X - pt2.X, 2.0 ) + Math.Pow( pt1.Y - pt2.Y, 2.0 ) );
        }

        /// <summary>
        /// Converts the PointFloat2D to an double array
        /// </summary>
        /// <param name="x">
        /// The point
        /// </param>
        /// <returns>
        /// The double array
        /// </returns>
        public static double[] ToDouble( PointF2D x ) {
            return new double[] { x.X, x.Y };
        }

        /// <summary>
        /// Converts the PointFloat2D to an double array
        /// </summary>
        /// <param name="x">
        /// The point array
        /// </param>
        /// <returns>
        /// The double array
        /// </returns>
        public static double[,] ToDouble( PointF2D[] x ) {
            int n = x.Length;
            double[,] Vd = new double[n, 2];
            int i = 0;
            while( !(i == n) ) {
                Vd[i, 0] = x[i].X;
                Vd[i, 1] = x[i].Y;
                i++;
            }
            return Vd;
        }

        /// <summary>
        /// Converts the PointFloat2D to an homogeneous double array
        /// </summary>
        /// <param name="x">
        /// The point
        /// </param>
        /// <returns>
        /// The double array
        /// </returns>
        public static double[] HomToDouble( PointF2D x ) {
            return new double[] { x.hx, x.hy, x.hw };
        }

        /// <summary>
        /// Converts the PointFloat2D to an homogeneous double array
        /// </summary>
        /// <param name="x">
        /// The point array
        /// </param>
        /// <returns>
        /// The double array
        /// </returns>
        public static double[,] HomToDouble( PointF2D[] x ) {
            int n = x.Length;
            double[,] Vd = new double[n, 3];
            int i = 0;
            while( !(i == n) ) {
                Vd[i, 0] = x[i].hx;
                Vd[i, 1] = x[i].hy;
                Vd[i, 2] = x[i].hw;
                i++;
            }
            return Vd;
        }
        #endregion Static methods

        /// <summary>
        /// Returns the coordinates of this instance as text.
        /// </summary>
        /// <returns>A <see cref="T:System.String" /> containing the normalized coordinates.</returns>
        public override string ToString() {
            return String.Format( "X: {0}  Y: {1}", X.ToString( "F4" ), Y.ToString("F4") );
        }

        /// <summary>
        /// Overriden
        /// </summary>
        /// <param name="Dx"></param>
        /// <param name="Dy"></param>
        public override void Translate( float Dx, float Dy ) {
            SuppressNotification = true;
            X += Dx;
            SuppressNotification = false;
            Y += Dy;
        }

        /// <summary>
        /// Calculates the Distanche between this point and an other in the ground
        /// </summary>
        /// <param name="pt">
        /// the other point
        /// </param>
        public new double DistanceFromPoint( PointF2D pt ) {
            return Math.Sqrt( Math.Pow( X - pt.X, 2.0 ) + Math.Pow( Y - pt.Y, 2.0 ) );
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals( object obj ) {
            if( obj == null ) { return false; }
            PointF2D temp;
            try {
                temp = (PointF2D)obj;
            } catch {
                return false;
            }
            return ((hx == temp.hx) && (hy == temp.hy) && (hw == temp.hw));
        }
        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="p">
        /// The object to be compared
        /// </param>
        /// <returns>
        /// True if the point has the same coordinates
        /// </returns>
        public bool Equals( PointF2D p ) {
            // If parameter is null return false:
            if( ((object)p) == null ) {
                return false;
            }

            // Return true if the fields match:
            return (hx == p.hx) && (hy == p.hy) && (hw == p.hw);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode() {
            return (hx.GetHashCode() ^ hy.GetHashCode() ^ hw.GetHashCode());
        }

    } // End of class PointF2D
} // End of namespace
