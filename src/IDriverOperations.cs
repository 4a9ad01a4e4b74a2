namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>Driver operations that query and select the instrument's ports.</summary>
    public interface IDriverOperations
    {
        /// <summary>Gets the ports of the instrument.</summary>
        /// <param name="source">Instrument source</param>
        /// <param name="queryDesired">Whether the desired value is queried rather than the value in effect</param>
        /// <param name="availablePorts">The port names</param>
        void GetAvailablePorts(string source, bool queryDesired, out string[] availablePorts);

        /// <summary>Gets the selected port.</summary>
        /// <param name="source">Instrument source</param>
        /// <param name="queryDesired">Whether the desired value is queried rather than the value in effect</param>
        /// <param name="selectedPort">The selected port name</param>
        void GetSelectedPort(string source, bool queryDesired, out string selectedPort);

        /// <summary>Selects a port.</summary>
        /// <param name="source">Instrument source</param>
        /// <param name="portName">The port name</param>
        void SetSelectedPort(string source, string portName);
    }
}
