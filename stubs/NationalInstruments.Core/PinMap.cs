// Stand-in for InstrumentStudio's pin map service and the pin map types of NI's Semiconductor specifications (not part of this
// library). It reads a pin map file of its own format:
// <PinMap><Connection pin="RFIN" sites="0,1" instrument="VST1" channel="if0" deembeddingFile="cable.s2p" deembeddingOrientation="Port2TowardsDUT" /></PinMap>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Semiconductor.Specifications;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>Gives the connections of the active pin map.</summary>
    public interface IPinMapService
    {
        /// <summary>Gets a value indicating whether the pin map file was read.</summary>
        bool FileIsValid { get; }

        /// <summary>Gets a value indicating whether a pin map file is set.</summary>
        bool IsActive { get; }

        /// <summary>Gets the full path of the pin map file.</summary>
        string FullFilePath { get; }

        /// <summary>Gets the connections of the pin map.</summary>
        IEnumerable<IConnection> Connections { get; }
    }

    /// <summary>The pin map service: it reads a pin map file.</summary>
    public class PinMapService : IPinMapService
    {
        /// <summary>Initializes a new instance of the <see cref="PinMapService" /> class.</summary>
        /// <param name="filePath">The pin map file; null or empty when none is set.</param>
        public PinMapService(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            FullFilePath = Path.GetFullPath(filePath);
            if (File.Exists(FullFilePath))
            {
                Connections = XDocument.Load(FullFilePath).Root.Elements("Connection").Select(element => new Connection(element)).ToList();
                FileIsValid = true;
            }
        }

        /// <inheritdoc />
        public bool FileIsValid { get; }

        /// <inheritdoc />
        public bool IsActive => FullFilePath != null;

        /// <inheritdoc />
        public string FullFilePath { get; }

        /// <inheritdoc />
        public IEnumerable<IConnection> Connections { get; } = new List<IConnection>();

        private sealed class Connection : IConnection, IPin, IInstrumentDefinition
        {
            private readonly string _instrument;

            public Connection(XElement element)
            {
                Name = (string)element.Attribute("pin");
                SiteNumbers = ((string)element.Attribute("sites") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                _instrument = (string)element.Attribute("instrument");
                Channel = (string)element.Attribute("channel");
                DeembeddingFilePath = (string)element.Attribute("deembeddingFile") ?? string.Empty;
                DeembeddingOrientation = Enum.Parse<DeembeddingOrientation>((string)element.Attribute("deembeddingOrientation") ?? nameof(DeembeddingOrientation.Port1TowardsDUT));
            }

            public string Name { get; }

            public IPin Pin => this;

            public int[] SiteNumbers { get; }

            public IInstrumentDefinition Instrument => this;

            public string Channel { get; }

            public string DeembeddingFilePath { get; }

            public DeembeddingOrientation DeembeddingOrientation { get; }

            public string GetResourceName() => _instrument;
        }
    }
}

namespace NationalInstruments.Semiconductor.Specifications
{
    /// <summary>Which port of a de-embedding file faces the DUT.</summary>
    public enum DeembeddingOrientation
    {
        /// <summary>Port 1 faces the DUT.</summary>
        Port1TowardsDUT,

        /// <summary>Port 2 faces the DUT.</summary>
        Port2TowardsDUT
    }

    /// <summary>A pin of the pin map.</summary>
    public interface IPin
    {
        /// <summary>Gets the pin name.</summary>
        string Name { get; }
    }

    /// <summary>An instrument of the pin map.</summary>
    public interface IInstrumentDefinition
    {
        /// <summary>Gets the resource name of the instrument.</summary>
        /// <returns>The resource name.</returns>
        string GetResourceName();
    }

    /// <summary>A connection of pins on sites to an instrument channel.</summary>
    public interface IConnection
    {
        /// <summary>Gets the pin.</summary>
        IPin Pin { get; }

        /// <summary>Gets the sites.</summary>
        int[] SiteNumbers { get; }

        /// <summary>Gets the instrument.</summary>
        IInstrumentDefinition Instrument { get; }

        /// <summary>Gets the instrument channel.</summary>
        string Channel { get; }

        /// <summary>Gets the de-embedding file, relative to the pin map file.</summary>
        string DeembeddingFilePath { get; }

        /// <summary>Gets which port of the de-embedding file faces the DUT.</summary>
        DeembeddingOrientation DeembeddingOrientation { get; }
    }
}
