namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// The kind of de-embedding applied.
    /// </summary>
    public enum DeembeddingType
    {
        /// <summary>No de-embedding.</summary>
        None,

        /// <summary>Scalar de-embedding.</summary>
        Scalar,

        /// <summary>Vector de-embedding.</summary>
        Vector
    }
}
