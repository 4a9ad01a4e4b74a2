using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RF.Deembedding;

namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>The port configuration of an RF instrument.</summary>
    public interface IPortConfiguration
    {
        /// <summary>Gets the port attribute.</summary>
        IEnumAttribute<Port> Port { get; }

        /// <summary>Gets the pin map service.</summary>
        IPinMapService PinMapService { get; }

        /// <summary>Gets a value indicating whether there is more than one port to choose from.</summary>
        bool IsPortConfigurable { get; }

        /// <summary>Creates a copy of this configuration.</summary>
        /// <returns>The copy.</returns>
        IPortConfiguration Duplicate();

        /// <summary>Gets the attributes whose change changes the layout.</summary>
        /// <returns>The attributes.</returns>
        IEnumerable<IAttribute> GetAttributesCausingLayoutChange();

        /// <summary>Collects the attributes to synchronize.</summary>
        /// <returns>The attributes.</returns>
        IEnumerable<IAttribute> CollectSynchronizedAttributes();

        /// <summary>Creates the view model attribute that chooses the port.</summary>
        /// <param name="updateStrategy">The update strategy.</param>
        /// <param name="parent">The parent group.</param>
        /// <returns>The view model attribute.</returns>
        IViewModelAttribute CreatePortViewModelAttribute(IAttributeUpdateStrategy updateStrategy, IGroupViewModelAttribute parent);

        /// <summary>Configures the driver from the changed attributes.</summary>
        /// <param name="driverOperations">The driver operations.</param>
        /// <param name="source">The instrument source.</param>
        /// <param name="changedAttributes">The changed attributes.</param>
        /// <param name="deembeddingConfiguration">The de-embedding configuration.</param>
        void Configure(IDriverOperations driverOperations, string source, IEnumerable<IAttribute> changedAttributes, IDeembeddingConfiguration deembeddingConfiguration);

        /// <summary>Queries the attributes from the driver.</summary>
        /// <param name="driverOperations">The driver operations.</param>
        /// <param name="source">The instrument source.</param>
        /// <param name="queryDesired">Whether the desired value is queried rather than the value in effect.</param>
        void Query(IDriverOperations driverOperations, string source, bool queryDesired);

        /// <summary>Resets the attributes that override the driver's default.</summary>
        void ResetAttributesThatOverrideDriverDefault();
    }
}
