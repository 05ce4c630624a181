/*
 * Func kept weakly; Execute returns default(TResult) when the target is gone or the call returns
 * null.
 */
using System;

namespace SymeBex.Helpers
{
    public class WeakFunc<TResult> : WeakDelegate
    {
        public WeakFunc(Func<TResult> func) : base(func)
        {
        }

        public TResult Execute() => Invoke() is TResult result ? result : default(TResult);
    }
}
