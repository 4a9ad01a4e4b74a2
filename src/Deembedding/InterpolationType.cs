namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// How a table is interpolated between its frequencies.
    /// </summary>
    public enum InterpolationType
    {
        /// <summary>The nearest frequency.</summary>
        Nearest,

        /// <summary>Linear interpolation.</summary>
        Linear,

        /// <summary>Cubic spline interpolation.</summary>
        Spline
    }
}
