/*
 * Tests for the de-embedding configuration and the de-embedding file selection view model, run
 * against a SimulatedRFDevice with ports if0 and if1. xUnit builds a new instance for each test,
 * so every test starts with its own device with no tables loaded. Tables are loaded straight into
 * the device with LoadTable. Query then reads the port into the configuration's attributes, and
 * Configure writes the attributes named as changed back to the device. The view model tests run
 * its commands and capture what the OK command hands its load delegate. Browse replaces standard
 * input with one line holding the chosen path before it runs the browse command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RF.Deembedding;
using Simulation;
using Xunit;

namespace RF.Tests
{
    /// <summary>Jobs 3 and 5: de-embedding settings, and loading a table from an S2P file.</summary>
    public class DeembeddingTests
    {
        /// <summary>
        /// Passed as the source to every device call, and it is the one value of SourceAttribute;
        /// the OK test expects the view model to hand it back as the source of the load.
        /// </summary>
        private const string Source = "VST1";
        /// <summary>
        /// Query and Configure get this port, while the assertions read the device with the plain
        /// name "if0", so both must name the same port.
        /// </summary>
        private static readonly Port _port = new Port("if0");
        /// <summary>
        /// Resolved against the working directory; the file must exist, because the device's load
        /// throws FileNotFoundException for a missing S2P file, and assertions compare this full
        /// path.
        /// </summary>
        private static readonly string _s2pFile = Path.GetFullPath(Path.Combine("Data", "cable.s2p"));
        private readonly SimulatedRFDevice _device = new SimulatedRFDevice("if0", "if1");
        private readonly DeembeddingConfiguration _configuration;

        public DeembeddingTests()
        {
            _configuration = new DeembeddingConfiguration(_device);
        }

        [Fact]
        public void QueryReadsThePortsSettingsAndConfigureChangesTheTableAndType()
        {
            // Each load selects the table just loaded, so after these two "second" is selected,
            // and "first" and "second" are listed in load order.
            LoadTable("first");
            LoadTable("second");

            _configuration.Query(_device, Source, _port, false);
            Assert.Equal(new[] { "first", "second" }, _configuration.SelectedTable.SupportedEnumValueInformationPairs.Keys);
            Assert.Equal("second", _configuration.SelectedTable.CurrentValue);
            Assert.Equal(DeembeddingType.Scalar, _configuration.DeembeddingType.CurrentValue);
            Assert.True(_configuration.TableLoaded.CurrentValue);
            // No pin map is set here, so the file path from the pin map is expected to read "No
            // File Specified".
            Assert.Equal("No File Specified", _configuration.FilePathFromPinmap.CurrentValue);
            // Applied with a loaded table and type Scalar; compare type None at 745 and no tables
            // at 720, where it is false.
            Assert.True(_configuration.DeembeddingApplied.CurrentValue);

            _configuration.SelectedTable.CurrentValue = "first";
            _configuration.DeembeddingType.CurrentValue = DeembeddingType.Vector;
            // Both attributes are named as changed, so both reach the device; the getters below
            // confirm it.
            _configuration.Configure(_device, Source, _port, new IAttribute[] { _configuration.SelectedTable, _configuration.DeembeddingType });
            Assert.Equal("first", _device.GetDeembeddingSelectedTable(Source, "if0", false));
            Assert.Equal(DeembeddingType.Vector, _device.GetDeembeddingType(Source, "if0", false));
        }

        [Fact]
        public void OkHandsTheDriverTheChosenFileWithThePlaneAndTableOfTheActiveTable()
        {
            DeembeddingParameters handed = default;
            string handedSource = null;
            // The delegate records what it gets and also loads the table into the device, so the
            // device's selected table can be checked afterwards.
            var viewModel = new DeembeddingFileSelectionViewModel(
                (parameters, source) => { handed = parameters; handedSource = source; _device.LoadDeembeddingTableFromFile(parameters, source); },
                "if0", "plane/table", true, SourceAttribute());
            bool closed = false;
            viewModel.RequestClose += (sender, args) => closed = true;

            Browse(viewModel, _s2pFile);
            viewModel.SelectedSParameterOrientation = SParameterOrientation.Port1TowardsDUT;
            viewModel.SelectedInterpolation = InterpolationType.Spline;
            viewModel.OkCommand.Execute(null);

            // RealAndImaginary is never chosen in this test, so it is the format the view model is
            // expected to start with.
            Assert.Equal(new DeembeddingParameters(_s2pFile, "if0", "plane", "table", true, SParameterOrientation.Port1TowardsDUT, InterpolationType.Spline, LinearInterpolationFormat.RealAndImaginary), handed);
            Assert.Equal(Source, handedSource);
            // The load selects the table under its TableName, "table", because that name is not
            // empty.
            Assert.Equal("table", _device.GetDeembeddingSelectedTable(Source, "if0", false));
            Assert.True(closed);
        }

        /// <summary>
        /// Only a single delimiter splits: "plane/table" gives plane "plane" and table "table",
        /// "table" gives only a table, and two delimiters ("a/b/c") or an empty string give empty
        /// plane and table.
        /// </summary>
        [Theory]
        [InlineData("table", "", "table")]
        [InlineData("a/b/c", "", "")]
        [InlineData("", "", "")]
        public void TheActiveTableSplitsIntoPlaneAndTableOnlyAtOneDelimiter(string activeTable, string plane, string table)
        {
            DeembeddingParameters handed = default;
            var viewModel = new DeembeddingFileSelectionViewModel((parameters, source) => handed = parameters, "if0", activeTable, true);

            // No file is browsed; only the split of the active table is checked.
            viewModel.OkCommand.Execute(null);

            Assert.Equal(plane, handed.CalibrationPlaneName);
            Assert.Equal(table, handed.TableName);
        }

        [Fact]
        public void CancelAndACancelledBrowseLoadNothing()
        {
            int loads = 0;
            var viewModel = new DeembeddingFileSelectionViewModel((parameters, source) => loads++, "if0", "table", true);
            bool closed = false;
            viewModel.RequestClose += (sender, args) => closed = true;

            Browse(viewModel, _s2pFile);
            // An empty line stands for a cancelled browse, which is expected to keep the earlier
            // path.
            Browse(viewModel, string.Empty);
            viewModel.CancelCommand.Execute(null);

            Assert.Equal(_s2pFile, viewModel.FilePath);
            // Cancel is expected to close the view without calling the load delegate.
            Assert.Equal(0, loads);
            Assert.True(closed);
        }

        [Fact]
        public void TheFormatIsShownOnlyForSupportedLinearInterpolation()
        {
            var viewModel = new DeembeddingFileSelectionViewModel((parameters, source) => { }, "if0", "table", true);
            // The starting interpolation must be one whose format is shown, since switching to
            // Nearest hides it.
            Assert.True(viewModel.InterpolationFormatVisibility);

            viewModel.SelectedInterpolation = InterpolationType.Nearest;
            Assert.False(viewModel.InterpolationFormatVisibility);

            // With the boolean false the format stays hidden even for the starting interpolation.
            Assert.False(new DeembeddingFileSelectionViewModel((parameters, source) => { }, "if0", "table", false).InterpolationFormatVisibility);
        }

        [Fact]
        public void WithoutTablesTheDefaultTableStandsInAndNothingIsApplied()
        {
            // No table is loaded, so the device reports an empty selected table and no names; the
            // configuration is expected to show "DefaultTable" in their place.
            _configuration.Query(_device, Source, _port, false);

            Assert.Equal(new[] { "DefaultTable" }, _configuration.SelectedTable.SupportedEnumValueInformationPairs.Keys);
            Assert.Equal("DefaultTable", _configuration.SelectedTable.CurrentValue);
            Assert.False(_configuration.TableLoaded.CurrentValue);
            Assert.False(_configuration.DeembeddingApplied.CurrentValue);
        }

        [Fact]
        public void ASelectedTableMissingFromTheListIsAdded()
        {
            // This driver reports "unlisted" as selected while listing only "listed"; the missing
            // name is expected to be added after the listed ones.
            _configuration.Query(new TablesOfAnotherDriver(), Source, _port, false);

            Assert.Equal(new[] { "listed", "unlisted" }, _configuration.SelectedTable.SupportedEnumValueInformationPairs.Keys);
            Assert.Equal("unlisted", _configuration.SelectedTable.CurrentValue);
        }

        [Fact]
        public void ConfigureTouchesOnlyTheChangedAttributesAndTypeNoneIsNotApplied()
        {
            LoadTable("first");
            LoadTable("second");
            _configuration.SelectedTable.CurrentValue = "first";
            _configuration.DeembeddingType.CurrentValue = DeembeddingType.None;

            // Only the type is named as changed, so the locally chosen "first" never reaches the
            // device, and the Query that follows reads "second" back.
            _configuration.Configure(_device, Source, _port, new IAttribute[] { _configuration.DeembeddingType });
            _configuration.Query(_device, Source, _port, false);

            Assert.Equal("second", _configuration.SelectedTable.CurrentValue);
            Assert.Equal(DeembeddingType.None, _configuration.DeembeddingType.CurrentValue);
            // Type None counts as not applied even though tables are loaded.
            Assert.False(_configuration.DeembeddingApplied.CurrentValue);
        }

        private static IEnumAttribute<string> SourceAttribute()
        {
            // A read-only enum attribute whose single value is Source.
            return AttributeFactory.CreateEnumAttribute(AttributeAccessBehavior.AlwaysReadOnly, UpdateBehavior.NoAction, new HelpSource(),
                EnumAttribute<string>.ConvertEnumStringPairsToInformationPairs(new Dictionary<string, string> { { Source, Source } }), Source);
        }

        private static void Browse(DeembeddingFileSelectionViewModel viewModel, string chosenPath)
        {
            // Console.SetIn replaces standard input for the whole process; an empty path gives a
            // blank line.
            Console.SetIn(new StringReader(chosenPath + Environment.NewLine));
            viewModel.BrowseCommand.Execute(null);
        }

        private void LoadTable(string table)
        {
            // The plane name is empty and the table name is given, so the device stores the table
            // under that name and selects it.
            _device.LoadDeembeddingTableFromFile(new DeembeddingParameters(_s2pFile, "if0", string.Empty, table, true, SParameterOrientation.Port1TowardsDUT, InterpolationType.Linear, LinearInterpolationFormat.RealAndImaginary), Source);
        }

        /// <summary>A driver whose selected table is not among its listed tables.</summary>
        private sealed class TablesOfAnotherDriver : IDeembeddingOperations
        {
            /// <summary>
            /// The load and both setters throw, so a test using this driver fails if Query writes
            /// to it.
            /// </summary>
            public void LoadDeembeddingTableFromFile(DeembeddingParameters deembeddingParameters, string source) => throw new NotSupportedException();

            public string GetDeembeddingSelectedTable(string source, string port, bool queryDesired) => "unlisted";

            public void SetDeembeddingSelectedTable(string source, string port, string selectedTable) => throw new NotSupportedException();

            public IEnumerable<string> GetDeembeddingTableNames(string source, string port, bool queryDesired) => new[] { "listed" };

            public DeembeddingType GetDeembeddingType(string source, string port, bool queryDesired) => DeembeddingType.Scalar;

            public void SetDeembeddingType(string source, string port, DeembeddingType deembeddingType) => throw new NotSupportedException();
        }
    }
}
