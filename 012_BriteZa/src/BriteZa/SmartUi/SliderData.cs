using System;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// A utility class developed to convert slider positions to ICEA gain levels (values) and the reverse.
    /// The curve is defined by:
    /// - trackbar values between 0 and 20.
    /// </summary>
    internal static class SliderData
    {
        #region Data members

        /// <summary>
        /// These constants fix the slider curve; positions 0 to 20 map to gain values.
        /// </summary>
        private const double N = 10.0;
        private const double Y1 = 0.02;
        private const double Y2 = 5.0;
        private const double B = 1.2980132450331126;
        private const double C = -0.29801324503311255;
        /// <summary>
        /// A is chosen so position 20 lands at the top of the curve: exp(20A) equals the ratio in
        /// the log.
        /// </summary>
        private static readonly double A = Math.Log(16.65972511453561) / 20.0;

        #endregion Data members
        #region Methods

        /// <summary>
        /// Computes the value from the trackbar position.
        /// </summary>
        /// <param name="position">A value between 0 and 20.</param>
        /// <returns>A gain value.</returns>
        public static double PositionToValue(int position) => B * Math.Exp(A * position) + C;

        /// <summary>
        /// Computes the trackbar position from the gain value.
        /// </summary>
        /// <param name="value">A gain value.</param>
        /// <returns>A trackbar value between 0 and 20.</returns>
        public static int ValueToPosition(double value) => Convert.ToInt32(Math.Log((value - C) / B) / A);

        #endregion Methods
    }
}
