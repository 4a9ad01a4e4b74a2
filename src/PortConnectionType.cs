namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>How a port is connected to the pins of the pin map.</summary>
    public enum PortConnectionType
    {
        /// <summary>The port has no connection.</summary>
        None,

        /// <summary>The port has one connection.</summary>
        NonMultiplexed,

        /// <summary>The port has several connections and the pin is known.</summary>
        MultiplexedKnownPin,

        /// <summary>The port has several connections and the pin is not known.</summary>
        MultiplexedUnknownPin
    }
}
