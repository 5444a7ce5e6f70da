/*
 * Generic contract that maps a 2D coordinate (x, y) to the sampled coordinates u and v.
 */
namespace Common
{
    public interface IResamplingFunction2D<T>
    {
        void GetSampledCoordinates(T x, T y, out T u, out T v);
    }
}
