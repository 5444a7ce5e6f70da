using System;

namespace Pirates
{
    /// <summary>
    /// A surveyed point that observations join
    /// </summary>
    [Serializable]
    public class Point
    {
    }
}
