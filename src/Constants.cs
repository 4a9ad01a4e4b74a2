namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>Constants used throughout the RF code base.</summary>
    public sealed class Constants
    {
        /// <summary>The tier two windows identifier used for the De-embedding Settings window.</summary>
        public const string DeembeddingSettingsTierTwoWindowsIdentifier = "De-embedding Settings";

        /// <summary>The location of the FPGA bitfiles on the machine.</summary>
        public const string BitfilesLocation = @"{0}\National Instruments\FPGA Extensions Bitfiles\NI {1}";

        /// <summary>The format of the property under which selected bitfiles will be saved as preferences.</summary>
        public const string BitfilePreferenceName = "NationalInstruments.InstrumentFramework.RF.{0}.PreferredBitfile";

        /// <summary>The default bitfile for fpga error correction operations.</summary>
        public const string DefaultBitfile = "";

        /// <summary>The error code for user specifying a custom bitfile but not selecting it.</summary>
        public const string ErrorCodeForCustomBitfileNotFound = "-63101";

        /// <summary>The error code when custom bitfile doesn't have the correct inputs/outputs.</summary>
        public const string ErrorCodeForInvalidCustomBitfile = "-61070";

        /// <summary>General file type extensions for RF instrumentation.</summary>
        public sealed class FileTypeExtensions
        {
            /// <summary>S2P file data type extension.</summary>
            public const string S2PFileExtension = "*.s2p";

            /// <summary>LabVIEW bitfile type extension.</summary>
            public const string BitfileExtension = "*.lvbitx";
        }
    }
}
