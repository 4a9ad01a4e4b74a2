using System.Collections.Generic;
using System.Linq;
using STRINGS = NationalInstruments.InstrumentFramework.RF.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// Driver operations interface
    /// </summary>
    public interface IDeembeddingOperations
    {
        /// <summary>
        /// Loads deembedding table from file
        /// </summary>
        /// <param name="deembeddingParameters">Deembedding Parameters, which contains file path</param>
        /// <param name="source">Instrument source</param>
        void LoadDeembeddingTableFromFile(DeembeddingParameters deembeddingParameters, string source);

        /// <summary>
        /// Gets deembedding selected table
        /// </summary>
        /// <param name="source">Instrument source</param>
        /// <param name="port">Port name</param>
        /// <param name="queryDesired">Whether the desired value is queried rather than the value in effect</param>
        /// <returns>Selected table</returns>
        string GetDeembeddingSelectedTable(string source, string port, bool queryDesired);

        /// <summary>
        /// Sets deembedding selected table
        /// </summary>
        /// <param name="source">Instrument source</param>
        /// <param name="port">Port name</param>
        /// <param name="selectedTable">Selected table</param>
        void SetDeembeddingSelectedTable(string source, string port, string selectedTable);

        /// <summary>
        /// Gets deembedding table names
        /// </summary>
        /// <param name="source">Instrument source</param>
        /// <param name="port">Port name</param>
        /// <param name="queryDesired">Whether the desired value is queried rather than the value in effect</param>
        /// <returns>List of table names</returns>
        IEnumerable<string> GetDeembeddingTableNames(string source, string port, bool queryDesired);

        /// <summary>
        /// Gets deembedding type
        /// </summary>
        /// <param name="source">Instrument source</param>
        /// <param name="port">Port name</param>
        /// <param name="queryDesired">Whether the desired value is queried rather than the value in effect</param>
        /// <returns>Deembedding type</returns>
        DeembeddingType GetDeembeddingType(string source, string port, bool queryDesired);

        /// <summary>
        /// Sets deembedding type
        /// </summary>
        /// <param name="source">Instrument source</param>
        /// <param name="port">Port name</param>
        /// <param name="deembeddingType">Deembedding type</param>
        void SetDeembeddingType(string source, string port, DeembeddingType deembeddingType);
    }
}
