namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// Which port of the S-parameters faces the DUT.
    /// </summary>
    public enum SParameterOrientation
    {
        /// <summary>Port 1 faces the DUT.</summary>
        Port1TowardsDUT,

        /// <summary>Port 2 faces the DUT.</summary>
        Port2TowardsDUT
    }
}
