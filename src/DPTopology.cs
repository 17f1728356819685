/*
 * Stores DP topology state: a four-slot array of DPTopology entries, a port count, a selected port
 * and a service-request flag. Assigning an object to GfxUIDPTopologyInstance stores it and passes
 * it to every StatesChanged subscriber. The event's add and remove swap the handler list with
 * compare-and-exchange rather than a lock. DPTopology adds a selected-leaf index to the library
 * type.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Threading;

namespace GfxUIMetro
{
    public class DPTopologies : ICloneable
    {
        public delegate void StateChangedDelegate(object aService);
        private StateChangedDelegate mStatesChanged;
        public event StateChangedDelegate StatesChanged
        {
            // Retries until the field still holds the list the combined delegate was built from,
            // so concurrent subscriptions are not lost.
            add 
            {
                StateChangedDelegate lHandler;
                StateChangedDelegate lExpectedHandler = mStatesChanged;
                do
                {
                    lHandler = lExpectedHandler;
                    StateChangedDelegate lNewHandler = (StateChangedDelegate)Delegate.Combine(lHandler, value);
                    lExpectedHandler = Interlocked.CompareExchange<StateChangedDelegate>(ref mStatesChanged, lNewHandler, lHandler);
                } while (lExpectedHandler != lHandler);
            }
            // Same retry loop as add; removing a handler that was never subscribed leaves the list
            // unchanged.
            remove 
            {
                StateChangedDelegate lHandler;
                StateChangedDelegate lExpectedHandler = mStatesChanged;
                do
                {
                    lHandler = lExpectedHandler;
                    StateChangedDelegate lNewHandler = (StateChangedDelegate)Delegate.Remove(lHandler, value);
                    lExpectedHandler = Interlocked.CompareExchange<StateChangedDelegate>(ref mStatesChanged, lNewHandler, lHandler);
                } while (lExpectedHandler != lHandler);
            }
        }
        public int totalPorts = 0;
        private uint _isServiceReq = 0;
        
        public uint IsServiceReq 
        {
            get { return _isServiceReq; }

            set { _isServiceReq = value; }
        }
        
        public int selectedPort = 0 ;
        object _GfxUIDPTopology = null;

        public object GfxUIDPTopologyInstance
        {
            set
            {
                _GfxUIDPTopology = value;
                // Copying the field once means a concurrent unsubscribe cannot make it null
                // between the check and the call.
                StateChangedDelegate lHandler = mStatesChanged;
                if (lHandler != null)
                    lHandler(_GfxUIDPTopology);
            }
        }

        /// <summary>
        /// Any call throws, even though the class declares ICloneable.
        /// </summary>
        public object Clone()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// All four slots start null until assigned.
        /// </summary>
        public DPTopology[] topologyList = new DPTopology[4];
    }

    public class DPTopology :  ServiceLibrary.DPTopology
    {
        public int SelectedLeaf = 0;

        public DPTopology() 
            : base() //Not required but adding incase required in future
        {
            //Not required but adding incase required in future
        }
    }
}
