/*
 * Declares an internal parameterless callback type and a five-value field selector.
 */
namespace Geometry.Deformation
{
	internal delegate void DisplacementGenerator();
	public enum DeformationField { Exx, Eyy, Exy, E11, E22 }
}
