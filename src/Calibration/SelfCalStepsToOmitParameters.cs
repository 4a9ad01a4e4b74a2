using System.Collections.Generic;
using STRINGS = NationalInstruments.InstrumentFramework.RF.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RF.Calibration
{
    /// <summary>
    /// The self-calibration steps to omit: a step whose attribute is true is omitted.
    /// </summary>
    public class SelfCalStepsToOmitParameters
    {
        #region Constructors

        /// <summary>
        /// Creates the steps to omit of a device: none is omitted, and the steps the device does not support are not available.
        /// </summary>
        /// <param name="selfCalStepsToOmitCapabilities">The steps the device supports.</param>
        public SelfCalStepsToOmitParameters(ISelfCalStepsToOmitCapabilities selfCalStepsToOmitCapabilities)
            : this(false, false, false, false, false, false, false, false, false, false, false)
        {
            // Availability only hides or shows a step; it does not change the value. A step the
            // device lacks keeps false, meaning it is not omitted.
            MarkAvailability(PreselectorAlignment, selfCalStepsToOmitCapabilities.PreselectorAlignmentSupported);
            MarkAvailability(GainReference, selfCalStepsToOmitCapabilities.GainReferenceSupported);
            MarkAvailability(IFFlatness, selfCalStepsToOmitCapabilities.IFFlatnessSupported);
            MarkAvailability(DigitizerSelfCal, selfCalStepsToOmitCapabilities.DigitizerSelfCalSupported);
            MarkAvailability(LOSelfCal, selfCalStepsToOmitCapabilities.LOSelfCalSupported);
            MarkAvailability(AmplitudeAccuracy, selfCalStepsToOmitCapabilities.AmplitudeAccuracySupported);
            MarkAvailability(ResidualLOPower, selfCalStepsToOmitCapabilities.ResidualLOPowerSupported);
            MarkAvailability(ImageSuppression, selfCalStepsToOmitCapabilities.ImageSuppressionSupported);
            MarkAvailability(SynthesizerAlignment, selfCalStepsToOmitCapabilities.SynthesizerAlignmentSupported);
            MarkAvailability(DCOffset, selfCalStepsToOmitCapabilities.DCOffsetSupported);
            // Steps are paired with capabilities by name, not by position, so the order of these
            // calls does not matter.
            MarkAvailability(PowerLevelAccuracy, selfCalStepsToOmitCapabilities.PowerLevelAccuracySupported);
        }

        /// <summary>
        /// Creates the steps to omit from whether each step is omitted.
        /// </summary>
        /// <param name="preselectorAlignment">Omit the RF preselector alignment.</param>
        /// <param name="gainReference">Omit the gain reference.</param>
        /// <param name="ifFlatness">Omit the IF gain flatness.</param>
        /// <param name="digitizerSelfCal">Omit the digitizer self-calibration.</param>
        /// <param name="loSelfCal">Omit the LO feedthrough.</param>
        /// <param name="amplitudeAccuracy">Omit the amplitude accuracy.</param>
        /// <param name="residualLOPower">Omit the residual LO power.</param>
        /// <param name="imageSuppression">Omit the image suppression.</param>
        /// <param name="synthesizerAlignment">Omit the synthesizer alignment.</param>
        /// <param name="dcOffset">Omit the DC offset.</param>
        /// <param name="powerLevelAccuracy">Omit the power level accuracy.</param>
        public SelfCalStepsToOmitParameters(bool preselectorAlignment, bool gainReference, bool ifFlatness, bool digitizerSelfCal, bool loSelfCal, bool amplitudeAccuracy,
            bool residualLOPower, bool imageSuppression, bool synthesizerAlignment, bool dcOffset, bool powerLevelAccuracy)
        {
            // A true value omits the step. The positional order here puts residualLOPower after
            // amplitudeAccuracy and powerLevelAccuracy last. Callers passing positional bools,
            // such as the view model and the capability constructor, must follow this order.
            PreselectorAlignment = CreateStepAttribute(STRINGS.PreselectorAlignment, preselectorAlignment);
            GainReference = CreateStepAttribute(STRINGS.GainReference, gainReference);
            IFFlatness = CreateStepAttribute(STRINGS.IFFlatness, ifFlatness);
            DigitizerSelfCal = CreateStepAttribute(STRINGS.DigitizerSelfCal, digitizerSelfCal);
            LOSelfCal = CreateStepAttribute(STRINGS.LOSelfCal, loSelfCal);
            AmplitudeAccuracy = CreateStepAttribute(STRINGS.AmplitudeAccuracy, amplitudeAccuracy);
            ResidualLOPower = CreateStepAttribute(STRINGS.ResidualLOPower, residualLOPower);
            ImageSuppression = CreateStepAttribute(STRINGS.ImageSuppression, imageSuppression);
            SynthesizerAlignment = CreateStepAttribute(STRINGS.SynthesizerAlignment, synthesizerAlignment);
            DCOffset = CreateStepAttribute(STRINGS.DCOffset, dcOffset);
            PowerLevelAccuracy = CreateStepAttribute(STRINGS.PowerLevelAccuracy, powerLevelAccuracy);
        }

        /// <summary>
        /// Duplicates each attribute, so changing a copy's steps never changes the configuration it
        /// came from.
        /// </summary>
        private SelfCalStepsToOmitParameters(SelfCalStepsToOmitParameters clone)
        {
            PreselectorAlignment = clone.PreselectorAlignment.Duplicate();
            GainReference = clone.GainReference.Duplicate();
            IFFlatness = clone.IFFlatness.Duplicate();
            DigitizerSelfCal = clone.DigitizerSelfCal.Duplicate();
            LOSelfCal = clone.LOSelfCal.Duplicate();
            AmplitudeAccuracy = clone.AmplitudeAccuracy.Duplicate();
            ResidualLOPower = clone.ResidualLOPower.Duplicate();
            ImageSuppression = clone.ImageSuppression.Duplicate();
            SynthesizerAlignment = clone.SynthesizerAlignment.Duplicate();
            DCOffset = clone.DCOffset.Duplicate();
            PowerLevelAccuracy = clone.PowerLevelAccuracy.Duplicate();
        }

        #endregion

        #region Public Properties

        /// <summary>Gets the attribute that omits the RF preselector alignment.</summary>
        public IBooleanAttribute PreselectorAlignment { get; }

        /// <summary>Gets the attribute that omits the gain reference.</summary>
        public IBooleanAttribute GainReference { get; }

        /// <summary>Gets the attribute that omits the IF gain flatness.</summary>
        public IBooleanAttribute IFFlatness { get; }

        /// <summary>Gets the attribute that omits the digitizer self-calibration.</summary>
        public IBooleanAttribute DigitizerSelfCal { get; }

        /// <summary>Gets the attribute that omits the LO feedthrough.</summary>
        public IBooleanAttribute LOSelfCal { get; }

        /// <summary>Gets the attribute that omits the amplitude accuracy.</summary>
        public IBooleanAttribute AmplitudeAccuracy { get; }

        /// <summary>Gets the attribute that omits the residual LO power.</summary>
        public IBooleanAttribute ResidualLOPower { get; }

        /// <summary>Gets the attribute that omits the image suppression.</summary>
        public IBooleanAttribute ImageSuppression { get; }

        /// <summary>Gets the attribute that omits the synthesizer alignment.</summary>
        public IBooleanAttribute SynthesizerAlignment { get; }

        /// <summary>Gets the attribute that omits the DC offset.</summary>
        public IBooleanAttribute DCOffset { get; }

        /// <summary>Gets the attribute that omits the power level accuracy.</summary>
        public IBooleanAttribute PowerLevelAccuracy { get; }

        #endregion

        #region Public Functions

        /// <summary>
        /// Creates a copy of these parameters.
        /// </summary>
        /// <returns>The copy.</returns>
        public SelfCalStepsToOmitParameters Duplicate()
        {
            return new SelfCalStepsToOmitParameters(this);
        }

        /// <summary>
        /// Collects the attributes to synchronize.
        /// </summary>
        /// <returns>The attribute of each step.</returns>
        public IEnumerable<IAttribute> CollectSynchronizedAttributes()
        {
            // Listed in the same order as the constructor parameters. Each call returns a new list
            // holding the same instances.
            return new List<IAttribute>
            {
                PreselectorAlignment,
                GainReference,
                IFFlatness,
                DigitizerSelfCal,
                LOSelfCal,
                AmplitudeAccuracy,
                ResidualLOPower,
                ImageSuppression,
                SynthesizerAlignment,
                DCOffset,
                PowerLevelAccuracy
            };
        }

        #endregion

        #region Helpers

        private static IBooleanAttribute CreateStepAttribute(string label, bool omit)
        {
            // The omit value becomes the initial value. Availability is not set here; only the
            // capability constructor marks it.
            var attribute = AttributeFactory.CreateBooleanAttribute(AttributeAccessBehavior.MonitorModeReadOnly, UpdateBehavior.UpdateOnFetch, new HelpSource(), omit);
            attribute.Label = label;
            return attribute;
        }

        /// <summary>
        /// Sets availability only and leaves the attribute's value unchanged.
        /// </summary>
        private static void MarkAvailability(IBooleanAttribute attribute, bool available)
        {
            if (available)
            {
                attribute.MarkAvailable();
            }
            else
            {
                attribute.MarkNotAvailable();
            }
        }

        #endregion
    }
}
