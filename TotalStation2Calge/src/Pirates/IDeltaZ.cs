namespace Pirates
{
    /// <summary>
    /// An observation that gives a height difference (m)
    /// </summary>
    public interface IDeltaZ
    {
        double DeltaZ { get; }
    }
}
