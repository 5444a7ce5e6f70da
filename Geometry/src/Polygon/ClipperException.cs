using System;

namespace Geometry.Polygon
{
    /// <summary>
    /// Clipper Class Exceptions
    /// </summary>
    internal class ClipperException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="description"></param>
        public ClipperException(string description) : base(description)
        {

        }
    }
}
