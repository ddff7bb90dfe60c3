using System;
using System.Reflection;

namespace PDFCombiner.MVVM.Helpers
{
    /// <summary>
    /// Holds a delegate's target through a WeakReference, so the delegate does not keep it alive,
    /// unless keepTargetAlive asks for a strong reference.
    /// </summary>
    public class WeakAction
    {
        private readonly MethodInfo method;
        private readonly WeakReference target;
        private readonly object keptTarget;

        public WeakAction(Action action, bool keepTargetAlive = false) : this((Delegate)action, keepTargetAlive)
        {
        }

        protected WeakAction(Delegate action, bool keepTargetAlive)
        {
            method = action.Method;
            if (action.Target != null)
            {
                target = new WeakReference(action.Target);
                keptTarget = keepTargetAlive ? action.Target : null;
            }
        }

        /// <summary>
        /// A static method has no target to lose.
        /// </summary>
        public bool IsStatic => target == null;

        public bool IsAlive => IsStatic || target.IsAlive;

        public void Execute()
        {
            Invoke();
        }

        protected object Invoke()
        {
            return method.Invoke(target?.Target, null);
        }
    }
}
