using System;
using System.Collections.Generic;
using System.Linq;
using Algebra;

namespace Geometry {
    /// <summary>
    /// The point defination in space and contained the coordinates
    /// This Class for use in Adjust Computation (improved speed!)
    /// </summary>
    [Serializable]
    public class PointFloat3D  {
        private static bool SuppressNotification = false;
        protected float x;
        protected float y;
        protected float z;

        /// <summary>
        /// the x cartesian coordinate of the point in space
        /// </summary>
        public virtual float X {
            get {
                return x;
            }
            set {
                if( value == x ) { return; }
                OnPointChanging( );
                x = value;
                OnPointChanged( );
            }
        }

        /// <summary>
        /// the y cartesian coordinate of the point in space
        /// </summary>
        public virtual float Y {
            get {
                return y;
            }
            set {
                if( value == y ) { return; }
                OnPointChanging( );
                y = value;
                OnPointChanged( );
            }
        }

        /// <summary>
        /// the z cartesian coordinate of the point in space
        /// </summary>
        public virtual float Z {
            get {
                return z;
            }
            set {
                if( value == z ) { return; }
                OnPointChanging( );
                z = value;
                OnPointChanged( );
            }
        }

        /// <summary>
        /// Standard homogeneous 
        /// </summary>
        public virtual float[] HPoint {
            get {
                return new float[] { x, y, z, 1f };
            }
            set {
                x = value[0] / value[3];
                y = value[1] / value[3];
                z = value[2] / value[3];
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
        public PointFloat3D( ) {
            x = 0.0f;
            y = 0.0f;
            z = 0.0f;
        }

        /// <summary>
        /// x,y,z constructor
        /// </summary>
        /// <param name="x">
        /// the x coordinate
        /// </param>
        /// <param name="y">
        /// the y coordinate
        /// </param>
        /// <param name="z">
        /// the z coordinate
        /// </param>
        public PointFloat3D( float x, float y, float z ) {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        
        /// <summary>
        /// x,y,z constructor
        /// </summary>
        /// <param name="x">
        /// the x coordinate
        /// </param>
        /// <param name="y">
        /// the y coordinate
        /// </param>
        /// <param name="z">
        /// the z coordinate
        /// </param>
        public PointFloat3D( double x, double y, double z ) : this((float)x, (float)y, (float)z ) {
        }

        public static implicit operator double[]( PointFloat3D lhs ) {
            return new double[] { lhs.x, lhs.y, lhs.z };
        }

        public static implicit operator float[]( PointFloat3D lhs ) {
            return new float[] { lhs.x, lhs.y, lhs.z };
        }
        
        public static implicit operator GroundPoint(PointFloat3D lhs) {
            return new GroundPoint( lhs.x, lhs.y, lhs.z );
        }

        public static PointFloat3D operator +( PointFloat3D lhs, PointFloat3D rhs ) {
            return new PointFloat3D( lhs.x + rhs.x, lhs.y + rhs.y, lhs.z + rhs.z );
        }

        public static PointFloat3D operator +( PointFloat3D lhs, GroundPoint rhs) {
            return new PointFloat3D((float)(lhs.x + rhs.X), (float)(lhs.y + rhs.Y), (float)(lhs.z + rhs.Z));
        }

        public static PointFloat3D operator +( PointFloat3D lhs, double[] rhs ) {
            return new PointFloat3D( lhs.x + rhs[0], lhs.y + rhs[1], lhs.z + rhs[2] );
        }

        public static PointFloat3D operator -( PointFloat3D lhs, PointFloat3D rhs ) {
            return new PointFloat3D( lhs.x - rhs.x, lhs.y - rhs.y, lhs.z - rhs.z );
        }

        public static PointFloat3D operator -( PointFloat3D lhs, GroundPoint rhs ) {
            return new PointFloat3D((float)(lhs.x - rhs.X), (float)(lhs.y - rhs.Y), (float)(lhs.z - rhs.Z));
        }

        public static PointFloat3D operator *( PointFloat3D lhs, double rhs ) {
            return new PointFloat3D( (float)(lhs.x * rhs), (float)(lhs.y * rhs), (float)(lhs.z * rhs));
        }

        public static PointFloat3D operator /( PointFloat3D lhs, double rhs ) {
            return new PointFloat3D( (float)(lhs.x / rhs), (float)(lhs.y / rhs), (float)(lhs.z / rhs) );
        }

        public PointFloat3D Clone( ) {
            return new PointFloat3D( x, y, z );
        }

        /// <summary>
        /// Norm : the norm of the vector starting at zero and the pt
        /// </summary>
        public float Norm( ) {
            return (float)Math.Sqrt( X * X + Y * Y + Z * Z );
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
        /// <param name="Dz">
        /// z displacement
        /// </param>
        public void Translate( float Dx, float Dy, float Dz ) {
            SuppressNotification = true;
            X += Dx;
            Y += Dy;
            SuppressNotification = false;
            // Z's setter announces the move; with no move along z it would stay silent
            if( Dz == 0 && (Dx != 0 || Dy != 0) ) { OnPointChanging( ); OnPointChanged( ); }
            Z += Dz;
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
        /// <param name="Dz">
        /// y displacement
        /// </param>
        public void Translate( double Dx, double Dy, double Dz ) {
            Translate( (float)Dx, (float)Dy, (float)Dz );
        }

        /// <summary>
        /// Translates the poin with specific displacement on x and y
        /// </summary>
        /// <param name="TraslVector">
        /// the array length must be 3!
        /// </param>
        public void Translate( float[] TraslVector ) {
            if( TraslVector.Length != 3 )
                throw new Exception( "Wrong Array Size" );
            Translate( TraslVector[0], TraslVector[1], TraslVector[2] );
        }

        /// <summary>
        /// Translates the poin with specific displacement on x and y
        /// </summary>
        /// <param name="TraslVector">
        /// the array length must be 3!
        /// </param>
        public void Translate( double[] TraslVector ) {
            if( TraslVector.Length != 3 )
                throw new Exception( "Wrong Array Size" );
            Translate( TraslVector[0], TraslVector[1], TraslVector[2] );
        }

        /// <summary>
        /// Translates the point of a specific amount in a given direction
        /// </summary>
        /// <param name="TraslVector">
        /// the array length must be 3!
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
        /// versor 3D
        /// </param>
        public void Translate( Versor3D Direction, double Length ) {
            if( Direction.isNull )
                throw new Exception( "The 2d Versor must be initialized" );
            float[] TraslVector = { (float)(Direction[0] * Length), (float)(Direction[1] * Length), (float)(Direction[2] * Length) };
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
        public double DistanceFromPoint( PointFloat3D pt ) {
            return Math.Sqrt( SquaredDistanceFromPoint( pt ) );
        }

        public double SquaredDistanceFromPoint( PointFloat3D pt ) {
            return Math.Pow( x - pt.x, 2.0 ) + Math.Pow( y - pt.y, 2.0 ) + Math.Pow( z - pt.z, 2.0 );
        }

        public double[] ToArray( ) {
            return new double[] { x, y, z };
        }

        /// <summary>
        /// Returns the coordinates of this instance as text.
        /// </summary>
        /// <returns>A <see cref="T:System.String" /> containing the coordinates.</returns>
        public override string ToString( ) {
            return String.Format( "X: {0}  Y: {1}  Z: {2}", X.ToString( "F4" ), Y.ToString( "F4" ), Z.ToString( "F4" ) );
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
            PointFloat3D temp;
            try {
                temp = (PointFloat3D)obj;
            } catch {
                return false;
            }
            return (x == temp.x) && (y == temp.y) && (z == temp.z);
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
        public bool Equals( PointFloat3D p ) {
            // If parameter is null return false:
            if( ((object)p) == null ) {
                return false;
            }

            // Return true if the fields match:
            return (x == p.x) && (y == p.y) && (z == p.z);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode( ) {
            int hash = (x.GetHashCode() + 11 * y.GetHashCode() - 17 * z.GetHashCode()) & 0x7fffffff;
            return (hash >> 22) ^ (hash >> 12) ^ hash;
        }


        /// <summary>
        /// Static function
        /// </summary>
        /// <param name="X"></param>
        /// <param name="minX"></param>
        /// <param name="minY"></param>
        /// <param name="minZ"></param>
        /// <param name="maxX"></param>
        /// <param name="maxY"></param>
        /// <param name="maxZ"></param>
        public static void BoundingBox( PointFloat3D[] X, out float minX, out float minY, out float minZ,
                                                   out float maxX, out float maxY, out float maxZ ) {
            minX = float.MaxValue;
            minY = float.MaxValue;
            minZ = float.MaxValue;
            maxX = float.MinValue;
            maxY = float.MinValue;
            maxZ = float.MinValue;
            int c = X.Length;
            for( int i = 0; i < c; i++ ) {
                if( X[i].x < minX ) { minX = X[i].x; }
                if( X[i].x > maxX ) { maxX = X[i].x; }
                if( X[i].y < minY ) { minY = X[i].y; }
                if( X[i].y > maxY ) { maxY = X[i].y; }
                if( X[i].z < minZ ) { minZ = X[i].z; }
                if( X[i].z > maxZ ) { maxZ = X[i].z; }
            }
        }

        /// <summary>
        /// Calculates the norm matrix of the array.  Translate to the centroid and then rescale so that the
        /// avarage polar inertia will be 3
        /// The points will loose their absolute geometria, but they will be better conditioned!
        /// </summary>
        /// <param name="Points">
        /// The point array
        /// </param>
        /// <returns>
        /// The Norming Helmert
        /// </returns>
        public static Helmert3D NormMatrix( IEnumerable<PointFloat3D> Points ) {
            PointFloat3D[] X = Points.ToArray();
            int n = X.Count( );
            PointFloat3D A0 = Centroid( X );
            PointFloat3D[] Xs = new PointFloat3D[n];
            for( int i = 0; i < n; i++ )
                Xs[i] = new PointFloat3D( X[i].X - A0.x, X[i].Y - A0.y, X[i].Z - A0.z );
            float s = (float)Math.Sqrt( 3 / AvgPolarInertia( Xs ) );
            return new Helmert3D( new double[] { -A0.X, -A0.Y, -A0.Z }, new Rotation3D( 0, 0, 0 ), s );
        }

        /// <summary>
        /// Returns the centroid of the point array
        /// </summary>
        /// <param name="Points">The point array </param>
        /// <returns>the centroid of the point array</returns>
        public static PointFloat3D Centroid( IEnumerable<PointFloat3D> Points ) {
            int TotalPoints = 0;
            double x = 0.0, y = 0.0, z = 0.0;
            foreach( var p in Points) {
                x += p.X;
                y += p.Y;
                z += p.Z;
                TotalPoints++;
            }
            return new PointFloat3D( x / TotalPoints, y / TotalPoints, z / TotalPoints );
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
        public static void InertialTensor( PointFloat3D[] x, out PointFloat3D Centroid,
                                           out double Ixx, out double Iyy, out double Izz,
                                           out double Ixy, out double Ixz, out double Iyz ) {
            Centroid = PointFloat3D.Centroid( x );
            Ixx = 0; Iyy = 0; Izz = 0;
            Ixy = 0; Ixz = 0; Iyz = 0;
            
            double Dx, Dy, Dz, Dxx, Dyy, Dzz;
            int n = x.Length;
            for( int i = 0; i < n; i++ ) {
                Dx = (x[i].x - Centroid.x );
                Dy = (x[i].y - Centroid.y );
                Dz = (x[i].z - Centroid.z );
                Dxx = Dx * Dx;
                Dyy = Dy * Dy;
                Dzz = Dz * Dz;
                Ixx += (Dyy + Dzz);
                Iyy += (Dxx + Dzz);
                Izz += (Dxx + Dyy);
                Ixy -= Dx * Dy;
                Ixz -= Dx * Dz;
                Iyz -= Dy * Dz;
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
        public static double PolarInertia( PointFloat3D[] x ) {
            int n = x.Length;
            float s2 = 0.0f;
            for( int i = 0; i < n; i++ ) {
                float xx = x[i].X;
                float yy = x[i].Y;
                float zz = x[i].Z;
                s2 += (xx*xx + yy*yy + zz*zz);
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
        /// The Avarage polar inertia of the point list
        /// </returns>
        public static double AvgPolarInertia( PointFloat3D[] x ) {
            return PolarInertia( x ) / x.Length;
        }

        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt">
        /// 3d point
        /// </param>
        /// <param name="TraslVector">
        /// translational vector
        /// </param>
        /// <returns>
        /// translated point
        /// </returns>
        public static PointFloat3D Translate( PointFloat3D pt, double Dx, double Dy, double Dz ) {
            return new PointFloat3D( pt.X + Dx, pt.Y + Dy, pt.Z + Dz );
        }

        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt">
        /// 3d point
        /// </param>
        /// <param name="TraslVector">
        /// translational vector
        /// </param>
        /// <returns>
        /// translated point
        /// </returns>
        public static PointFloat3D Translate( PointFloat3D pt, double[] TraslVector ) {
            return Translate( pt, TraslVector[0], TraslVector[1], TraslVector[2] );
        }

        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt">
        /// 3d point
        /// </param>
        /// <param name="Direction">
        /// Direction Versor3D
        /// </param>
        /// <param name="Length">
        /// Length of the displecement
        /// </param>
        /// <returns>
        /// translated point
        /// </returns>
        public static PointFloat3D Translate( PointFloat3D pt, Versor3D Direction, double Length ) {
            if( Direction.isNull )
                throw new Exception( "The 2d Versor must be initialized" );
            return Translate( pt, Direction[0] * Length, Direction[1] * Length, Direction[2] * Length );
        }

        /// <summary>
        /// static function
        /// </summary>
        /// <param name="pt1">
        /// first P3D
        /// </param>
        /// <param name="pt2">
        /// second P3D
        /// </param>
        /// <returns>
        /// Distance in cartesian space
        /// </returns>
        public static double Distance( PointFloat3D pt1, PointFloat3D pt2 ) {
            return pt1.DistanceFromPoint( pt2 );
        }

        /// <summary>
        /// Converts the PointFloat3D to an double array
        /// </summary>
        /// <param name="x">
        /// The point 3d array
        /// </param>
        /// <returns>
        /// The double array
        /// </returns>
        public static double[] ToDouble( PointFloat3D x ) {
            return new double[] { x.X, x.Y, x.Z };
        }

        /// <summary>
        /// Converts the PointFloat3D to an homogeneous double array
        /// </summary>
        /// <param name="x">
        /// The point 3d array
        /// </param>
        /// <returns>
        /// The double array
        /// </returns>
        public static double[] HomToDouble( PointFloat3D x ) {
            return new double[] { x.X, x.Y, x.Z, 1 };
        }


        /// <summary>
        /// positon
        /// </summary>
        public double[] Position {
            get {
                return new double[] { x, y, z };
            }
            set {
                x = (float)value[0];
                y = (float)value[1];
                z = (float)value[2];
            }
        }

    } // End of class PointFloat3D

    public class PointFloat3DRGB : PointFloat3D {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public PointFloat3DRGB() : base() { }
        public PointFloat3DRGB( float x, float y, float z, byte r = 127, byte g = 127, byte b = 127 ) : base( x, y, z ) {
            R = r; G = g; B = b;
        }

        public PointFloat3DRGB( double x, double y, double z, byte r = 127, byte g = 127, byte b = 127 ) : base( x, y, z ) {
            R = r; G = g; B = b;
        }
    }
} // End of Namespace
