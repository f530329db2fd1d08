// Stand-in for the engine's UnityEngine.Assertions (real: a failed check throws an AssertionException with the message).
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        private readonly string userMessage;

        public AssertionException(string message, string userMessage) : base(message)
        {
            this.userMessage = userMessage;
        }

        public override string Message
        {
            get { return string.IsNullOrEmpty(userMessage) ? base.Message : base.Message + "\n" + userMessage; }
        }
    }

    /// <summary>
    /// These checks always run, unlike Unity's Assert methods, which are compiled in only where
    /// UNITY_ASSERTIONS is defined.
    /// </summary>
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                throw new AssertionException("Value was False", message);
            }
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition)
            {
                throw new AssertionException("Value was True", message);
            }
        }
    }
}
