/*
 * Converts lengths and angles by scaling through a ratio table indexed by the enum's integer
 * value.
 */
using System;

namespace Common
{
    public static class UnitConversion
    {
        private static readonly double[] LengthRatios = { 0, 1, 0.01, 0.001, 0.000001, 0.000000001, 1000, 0.0254, 0.3048, 1609.344, 0.000000025400000, 9460730473000000.000, 30856775810000000.000 };
        private static readonly double[] AngleRatios = { 1, 360 / (2 * Math.PI), 0.9 };

        /// <summary>
        /// Multiplies by the input ratio over the output ratio: 5 at an index with ratio 0.01,
        /// converted to one with ratio 1, becomes 0.05. Unitless on either side throws before any
        /// lookup.
        /// </summary>
        public static double Convert(double val, LengthUnit inputUnit, LengthUnit outputUnit)
        {
            if (inputUnit == LengthUnit.Unitless || outputUnit == LengthUnit.Unitless)
                throw new Exception("Cannot convert from unitless values");
            return val * (LengthRatios[(int)inputUnit] / LengthRatios[(int)outputUnit]);
        }

        /// <summary>
        /// Same scaling through AngleRatios, with no unitless check.
        /// </summary>
        public static double Convert(double val, AngleUnit inputUnit, AngleUnit outputUnit)
        {
            return val * (AngleRatios[(int)inputUnit] / AngleRatios[(int)outputUnit]);
        }
    }
}
