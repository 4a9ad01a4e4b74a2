using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RF.Calibration
{
    /// <summary>
    /// The configuration used to perform a self-calibration operation.
    /// </summary>
    public interface ISelfCalConfiguration
    {
        /// <summary>Gets the attribute that determines if self-calibration is performed.</summary>
        IBooleanAttribute ShouldPerformSelfCal { get; }

        /// <summary>Gets the attribute that determines if range self-calibration is performed.</summary>
        IBooleanAttribute ShouldPerformSelfCalRange { get; }

        /// <summary>Gets the range of a range self-calibration.</summary>
        SelfCalRangeParameters SelfCalRangeParameters { get; }

        /// <summary>Gets the steps to omit.</summary>
        SelfCalStepsToOmitParameters SelfCalStepsToOmitParameters { get; }

        /// <summary>Creates a copy of this configuration.</summary>
        /// <returns>The copy.</returns>
        ISelfCalConfiguration Duplicate();

        /// <summary>Collects the attributes to synchronize.</summary>
        /// <returns>The attributes.</returns>
        IEnumerable<IAttribute> CollectSynchronizedAttributes();

        /// <summary>Configures the device from the changed attributes.</summary>
        /// <param name="selfCalOperations">The self-calibration operations.</param>
        /// <param name="source">The instrument source.</param>
        /// <param name="changedAttributes">The changed attributes.</param>
        void Configure(ISelfCalOperations selfCalOperations, string source, IEnumerable<IAttribute> changedAttributes);
    }
}
