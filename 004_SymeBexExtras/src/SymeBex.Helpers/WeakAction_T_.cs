/*
 * Action<T> kept weakly; Execute passes the parameter on only while the target lives.
 */
using System;

namespace SymeBex.Helpers
{
    public class WeakAction<T> : WeakDelegate
    {
        public WeakAction(Action<T> action) : base(action)
        {
        }

        public void Execute(T parameter) => Invoke(parameter);
    }
}
