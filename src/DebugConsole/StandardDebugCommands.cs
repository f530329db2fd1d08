/*
 * The built-in commands: help lists every registered command with its help text, echo logs its
 * single argument, and exit hides the console.
 */
using UnityEngine;

namespace ZalveTec.DebugConsole {
    [CBDebugCommandName("help")]
    [CBDebugCommandHelpString("Print this help.")]
    public class HelpDebugCommand : DebugCommand {
        public override void Execute(ConsoleController controller) {
            controller.PrintHelp();
        }
    }

    [CBDebugCommandName("echo")]
    [CBDebugCommandHelpString("Displays a message on the screen.")]
    public class EchoDebugCommand : DebugCommand {
        /// <summary>
        /// A message containing spaces must be quoted, or it counts as several arguments and fails
        /// the count check.
        /// </summary>
        [CBDebugCommandParameter]
        private string message;

        public override void Execute(ConsoleController controller) {
            controller.AppendLogLine(message);
        }
    }

    [CBDebugCommandName("exit")]
    [CBDebugCommandHelpString("Exit the console.")]
    public class ExitDebugCommand : DebugCommand {
        public override void Execute(ConsoleController controller) {
            controller.ExitConsole();
        }
    }

}
