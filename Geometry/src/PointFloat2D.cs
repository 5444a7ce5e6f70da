using System;
using System.Linq;
using Algebra;

namespace Geometry {
    /// <summary>
    /// The point defination in plane and contained the coordinates
    /// This Class for use in Adjust Computation (improved speed!)
    /// </summary>
    [Serializable]
    public class PointFloat2D : IQuadTreeAble, IPoint2D<float> {
        protected static bool SuppressNotification = false;
        protected float hx;
        protected float hy;

        /// <summary>
        /// the x cartesian coordinate of the point in plane
        /// </summary>
        public virtual float X {
            get {
                return hx;
            }
            set {
                if( value == hx ) { return; }
                OnPointChanging( );
                hx = value;
                OnPointChanged( );
            }
        }
        /// <summary>
        /// the y cartesian coordinate of the point in plane
        /// </summary>
        public virtual float Y {
            get {
                return hy;
            }
            set {
                if( value == hy ) { return; }
                OnPointChanging( );
                hy = value;
                OnPointChanged( );
            }
        }

        /// <summary>
        /// Event. Currently raised when one of the coordinates of the point is changing
        /// </summary>
        public event EventHandler<EventArgs> PointChanging;

        /// <summary>
        /// Event. Currently raised when one of the coordinates of the point is changed
        /// </summary>
        public event EventHandler<EventArgs> PointChanged;

        /// <summary>
        /// Standard constructor. 
        /// </summary>
        public PointFloat2D( ) {
            hx = 0.0f;
            hy = 0.0f;
        }

        /// <summary>
        /// x,y constructor
        /// </summary>
        /// <param name="x">
        /// the x coordinate
        /// </param>
        /// <param name="y">
        /// the y coordinate
        /// </param>
        public PointFloat2D( float x, float y ) {
            hx = x;
            hy = y;
        }

        /// <summary>
        /// Constructor from 1D Array
        /// </summary>
        /// <param name="Pt">
        /// The coordinate array: default is a 2d cartesian coordinate
        /// The lenght must be 2 or 3
        /// </param>
        public PointFloat2D( float[] Pt ) {
            if( Pt.Length == 2 ) {
                hx = Pt[0];
                hy = Pt[1];
            } else if( Pt.Length == 3 ) {
                hx = Pt[0] / Pt[2];
                hy = Pt[1] / Pt[2];
            } else
                throw new Exception( );
        }

        public PointFloat2D( double[] Pt ) {
            if( Pt.Length == 2 ) {
                hx = (float)Pt[0];
                hy = (float)Pt[1];
            } else if( Pt.Length == 3 ) {
                hx = (float)(Pt[0] / Pt[2]);
                hy = (float)(Pt[1] / Pt[2]);
            } else
                throw new Exception( );
        }

        public PointFloat2D Clone( ) {
            return new PointFloat2D( hx, hy );
        }

        /// <summary>
        /// Calculates the point coordinate as HomogeneousCoordinates (x,y,1)
        /// </summary>
        /// <returns>
        /// the matrix with coordinates x,y,1
        /// </returns>
        public Matrix ToHomogeneousCoordinates( ) {
            return new Matrix( new double[] { hx, hy, 1.0});
        }

        /// <summary>
        /// Norm : the norm of the vector starting at zero and the pt
        /// </summary>
        public float Norm( ) {
            return (float)Math.Sqrt( X * X + Y * Y );
        }

        /// <summary>
        /// Translates the poin with specific displacement on x and y
        /// </summary>
        /// <param name="Dx">
        /// x displacement
        /// </param>
        /// <param name="Dy">
        /// y displacement
        /// </param>
        public virtual void Translate( float Dx, float Dy ) {
            SuppressNotification = true;
            X += Dx;
            SuppressNotification = false;
            // Y's setter announces the move; with no move along y it would stay silent
            if( Dy == 0 && Dx != 0 ) { OnPointChanging( ); OnPointChanged( ); }
            Y += Dy;
        }

        /// <summary>
        /// Translates the poin with specific displacement on x and y
        /// </summary>
        /// <param name="Dx">
        /// x displacement
        /// </param>
        /// <param name="Dy">
        /// y displacement
        /// </param>
        public void Translate( double Dx, double Dy ) {
            Translate( (float)Dx, (float)Dy );
        }

        /// <summary>
        /// Translates the poin with specific displacement on x and y
        /// </summary>
        /// <param name="TraslVector">
        /// the array length must be 2!
        /// </param>
        public void Translate( float[] TraslVector ) {
            if( TraslVector.Length != 2 )
                throw new Exception( "Wrong Array Size" );
            Translate( TraslVector[0], TraslVector[1] );
        }
        
        /// <summary>
        /// Translates the poin with specific displacement on x and y
        /// </summary>
        /// <param name="TraslVector">
        /// the array length must be 2!
        /// </param>
        public void Translate( double[] TraslVector ) {
            if( TraslVector.Length != 2 )
                throw new Exception( "Wrong Array Size" );
            Translate( TraslVector[0], TraslVector[1] );
        }

        /// <summary>
        /// Translates the point of a specific amount in a given direction
        /// </summary>
        /// <param name="TraslVector">
        /// the array length must be 2!
        /// </param>
        public void Translate( Matrix TraslVector ) {
            if( !TraslVector.isVector )
                throw new Exception( "You must use a vector" );
            Translate( (float[])TraslVector );
        }
        
        /// <summary>
        /// Translates the point of a specific amount in a given direction
        /// </summary>
        /// <param name="Direction">
        /// versor 2D
        /// </param>
        public void Translate( Versor2D Direction, double Length ) {
            if( Direction.isNull )
                throw new Exception( "The 2d Versor must be initialized" );
            float[] TraslVector = { (float)(Direction[0] * Length), (float)(Direction[1] * Length) };
            Translate( TraslVector );
        }
        
        /// <summary>
        /// Raises the <see cref="PointChanging"/> event
        /// </summary>
        protected virtual void OnPointChanging( ) {
            if( !SuppressNotification )
                PointChanging?.Invoke( this, null );
        }

        /// <summary>
        /// Raises the <see cref="PointChanged"/> event
        /// </summary>
        protected virtual void OnPointChanged( ) {
            if( !SuppressNotification )
                PointChanged?.Invoke( this, null );
        }

        /// <summary>
        /// Calculates the Distanche between this point and an other in the ground
        /// </summary>
        /// <param name="pt">
        /// the other point
        /// </param>
        public virtual double DistanceFromPoint( PointFloat2D pt ) {
            return Math.Sqrt( Math.Pow( X - pt.X, 2.0 ) + Math.Pow( Y - pt.Y, 2.0 ) );
        }
        
        /// <summary>
        /// Returns the coordinates of this instance as text.
        /// </summary>
        /// <returns>A <see cref="T:System.String" /> containing the coordinates.</returns>
        public override string ToString( ) {
            return String.Format( "X: {0}  Y: {1}", X.ToString( "F4" ), Y.ToString( "F4" ) );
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
            PointFloat2D temp;
            try {
                temp = (PointFloat2D)obj;
            } catch {
                return false;
            }
            return ((hx == temp.hx) && (hy == temp.hy));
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
        public bool Equals( PointFloat2D p ) {
            // If parameter is null return false:
            if( ((object)p) == null ) {
                return false;
            }

            // Return true if the fields match:
            return (hx == p.hx) && (hy == p.hy);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode( ) {
            return hx.GetHashCode( ) ^ hy.GetHashCode( );
        }

        /// <summary>
        /// Static function which returns the BoundingBox of a array of Point
        /// </summary>
        /// <param name="X">
        /// The point array
        /// </param>
        /// <param name="minX">
        /// The middle-low estremun
        /// </param>
        /// <param name="minY">
        /// The middle-left estremun
        /// </param>
        /// <param name="maxX">
        /// The middle-upper estremun
        /// </param>
        /// <param name="maxY">
        /// The middle-right estremun
        /// </param>
        public static void BoundingBox( PointFloat2D[] X, out float minX, out float minY, out float maxX, out float maxY ) {
            minX = float.MaxValue;
            minY = float.MaxValue;
            maxX = float.MinValue;
            maxY = float.MinValue;
            int c = X.Length;
            for( int i = 0; i < c; i++ ) {
                if( X[i].hx < minX ) { minX = X[i].hx; }
                if( X[i].hx > maxX ) { maxX = X[i].hx; }
                if( X[i].hy < minY ) { minY = X[i].hy; }
                if( X[i].hy > maxY ) { maxY = X[i].hy; }
            }
        }

        /// <summary>
        /// Calculates the norm matrix of the array.  Translate to the centroid and then rescale so that the
        /// avarage polar inertia will be 2
        /// The points will loose thei absolute geometria, but they will be better conditioned!
        /// </summary>
        /// <param name="X">
        /// The point array
        /// </param>
        /// <returns>
        /// The Norming Helmert
        /// </returns>
        public static Helmert2D NormMatrix( PointFloat2D[] X ) {
            int n = X.Length;
            PointFloat2D A0 = Centroid( X );
            PointFloat2D[] Xs = new PointFloat2D[n];
            for( int i = 0; i < n; i++ )
                Xs[i] = new PointFloat2D( X[i].hx - A0.hx, X[i].hy - A0.hy );
            float s = (float)Math.Sqrt( 2 / AvgPolarInertia( Xs ) );
            return new Helmert2D( new double[] { -A0.X, -A0.Y }, 0.0, s );
        }

        /// <summary>
        /// Returns the centroid of the point array
        /// </summary>
        /// <param name="x">The point array </param>
        /// <returns>the centroid of the point array</returns>
        public static PointFloat2D Centroid( PointFloat2D[] x ) {
            int n = x.Length;
            double xIs = 0, yIs = 0;
            for( int i = 0; i < n; i++ ) {
                xIs += x[i].X;
                yIs += x[i].Y;
            }
            return new PointFloat2D( (float)(xIs / n), (float)(yIs / n) );
        }

        /// <summary>
        /// Calculates the inertial tensor of the point list
        /// </summary>
        /// <param name="x">
        /// THe point list
        /// </param>
        /// <param name="Centroid">
        /// The centroid of the point list
        /// </param>
        /// <param name="Ixx">
        /// The first moment to x
        /// </param>
        /// <param name="Iyy">
        /// The first moment to y
        /// </param>
        /// <param name="Ixy">
        /// The second moment
        /// </param>
        public static void InertialTensor( PointFloat2D[] x, out PointFloat2D Centroid, out double Ixx, out double Iyy, out double Ixy ) {
            Centroid = PointFloat2D.Centroid( x );
            Ixx = 0;
            Iyy = 0;
            Ixy = 0;

            double Dx, Dy, Dxx, Dyy;
            int n = x.Length;
            for( int i = 0; i < n; i++ ) {
                Dx = (x[i].hx - Centroid.hx);
                Dy = (x[i].hy - Centroid.hy);
                Dxx = Dx * Dx;
                Dyy = Dy * Dy;
                Ixx += Dyy;
                Iyy += Dxx;
                Ixy -= Dx * Dy;
            }
        }

        /// <summary>
        /// Calculates the polar inertia of the pint list
        /// </summary>
        /// <param name="x">
        /// The point list
        /// </param>
        /// <returns>
        /// The polar inertia of the point list
        /// </returns>
        public static double PolarInertia( PointFloat2D[] x ) {
            int n = x.Length;
            float s2 = 0.0f;
            for( int i = 0; i < n; i++ ) {
                float xx = x[i].hx;
                float yy = x[i].hy;
                s2 += (xx * xx + yy * yy);
            }
            return s2;
        }

        /// <summary>
        /// Calculates the Avarage polar inertia of the pint list
        /// </summary>
        /// <param name="x">
        /// The point list
        /// </param>
        /// <returns>
        /// The Avaragepolar inertia of the point list
        /// </returns>
        public static double AvgPolarInertia( PointFloat2D[] x ) {
            return PolarInertia( x ) / x.Length;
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
        public static double[] ToDouble( PointFloat2D x ) {
            return new double[] { x.hx, x.hy };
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
        public static double[,] ToDouble( PointFloat2D[] x ) {
            int n = x.Length;
            double[,] Vd = new double[n, 2];
            int i = 0;
            while( !(i == n) ) {
                Vd[i, 0] = x[i].hx;
                Vd[i, 1] = x[i].hy;
                i++;
            }
            return Vd;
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
        public static double[] HomToDouble( PointFloat2D x ) {
            return new double[] { x.hx, x.hy, 1 };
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
        public static double[,] HomToDouble( PointFloat2D[] x ) {
            int n = x.Length;
            double[,] Vd = new double[n, 3];
            int i = 0;
            while( !(i == n) ) {
                Vd[i, 0] = x[i].hx;
                Vd[i, 1] = x[i].hy;
                Vd[i, 2] = 1;
                i++;
            }
            return Vd;
        }

        /// <summary>
        /// Implements explicit conversion for type PointFloat2D
        /// </summary>
        /// <param name="pt"></param>
        /// <returns>A point getting data from a PointD2D</returns>
        public static explicit operator PointFloat2D( PointD2D pt ) {
            return new PointFloat2D( (float)pt.X, (float)pt.Y );
        }

        /// <summary>
        /// Static function
        /// Translate the input point
        /// </summary>
        /// <param name="pt">
        /// Input point
        /// </param>
        /// <param name="dx">
        /// X displacement
        /// </param>
        /// <param name="dy">
        /// Y displacement
        /// </param>
        /// <returns>
        /// A translated point
        /// </returns>
        public static PointFloat2D Translate( PointFloat2D pt, float dx, float dy ) {
            return new PointFloat2D( Convert.ToSingle( pt.X + dx ), Convert.ToSingle( pt.Y + dy ) );
        }

        /// <summary>
        /// Static function
        /// Translate the input point
        /// </summary>
        /// <param name="pt">
        /// Input point
        /// </param>
        /// <param name="dx">
        /// X displacement
        /// </param>
        /// <param name="dy">
        /// Y displacement
        /// </param>
        /// <returns>
        /// A translated point
        /// </returns>
        public static PointFloat2D Translate( PointFloat2D pt, double dx, double dy ) {
            return new PointFloat2D( pt.X + (float)dx, pt.Y + (float)dy );
        }

        /// <summary>
        /// Static function
        /// Translate the input point
        /// </summary>
        /// <param name="pt">
        /// Input point
        /// </param>
        /// <param name="t">
        /// (Dx,Dy)
        /// </param>
        /// <returns>
        /// A translated point
        /// </returns>
        public static PointFloat2D Translate( PointFloat2D pt, float[] t ) {
            return new PointFloat2D( pt.X + t[0], pt.Y + t[1] );
        }

        /// <summary>
        /// Static function
        /// Translate the input point
        /// </summary>
        /// <param name="pt">
        /// Input point
        /// </param>
        /// <param name="t">
        /// (Dx,Dy)
        /// </param>
        /// <returns>
        /// A translated point
        /// </returns>
        public static PointFloat2D Translate( PointFloat2D pt, Matrix t ) {
            return Translate( pt, t.matrix[0, 0], t.matrix[1, 0] );
        }

        /// <summary>
        /// Static function Multiply each point coordinate for lhs
        /// </summary>
        /// <param name="lhs">
        /// Point 2d
        /// </param>
        /// <param name="rhs">
        /// a scalar
        /// </param>
        /// <returns>
        /// new point 2d
        /// </returns>
        public static PointFloat2D operator *( PointFloat2D lhs, double rhs ) {
            return new PointFloat2D( (float)(lhs.X * rhs), (float)(lhs.Y * rhs) );
        }

        /// <summary>
        /// Static function Multiply each point coordinate for lhs
        /// </summary>
        /// <param name="lhs">
        /// Point 2d
        /// </param>
        /// <param name="rhs">
        /// a scalar
        /// </param>
        /// <returns>
        /// new point 2d
        /// </returns>
        public static PointFloat2D operator *( PointFloat2D lhs, float rhs ) {
            return new PointFloat2D( lhs.X * rhs, lhs.Y * rhs );
        }

        /// <summary>
        /// Static function Multiply each point coordinate for lhs
        /// </summary>
        /// <param name="rhs">
        /// Point 2d
        /// </param>
        /// <param name="lhs">
        /// a scalar
        /// </param>
        /// <returns>
        /// new point 2d
        /// </returns>
        public static PointFloat2D operator *( double rhs, PointFloat2D lhs ) {
            return new PointFloat2D( (float)(lhs.X * rhs), (float)(lhs.Y * rhs) );
        }

        /// <summary>
        /// Static function Multiply each point coordinate for lhs
        /// </summary>
        /// <param name="rhs">
        /// Point 2d
        /// </param>
        /// <param name="lhs">
        /// a scalar
        /// </param>
        /// <returns>
        /// new point 2d
        /// </returns>
        public static PointFloat2D operator *( float rhs, PointFloat2D lhs ) {
            return new PointFloat2D( lhs.X * rhs, lhs.Y * rhs );
        }

        /// <summary>
        /// Static function Divide each point coordinate for lhs
        /// </summary>
        /// <param name="lhs">
        /// Point 2d
        /// </param>
        /// <param name="rhs">
        /// a scalar
        /// </param>
        /// <returns>
        /// new point 2d
        /// </returns>
        public static PointFloat2D operator /( PointFloat2D lhs, double rhs ) {
            return new PointFloat2D( (float)(lhs.X / rhs), (float)(lhs.Y / rhs) );
        }

        /// <summary>
        /// Static function Divide each point coordinate for lhs
        /// </summary>
        /// <param name="lhs">
        /// Point 2d
        /// </param>
        /// <param name="rhs">
        /// a scalar
        /// </param>
        /// <returns>
        /// new point 2d
        /// </returns>
        public static PointFloat2D operator /( PointFloat2D lhs, float rhs ) {
            return new PointFloat2D( lhs.X / rhs, lhs.Y / rhs );
        }

        /// <summary>
        /// Static function
        /// </summary>
        /// <param name="lhs">
        /// Point 2d
        /// </param>
        /// <param name="rhs">
        /// Point 2d
        /// </param>
        /// <returns>
        /// new point 2d summed from lhs and rhs
        /// </returns>
        public static PointFloat2D operator +( PointFloat2D lhs, PointFloat2D rhs ) {
            return new PointFloat2D( lhs.X + rhs.X, lhs.Y + rhs.Y );
        }

        /// <summary>
        /// Static function
        /// </summary>
        /// <param name="lhs">
        /// Point 2d
        /// </param>
        /// <param name="rhs">
        /// double[]
        /// </param>
        /// <returns>
        /// new point 2d
        /// </returns>
        public static PointFloat2D operator +( PointFloat2D lhs, double[] rhs ) {
            return new PointFloat2D( (float)(lhs.X + rhs[0]), (float)(lhs.Y + rhs[1]) );
        }

        /// <summary>
        /// Static function
        /// </summary>
        /// <param name="lhs">
        /// Point 2d
        /// </param>
        /// <param name="rhs">
        /// Point 2d
        /// </param>
        /// <returns>
        /// new point 2d substracted from lhs and rhs
        /// </returns>
        public static PointFloat2D operator -( PointFloat2D lhs, PointFloat2D rhs ) {
            return new PointFloat2D( lhs.X - rhs.X, lhs.Y - rhs.Y );
        }

        /// <summary>
        /// Static function
        /// </summary>
        /// <param name="lhs">
        /// Point 2d
        /// </param>
        /// <param name="rhs">
        /// double[]
        /// </param>
        /// <returns>
        /// new point 2d
        /// </returns>
        public static PointFloat2D operator -( PointFloat2D lhs, double[] rhs ) {
            return new PointFloat2D( (float)(lhs.X - rhs[0]), (float)(lhs.Y - rhs[1]) );
        }

        /// <summary>
        /// gets x of the point
        /// </summary>
        public virtual double XQuadTree {
            get {
                return X;
            }
        }

        /// <summary>
        /// gets y of the point
        /// </summary>
        public virtual double YQuadTree {
            get {
                return Y;
            }
        }

        /// <summary>
        /// positon
        /// </summary>
        public double[] Position {
            get {
                return new double[] { hx, hy };
            }
            set {
                hx = (float)value[0];
                hy = (float)value[1];
            }
        }
    } // End of class PointFloat
} // End of Namespace
