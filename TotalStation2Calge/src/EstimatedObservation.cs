using Pirates;
using System;

namespace TotalStation2Calge
{
    /// <summary>
    /// An original observation together with the residuals that the adjustment estimated for it
    /// </summary>
    [Serializable]
    public abstract class EstimatedObservation<TObs, TRes> : IFromTo where TRes : Residual, new()
    {
        public TObs OriginalObservation { get; set; }
        public TRes EstimatedResiduals { get; set; } = new TRes();

        public EstimatedObservation()
        { }

        public EstimatedObservation(TObs obs)
        {
            this.OriginalObservation = obs;
        }

        public abstract IFromTo Reverse();
    }
}
