/*
 * One-argument Func kept weakly; Execute returns default(TResult) when the target was collected or
 * the call returned null.
 */
using System;

namespace SymeBex.Helpers
{
    public class WeakFunc<T, TResult> : WeakDelegate
    {
        public WeakFunc(Func<T, TResult> func) : base(func)
        {
        }

        public TResult Execute(T parameter) => Invoke(parameter) is TResult result ? result : default(TResult);
    }
}
