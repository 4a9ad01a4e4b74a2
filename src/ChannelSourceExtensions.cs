namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary>Extensions of instrument channel sources.</summary>
    public static class ChannelSourceExtensions
    {
        /// <summary>Gets the device name of a channel source: "VST1/0" names the device "VST1".</summary>
        /// <param name="channelSource">The channel source, or a bare device name.</param>
        /// <returns>The device name.</returns>
        public static string GetDeviceNameFromChannelSource(this string channelSource)
        {
            // Split always returns at least one element, so a name without '/' comes back whole
            // and an empty string stays empty.
            return channelSource.Split('/')[0];
        }
    }
}
