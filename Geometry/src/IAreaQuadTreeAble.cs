/*
 * Lets a type hand over its polygon areas as an array, so that a quad tree can be built from them.
 */
using System.Collections.Generic;

namespace Geometry
{
    public interface IAreaQuadTreeAble
    {
        /// <summary>
        /// Returns Area geometric elements for Quad Tree initialization
        /// </summary>
        /// <returns>List of geometry areas</returns>
        PolygonD2D[] GetQuadTreeAreaElements();
    }
}
