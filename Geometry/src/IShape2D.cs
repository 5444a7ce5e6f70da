/*
 * Extends IDrawable with a read-only bounding square and declares two callback delegate types.
 */
using System;
using Common;


namespace Geometry
{
	public interface IShape2D : IDrawable
	{
		BoundingSquare BoundingSquare { get; }
	}

	public delegate void MethodInvoke();
	public delegate void ObjectChanged(object Object);
}
