/*
 * Enumerations shared by the matrix classes: how a matrix is initialised, which norm is taken,
 * the direction of a reshape, how a system is inverted, the rank of a convolution mask and how
 * polynomial roots are found.
 */
namespace Algebra
{
    public enum MatrixType { Zeros, Ones, Eye, Rand }
    public enum NormType { Sum, Abs, Frob }
    public enum MatrixDirection { Row, Column }
    public enum InverseMethod { LUDecomposition, CholeskyDecomposition }
    public enum ConvolutionMaskRank { Mask1D, Mask2D, Mask3D }
    public enum PolynomialRootFindingMethod { CharacteristicPolynomial }
}
