using System;

namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Models
{
    /// <summary>
    /// Emulates the readings of a real instrument for the radial gauge: each reading is a step
    /// from the last one, within the gauge's range.
    /// </summary>
    public class TelerikRealDataEmulator
    {
        /// <summary>
        /// The lowest reading.
        /// </summary>
        public const double Minimum = 0;

        /// <summary>
        /// The highest reading.
        /// </summary>
        public const double Maximum = 100;

        /// <summary>
        /// The largest step between two readings.
        /// </summary>
        public const double MaximumStep = 10;

        /// <summary>
        /// Gets the next reading.
        /// </summary>
        public double GetNextValue()
        {
            var step = (this._random.NextDouble() * 2 - 1) * MaximumStep;
            this._value = Math.Max(Minimum, Math.Min(Maximum, this._value + step));
            return this._value;
        }

        #region fields
        Random _random = new Random();
        double _value = (Minimum + Maximum) / 2;
        #endregion
    }
}
