using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>A configuration whose outcome can be observed.</summary>
    public interface IObservableConfiguration
    {
        /// <summary>Gets the attributes that cause the configuration.</summary>
        IEnumerable<IAttribute> AttributesCausingConfiguration { get; }

        /// <summary>Gets a value indicating whether the configuration succeeded.</summary>
        bool ConfigurationSuccess { get; }

        /// <summary>Gets the message of the exception that made the configuration fail.</summary>
        string ExceptionMessage { get; }
    }
}
