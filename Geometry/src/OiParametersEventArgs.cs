using System;

namespace Geometry
{
    /// <summary>
    /// Event handling for some dialog containing Oi Parameters, when saved.
    /// </summary>
    public class OiParametersEventArgs : EventArgs
    {
        /// <summary>
        /// Update these new parameters with existing UI elements.
        /// </summary>
        public OiParam NewParameters { get; set; }

        /// <summary>
        /// Handled will signify the suppression or continuation of dialog close action. Default = false.
        /// </summary>
        public bool Handled { get; set; }


        /// <summary>
        /// Hook for set window OI elements to existing parameters.
        /// </summary>
        /// <param name="newParameters"></param>
        public OiParametersEventArgs(OiParam newParameters)
        {
            this.NewParameters = newParameters;
            this.Handled = false;
        }
    }
}
