using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace GfxUIMetro
{
    /// Class object named, ApplyAnimationBase.
    /// This is just an empty Class object, which contains a delegate, and an event.
    /// This class is derived in CFUNCBASECLASS.CS
    public class ApplyAnimationBase
    {
        /// ApplyAnimationDelegate is a delegate object, which has the below named,
        /// functions as parameter.
        public delegate void ApplyAnimationDelegate(Visibility VisibilityState);
        /// <summary>
        /// Shared by every instance because the field is static, so one subscription receives the
        /// apply requests raised by all derived feature classes.
        /// </summary>
        private static ApplyAnimationDelegate ApplyAnimation;
        public static event ApplyAnimationDelegate AnimateApply
        {
            add
            {
                // Lock-free subscribe: retry until no other thread replaced the delegate between
                // the read and the swap, so a concurrent add is never lost.
                ApplyAnimationDelegate tempDel = ApplyAnimation;
                ApplyAnimationDelegate original;
                do
                {
                    original = tempDel;
                    ApplyAnimationDelegate modified = (ApplyAnimationDelegate)Delegate.Combine(original, value);
                    tempDel = System.Threading.Interlocked.CompareExchange(ref ApplyAnimation, modified, original);

                } while (tempDel != original);
            }

            remove
            {
                // Same compare-and-swap retry as the add accessor, so a concurrent add or remove
                // is not overwritten.
                ApplyAnimationDelegate tempDel = ApplyAnimation;
                ApplyAnimationDelegate original;
                do
                {
                    original = tempDel;
                    ApplyAnimationDelegate modified = (ApplyAnimationDelegate)Delegate.Remove(original, value);
                    tempDel = System.Threading.Interlocked.CompareExchange(ref ApplyAnimation, modified, original);
                } while (tempDel != original);
            }

        }

        /// _ApplyVisibility is a variable of type Visibility.
        /// This variable is used to set the required visibility param to the delegate.
        /// It has a public set accessor.
        /// It finally invokes the delegate.
        /// This "set accessor" is called, when any of the functional classes are inherited from this.
        /// The "set accessor" takes an Enum parameter. This param is passed to all the objects
        /// which have associated with it. It is done to have a centralized Apply, and free of charge,
        /// is done by the GxUIEx.
        private Visibility _ApplyVisibility;
        /// <summary>
        /// Write-only; setting it raises AnimateApply with the value.
        /// </summary>
        public Visibility ApplyVisibility
        {
            set
            {
                _ApplyVisibility = value;
                ApplyAnimation?.Invoke(_ApplyVisibility);
            }
        }
    }
}
