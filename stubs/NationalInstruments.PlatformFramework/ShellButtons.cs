// Stand-in for the buttons of NI's platform framework shell (NationalInstruments.PlatformFramework, not part of this library).
using System.Windows.Controls;

namespace NationalInstruments.Controls.Shell
{
    /// <summary>A button of the shell.</summary>
    public class ShellButton : Button
    {
    }
}

namespace NationalInstruments.Shell
{
    /// <summary>A button of the shell's tool bar.</summary>
    public class ShellToolBarButton : Button
    {
    }
}
