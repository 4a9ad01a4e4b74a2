namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// The values that linear interpolation interpolates.
    /// </summary>
    public enum LinearInterpolationFormat
    {
        /// <summary>Real and imaginary parts.</summary>
        RealAndImaginary,

        /// <summary>Magnitude and phase.</summary>
        MagnitudeAndPhase,

        /// <summary>Magnitude in dB and phase.</summary>
        Magnitude_dB_AndPhase
    }
}
