/*
 * Extends a float 3D point with a normal, an RGB color, an Id and a flag saying whether color data
 * is present. Transform maps both the position and the normal through a Transform3D and copies the
 * other data, and GetKey turns the coordinates into a Guid for use as a lookup key.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Geometry
{
    public class DSMVertex : PointFloat3D
    {
        // NORMALS:
        protected float nx;
        protected float ny;
        protected float nz;

        // RGB:
        protected byte r;
        protected byte g;
        protected byte b;

        private PointFloat3D pointFloat3D;

        public uint Id
        {
            get;
            set;
        }

        public float Nx
        {
            get { return nx; }
            set { nx = value; }
        }
        public float Ny
        {
            get { return ny; }
            set { ny = value; }
        }
        public float Nz
        {
            get { return nz; }
            set { nz = value; }
        }

        public byte R
        {
            get { return r; }
            set { r = value; }
        }
        public byte G
        {
            get { return g; }
            set { g = value; }
        }
        public byte B
        {
            get { return b; }
            set { b = value; }
        }

        /// <summary>
        /// Color Data
        /// </summary>
        public bool HasRGBData { get; set; }

        /// <summary>
        /// Both this constructor and the coordinate one start the color at white (255, 255, 255),
        /// with a zero normal and HasRGBData false.
        /// </summary>
        public DSMVertex()
        {
            r = 255;
            g = 255;
            b = 255;
        }
        public DSMVertex(float x, float y, float z)
            : base(x, y, z)
        {
            r = 255;
            g = 255;
            b = 255;
        }
        /// <summary>
        /// Only X, Y and Z are taken from pt; the vertex gets the white default color and a zero
        /// normal.
        /// </summary>
        public DSMVertex(PointFloat3D pt)
            : this(pt.X, pt.Y, pt.Z)
        {
        }

        public override string ToString()
        {
            return string.Format(
                "X: {0}; Y: {1}; Z: {2}",
                x.ToString("F3"), y.ToString("F3"), z.ToString("F3"));
        }
        public static DSMVertex Transform(Transform3D T, DSMVertex v)
        {
            PointFloat3D pt = T.Apply(v);
            // A normal is a direction, so the image of the origin is subtracted from it. Any
            // constant offset that T adds to every point cancels out, and only the rest of the
            // transform reaches the normal, which is not rescaled here.
            PointFloat3D N = T.Apply(new PointFloat3D(v.nx, v.ny, v.nz)) - T.Apply(new PointFloat3D());
            return new DSMVertex()
            {
                X = pt.X,
                Y = pt.Y,
                Z = pt.Z,
                nx = N.X,
                ny = N.Y,
                nz = N.Z,
                r = v.r,
                g = v.g,
                b = v.b,
                HasRGBData = v.HasRGBData,
                Id = v.Id
            };
        }

        /// <summary>
        /// Copies the four bytes of each float coordinate x, y and z into the first twelve bytes of
        /// a Guid and leaves the last four zero. Vertices with bit-identical coordinates get the
        /// same key whatever their normal, color or Id, while 0 and -0 give different keys.
        /// </summary>
        public Guid GetKey()
        {
            byte[] guids = new byte[16];
            byte[] bytes;
            int k = 0;
            int i;
            bytes = BitConverter.GetBytes(x);
            for (i = 0; i < 4; i++, k++) guids[k] = bytes[i];
            bytes = BitConverter.GetBytes(y);
            for (i = 0; i < 4; i++, k++) guids[k] = bytes[i];
            bytes = BitConverter.GetBytes(z);
            for (i = 0; i < 4; i++, k++) guids[k] = bytes[i];
            return new Guid(guids);
        }
    }
}
