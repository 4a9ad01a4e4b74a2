using System.Collections.Generic;
using STRINGS = NationalInstruments.InstrumentFramework.RF.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RF.Calibration
{
    /// <summary>
    /// The frequency and reference level range of a range self-calibration.
    /// </summary>
    public class SelfCalRangeParameters
    {
        #region Constructors

        /// <summary>
        /// Creates the range of a device, spanning its limits.
        /// </summary>
        /// <param name="selfCalCapabilities">The self-calibration capabilities of the device.</param>
        public SelfCalRangeParameters(ISelfCalCapabilities selfCalCapabilities)
        {
            // The initial range spans the device's full limits, copied one for one from the
            // capabilities. For example, a device reporting limits of -10 and 30 dBm starts the
            // reference level range at exactly -10 and 30.
            MinimumFrequency = CreateRangeAttribute(STRINGS.MinimumFrequency, selfCalCapabilities.MinimumFrequency);
            MaximumFrequency = CreateRangeAttribute(STRINGS.MaximumFrequency, selfCalCapabilities.MaximumFrequency);
            MinimumReferenceLevel = CreateRangeAttribute(STRINGS.MinimumReferenceLevel, selfCalCapabilities.MinimumReferenceLevel);
            MaximumReferenceLevel = CreateRangeAttribute(STRINGS.MaximumReferenceLevel, selfCalCapabilities.MaximumReferenceLevel);
        }

        /// <summary>
        /// Each attribute is duplicated so that edits to the copy stay in the copy.
        /// </summary>
        private SelfCalRangeParameters(SelfCalRangeParameters clone)
        {
            MinimumFrequency = clone.MinimumFrequency.Duplicate();
            MaximumFrequency = clone.MaximumFrequency.Duplicate();
            MinimumReferenceLevel = clone.MinimumReferenceLevel.Duplicate();
            MaximumReferenceLevel = clone.MaximumReferenceLevel.Duplicate();
        }

        #endregion

        #region Public Properties

        /// <summary>Gets the minimum frequency, in Hz.</summary>
        public IDoubleAttribute MinimumFrequency { get; }

        /// <summary>Gets the maximum frequency, in Hz.</summary>
        public IDoubleAttribute MaximumFrequency { get; }

        /// <summary>Gets the minimum reference level, in dBm.</summary>
        public IDoubleAttribute MinimumReferenceLevel { get; }

        /// <summary>Gets the maximum reference level, in dBm.</summary>
        public IDoubleAttribute MaximumReferenceLevel { get; }

        #endregion

        #region Public Functions

        /// <summary>
        /// Creates a copy of these parameters.
        /// </summary>
        /// <returns>The copy.</returns>
        public SelfCalRangeParameters Duplicate()
        {
            return new SelfCalRangeParameters(this);
        }

        /// <summary>
        /// Collects the attributes to synchronize.
        /// </summary>
        /// <returns>The range attributes.</returns>
        public IEnumerable<IAttribute> CollectSynchronizedAttributes()
        {
            // A new list is built on each call, always holding the same four attribute instances.
            return new List<IAttribute>
            {
                MinimumFrequency,
                MaximumFrequency,
                MinimumReferenceLevel,
                MaximumReferenceLevel
            };
        }

        #endregion

        #region Helpers

        /// <summary>
        /// UpdateOnFetch is fixed here, independent of the owning configuration's update behavior.
        /// The label is set after the attribute is created.
        /// </summary>
        private static IDoubleAttribute CreateRangeAttribute(string label, double value)
        {
            var attribute = AttributeFactory.CreateDoubleAttribute(AttributeAccessBehavior.MonitorModeReadOnly, UpdateBehavior.UpdateOnFetch, new HelpSource(), value);
            attribute.Label = label;
            return attribute;
        }

        #endregion
    }
}
