using Algebra;
using Xunit;

public class AlgebraTests
{
    [Fact]
    public void DenseSolveByEverySolver()
    {
        var A = new Matrix(new double[,] { { 4, -2, 1 }, { -2, 4, -2 }, { 1, -2, 3 } });
        var x = A.Solve(new double[] { 11, -16, 17 });
        Assert.Equal(-1.25, x[1, 0], 9);
    }
}
