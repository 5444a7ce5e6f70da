/*
 * Holds a settable From and To index pair with no range checks.
 */
namespace Algebra
{
	public class Slice
	{
		public int From { get; set; }
		public int To { get; set; }

		public Slice(int from, int to)
		{
			From = from;
			To = to;
		}
	}
}
