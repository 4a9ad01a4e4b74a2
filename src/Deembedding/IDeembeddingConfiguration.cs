using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// The de-embedding configuration of a port.
    /// </summary>
    public interface IDeembeddingConfiguration
    {
        /// <summary>Gets the selected table attribute.</summary>
        IEnumAttribute<string> SelectedTable { get; }

        /// <summary>Gets the de-embedding type attribute.</summary>
        IEnumAttribute<DeembeddingType> DeembeddingType { get; }

        /// <summary>Gets the attribute telling whether a table is loaded.</summary>
        IBooleanAttribute TableLoaded { get; }

        /// <summary>Gets the attribute holding the de-embedding file that the pin map names.</summary>
        IStringAttribute FilePathFromPinmap { get; }

        /// <summary>Gets the attribute telling whether de-embedding is applied.</summary>
        IBooleanAttribute DeembeddingApplied { get; }

        /// <summary>Gets a value indicating whether the device supports de-embedding.</summary>
        bool DeembeddingAvailable { get; }

        /// <summary>Creates a copy of this configuration.</summary>
        /// <returns>The copy.</returns>
        IDeembeddingConfiguration Duplicate();

        /// <summary>Gets the attributes whose change changes the layout.</summary>
        /// <returns>The attributes.</returns>
        IEnumerable<IAttribute> GetAttributesCausingLayoutChange();

        /// <summary>Collects the attributes to synchronize.</summary>
        /// <returns>The attributes.</returns>
        IEnumerable<IAttribute> CollectSynchronizedAttributes();

        /// <summary>Configures the driver from the changed attributes.</summary>
        /// <param name="deembeddingOperations">The de-embedding operations.</param>
        /// <param name="source">The instrument source.</param>
        /// <param name="selectedPort">The selected port.</param>
        /// <param name="changedAttributes">The changed attributes.</param>
        void Configure(IDeembeddingOperations deembeddingOperations, string source, Port selectedPort, IEnumerable<IAttribute> changedAttributes);

        /// <summary>Queries the attributes from the driver.</summary>
        /// <param name="deembeddingOperations">The de-embedding operations.</param>
        /// <param name="source">The instrument source.</param>
        /// <param name="selectedPort">The selected port.</param>
        /// <param name="queryDesired">Whether the desired value is queried rather than the value in effect.</param>
        void Query(IDeembeddingOperations deembeddingOperations, string source, Port selectedPort, bool queryDesired);

        /// <summary>Applies the de-embedding table that the pin map names for a port.</summary>
        /// <param name="deembeddingOperations">The de-embedding operations.</param>
        /// <param name="source">The instrument source.</param>
        /// <param name="selectedPort">The selected port.</param>
        /// <param name="pinMapService">The pin map service.</param>
        void ApplyDeembeddingForPort(IDeembeddingOperations deembeddingOperations, string source, Port selectedPort, IPinMapService pinMapService);
    }
}
