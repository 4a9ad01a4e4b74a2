/*
 * Builds eleven yes/no settings, one per self-calibration step that may be omitted, and turns the
 * driver's capabilities into a choice the user can edit. The constructor creates each setting with
 * its label and marks it available or not from the capabilities object. It then collects all
 * settings into one list, and wraps only the available ones as view model attributes.
 * StepsToOmitViewModelAttributes shows those wrappers under a single header group.
 * SelfCalStepsToOmitParameters later reads every setting back and returns false for steps the
 * instrument does not support.
 */
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using STRINGS = NationalInstruments.InstrumentFramework.RF.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RF.Calibration
{
    /// <summary>
    /// Represents the view model for SelfCal steps to omit.
    /// </summary>
    public class SelfCalStepsToOmitViewModel : BaseViewModel
    {
        #region Backing Fields
        /// <summary>
        /// Kept so that the view model attributes built in
        /// GetSupportedStepsToOmitViewModelAttributes can push edits through the same strategy.
        /// </summary>
        private IAttributeUpdateStrategy attributeUpdateStrategy;

        /// <summary>
        /// One setting per step. Each is created in the constructor and never replaced, so the
        /// parameters getter always reads the same instances that the view model attributes edit.
        /// </summary>
        private IBooleanAttribute preselectorAlignmentAttribute;
        private IBooleanAttribute gainReferenceAttribute;
        private IBooleanAttribute ifFlatnessAttribute;
        private IBooleanAttribute digitizerSelfCalAttribute;
        private IBooleanAttribute loSelfCalAttribute;
        private IBooleanAttribute amplitudeAccuracyAttribute;
        private IBooleanAttribute residualLOPowerAttribute;
        private IBooleanAttribute imageSuppressionAttribute;
        private IBooleanAttribute synthesizerAlignmentAttribute;
        private IBooleanAttribute dCOffsetAttribute;
        private IBooleanAttribute powerLevelAccuracyAttribute;
        /// <summary>
        /// Holds all eleven settings, supported or not. Its order sets the display order of the
        /// shown steps.
        /// </summary>
        private IEnumerable<IBooleanAttribute> allStepsToOmitAttributes;
        /// <summary>
        /// Built once in the constructor. It holds wrappers only for available settings, so an
        /// instrument that supports no step gives an empty group.
        /// </summary>
        private List<IViewModelAttribute> stepsToOmitViewModelAttributes;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attributeUpdateStrategy">Attribute update strategy</param>
        /// <param name="selfCalStepsToOmitCapabilities">SelfCal steps to omit capabilities from the driver</param>
        public SelfCalStepsToOmitViewModel(IAttributeUpdateStrategy attributeUpdateStrategy, ISelfCalStepsToOmitCapabilities selfCalStepsToOmitCapabilities)
        {
            // Must be stored before GetSupportedStepsToOmitViewModelAttributes runs, because that
            // method passes this field to every wrapper it creates.
            this.attributeUpdateStrategy = attributeUpdateStrategy;

            // Each capability flag decides only availability. Every setting is still created, so
            // the parameters getter can read all eleven without null checks.
            preselectorAlignmentAttribute = CreateBooleanAttribute(STRINGS.PreselectorAlignment, selfCalStepsToOmitCapabilities.PreselectorAlignmentSupported);
            gainReferenceAttribute = CreateBooleanAttribute(STRINGS.GainReference, selfCalStepsToOmitCapabilities.GainReferenceSupported);
            ifFlatnessAttribute = CreateBooleanAttribute(STRINGS.IFFlatness, selfCalStepsToOmitCapabilities.IFFlatnessSupported);
            digitizerSelfCalAttribute = CreateBooleanAttribute(STRINGS.DigitizerSelfCal, selfCalStepsToOmitCapabilities.DigitizerSelfCalSupported);
            loSelfCalAttribute = CreateBooleanAttribute(STRINGS.LOSelfCal, selfCalStepsToOmitCapabilities.LOSelfCalSupported);
            amplitudeAccuracyAttribute = CreateBooleanAttribute(STRINGS.AmplitudeAccuracy, selfCalStepsToOmitCapabilities.AmplitudeAccuracySupported);
            powerLevelAccuracyAttribute = CreateBooleanAttribute(STRINGS.PowerLevelAccuracy, selfCalStepsToOmitCapabilities.PowerLevelAccuracySupported);
            residualLOPowerAttribute = CreateBooleanAttribute(STRINGS.ResidualLOPower, selfCalStepsToOmitCapabilities.ResidualLOPowerSupported);
            imageSuppressionAttribute = CreateBooleanAttribute(STRINGS.ImageSuppression, selfCalStepsToOmitCapabilities.ImageSuppressionSupported);
            synthesizerAlignmentAttribute = CreateBooleanAttribute(STRINGS.SynthesizerAlignment, selfCalStepsToOmitCapabilities.SynthesizerAlignmentSupported);
            dCOffsetAttribute = CreateBooleanAttribute(STRINGS.DCOffset, selfCalStepsToOmitCapabilities.DCOffsetSupported);
            // The order matters here: this list reads the eleven fields assigned above, and the
            // next line loops over this list, so swapping the two lines would make the loop run
            // over a null field.
            allStepsToOmitAttributes = GetAllStepsToOmitAttribute();
            stepsToOmitViewModelAttributes = GetSupportedStepsToOmitViewModelAttributes();
        }
        #endregion

        /// <summary>
        /// Gets the supported steps to omit attributes.
        /// </summary>
        public IEnumerable<IViewModelAttribute> StepsToOmitViewModelAttributes
        {
            get
            {
                // A new group is created on each get, but its children are always the same cached
                // list. Repeated reads therefore show the same wrapper objects.
                var groupAttribute = ViewModelAttributeFactory.CreateGroupViewModelAttribute(STRINGS.StepsToOmitHeader, false, false, null, new HelpSource());
                groupAttribute.Children = stepsToOmitViewModelAttributes;
                return groupAttribute.ToEnumerable();
            }
        }

        /// <summary>
        /// Gets the self cal steps to omit parameters.
        /// </summary>
        public SelfCalStepsToOmitParameters SelfCalStepsToOmitParameters
        {
            get
            {
                // Arguments follow the parameters type's order, with power level accuracy last.
                // This differs from the display order in GetAllStepsToOmitAttribute, so match each
                // argument to its setting by name.
                return new SelfCalStepsToOmitParameters(GetCurrentValueOrDefault(preselectorAlignmentAttribute),
                                           GetCurrentValueOrDefault(gainReferenceAttribute),
                                           GetCurrentValueOrDefault(ifFlatnessAttribute),
                                           GetCurrentValueOrDefault(digitizerSelfCalAttribute),
                                           GetCurrentValueOrDefault(loSelfCalAttribute),
                                           GetCurrentValueOrDefault(amplitudeAccuracyAttribute),
                                           GetCurrentValueOrDefault(residualLOPowerAttribute),
                                           GetCurrentValueOrDefault(imageSuppressionAttribute),
                                           GetCurrentValueOrDefault(synthesizerAlignmentAttribute),
                                           GetCurrentValueOrDefault(dCOffsetAttribute),
                                           GetCurrentValueOrDefault(powerLevelAccuracyAttribute));
            }
        }

        private static bool GetCurrentValueOrDefault(IBooleanAttribute booleanAttribute)
        {
            // Unsupported steps are always reported as not omitted. For example, if a hidden
            // setting somehow holds true but Available is false, the result is still false.
            return booleanAttribute.Available ? booleanAttribute.CurrentValue : false;
        }

        private IBooleanAttribute CreateBooleanAttribute(string label, bool available)
        {
            // Every setting shares the same access and update behavior. Only the label and
            // availability differ between steps.
            var attribute = AttributeFactory.CreateBooleanAttribute(AttributeAccessBehavior.MonitorModeReadOnly, UpdateBehavior.UpdateOnFetch, new HelpSource(), false);
            attribute.Label = label;
            // Availability decides whether GetSupportedStepsToOmitViewModelAttributes shows the
            // setting, and whether GetCurrentValueOrDefault reads its value at all.
            if (available)
            {
                attribute.MarkAvailable();
            }
            else
            {
                attribute.MarkNotAvailable();
            }
            return attribute;
        }

        private List<IViewModelAttribute> GetSupportedStepsToOmitViewModelAttributes()
        {
            List<IViewModelAttribute> supportedStepsToOmitViewModelAttributes = new List<IViewModelAttribute>();
            foreach (IBooleanAttribute attribute in allStepsToOmitAttributes)
            {
                // Filtering keeps list order. If only gain reference and DC offset are available,
                // the group shows exactly those two, in that order.
                if(attribute.Available)
                {
                    supportedStepsToOmitViewModelAttributes.Add(attribute.CreateViewModelAttribute(attributeUpdateStrategy, null));
                }
            }
            return supportedStepsToOmitViewModelAttributes;
        }

        private IEnumerable<IBooleanAttribute> GetAllStepsToOmitAttribute()
        {
            // Changing the order here changes only the display order. The parameters getter reads
            // the fields directly and does not use this list.
            return new List<IBooleanAttribute> { preselectorAlignmentAttribute,
                                                  gainReferenceAttribute,
                                                  ifFlatnessAttribute,
                                                  digitizerSelfCalAttribute,
                                                  loSelfCalAttribute,
                                                  amplitudeAccuracyAttribute,
                                                  powerLevelAccuracyAttribute,
                                                  residualLOPowerAttribute,
                                                  imageSuppressionAttribute,
                                                  synthesizerAlignmentAttribute,
                                                  dCOffsetAttribute};
               
        }
    }
}
