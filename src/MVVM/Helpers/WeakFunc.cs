using System;

namespace PDFCombiner.MVVM.Helpers
{
    /// <summary>
    /// A WeakAction whose delegate returns a value.
    /// </summary>
    public class WeakFunc<TResult> : WeakAction
    {
        public WeakFunc(Func<TResult> func, bool keepTargetAlive = false) : base(func, keepTargetAlive)
        {
        }

        public new TResult Execute()
        {
            return (TResult)Invoke();
        }
    }
}
