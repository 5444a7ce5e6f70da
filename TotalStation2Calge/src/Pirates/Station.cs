using System;

namespace Pirates
{
    /// <summary>
    /// The point where the total station stands
    /// </summary>
    [Serializable]
    public class Station : Point
    {
    }
}
