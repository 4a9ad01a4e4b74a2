namespace NationalInstruments.InstrumentFramework.RF.Calibration
{
    /// <summary>
    /// Driver operations that self-calibrate the device.
    /// </summary>
    public interface ISelfCalOperations
    {
        /// <summary>Self-calibrates the device.</summary>
        /// <param name="source">Instrument source</param>
        /// <param name="stepsToOmit">The steps to omit</param>
        void SelfCalibrate(string source, SelfCalStepsToOmitParameters stepsToOmit);

        /// <summary>Self-calibrates the device over a range.</summary>
        /// <param name="source">Instrument source</param>
        /// <param name="stepsToOmit">The steps to omit</param>
        /// <param name="range">The frequency and reference level range</param>
        void SelfCalibrateRange(string source, SelfCalStepsToOmitParameters stepsToOmit, SelfCalRangeParameters range);
    }
}
