using System.IO;
using HudHost;
using Xunit;

// The engine stand-in is static like Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HudTests
{
    /// <summary>Runs a script through the host's runner, as `dotnet run --project examples/HudHost` does.</summary>
    public static class HostScript
    {
        public static string Run(string script)
        {
            var output = new StringWriter();
            new HudRunner(output).Run(new StringReader(script));
            // Lines end in "\n" on every platform, so expected strings can be written with "\n"
            // alone.
            return output.ToString().Replace("\r\n", "\n");
        }
    }
}
