using System;

namespace HudHost
{
    /// <summary>Runs a HUD screen from the script on standard input: dotnet run --project examples/HudHost &lt; script.txt</summary>
    public static class Program
    {
        public static void Main()
        {
            new HudRunner(Console.Out).Run(Console.In);
        }
    }
}
