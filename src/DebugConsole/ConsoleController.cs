/*
 * A text command console. At construction it finds non-abstract DebugCommand subclasses that carry
 * CBDebugCommandNameAttribute, creates one instance of each, and records its help text and its
 * attribute-marked non-public fields as parameters. RunCommandString splits the input into words
 * and looks up the first word by its lowercased name. It then checks the argument count, writes
 * each argument string into a parameter field and calls Execute. All output goes through
 * AppendLogLine, which keeps a bounded scrollback and raises LogChangedEvent; ExitConsole raises
 * VisibilityChangedEvent with false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using System;

using ZalveTec.Utils;

namespace ZalveTec.DebugConsole {
    public class ConsoleController {
        private const int scrollbackSize = 20;

        /// <summary>
        /// Holds at most scrollbackSize lines; once full, AppendLogLine drops the oldest line
        /// before adding a new one.
        /// </summary>
        private Queue<string> scrollback = new Queue<string>(scrollbackSize);
        private Dictionary<string, CompiledDebugCommand> commands = new Dictionary<string, CompiledDebugCommand>();

        public ConsoleController() {
            List<Type> commandTypes = CBReflection.GetInheritors(typeof(DebugCommand));

            foreach (Type type in commandTypes) {
                if (!type.IsAbstract) {
                    CBDebugCommandNameAttribute nameAttr = CBReflection.GetFirstAttribute<CBDebugCommandNameAttribute>(type);

                    if (nameAttr != null) {
                        CBDebugCommandHelpStringAttribute helpStrAttr = CBReflection.GetFirstAttribute<CBDebugCommandHelpStringAttribute>(type);
                        string helpString = helpStrAttr != null ? helpStrAttr.HelpString : "No help available.";
                        // Activator.CreateInstance needs a parameterless constructor. This single
                        // instance is reused on every run, so its parameter fields keep the last
                        // values written into them.
                        DebugCommand dc = Activator.CreateInstance(type) as DebugCommand;
                        CompiledDebugCommand cdc = new CompiledDebugCommand(dc, helpString);

                        // Only non-public instance fields are searched, so a public field with the
                        // parameter attribute is not picked up.
                        var fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
                        foreach (var field in fields) {
                            object[] paramAttr = field.GetCustomAttributes(typeof(CBDebugCommandParameterAttribute), true);
                            if(paramAttr.Length > 0) {
                                if (field.FieldType == typeof(string)) {
                                    Debug.Log("Found string parameter");
                                }
                                cdc.AddParameter(new DebugCommandParameter(field));
                            }
                        }

                        // Dictionary.Add throws ArgumentException if two command types share a
                        // name, which ends the constructor.
                        commands.Add(nameAttr.Name, cdc);
                        Debug.Log("Added Command " + nameAttr.Name);
                    }
                }
            }
        }

        public delegate void LogChangedDelegate(string[] log);

        public delegate void VisibilityChangedDelegate(bool visible);

        public event LogChangedDelegate LogChangedEvent;
        private void fireLogChangedEvent(string[] log) {
            if (LogChangedEvent != null) {
                LogChangedEvent(log);
            }
        }

        public event VisibilityChangedDelegate VisibilityChangedEvent;
        private void fireVisibilityChangedEvent(bool visible) {
            if (VisibilityChangedEvent != null) {
                VisibilityChangedEvent(visible);
            }
        }

        /// <summary>
        /// Null until the first AppendLogLine call; after that it is a fresh array copy of the
        /// scrollback, oldest line first.
        /// </summary>
        public string[] log { get; private set; }

        public void PrintHelp() {
            foreach(KeyValuePair<string, CompiledDebugCommand> pair in commands) {
                AppendLogLine(string.Format("{0}: {1}", pair.Key, pair.Value.GetHelpString()));
            }
        }

        public void ExitConsole() {
            fireVisibilityChangedEvent(false);
        }

        public void AppendLogLine(string line) {
            // Example: with 20 lines stored, the 21st line dequeues the first, keeping the count
            // at 20.
            if(scrollback.Count >= scrollbackSize) {
                scrollback.Dequeue();
            }
            scrollback.Enqueue(line);
            log = scrollback.ToArray();
            fireLogChangedEvent(log);
        }

        public void RunCommandString(string commandString) {
            string[] commandSplit = parseArguments(commandString);
            string[] args = new string[0];
            // Empty or space-only input yields no words and is reported as an error here.
            if(commandSplit.Length < 1) {
                AppendLogLine(String.Format("Error: Unable to process command '{0}'", commandString));
                return;
            }
            if(commandSplit.Length >= 2) {
                int numArgs = commandSplit.Length - 1;
                args = new string[numArgs];
                Array.Copy(commandSplit, 1, args, 0, numArgs);
            }
            // The name is lowercased before lookup, so only commands registered under lowercase
            // names can match.
            runCommand(commandSplit[0].ToLower(), args);
        }

        private void runCommand(string command, string[] args) {
            CompiledDebugCommand cmd = null;
            if (!commands.TryGetValue(command, out cmd)) {
                AppendLogLine(string.Format("Error: Unknown command '{0}', type 'help' for list.", command));
            } else {
                int numArgs = args != null ? args.Length : 0; //	Don't count null args
                
                // The argument count must equal the parameter count exactly: 'echo hello world'
                // gives two arguments for one parameter and is rejected.
                if (cmd.Parameters.Count != numArgs) {
                    AppendLogLine(string.Format("Error: Wrong number of Arguments for '{0}'", command));
                    AppendLogLine(string.Format("\t '{0}': {1}", command, cmd.GetHelpString()));
                    return;
                }
                linkCommand(cmd, args);
                cmd.Execute(this);
            }
        }

        private void linkCommand(CompiledDebugCommand cmd, string[] args) {
            int i = 0;
            foreach(DebugCommandParameter param in cmd.Parameters) {
                // Arguments are assigned to the fields in the order of cmd.Parameters, each as a
                // string.
                param.Field.SetValue(cmd.Instance, args[i++]);
            }
        }

        /// <summary>
        /// Each double quote toggles quoting and is removed; spaces outside quotes become newlines.
        /// The text is then split on newlines with empty entries dropped, so a newline already in
        /// the input also separates words. Example: echo "a b"  c gives echo, a b, c.
        /// </summary>
        private string[] parseArguments(string commandString) {
            LinkedList<char> parmChars = new LinkedList<char>(commandString.ToCharArray());
            bool inQuote = false;
            var node = parmChars.First;
            while(node != null) {
                // Next is read first because removing a quote node detaches it from the list.
                var next = node.Next;
                if(node.Value == '"') {
                    inQuote = !inQuote;
                    parmChars.Remove(node);
                }
                if(!inQuote && node.Value == ' ') {
                    node.Value = '\n';
                }
                node = next;
            }
            char[] finalChars = new char[parmChars.Count];
            parmChars.CopyTo(finalChars, 0);
            return new string(finalChars).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
