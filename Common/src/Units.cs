/*
 * Names units of length and angle as enums and holds no conversion logic. LengthUnit numbers its
 * members implicitly from Unitless = 0, so Meters is 1 and Parsec is 12. Inserting or reordering
 * members would change the stored numbers of the members after them. Unitless and Degrees are 0,
 * so they are what a default-initialized field holds.
 */
namespace Common
{
    /// <summary>
    /// LengthUnit enum
    /// </summary>
    public enum LengthUnit
    {   
        /// <summary>
        /// Unitless
        /// </summary>
        Unitless = 0,
        /// <summary>
        /// SI units - meters
        /// </summary>
        Meters,        
        /// <summary>
        /// Common metric unit
        /// </summary>
        Centimeters,
        /// <summary>
        /// Common metric unit
        /// </summary>
        Millimeters,
        /// <summary>
        /// Common metric unit
        /// </summary>
        Microns,
        /// <summary>
        /// Common metric unit
        /// </summary>
        Nanometers,
        /// <summary>
        /// Common metric unit
        /// </summary>
        Kilometers,
        /// <summary>
        /// Common English unit
        /// </summary>
        Inches,
        /// <summary>
        /// Common English unit
        /// </summary>
        Feet,         
        /// <summary>
        /// Common English unit
        /// </summary>
        Miles,        
        /// <summary>
        /// Common English unit
        /// </summary>
        Microinches,
        /// <summary>
        /// Distance light travels in one earth year
        /// </summary>
        Lightyears,
        /// <summary>
        /// Distance at which the parallax is one arc second
        /// </summary>
        Parsec
    }

    /// <summary>
    /// Every value is given explicitly, so the numbers stay the same even if the members are
    /// reordered.
    /// </summary>
    public enum AngleUnit
    {
        Degrees = 0,
        Radians = 1,
        Gradians = 2
    }
}
