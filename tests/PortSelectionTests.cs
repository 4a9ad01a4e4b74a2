/*
 * Tests how port choice and de-embedding follow from a pin map, using a simulated device with
 * ports if0, if1 and if2. Each test gets its own fixture, whose data files are copied into a fresh
 * temporary directory that Dispose deletes, so a test may delete or change files. Most tests
 * choose a port through ChoosePort. It queries the driver, sets the value as a user would through
 * the port view model attribute, and then configures the device with the port attribute marked as
 * changed. The port's alias, connection type and de-embedding table name come from that
 * query-and-configure cycle.
 */
using System;
using System.IO;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RF.Deembedding;
using Simulation;
using Xunit;

namespace RF.Tests
{
    /// <summary>Jobs 1 and 2: port selection and de-embedding from the pin map, joined as the example joins them.</summary>
    public sealed class PortSelectionTests : IDisposable
    {
        private const string Source = "VST1";
        /// <summary>
        /// Every test instance creates its own directory, so relative de-embedding paths resolve
        /// against this copy of pinmap.xml and never against the Data folder.
        /// </summary>
        private readonly string _directory = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// Three ports: if0 and if1 have pin map aliases in the tests below, and if2 has none.
        /// </summary>
        private readonly SimulatedRFDevice _device = new SimulatedRFDevice("if0", "if1", "if2");
        private readonly DeembeddingConfiguration _deembeddingConfiguration;
        private readonly PortConfiguration _portConfiguration;
        private readonly IViewModelAttribute _portViewModelAttribute;

        public PortSelectionTests()
        {
            foreach (string file in Directory.GetFiles("Data"))
            {
                File.Copy(file, Path.Combine(_directory, Path.GetFileName(file)));
            }

            _deembeddingConfiguration = new DeembeddingConfiguration(_device);
            _portConfiguration = new PortConfiguration(new PinMapService(Path.Combine(_directory, "pinmap.xml")));
            _portViewModelAttribute = _portConfiguration.CreatePortViewModelAttribute(new Instrument(), null);
        }

        public void Dispose() => Directory.Delete(_directory, true);

        [Fact]
        public void PortsShowTheirSitePinAliasesAndChoosingOneByAliasSelectsItOnTheDriver()
        {
            _portConfiguration.Query(_device, Source, false);

            Assert.Equal("Site / Pin", _portConfiguration.Port.Label);
            // A port with one pin per site gets an entry for each alias. if2 has no alias, so it
            // keeps its name, and the last entry is the joined alias for the multiplexed port if0.
            Assert.Equal(
                new[] { "Site 0 : RFIN", "Site 1 : RFIN", "Sites 0,1 : RFOUT", "if2", "Site 0 : RFIN or Site 1 : RFIN" },
                _portConfiguration.Port.SupportedEnumValueInformationPairs.Values.Select(information => information.ValueAsString));

            ChoosePort("Sites 0,1 : RFOUT");
            Assert.Equal("if1", _device.SelectedPort);

            // Resetting puts the port back to NoPortSelected, and the port is marked dirty, which
            // is what lets a later Configure send it.
            _portConfiguration.ResetAttributesThatOverrideDriverDefault();
            Assert.Equal("NoPortSelected", _portConfiguration.Port.CurrentValue.PortName);
            Assert.True(_portConfiguration.Port.IsDirty);
        }

        [Fact]
        public void APortWhoseConnectionNamesAFileLoadsItsTableOnceAndSelectsItAfterwards()
        {
            ChoosePort("Site 0 : RFIN");

            // Choosing the alias selects the table named for the pin and site, read from cable.s2p
            // beside the pin map with the orientation given in the pin map.
            Assert.Equal("RFIN_site0", _device.GetDeembeddingSelectedTable(Source, "if0", false));
            var table = _device.GetDeembeddingTable("if0", "RFIN_site0");
            Assert.Equal(Path.Combine(_directory, "cable.s2p"), table.S2pFilePath);
            Assert.Equal(SParameterOrientation.Port2TowardsDUT, table.SParameterOrientation);

            // Loading the table "other" on if0 and deleting cable.s2p mean the next assertion
            // holds only if choosing the port selects RFIN_site0 again without reading its file a
            // second time.
            _device.LoadDeembeddingTableFromFile(new DeembeddingParameters(Path.Combine(_directory, "pinmap.xml"), "if0", string.Empty, "other", true, SParameterOrientation.Port1TowardsDUT, InterpolationType.Linear, LinearInterpolationFormat.RealAndImaginary), Source);
            File.Delete(table.S2pFilePath);
            ChoosePort("Site 0 : RFIN");

            Assert.Equal("RFIN_site0", _device.GetDeembeddingSelectedTable(Source, "if0", false));
        }

        [Fact]
        public void TheStrategyFindsAPortByNameAndHandsAnUnknownNameToTheDriver()
        {
            // "IF1" still finds if1, so lookup by port name ignores case, and the current value
            // then carries the pin map alias of that port.
            ChoosePort("IF1");
            Assert.Equal("if1", _device.SelectedPort);
            Assert.Equal("Sites 0,1 : RFOUT", _portConfiguration.Port.CurrentValue.DisplayAlias);

            // A name that matches no port reaches the driver, which throws. The message names the
            // port, and the selection made before stays on if1.
            var refusal = Assert.Throws<ArgumentException>(() => ChoosePort("if9"));
            Assert.Contains("if9", refusal.Message);
            Assert.Equal("if1", _device.SelectedPort);
        }

        [Fact]
        public void TheDriversPortBecomesTheMatchingPortTheCurrentOneOrAMuxedPort()
        {
            // Port if1 has one connection, so querying it gives a non-multiplexed port.
            _device.SetSelectedPort(Source, "if1");
            _portConfiguration.Query(_device, Source, false);
            Assert.Equal(PortConnectionType.NonMultiplexed, _portConfiguration.Port.CurrentValue.PortConnectionType);

            // if0 carries RFIN on two sites. Queried alone, it gives an unknown-pin multiplexed
            // port with the site-free alias and no de-embedding table.
            _device.SetSelectedPort(Source, "if0");
            _portConfiguration.Query(_device, Source, false);
            var muxed = _portConfiguration.Port.CurrentValue;
            Assert.Equal(PortConnectionType.MultiplexedUnknownPin, muxed.PortConnectionType);
            Assert.Equal("RFIN", muxed.DisplayAliasWithoutSite);
            Assert.Equal(string.Empty, muxed.DeembeddingTableName);

            // After a site's alias has been chosen explicitly, the query keeps that current port,
            // so it shows as a known multiplexed pin.
            ChoosePort("Site 1 : RFIN");
            _portConfiguration.Query(_device, Source, false);
            Assert.Equal("Site 1 : RFIN", _portConfiguration.Port.CurrentValue.DisplayAlias);
            Assert.Equal(PortConnectionType.MultiplexedKnownPin, _portConfiguration.Port.CurrentValue.PortConnectionType);
        }

        [Fact]
        public void WithoutAValidPinMapPortsKeepTheirNamesUnderTheSelectedPortLabel()
        {
            // With no pin map file, no aliases are found, so the label falls back and every port
            // is listed under its own name.
            var portConfiguration = new PortConfiguration(new PinMapService(Path.Combine(_directory, "missing.xml")));
            portConfiguration.Query(_device, Source, false);

            Assert.Equal("Selected port", portConfiguration.Port.Label);
            Assert.Equal(new[] { "if0", "if1", "if2" }, portConfiguration.Port.SupportedEnumValueInformationPairs.Values.Select(information => information.ValueAsString));
        }

        [Fact]
        public void PinSiteUtilityJoinsAliasesAndResolvesDeembeddingFilesAgainstThePinMap()
        {
            var pinMapService = new PinMapService(Path.Combine(_directory, "pinmap.xml"));
            var pairs = PinSiteUtility.GetAvailablePortEnumValuePairs(new[] { "if0", "if1", "if2" }, "VST1", pinMapService);
            Assert.Equal(new[] { "Site 0 : RFIN or Site 1 : RFIN", "Sites 0,1 : RFOUT", "if2" }, pairs.Values);

            // One connection is used as it is. With four, the first two are joined by "or" and the
            // remaining 4 - 2 = 2 are counted.
            Assert.Equal("a", PinSiteUtility.CreateDisplayAliasForConnections(new[] { "a" }));
            Assert.Equal("a or b (+2 more connections)", PinSiteUtility.CreateDisplayAliasForConnections(new[] { "a", "b", "c", "d" }));

            // A relative path is joined to the pin map's directory, an absolute path is kept, and
            // an empty path stays empty.
            Assert.Equal(Path.Combine(_directory, "sub", "x.s2p"), PinSiteUtility.GetDeembeddingFullFilePath(Path.Combine("sub", "x.s2p"), pinMapService));
            Assert.Equal("/abs/x.s2p", PinSiteUtility.GetDeembeddingFullFilePath("/abs/x.s2p", pinMapService));
            Assert.Equal(string.Empty, PinSiteUtility.GetDeembeddingFullFilePath(string.Empty, pinMapService));
        }

        [Fact]
        public void APortNameIsValidUnlessEmptyOrNoPortSelected()
        {
            Assert.False(PortConfiguration.IsPortValid("NoPortSelected"));
            Assert.False(PortConfiguration.IsPortValid(string.Empty));
            Assert.True(PortConfiguration.IsPortValid("if0"));
        }

        /// <summary>
        /// The order of the steps matters: the query fills the port's choices before UpdateValue
        /// looks the value up among them, and Configure receives Port as the only changed
        /// attribute.
        /// </summary>
        private void ChoosePort(string value)
        {
            _portConfiguration.Query(_device, Source, false);
            _portViewModelAttribute.UpdateValue(value);
            _portConfiguration.Configure(_device, Source, new IAttribute[] { _portConfiguration.Port }, _deembeddingConfiguration);
        }
    }
}
