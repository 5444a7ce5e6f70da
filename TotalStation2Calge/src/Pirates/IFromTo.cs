namespace Pirates
{
    /// <summary>
    /// An observation that joins two points and can be read in the opposite direction
    /// </summary>
    public interface IFromTo
    {
        IFromTo Reverse();
    }
}
