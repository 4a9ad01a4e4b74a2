using System;
using NationalInstruments.Core;
using NationalInstruments.InstrumentFramework.RF.Deembedding;

namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>Describes an instrument port together with its pin, site and de-embedding information.</summary>
    public struct Port : IEquatable<Port>
    {
        /// <summary>Initializes a new instance of the <see cref="Port" /> struct.</summary>
        /// <param name="portName">The port name used by the driver.</param>
        /// <param name="displayAliasWithoutSite">The display alias without site information.</param>
        /// <param name="sitePinAlias">The display alias with site and pin information.</param>
        /// <param name="deembeddingFilePath">The de-embedding file path.</param>
        /// <param name="deembeddingTableName">The de-embedding table name.</param>
        /// <param name="deembeddingOrientation">The de-embedding orientation.</param>
        /// <param name="portConnectionType">The port connection type.</param>
        public Port(string portName, string displayAliasWithoutSite, string sitePinAlias, string deembeddingFilePath, string deembeddingTableName, SParameterOrientation deembeddingOrientation, PortConnectionType portConnectionType)
        {
            // Values are stored without validation, so null strings are kept as given. The
            // sitePinAlias argument becomes DisplayAlias.
            PortName = portName;
            DisplayAliasWithoutSite = displayAliasWithoutSite;
            DisplayAlias = sitePinAlias;
            DeembeddingFilePath = deembeddingFilePath;
            DeembeddingTableName = deembeddingTableName;
            DeembeddingOrientation = deembeddingOrientation;
            PortConnectionType = portConnectionType;
        }

        /// <summary>Initializes a new instance of the <see cref="Port" /> struct with only a port name.</summary>
        /// <param name="portName">The port name used by the driver.</param>
        public Port(string portName)
            : this(portName, portName, portName, string.Empty, string.Empty, SParameterOrientation.Port1TowardsDUT, PortConnectionType.None)
        {
        }

        /// <summary>Gets the port name used by the driver.</summary>
        public string PortName { get; }

        /// <summary>Gets the display alias without site information.</summary>
        public string DisplayAliasWithoutSite { get; }

        /// <summary>Gets the display alias.</summary>
        public string DisplayAlias { get; }

        /// <summary>Gets the de-embedding file path.</summary>
        public string DeembeddingFilePath { get; }

        /// <summary>Gets the de-embedding table name.</summary>
        public string DeembeddingTableName { get; }

        /// <summary>Gets the de-embedding orientation.</summary>
        public SParameterOrientation DeembeddingOrientation { get; }

        /// <summary>Gets the port connection type.</summary>
        public PortConnectionType PortConnectionType { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Only the driver name is returned, not a display alias; for default(Port) this is
            // null.
            return PortName;
        }

        /// <inheritdoc />
        public bool Equals(Port other)
        {
            // Every field takes part, so a new property must be added here as well. String
            // comparison is ordinal and case-sensitive, and two null values count as equal.
            return other.PortName == PortName
                && other.DisplayAliasWithoutSite == DisplayAliasWithoutSite
                && other.DisplayAlias == DisplayAlias
                && other.DeembeddingFilePath == DeembeddingFilePath
                && other.DeembeddingTableName == DeembeddingTableName
                && other.DeembeddingOrientation == DeembeddingOrientation
                && other.PortConnectionType == PortConnectionType;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // A null or non-Port argument yields false rather than throwing.
            return obj is Port other && Equals(other);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Only two of the seven fields compared in Equals feed the hash, which stays
            // consistent because equal ports always share those two. The null-conditional calls
            // keep default(Port), whose strings are null, from throwing.
            return HashCodeHelper.CombineHashCodes(PortName?.GetHashCode(), DisplayAlias?.GetHashCode());
        }

        /// <summary>Checks whether two ports are equal.</summary>
        /// <param name="left">The left port.</param>
        /// <param name="right">The right port.</param>
        /// <returns>True if the ports are equal, otherwise false.</returns>
        public static bool operator ==(Port left, Port right)
        {
            // Port is a value type, so neither operand can be null and no null check is needed.
            return left.Equals(right);
        }

        /// <summary>Checks whether two ports are not equal.</summary>
        /// <param name="left">The left port.</param>
        /// <param name="right">The right port.</param>
        /// <returns>True if the ports are not equal, otherwise false.</returns>
        public static bool operator !=(Port left, Port right)
        {
            return !left.Equals(right);
        }
    }
}
