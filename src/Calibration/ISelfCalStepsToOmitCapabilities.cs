namespace NationalInstruments.InstrumentFramework.RF.Calibration
{
    /// <summary>
    /// The self-calibration steps a device supports.
    /// </summary>
    public interface ISelfCalStepsToOmitCapabilities
    {
        /// <summary>Gets a value indicating whether the device supports the RF preselector alignment step.</summary>
        bool PreselectorAlignmentSupported { get; }

        /// <summary>Gets a value indicating whether the device supports the gain reference step.</summary>
        bool GainReferenceSupported { get; }

        /// <summary>Gets a value indicating whether the device supports the IF gain flatness step.</summary>
        bool IFFlatnessSupported { get; }

        /// <summary>Gets a value indicating whether the device supports the digitizer step.</summary>
        bool DigitizerSelfCalSupported { get; }

        /// <summary>Gets a value indicating whether the device supports the LO feedthrough step.</summary>
        bool LOSelfCalSupported { get; }

        /// <summary>Gets a value indicating whether the device supports the amplitude accuracy step.</summary>
        bool AmplitudeAccuracySupported { get; }

        /// <summary>Gets a value indicating whether the device supports the power level accuracy step.</summary>
        bool PowerLevelAccuracySupported { get; }

        /// <summary>Gets a value indicating whether the device supports the residual LO power step.</summary>
        bool ResidualLOPowerSupported { get; }

        /// <summary>Gets a value indicating whether the device supports the image suppression step.</summary>
        bool ImageSuppressionSupported { get; }

        /// <summary>Gets a value indicating whether the device supports the synthesizer alignment step.</summary>
        bool SynthesizerAlignmentSupported { get; }

        /// <summary>Gets a value indicating whether the device supports the DC offset step.</summary>
        bool DCOffsetSupported { get; }
    }
}
