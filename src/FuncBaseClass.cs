/*
 * Base for the feature data classes. Storing a request mask with the SET_REQUEST bit raises the
 * shared static apply event with Visible.
 */
using System.Windows;
using System.Windows.Threading;

namespace GfxUIMetro
{
    public class FuncBaseClass : ApplyAnimationBase
    {
        private uint _isServiceReq;
        public uint IsServiceReq
        {
            get { return _isServiceReq; }
            set
            {
                _isServiceReq = value;
                // Only the SET_REQUEST bit triggers the event. Other bits are just stored, and
                // each qualifying assignment raises the event again.
                if ((_isServiceReq & gfxFunc.SET_REQUEST) != 0)
                {
                    // important call, should see it used... its visibility is SET here...
                    base.ApplyVisibility = Visibility.Visible;
                }
            }
        }
    }
}
