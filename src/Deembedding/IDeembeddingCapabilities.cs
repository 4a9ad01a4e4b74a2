namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// The de-embedding capabilities of a device.
    /// </summary>
    public interface IDeembeddingCapabilities
    {
        /// <summary>Gets a value indicating whether the device supports de-embedding.</summary>
        bool DeembeddingSupported { get; }
    }
}
