using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SymeBex.Helpers
{
    /// <summary>
    /// A delegate that does not keep its target object alive. A lambda's closure, which only the delegate
    /// refers to, and a static method are kept as they are.
    /// </summary>
    public abstract class WeakDelegate
    {
        private readonly Delegate liveDelegate;
        private readonly MethodInfo method;
        private readonly WeakReference target;

        protected WeakDelegate(Delegate action)
        {
            this.IsStatic = action.Target == null;
            if (this.IsStatic || action.Target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
            {
                this.liveDelegate = action;
            }
            else
            {
                this.method = action.Method;
                this.target = new WeakReference(action.Target);
            }
        }

        public bool IsStatic { get; }

        public bool IsAlive => this.liveDelegate != null || this.target.IsAlive;

        protected object Invoke(params object[] args)
        {
            if (this.liveDelegate != null)
                return this.liveDelegate.DynamicInvoke(args);

            object instance = this.target.Target;
            return instance == null ? null : this.method.Invoke(instance, args);
        }
    }
}
