/*
 * Holds the audio feature settings and calls its subscribers when an audio instance is assigned.
 * Compare tests equality on three feature values only. Clone gives a copy with its own cloned
 * AudioFeatures that still calls the same subscribers.
 */
using System;
using System.Collections.Generic;
using ServiceLibrary;

namespace GfxUIMetro
{
    public class CAudio : ICloneable
    {
        public delegate void StateChangedDelegate(object aService);
        //this will allow GfxUIMainWindow to register
        //to get informed about changes on this class
        private StateChangedDelegate audioStatesChanged;
        /// <summary>
        /// Adds and removes handlers without a lock: each pass builds the new delegate and stores
        /// it only if the field still holds the snapshot that was read, and retries otherwise.
        /// </summary>
        public event StateChangedDelegate StatesChanged
        {
            add
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = audioStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)System.Delegate.Combine(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref audioStatesChanged, newStatesChanged, tempStatesChanged);
                } while (oldState != tempStatesChanged);
            }
            remove
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = audioStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)System.Delegate.Remove(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref audioStatesChanged, newStatesChanged, tempStatesChanged);
                } while (oldState != tempStatesChanged);
            }
        }

        public AudioFeatures audioFeatures = new AudioFeatures();

        private uint _isServiceReq;
        public uint IsServiceReq
        {
            get
            {
                return _isServiceReq;
            }
            set
            {
                _isServiceReq = value;
            }
        }

        private object _GfxUIAudioInstance;
        public object GfxUIAudioInstance
        {
            set
            {
                _GfxUIAudioInstance = value;
                // A null instance is not sent on, so clearing the instance raises no notification.
                if (_GfxUIAudioInstance != null)
                {
                    audioStatesChanged?.Invoke(_GfxUIAudioInstance); // let the GfxUIWindow know about it
                }
            }
        }

        /// <summary>
        /// Returns true only when AudioConfig, AudioPriority and AudioWtVideo all match. Other
        /// AudioFeatures members and IsServiceReq are ignored, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool Compare(CAudio audio)
        {
            bool _ret = false;
            if ((audioFeatures.AudioConfig == audio.audioFeatures.AudioConfig)
                && (audioFeatures.AudioPriority == audio.audioFeatures.AudioPriority)
                && (audioFeatures.AudioWtVideo == audio.audioFeatures.AudioWtVideo))
            {
                _ret = true;
            }
            return _ret;
        }

        #region ICloneable Members

        /// <summary>
        /// IsServiceReq and the stored audio instance are not copied, so a clone starts with 0 and
        /// no instance. The subscriber delegate is shared, so the clone notifies the same handlers.
        /// </summary>
        public object Clone()
        {
            return new CAudio()
            {
                audioFeatures = (AudioFeatures)audioFeatures.Clone(),
                audioStatesChanged = audioStatesChanged
            };
        }

        #endregion
    }
}
