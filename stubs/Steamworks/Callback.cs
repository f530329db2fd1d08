// Stand-in for the Steamworks Callback<T> (real: every created callback of a type hears each result of
// that type; results are delivered at the start of the frame after the call that caused them).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> registered = new List<Callback<T>>();
        private readonly DispatchDelegate func;

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        internal static void Clear()
        {
            registered.Clear();
        }

        /// <summary>Hands the result to every created callback of this type at the start of the next frame.</summary>
        internal static void Post(T param)
        {
            Action deliver = null;
            deliver = () =>
            {
                Engine.FrameStarted -= deliver;
                foreach (Callback<T> callback in registered.ToArray())
                {
                    if (callback.func != null)
                    {
                        callback.func(param);
                    }
                }
            };
            Engine.FrameStarted += deliver;
        }
    }
}
