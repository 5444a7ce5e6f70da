using System;

namespace Geometry
{
    public class OeParametersEventArgs : EventArgs
    {

        /// <summary>
        /// Gets or sets the new parameters.
        /// </summary>
        /// <value>The new parameters.</value>
        public OeParam NewParameters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="OeParametersEventArgs"/> is handled.
        /// </summary>
        /// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
        public bool Handled { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OeParametersEventArgs"/> class.
        /// </summary>
        /// <param name="newParameters">The new parameters.</param>
        public OeParametersEventArgs(OeParam newParameters)
        {
            NewParameters = newParameters;
            Handled = false;
        }

    }
}
