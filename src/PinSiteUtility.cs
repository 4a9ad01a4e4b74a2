using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Core;
using NationalInstruments.Core.IO;
using NationalInstruments.InstrumentFramework.RF.Deembedding;
using NationalInstruments.Semiconductor.Specifications;

namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>Provides functions to integrate pins data from SFP and return the data to display in the RF driver plugins.</summary>
    public static class PinSiteUtility
    {
        /// <summary>Gets available port enum value pairs from SFP file and generates display strings accordingly.</summary>
        /// <param name="availablePorts">The ports value to be used if SFP file is not valid.</param>
        /// <param name="deviceName">The device name to get port display string for.</param>
        /// <param name="pinMapService">Pin map service to fetch connections from the SFP file.</param>
        /// <returns>Port enum value with display string pairs.</returns>
        public static IDictionary<string, string> GetAvailablePortEnumValuePairs(string[] availablePorts, string deviceName, IPinMapService pinMapService)
        {
            string[] displayStrings;
            // Both branches yield one display string per port, index for index, so
            // displayStrings[i] always labels availablePorts[i].
            if (pinMapService.FileIsValid)
            {
                GetSitePinAwareDisplayStrings(availablePorts, deviceName, out displayStrings, pinMapService);
            }
            else
            {
                displayStrings = availablePorts;
            }

            IDictionary<string, string> availablePortEnumValuePairs = new Dictionary<string, string>();
            for (int i = 0; i < availablePorts.Length; i++)
            {
                availablePortEnumValuePairs.AddRangeIfNew(
                    new Dictionary<string, string>
                    {
                        { availablePorts[i], displayStrings[i] }
                    });
            }

            return availablePortEnumValuePairs;
        }

        /// <summary>Gets all connections for given port and instrument name.</summary>
        /// <param name="portName">Port name to be filtered for.</param>
        /// <param name="instrumentName">Name of the instrument.</param>
        /// <param name="pinMapService">Pin map service to get connections from.</param>
        /// <returns>The collection of connections that matches the given search conditions.</returns>
        public static IEnumerable<IConnection> GetConnectionsMatchingPortAndInstrumentName(string portName, string instrumentName, IPinMapService pinMapService)
        {
            List<IConnection> filteredConnections = new List<IConnection>();
            // An invalid pin map file gives an empty list, never null. Matching is ordinal and
            // case-sensitive. instrumentName must be non-null once any connection is tested, and
            // portName once an instrument matches.
            if (pinMapService.FileIsValid)
            {
                filteredConnections.AddRange(pinMapService.Connections.Where(connection => instrumentName.Equals(connection.Instrument.GetResourceName()) && portName.Equals(connection.Channel)));
            }

            return filteredConnections;
        }

        /// <summary>Creates the deembedding table name which uses SFP naming scheme with given pin and site.</summary>
        /// <param name="pin">The pin.</param>
        /// <param name="site">The site.</param>
        /// <returns>Deembedding table name with given pin and site.</returns>
        public static string CreateDeembeddingTableNameWithSFPNamingScheme(string pin, string site)
        {
            // The same naming scheme must be used by PIN map validation in order to locate the record by the table name in deembedding table files (dedt).
            return pin + "_site" + site;
        }

        /// <summary>Creates site pin alias for given connection.</summary>
        /// <param name="connection">The connection object contains pin, port, site numbers.</param>
        /// <returns>Site pin alias for given connection.</returns>
        public static string CreateSitePinAliasForConnection(IConnection connection)
        {
            // Example: SiteNumbers {0, 1} with pin RFIn give "Sites 0,1 : RFIn", and {3} gives
            // "Site 3 : RFIn". An empty site array takes the singular form with no numbers.
            return (connection.SiteNumbers.Length > 1 ? "Sites " : "Site ") + string.Join(",", connection.SiteNumbers) + " : " + connection.Pin.Name;
        }

        /// <summary>Gets s-parameter orientation of given connection.</summary>
        /// <param name="connection">The connection object contains deembedding orientation.</param>
        /// <returns>S-parameter orientation of given connection.</returns>
        public static SParameterOrientation GetSParameterOrientationFromConnection(IConnection connection)
        {
            var deembeddingOrientation = SParameterOrientation.Port1TowardsDUT;
            // A null connection, or any orientation other than Port2TowardsDUT, falls back to
            // Port1TowardsDUT.
            if (connection?.DeembeddingOrientation is DeembeddingOrientation.Port2TowardsDUT)
            {
                deembeddingOrientation = SParameterOrientation.Port2TowardsDUT;
            }

            return deembeddingOrientation;
        }

        /// <summary>Creates alias string by joining given aliases as "alias1 or alias2 or...".</summary>
        /// <param name="aliases">The aliases collection to be joined.</param>
        /// <returns>Formatted port name that combines multiple port aliases.</returns>
        public static string CreateDisplayAliasForConnections(IEnumerable<string> aliases)
        {
            // Duplicates are dropped before counting, so an alias shared by several connections is
            // shown and counted once.
            var listOfAliases = aliases.Distinct().ToList();
            int totalDisplayedAliases = listOfAliases.Count;
            int maxNumberOfAliases = totalDisplayedAliases <= MaxMultiplexedConnectionDisplayCount ? totalDisplayedAliases : MaxMultiplexedConnectionDisplayCount;
            var aliasesToDisplay = listOfAliases.GetRange(0, maxNumberOfAliases);
            var displayAlias = string.Join(" or ", aliasesToDisplay);
            // Example: five distinct aliases a to e give "a or b (+3 more connections)". With two
            // or fewer this difference is zero or negative, so no suffix is added. An empty input
            // gives an empty string.
            var numberOfAliasesNotShown = totalDisplayedAliases - MaxMultiplexedConnectionDisplayCount;
            if (numberOfAliasesNotShown > 0)
            {
                displayAlias += " (+" + numberOfAliasesNotShown + " more connections)";
            }

            return displayAlias;
        }

        /// <summary>Gets full deembedding file path from pin map file.</summary>
        /// <param name="deembeddingFilePath">Relative deembedding file path based on pin map file path.</param>
        /// <param name="pinMapService">Pin map service to get pin map file path.</param>
        /// <returns>Full deembedding file path of pin map file.</returns>
        public static string GetDeembeddingFullFilePath(string deembeddingFilePath, IPinMapService pinMapService)
        {
            // Null or empty means there is no table file, so the pin map directory is never looked
            // up.
            if (string.IsNullOrEmpty(deembeddingFilePath))
            {
                return string.Empty;
            }

            if (LongPath.IsPathRooted(deembeddingFilePath))
            {
                return LongPath.GetFullPath(deembeddingFilePath);
            }

            // Relative paths are resolved against the pin map file's directory, not the working
            // directory.
            var pinFilePath = pinMapService.FullFilePath;
            var pinFileDirectory = LongPath.GetDirectoryName(pinFilePath);

            // A pin map path with no directory part falls back to its root, so the combine still
            // has a base.
            if (string.IsNullOrEmpty(pinFileDirectory))
            {
                pinFileDirectory = LongPath.GetPathRoot(pinFilePath);
            }

            return LongPath.GetFullPath(LongPath.Combine(pinFileDirectory, deembeddingFilePath));
        }

        /// <summary>Gets site pin aware display strings for given ports and device name.</summary>
        /// <param name="ports">The port names collection to display string for.</param>
        /// <param name="deviceName">The device name to get ports display string for.</param>
        /// <param name="displayStrings">The display strings which fetches site pin information from SFP file (if SFP file is valid).</param>
        /// <param name="pinMapService">Pin map service to fetch connections from the SFP file.</param>
        private static void GetSitePinAwareDisplayStrings(string[] ports, string deviceName, out string[] displayStrings, IPinMapService pinMapService)
        {
            displayStrings = new string[ports.Length];
            for (int portIndex = 0; portIndex < ports.Length; portIndex++)
            {
                var matchingConnections = GetConnectionsMatchingPortAndInstrumentName(ports[portIndex], deviceName, pinMapService);
                // A port with no connection on this device keeps its raw name as its label.
                if (matchingConnections.Count() == 0)
                {
                    displayStrings[portIndex] = ports[portIndex];
                    continue;
                }

                IEnumerable<string> listOfAliases = matchingConnections.Select(matchingConnection => CreateSitePinAliasForConnection(matchingConnection));
                displayStrings[portIndex] = CreateDisplayAliasForConnections(listOfAliases);
            }
        }

        /// <summary>
        /// Caps how many site and pin aliases one port label lists before the rest are summarized
        /// as a count.
        /// </summary>
        private const int MaxMultiplexedConnectionDisplayCount = 2;
    }
}
