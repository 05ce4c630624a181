/*
 * Parameterless Action kept weakly; Execute skips the call once its target is collected.
 */
using System;

namespace SymeBex.Helpers
{
    public class WeakAction : WeakDelegate
    {
        public WeakAction(Action action) : base(action)
        {
        }

        public void Execute() => Invoke();
    }
}
