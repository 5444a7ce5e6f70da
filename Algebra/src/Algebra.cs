/*
 * Numeric helpers: a hypotenuse that avoids overflow and a sign transfer.
 */
using System;

namespace Algebra
{
    public class Algebra
    {
        public static double pythag(double a, double b)
        {
            double absa, absb;
            absa = Math.Abs(a);
            absb = Math.Abs(b);
            double d;
            // Dividing by the larger magnitude keeps |d| ≤ 1, so squaring it cannot overflow; a=3,
            // b=4 gives d=0.75 and 4·√1.5625 = 5.
            if (absa > absb) d = b / a;
            else if (b != 0) d = a / b;
            else d = 0;
            if (absa > absb) return absa *
              Math.Sqrt(1.0 + d * d);
            else return (b != 0.0 ? absb *
              Math.Sqrt(1.0 + d * d) : 0);
        }
        public static double Sign(double a, double b)
        {
            // A b of zero, including -0.0, yields |a|.
            return b >= 0 ? Math.Abs(a) : -Math.Abs(a);
        }
    }
}
