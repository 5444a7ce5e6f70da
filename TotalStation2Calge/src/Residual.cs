using System;

namespace TotalStation2Calge
{
    /// <summary>
    /// Base of the residuals that an adjustment estimates for one observation
    /// </summary>
    [Serializable]
    public class Residual
    {
    }
}
