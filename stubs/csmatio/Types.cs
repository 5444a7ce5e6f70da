/*
 * Stand-in for the csmatio library (not served by any registry): the MATLAB array types that
 * Common's Interop.Matlab uses. Values are kept column-major, as a MAT file stores them.
 */
namespace csmatio.types;

/// <summary>A named MATLAB array; the reader also returns it for classes other than double and cell.</summary>
public class MLArray
{
    public MLArray(string name, int[] dims)
    {
        Name = name;
        Dims = dims;
    }

    public string Name { get; }

    public int[] Dims { get; }

    /// <summary>Number of rows.</summary>
    public int M => Dims[0];

    /// <summary>Number of columns.</summary>
    public int N => Dims[1];
}

/// <summary>A real double matrix (mxDOUBLE_CLASS).</summary>
public class MLDouble : MLArray
{
    /// <summary>The values, column-major.</summary>
    internal readonly double[] Real;

    /// <summary>Builds an M×N matrix from its rows.</summary>
    public MLDouble(string name, double[][] rows)
        : base(name, new[] { rows.Length, rows.Length == 0 ? 0 : rows[0].Length })
    {
        Real = new double[M * N];
        for (int i = 0; i < M; i++)
            for (int j = 0; j < N; j++)
                Real[j * M + i] = rows[i][j];
    }

    /// <summary>Builds an m-row matrix from values packed column by column.</summary>
    public MLDouble(string name, double[] columnPacked, int m)
        : base(name, new[] { m, m == 0 ? 0 : columnPacked.Length / m })
    {
        Real = columnPacked;
    }

    /// <summary>The values as one array per row.</summary>
    public double[][] GetArray()
    {
        var rows = new double[M][];
        for (int i = 0; i < M; i++)
        {
            rows[i] = new double[N];
            for (int j = 0; j < N; j++)
                rows[i][j] = Real[j * M + i];
        }
        return rows;
    }
}

/// <summary>A cell array (mxCELL_CLASS); Cells are indexed column-major.</summary>
public class MLCell : MLArray
{
    public MLCell(string name, int[] dims) : base(name, dims)
    {
        int count = 1;
        foreach (int d in dims)
            count *= d;
        Cells = new MLArray[count];
    }

    public MLArray[] Cells { get; }
}
