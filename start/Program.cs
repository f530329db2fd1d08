using System;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The engine player's part: builds the boot scene, then runs frames with one input event a line
    /// from standard input until the input ends or the game quits. Exits 1 when an exception was logged.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            int exceptions = 0;
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions++;
                    Console.Error.WriteLine(stackTrace);
                }
            };
            Boot.Build();
            Engine.Run(Console.In);
            return exceptions == 0 ? 0 : 1;
        }
    }
}
