/*
 * Media settings (colour, quality, scaling, gamut) built on SrvMediaData, with change notification
 * and a request bitmask. Setting IsServiceReq with bit 1 set shows the apply indicator. The copy
 * constructor, and Clone through it, copies the mask, the current service, the capability value
 * and a clone of each feature block.
 */
using System;
using System.Collections.Generic;

using ServiceLibrary;

using System.Threading;






namespace GfxUIMetro
{
    public class CMediaSettings : SrvMediaData, ICloneable
    {
        public delegate void StateChangedDelegate(object aService);
        //this will allow GfxUIWindow to register
        //to get informed about changes on this class
        private StateChangedDelegate mediaStatesChanged;
        public event StateChangedDelegate StatesChanged
        {
            add
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = mediaStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)System.Delegate.Combine(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref mediaStatesChanged, newStatesChanged, tempStatesChanged);
                } while (oldState != tempStatesChanged);
            }
            remove
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = mediaStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)System.Delegate.Remove(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref mediaStatesChanged, newStatesChanged, tempStatesChanged);
                } while (oldState != tempStatesChanged);
            }
        }
        
        /// <summary>
        /// Selects which media feature is being worked on; stored in curService and copied by the
        /// copy constructor.
        /// </summary>
        public enum Service
        {
            Color,
            Quality,
            Scaling,
            Gamut,
            AllMedia
        };
        //Declare ServiceRequest variable
        /*bit 0 = MediaColor
         * bit 1 = MediaQuality
         * bit 2 = MediaScaling
         * bit 3 = MediaGamut
         * bit 4 = MediaAllFeatures*/

        public uint _isServiceReq;
        public uint IsServiceReq
        {
            get
            {
                return _isServiceReq;
            }
            set
            {
                _isServiceReq = value;

                // Only bit 1 (value 2) is tested. Example: 3 (bits 0 and 1) shows the indicator,
                // while 1 or 4 does not. Clearing the bit later does not hide it.
                if ((_isServiceReq & (1 << 1)) != 0 )
                {
                    ApplyAnimation.ApplyVisibility = System.Windows.Visibility.Visible;
                }
            }
        }


        public Service curService;

        private object _MediaInstance;
        public object MediaInstance
        {
            set
            {
                _MediaInstance = value;
                // Runs on every assignment, null included; without subscribers the
                // null-conditional call does nothing.
                mediaStatesChanged?.Invoke(_MediaInstance); // let the GfxUIWindow know about it
            }

        }

        public CMediaSettings()
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="ms"></param>
        public CMediaSettings(CMediaSettings ms):base()
        {
            // Assigned through the property, so copying a mask with bit 1 set also shows the apply
            // indicator. A null ms throws NullReferenceException here.
            this.IsServiceReq = ms.IsServiceReq;
            curService = ms.curService;
            // Each feature block is replaced by the result of its own Clone. The subscriber
            // delegate is not copied, so a copy starts with no listeners.
            cColor = (videoColor)ms.cColor.Clone();
            cQuality = (videoQuality)ms.cQuality.Clone();
            cScaling = (videoScaling)ms.cScaling.Clone();
            cGamut = (videoGamut)ms.cGamut.Clone();
            uMediaCaps = ms.uMediaCaps;
        }

        //This animation is used to indication the apply is clicked on media features
        private ApplyAnimationBase ApplyAnimation = new ApplyAnimationBase();

        #region ICloneable Members

        /// <summary>
        /// Delegates to the copy constructor, so a clone has no StatesChanged subscribers and its
        /// own ApplyAnimationBase.
        /// </summary>
        public object Clone()
        {
            return new CMediaSettings(this);
        }

        #endregion
    }
}
