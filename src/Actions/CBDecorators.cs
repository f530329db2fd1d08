/*
 * Attributes that describe statement classes: the command type an editor class handles, any number
 * of menu paths, and a single tooltip with optional extra lines.
 */
namespace ZalveTec.Actions
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class CBStatementEditorAttribute : System.Attribute
    {
        public readonly Type Command;
        public CBStatementEditorAttribute(Type command)
        {
            Command = command;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CBStatementMenuEntryAttribute : System.Attribute
    {
        public readonly string Path;
        public CBStatementMenuEntryAttribute(string path)
        {
            Path = path;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CBStatementTooltipAttribute : System.Attribute
    {
        public readonly string Tip;
        public readonly string[] Expanded;

        public CBStatementTooltipAttribute(string tip, params string[] expanded)
        {
            Tip = tip;  
            Expanded = expanded;
        }

        /// <summary>
        /// Expanded mode adds a newline, then each extra line followed by its own newline. For
        /// example, tip "A" with extra "B" gives "A\nB\n", and with no extras gives "A\n".
        /// Non-expanded mode returns just "A".
        /// </summary>
        public string GetTip(bool expanded = true)
        {
            string combinedString = Tip;
            if(expanded)
            {
                combinedString += "\n";
                foreach(string exp in Expanded)
                {
                    combinedString += exp + "\n";
                }
            }

            return combinedString;
        }
    }
}
