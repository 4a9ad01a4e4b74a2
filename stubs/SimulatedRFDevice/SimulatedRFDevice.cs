// Stand-in for an NI RF instrument and its driver (a device, not part of this library): a simulated RF device that keeps its
// ports, its de-embedding tables and the self-calibrations it ran.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RF.Calibration;
using NationalInstruments.InstrumentFramework.RF.Deembedding;

namespace Simulation
{
    /// <summary>A simulated RF device.</summary>
    public class SimulatedRFDevice : IDriverOperations, IDeembeddingOperations, ISelfCalOperations, IDeembeddingCapabilities, ISelfCalCapabilities, ISelfCalStepsToOmitCapabilities
    {
        private readonly Dictionary<string, PortState> _ports;

        /// <summary>Initializes a new instance of the <see cref="SimulatedRFDevice" /> class; the first port is selected.</summary>
        /// <param name="ports">The port names.</param>
        public SimulatedRFDevice(params string[] ports)
        {
            _ports = ports.ToDictionary(port => port, port => new PortState());
            SelectedPort = ports[0];
        }

        /// <summary>Gets the selected port.</summary>
        public string SelectedPort { get; private set; }

        /// <summary>Gets what each self-calibration ran and omitted, oldest first.</summary>
        public List<string> SelfCalibrations { get; } = new List<string>();

        #region IDriverOperations

        /// <inheritdoc />
        public void GetAvailablePorts(string source, bool queryDesired, out string[] availablePorts) => availablePorts = _ports.Keys.ToArray();

        /// <inheritdoc />
        public void GetSelectedPort(string source, bool queryDesired, out string selectedPort) => selectedPort = SelectedPort;

        /// <inheritdoc />
        public void SetSelectedPort(string source, string portName)
        {
            GetPort(portName);
            SelectedPort = portName;
        }

        #endregion

        #region IDeembeddingOperations

        /// <inheritdoc />
        public void LoadDeembeddingTableFromFile(DeembeddingParameters deembeddingParameters, string source)
        {
            var port = GetPort(deembeddingParameters.Port);
            if (!File.Exists(deembeddingParameters.S2pFilePath))
            {
                throw new FileNotFoundException($"The S2P file '{deembeddingParameters.S2pFilePath}' does not exist.");
            }

            string tableName = string.IsNullOrEmpty(deembeddingParameters.TableName)
                ? Path.GetFileNameWithoutExtension(deembeddingParameters.S2pFilePath)
                : deembeddingParameters.TableName;
            port.Tables[tableName] = deembeddingParameters;
            port.SelectedTable = tableName;
        }

        /// <inheritdoc />
        public string GetDeembeddingSelectedTable(string source, string port, bool queryDesired) => GetPort(port).SelectedTable;

        /// <inheritdoc />
        public void SetDeembeddingSelectedTable(string source, string port, string selectedTable)
        {
            var portState = GetPort(port);
            if (!portState.Tables.ContainsKey(selectedTable))
            {
                throw new ArgumentException($"Port '{port}' has no de-embedding table '{selectedTable}'.");
            }

            portState.SelectedTable = selectedTable;
        }

        /// <inheritdoc />
        public IEnumerable<string> GetDeembeddingTableNames(string source, string port, bool queryDesired) => GetPort(port).Tables.Keys.ToList();

        /// <inheritdoc />
        public DeembeddingType GetDeembeddingType(string source, string port, bool queryDesired) => GetPort(port).DeembeddingType;

        /// <inheritdoc />
        public void SetDeembeddingType(string source, string port, DeembeddingType deembeddingType) => GetPort(port).DeembeddingType = deembeddingType;

        /// <summary>Gets the parameters a table was loaded with.</summary>
        /// <param name="port">The port.</param>
        /// <param name="table">The table.</param>
        /// <returns>The parameters.</returns>
        public DeembeddingParameters GetDeembeddingTable(string port, string table) => GetPort(port).Tables[table];

        #endregion

        #region ISelfCalOperations

        /// <inheritdoc />
        public void SelfCalibrate(string source, SelfCalStepsToOmitParameters stepsToOmit)
        {
            // Only appends a line of text to SelfCalibrations and leaves the rest of the device
            // state as it was, unlike a real instrument self-calibration, which measures and
            // adjusts the hardware.
            SelfCalibrations.Add($"Self-calibration of {source}; omitted: {DescribeStepsToOmit(stepsToOmit)}");
        }

        /// <inheritdoc />
        public void SelfCalibrateRange(string source, SelfCalStepsToOmitParameters stepsToOmit, SelfCalRangeParameters range)
        {
            double minimumFrequency = range.MinimumFrequency.CurrentValue, maximumFrequency = range.MaximumFrequency.CurrentValue;
            double minimumReferenceLevel = range.MinimumReferenceLevel.CurrentValue, maximumReferenceLevel = range.MaximumReferenceLevel.CurrentValue;
            if (minimumFrequency > maximumFrequency || minimumReferenceLevel > maximumReferenceLevel)
            {
                throw new ArgumentOutOfRangeException(nameof(range), "The minimum of a self-calibration range is above its maximum.");
            }

            SelfCalibrations.Add($"Range self-calibration of {source} from {minimumFrequency} Hz to {maximumFrequency} Hz, "
                + $"{minimumReferenceLevel} dBm to {maximumReferenceLevel} dBm; omitted: {DescribeStepsToOmit(stepsToOmit)}");
        }

        #endregion

        #region Capabilities

        /// <inheritdoc />
        public bool DeembeddingSupported => true;

        /// <inheritdoc />
        public ISelfCalStepsToOmitCapabilities SelfCalStepsToOmitCapabilities => this;

        /// <inheritdoc />
        public double MinimumFrequency => 65e6;

        /// <inheritdoc />
        public double MaximumFrequency => 6e9;

        /// <inheritdoc />
        public double MinimumReferenceLevel => -130;

        /// <inheritdoc />
        public double MaximumReferenceLevel => 30;

        /// <inheritdoc />
        public bool PreselectorAlignmentSupported => false;

        /// <inheritdoc />
        public bool GainReferenceSupported => true;

        /// <inheritdoc />
        public bool IFFlatnessSupported => true;

        /// <inheritdoc />
        public bool DigitizerSelfCalSupported => true;

        /// <inheritdoc />
        public bool LOSelfCalSupported => true;

        /// <inheritdoc />
        public bool AmplitudeAccuracySupported => true;

        /// <inheritdoc />
        public bool PowerLevelAccuracySupported => false;

        /// <inheritdoc />
        public bool ResidualLOPowerSupported => true;

        /// <inheritdoc />
        public bool ImageSuppressionSupported => true;

        /// <inheritdoc />
        public bool SynthesizerAlignmentSupported => false;

        /// <inheritdoc />
        public bool DCOffsetSupported => true;

        #endregion

        private static string DescribeStepsToOmit(SelfCalStepsToOmitParameters stepsToOmit)
        {
            var omitted = stepsToOmit.CollectSynchronizedAttributes().OfType<IBooleanAttribute>().Where(step => step.CurrentValue).Select(step => step.Label).ToList();
            return omitted.Any() ? string.Join(", ", omitted) : "none";
        }

        private PortState GetPort(string port)
        {
            if (port == null || !_ports.TryGetValue(port, out var portState))
            {
                throw new ArgumentException($"The device has no port '{port}'.");
            }

            return portState;
        }

        private sealed class PortState
        {
            public Dictionary<string, DeembeddingParameters> Tables { get; } = new Dictionary<string, DeembeddingParameters>(StringComparer.OrdinalIgnoreCase);

            public string SelectedTable { get; set; } = string.Empty;

            public DeembeddingType DeembeddingType { get; set; } = DeembeddingType.Scalar;
        }
    }
}
