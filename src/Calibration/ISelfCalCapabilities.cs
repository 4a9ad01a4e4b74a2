namespace NationalInstruments.InstrumentFramework.RF.Calibration
{
    /// <summary>
    /// The self-calibration capabilities of a device.
    /// </summary>
    public interface ISelfCalCapabilities
    {
        /// <summary>Gets the steps the device can omit.</summary>
        ISelfCalStepsToOmitCapabilities SelfCalStepsToOmitCapabilities { get; }

        /// <summary>Gets the minimum frequency, in Hz.</summary>
        double MinimumFrequency { get; }

        /// <summary>Gets the maximum frequency, in Hz.</summary>
        double MaximumFrequency { get; }

        /// <summary>Gets the minimum reference level, in dBm.</summary>
        double MinimumReferenceLevel { get; }

        /// <summary>Gets the maximum reference level, in dBm.</summary>
        double MaximumReferenceLevel { get; }
    }
}
