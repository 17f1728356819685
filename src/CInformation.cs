/*
 * Holds the system and display information shown to the user: EDID and encoder data, report
 * strings, adapter information, and two fixed arrays of per-display records. Subscribers
 * registered through StatesChanged are called each time InfoInstance is assigned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.MemoryMappedFiles;
using ServiceLibrary;
using System.Threading;






namespace GfxUIMetro
{
    public class CInformation : FuncBaseClass
    {
        public delegate void StateChangedDelegate(object aService);
        //this will allow GfxUIWindow to register
        //to get informed about changes on this class
        private StateChangedDelegate infoStatesChanged;
        /// <summary>
        /// Handlers are added and removed without a lock, using a compare-and-swap loop that
        /// retries whenever another thread changed the delegate after it was read.
        /// </summary>
        public event StateChangedDelegate StatesChanged
        {
            add
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = infoStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)System.Delegate.Combine(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref infoStatesChanged, newStatesChanged, tempStatesChanged);
                } while (oldState != tempStatesChanged);
            }
            remove
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = infoStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)System.Delegate.Remove(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref infoStatesChanged, newStatesChanged, tempStatesChanged);
                } while (oldState != tempStatesChanged);
            }
        }


        //create object of SDVO_Encoder_data structure
        public SDVO_ENCODER_DATA Encoder = new SDVO_ENCODER_DATA();
        public CDisplayInfo dispInfo = new CDisplayInfo();
        public CEdidInfo EdidInfo = new CEdidInfo();
        public ServiceLibrary.CEDID.CEDID_V1_Block EdidData = new ServiceLibrary.CEDID.CEDID_V1_Block();
        
        /// <summary>
        /// A plain count set by callers; it does not resize DisplayInfo or ReportInfo, which stay
        /// at 24 entries.
        /// </summary>
        public uint nDisplays;

        public CSettings Settings = new CSettings();
        public CDevice AvailableDevices = new CDevice();

        #region Reports

        public CDisplayInformation[] DisplayInfo;
        public CDisplayInformation[] ReportInfo;
        /// <summary>
        /// Both arrays get exactly 24 entries, each filled with a new CDisplayInformation, so
        /// indexes 0 to 23 never yield null and any index outside that range throws
        /// IndexOutOfRangeException. The size does not depend on Utils.NUMDISPLAYS.
        /// </summary>
        public CInformation()
        {

            DisplayInfo = new CDisplayInformation[24];
            for (int count = 0; count < 24; count++)
            {
                DisplayInfo[count] = new CDisplayInformation();
            }

            ReportInfo = new CDisplayInformation[24];
            for (int count = 0; count < 24; count++)
            {
                ReportInfo[count] = new CDisplayInformation();
            }
        }

        public string strReportTitle;
        public string strDriverVersion;
        public string strOSVersion;
        public string strDefaultOSLanguage;
        public string strDirectXVersion;
        public string strPhysicalMemory;
        public string strProcessorType;
        public string strProcessorSpeed;
        public string strVBIOSVersion;
        public string strOEMDriverVersion;
        public string stradapterName;
        public bool bGOP_VBIOS;
        public string strDirectXSupportedVersion;
        public string strComputeShaderVersion;
        public string strOGLVersion;
        public string strOCLVersion;

        /// <summary>
        /// The constructor does not set this field, unlike the report arrays.
        /// </summary>
        public AdapterInformation AdapterInfo;


        #endregion


        private object _infoInstance;
        /// <summary>
        /// Write-only. Every assignment, null included, is passed to the current subscribers.
        /// </summary>
        public object InfoInstance
        {
            set
            {
                _infoInstance = value;
                infoStatesChanged?.Invoke(_infoInstance); // let the GfxUIWindow know about it
            }


        }

    }
}
