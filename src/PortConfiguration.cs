/*
 * Keeps the selected port of an RF channel as an enum attribute of Port values and keeps it in
 * step with the driver and the pin map. Query reads the available and selected port names from the
 * driver and turns them into Port values. These are site and pin aware when the pin map file is
 * valid, and plain otherwise. They then become the attribute's supported values and current value.
 * Configure writes a changed, valid port to the driver and applies its de-embedding. Otherwise,
 * with a valid pin map and no valid port yet, it queries first and then applies de-embedding. A
 * placeholder port named NoPortSelected stands for "no port" until a query replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NationalInstruments.Core;
using NationalInstruments.InstrumentFramework.RF.Deembedding;
using NationalInstruments.InstrumentFramework.RF.Resources;
using NationalInstruments.InstrumentFramework.RF.Internal;
using NationalInstruments.InstrumentFramework.Document;

namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>Stores port configure/export state.</summary>
    public class PortConfiguration : IPortConfiguration, IConfigurationExchange
    {
        /// <summary>Initializes a new instance of the <see cref="PortConfiguration" /> class.</summary>
        /// <param name="pinMapService">The PIN map model.</param>
        public PortConfiguration(IPinMapService pinMapService)
        {
            // Port must be assigned before CollectConfigurationAttributes runs, because that
            // method reads Port; swapping these two lines would store a null in the synchronized
            // attribute list.
            PinMapService = pinMapService;
            Port = CreatePortAttribute();
            _configurationAttributes = CollectConfigurationAttributes();
        }

        /// <summary>
        /// Copy constructor behind Duplicate: the port attribute comes from its Duplicate call,
        /// while the pin map service reference is shared by both instances.
        /// </summary>
        private PortConfiguration(PortConfiguration clone)
        {
            Port = clone.Port.Duplicate();
            PinMapService = clone.PinMapService;
            // Rebuilt here so the synchronized attributes of the copy refer to the copy's own Port
            // attribute and not to the source's.
            _configurationAttributes = CollectConfigurationAttributes();
        }

        #region IPortConfiguration Properties

        /// <inheritdoc />
        public IEnumAttribute<Port> Port { get; }

        /// <inheritdoc />
        public IPinMapService PinMapService { get; }

        /// <inheritdoc />
        public bool IsPortConfigurable => Port.SupportedEnumValueInformationPairs.Count > 1;

        #endregion

        #region Public Functions

        /// <summary>Checks whether the port name is valid or not.</summary>
        /// <param name="portName">The port name to check.</param>
        /// <returns>True if port name is not empty or dummy default port name (NoPortSelected), otherwise false.</returns>
        public static bool IsPortValid(string portName)
        {
            // Both the placeholder name and the empty string count as "no port"; Configure and
            // CheckForDeembeddingAndApplyIfNecessary use this test to decide whether to write the
            // port or query it first.
            return portName != DummyDefaultPortName && portName != string.Empty;
        }

        #endregion

        #region IPortConfiguration Functions

        /// <inheritdoc />
        public IPortConfiguration Duplicate()
        {
            return new PortConfiguration(this);
        }

        /// <inheritdoc />
        public void ExchangeConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
        {
        }

        /// <inheritdoc />
        public IEnumerable<IAttribute> GetAttributesCausingLayoutChange()
        {
            // The port attribute is the only attribute reported as changing the layout.
            return new IAttribute[] { Port };
        }

        /// <inheritdoc/>
        public IEnumerable<IAttribute> CollectSynchronizedAttributes()
        {
            // A new list is built on each call, so callers cannot alter the stored collection.
            return new List<IAttribute>(_configurationAttributes);
        }

        /// <inheritdoc />
        public IViewModelAttribute CreatePortViewModelAttribute(IAttributeUpdateStrategy updateStrategy,
            IGroupViewModelAttribute parent)
        {
            // The label passed here is whatever UpdatePortAttribute last set, so the view shows
            // "site pin" or "selected port" wording to match the pin map state.
            return Port.CreateEnumViewModelAttribute(
                updateStrategy,
                parent,
                Port.Label,
                strategy: new PortEnumViewModelAttributeStrategy(Port));
        }

        /// <inheritdoc />
        public void Configure(IDriverOperations driverOperations, string source, IEnumerable<IAttribute> changedAttributes, IDeembeddingConfiguration deembeddingConfiguration)
        {
            // A changed, valid port takes priority and skips the pin map branch below; a changed
            // port that is still the placeholder falls through to that branch instead.
            if (changedAttributes.Contains(Port) && IsPortValid(Port.CurrentValue.PortName))
            {
                ConfigurePortAttribute(driverOperations, source, deembeddingConfiguration);
                return;
            }

            // Without a valid pin map file and without a port change, nothing is sent to the
            // driver.
            if (PinMapService.FileIsValid)
            {
                CheckForDeembeddingAndApplyIfNecessary(driverOperations, source, deembeddingConfiguration);
            }
        }

        /// <inheritdoc />
        public void Query(IDriverOperations driverOperations, string source, bool queryDesired)
        {
            // queryDesired is passed on unchanged to both driver queries.
            QueryPortAttribute(driverOperations, source, queryDesired);
        }

        /// <inheritdoc />
        public void ResetAttributesThatOverrideDriverDefault()
        {
            // Only the placeholder pair remains after this, so IsPortConfigurable turns false and
            // IsPortValid rejects the current value until the next query.
            var availablePorts = new Dictionary<Port, string>
            {
                { _dummyDefaultPort, DummyDefaultPortName }
            };

            Port.UpdateSupportedEnumValuePairsAndValue(availablePorts, _dummyDefaultPort);
            Port.MarkDirty();
        }

        #endregion

        #region private Functions

        private static void ApplyDeembeddingFromPinMapFile(IDriverOperations driverOperations, string source, Port port, IDeembeddingConfiguration deembeddingConfiguration, IPinMapService pinMapService)
        {
            // Plain ports built from a name alone and merged multiplexed ports both carry an empty
            // table name, so they return here without de-embedding.
            if (string.IsNullOrEmpty(port.DeembeddingTableName))
            {
                return;
            }

            // Drivers that do not also implement IDeembeddingOperations get no de-embedding; the
            // port selection above still stands.
            if (driverOperations is IDeembeddingOperations deembeddingOperations)
            {
                deembeddingConfiguration.ApplyDeembeddingForPort(deembeddingOperations, source, port, pinMapService);
            }
        }

        private IEnumerable<IAttribute> CollectConfigurationAttributes()
        {
            return new IAttribute[]
            {
                Port
            };
        }

        private void ConfigurePortAttribute(IDriverOperations driverOperations, string source, IDeembeddingConfiguration deembeddingConfiguration)
        {
            // The driver gets the new port first; de-embedding is then applied for the same Port
            // value, using its table name, file path and orientation.
            driverOperations.SetSelectedPort(source, Port.CurrentValue.PortName);
            ApplyDeembeddingFromPinMapFile(driverOperations, source, Port.CurrentValue, deembeddingConfiguration, PinMapService);
        }

        private void CheckForDeembeddingAndApplyIfNecessary(IDriverOperations driverOperations, string source, IDeembeddingConfiguration deembeddingConfiguration)
        {
            // A port that is already valid returns at once; only the placeholder or an empty name
            // leads to the query below.
            if (IsPortValid(Port.CurrentValue.PortName))
            {
                return;
            }

            // For the case where we haven't set the port through UI, we should force a query and pull the mux setting from the driver directly for deembedding to get correctly applied.
            try
            {
                // The driver is queried with queryDesired set to false, so Port.CurrentValue
                // reflects the port the driver currently has selected.
                QueryPortAttribute(driverOperations, source, false);
            }
            catch (Exception)
            {
                // We only want to apply deembedding if the port attribute is valid. So if we fail to query ports, any following deembedding operation is optional.
                return;
            }

            // If the driver reported no ports, the query left the placeholder in place; its empty
            // table name then makes this call return without de-embedding.
            ApplyDeembeddingFromPinMapFile(driverOperations, source, Port.CurrentValue, deembeddingConfiguration, PinMapService);
        }

        private void QueryPortAttribute(IDriverOperations driverOperations, string source, bool queryDesired)
        {
            driverOperations.GetAvailablePorts(source, queryDesired, out var availablePortNames);
            // With no available ports the attribute is left as it is and the selected port is
            // never asked for.
            if (!availablePortNames.Any())
            {
                return;
            }

            driverOperations.GetSelectedPort(source, queryDesired, out var activePortName);
            UpdatePortAttribute(availablePortNames, activePortName, source);
        }

        private void UpdatePortAttribute(string[] availablePorts, string selectedPortName, string source)
        {
            // The selected name is appended when missing, so the attribute can always hold the
            // driver's port; for example, available A and B with selected C gives A, B, C.
            if (!availablePorts.Contains(selectedPortName))
            {
                availablePorts = availablePorts.Append(selectedPortName).ToArray();
            }

            IDictionary<Port, string> availablePortEnumValuePairs = GetAvailablePortEnumValuePairs(availablePorts, source);

            // SelectPort can return a merged multiplexed Port that is not among the keys; it is
            // then added with its own display alias so it can become the current value.
            var selectedPort = SelectPort(availablePortEnumValuePairs.Keys, selectedPortName);
            if (!availablePortEnumValuePairs.ContainsKey(selectedPort))
            {
                // Muxed case: No need to worry about pins, set the muxed port to current value
                availablePortEnumValuePairs.AddRange(new Dictionary<Port, string>
                {
                    { selectedPort, selectedPort.DisplayAlias }
                });
            }

            Port.UpdateSupportedEnumValuePairsAndValue(availablePortEnumValuePairs, selectedPort);
            // The label tracks pin map validity, so the same attribute reads as a site/pin choice
            // when the pin map file is valid and as a port choice otherwise.
            Port.Label = PinMapService.FileIsValid ? Strings.SitePin : Strings.SelectedPort;
        }

        private IDictionary<Port, string> GetAvailablePortEnumValuePairs(string[] availablePorts, string source)
        {
            Port[] ports;
            if (PinMapService.FileIsValid)
            {
                // The pin map's connections are matched on this device name together with the port
                // name.
                var deviceName = source.GetDeviceNameFromChannelSource();
                GetSitePinAwarePorts(availablePorts, deviceName, out ports);
            }
            else
            {
                // Without a valid pin map, each name becomes a plain Port whose aliases are all
                // the name itself.
                ports = availablePorts.Select(portName => new Port(portName)).ToArray();
            }

            string[] displayStrings = ports.Select(port => port.DisplayAlias).ToArray();

            var availablePortEnumValuePairs = new Dictionary<Port, string>();
            for (int i = 0; i < ports.Length; i++)
            {
                // Port equality compares all seven fields, so two connections on one port name
                // with different pins or sites form separate keys.
                availablePortEnumValuePairs.AddRangeIfNew(
                    new Dictionary<Port, string>
                    {
                        { ports[i], displayStrings[i] }
                    });
            }

            return availablePortEnumValuePairs;
        }

        private void GetSitePinAwarePorts(string[] portNames, string deviceName, out Port[] ports)
        {
            List<Port> portList = new List<Port>();
            foreach (string port in portNames)
            {
                var matchingConnections = PinSiteUtility.GetConnectionsMatchingPortAndInstrumentName(port, deviceName, PinMapService);
                // A name with at least one matching connection yields one Port per connection, so
                // a single port name can map to several Ports.
                if (matchingConnections.Any())
                {
                    // One connection gives NonMultiplexed; two or more give MultiplexedKnownPin
                    // for every Port of that name.
                    PortConnectionType portConnectionType = matchingConnections.Count() > 1
                        ? PortConnectionType.MultiplexedKnownPin
                        : PortConnectionType.NonMultiplexed;

                    foreach (var connection in matchingConnections)
                    {
                        string displayAlias = PinSiteUtility.CreateSitePinAliasForConnection(connection);
                        string displayAliasWithoutSite = connection.Pin.Name;
                        string deembeddingFilePath = connection.DeembeddingFilePath;
                        var deembeddingOrientation = PinSiteUtility.GetSParameterOrientationFromConnection(connection);

                        // Only the first site number is used; for example, pin PA with sites 0 and
                        // 1 gives the table name PA_site0.
                        string deembeddingTableName = PinSiteUtility.CreateDeembeddingTableNameWithSFPNamingScheme(connection.Pin.Name, connection.SiteNumbers[0].ToString());
                        portList.Add(new Port(port, displayAliasWithoutSite, displayAlias, deembeddingFilePath,
                            deembeddingTableName, deembeddingOrientation, portConnectionType));
                    }
                }
                else
                {
                    // A port with no connection in the pin map stays a plain Port without
                    // de-embedding data.
                    portList.Add(new Port(port));
                }
            }

            ports = portList.ToArray();
        }

        private Port SelectPort(IEnumerable<Port> ports, string activePortName)
        {
            // Several matches occur when the pin map multiplexes one port name over more than one
            // connection.
            var ambiguousPorts = ports.Where(port => port.PortName == activePortName).ToList();

            // We will not get here in MXI systems because the driver raises an error if there's no active path
            if (ambiguousPorts.Count == 0)
            {
                return new Port(activePortName);
            }

            if (ambiguousPorts.Count == 1)
            {
                return ambiguousPorts.First();
            }

            // With several matches, a current value that already has this name is kept, so a
            // connection chosen earlier for this port is not replaced by a merged one.
            if (Port.CurrentValue.PortName == activePortName)
            {
                return Port.CurrentValue;
            }

            // Otherwise the matches are merged into one Port whose pin is unknown.
            return CreateMuxedPort(ambiguousPorts);
        }

        private Port CreateMuxedPort(List<Port> ports)
        {
            // For example, aliases "Site 0 : A", "Site 1 : A" and "Site 2 : A" give "Site 0 : A or
            // Site 1 : A (+1 more connections)".
            string sitePinAlias = PinSiteUtility.CreateDisplayAliasForConnections(ports.Select(port => port.DisplayAlias));

            // display alias without site might be same with multiple connections, so create with create alias method to make sure duplicated aliases will be merged to one.
            string displayAliasWithoutSite = PinSiteUtility.CreateDisplayAliasForConnections(ports.Select(port => port.DisplayAliasWithoutSite));
            // The empty file path and table name make ApplyDeembeddingFromPinMapFile skip
            // de-embedding for a merged port; the orientation takes the default Port1TowardsDUT.
            return new Port(ports.First().PortName, displayAliasWithoutSite, sitePinAlias, string.Empty, string.Empty, SParameterOrientation.Port1TowardsDUT, PortConnectionType.MultiplexedUnknownPin);
        }

        private IEnumAttribute<Port> CreatePortAttribute()
        {
            // The attribute starts with only the placeholder, so IsPortConfigurable is false until
            // a query fills in real ports.
            IDictionary<Port, IEnumValueInformation> supportedValues = EnumAttribute<Port>.ConvertEnumStringPairsToInformationPairs(new Dictionary<Port, string>
            {
                { _dummyDefaultPort, DummyDefaultPortName }
            });

            var portAttribute = new EnumAttribute<Port>(AttributeAccessBehavior.MonitorModeOrInactiveInControllerModeReadOnly, UpdateBehavior.SetPropertyOrPropertyCached, new HelpSource("RF.PortConfiguration.Port"), supportedValues, _dummyDefaultPort, true)
            {
                Label = Strings.SelectedPort
            };

            // It starts clean, unlike ResetAttributesThatOverrideDriverDefault, which marks the
            // attribute dirty after the same placeholder setup.
            portAttribute.MarkClean();

            return portAttribute;
        }

        private const string DummyDefaultPortName = "NoPortSelected";

        /// <summary>
        /// One static placeholder is shared by all instances; Port is a value type with value
        /// equality, so comparisons against it work by content.
        /// </summary>
        private static readonly Port _dummyDefaultPort = new Port(DummyDefaultPortName);

        /// <summary>
        /// Set once in each constructor and never changed; it holds only the Port attribute.
        /// </summary>
        private readonly IEnumerable<IAttribute> _configurationAttributes;

        #endregion
    }
}
