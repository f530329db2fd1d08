/*
 * Pairs a DebugCommand with its help text and a list of parameter descriptors. Execute passes the
 * controller on to the wrapped command, and Instance exposes that command. DebugCommand is the
 * abstract base that each console command implements.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.DebugConsole
{
    public class CompiledDebugCommand
    {
        private DebugCommand command;
        private string helpString;
        private List<DebugCommandParameter> parametersList;

        public CompiledDebugCommand(DebugCommand command, string helpString)
        {
            this.command = command;
            this.helpString = helpString;
            // The list starts empty and grows only through AddParameter. Parameters returns this
            // same list, so a caller that edits it changes this command's parameters.
            this.parametersList = new List<DebugCommandParameter>();
        }

        public void Execute(ConsoleController controller)
        {
            command.Execute(controller);
        }
    
        public string GetHelpString()
        {
            return helpString;
        }

        public DebugCommand Instance{
            get{
                return command;
            }
        }

        public void AddParameter(DebugCommandParameter parameter){
            parametersList.Add(parameter);
        }

        public List<DebugCommandParameter> Parameters{
            get{
                return parametersList;
            }
        }
    }

    /// <summary>
    /// Subclasses put their behaviour in Execute, which receives the controller that runs them.
    /// </summary>
    public abstract class DebugCommand
    {
        public abstract void Execute(ConsoleController controller);

    }

}
