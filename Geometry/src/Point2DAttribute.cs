/*
 * Extends PointD2D with an optional array of per-point doubles; each constructor forwards
 * coordinates to the base, and attributes remain null unless an array or single value is passed.
 */
using System;

using Algebra;

using Math = System.Math;

namespace Geometry
{
	[Serializable] 
    public class Point2DAttribute : PointD2D
    {
        protected double[] attributes;
        public double[] Attributes
        {
            set { attributes = value; }
            get { return attributes; }
        }

        public Point2DAttribute()
        {
        }

        public Point2DAttribute(double x, double y)
            : base(x, y)
        {

        }

        public Point2DAttribute(double x, double y, double[] attributes)
            : base(x, y)
        {
            // Stores the caller's array reference, so later changes to that array show through
            // Attributes.
            this.attributes = attributes;
        }

        public Point2DAttribute(double x, double y, double attr)
            : base(x, y)
        {
            attributes = new double[] { attr };
        }

        public Point2DAttribute(double[] point)
            : base(point)
        {

        }

        public Point2DAttribute(Matrix point)
            : base(point)
        {

        }

    }
}
