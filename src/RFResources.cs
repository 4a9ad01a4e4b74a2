namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>Provides dictionaries for resources used in RF instrumentation.</summary>
    public partial class RFResources
    {
        /// <summary>Initializes a new instance of the <see cref="RFResources" /> class.</summary>
        public RFResources()
        {
            // Instance is built during type initialization, so this runs on first access to any
            // static member.
            InitializeComponent();
        }

        /// <summary>Gets the instance of the <see cref="RFResources" />.</summary>
        public static RFResources Instance { get; } = new RFResources();
    }
}
