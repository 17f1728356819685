/*
 * Defines settings containers for HDMI, TV and monitor features, a per-device record of which of
 * these a display supports, and an aggregate CAdvancedDisplaySettings that holds a device list
 * plus one settings object of each kind. Each settings type implements ICloneable, and the
 * aggregate's Clone copies the device list and calls Clone on each settings object, so a copy can
 * be edited apart from the original. Listeners subscribe through StatesChanged and are called
 * whenever AdvancedDisplayInstance is assigned. Setting IsModified to true shows the apply
 * indicator.
 */
using System;
using System.Collections.Generic;
using ServiceLibrary;
using System.Windows;

using GfxUIMetro.Options;


namespace GfxUIMetro
{
    #region CAdvancedHDMISettings
    /// <summary>
    /// Four scalar HDMI values, all value types, so a clone made from them shares no state with the
    /// source.
    /// </summary>
    public class CAdvancedHDMISettings : System.ICloneable 
    {
        #region Flags structure
        private UInt32 _uiFlags;
        public UInt32 Flags
        {
            get
            {
                return _uiFlags;
            }
            set
            {
                _uiFlags = value;
            }
        }
        #endregion

        #region IT Content
        private bool _bITContent;
        public bool ITContent
        {
            get
            {
                return _bITContent;
            }
            set
            {
                _bITContent = value;
            }
        }
        #endregion

        #region Quantization range
        private UInt32 _uiQuantizationRange;
        public UInt32 QuantizationRange
        {
            get
            {
                return _uiQuantizationRange;
            }
            set
            {
                _uiQuantizationRange = value;
            }
        }
        #endregion

        #region Picture Aspect Ratio
        private UInt32 _uiPictureAspectRatio;
        public UInt32 PictureAspectRatio
        {
            get
            {
                return _uiPictureAspectRatio;
            }
            set
            {
                _uiPictureAspectRatio = value;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies the four properties one by one; a property added to this class must also be added
        /// here, or the clone gets its default value.
        /// </summary>
        public object Clone()
        {
            return new CAdvancedHDMISettings()
            {
                ITContent = this.ITContent,
                PictureAspectRatio = this.PictureAspectRatio,
                QuantizationRange = this.QuantizationRange,
                Flags = this.Flags
                
            };
        }

        #endregion

        


    }

    #endregion

    #region CAdvancedTVSettings
    /// <summary>
    /// TV settings as Values fields plus a raw Flags word; only the members declared in this class
    /// are copied by Clone.
    /// </summary>
    public class CAdvancedTVSettings : TVParam, System.ICloneable
    {
        #region Flags structure
        private UInt32 _uiFlags;
        public UInt32 Flags
        {
            get
            {
                return _uiFlags;
            }
            set
            {
                _uiFlags = value;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Builds a fresh instance, whose initializers first create new Values objects, then
        /// replaces each of the 21 Values fields with the result of calling Clone on the matching
        /// field of this object, and copies Flags. Clone is called on every field, so a field set
        /// to null makes this method throw NullReferenceException. Members inherited from TVParam
        /// are not copied here.
        /// </summary>
        public object Clone()
        {
            return new CAdvancedTVSettings()
            {
                AdvancedAdaptiveFlickerFilter = (Values)this.AdvancedAdaptiveFlickerFilter.Clone(),

                AdvancedFlickerFilter = (Values)this.AdvancedFlickerFilter.Clone(),
                BasicFlicker = (Values)this.BasicFlicker.Clone(),
                Brightness = (Values)this.Brightness.Clone(),
                Chroma = (Values)this.Chroma.Clone(),
                Composite = (Values)this.Composite.Clone(),
                Contrast = (Values)this.Contrast.Clone(),
                DotCrawl = (Values)this.DotCrawl.Clone(),
                HDRGB = (Values)this.HDRGB.Clone(),
                HDTV = (Values)this.HDTV.Clone(),
                HorizontalPosition = (Values)this.HorizontalPosition.Clone(),
                HorizontalSize = (Values)this.HorizontalSize.Clone(),
                Hue = (Values)this.Hue.Clone(),
                Luma = (Values)this.Luma.Clone(),
                RGB = (Values)this.RGB.Clone(),
                Saturation = (Values)this.Saturation.Clone(),
                Sharpness = (Values)this.Sharpness.Clone(),
                Tilt = (Values)this.Tilt.Clone(),
                VerticalPosition = (Values)this.VerticalPosition.Clone(),
                VerticalSize = (Values)this.VerticalSize.Clone(),
                YC = (Values)this.YC.Clone(),
                Flags = this.Flags
            };
        }

        #endregion

        #region TV parameters
        /// <summary>
        /// Each parameter starts as a new Values object, so Clone can call Clone on it without
        /// checking for null.
        /// </summary>
        public Values Brightness = new Values();
        public Values Contrast = new Values();
        public Values Tilt = new Values();
        public Values HorizontalSize = new Values();
        public Values VerticalSize = new Values();
        public Values HorizontalPosition = new Values();
        public Values VerticalPosition = new Values();
        public Values BasicFlicker = new Values();
        public Values Saturation = new Values();
        public Values Chroma = new Values();
        public Values Hue = new Values();
        public Values Luma = new Values();
        public Values Sharpness = new Values();
        public Values AdvancedAdaptiveFlickerFilter = new Values();
        public Values AdvancedFlickerFilter = new Values();
        public Values DotCrawl = new Values();
        public Values RGB = new Values();
        public Values HDTV = new Values();
        public Values YC = new Values();
        public Values HDRGB = new Values();
        public Values Composite = new Values();
        #endregion

    }

    #endregion

    #region CAdvancedMonitorSettings
    /// <summary>
    /// Monitor settings as 41 Values fields plus a list of colour temperature names and three
    /// degauss and factory-default values; Clone copies only the members declared in this class,
    /// not those inherited from MCCS.
    /// </summary>
    public class CAdvancedMonitorSettings : MCCS, System.ICloneable
    {
        #region IsDegaussRequired
        /// <summary>
        /// Held as UInt32 while IsDegaussSupported is a bool; Clone copies both as they are.
        /// </summary>
        private UInt32 _uiIsDegaussRequired;
        public UInt32 IsDegaussRequired
        {
            get
            {
                return _uiIsDegaussRequired;
            }
            set
            {
                _uiIsDegaussRequired = value;
            }
        }
        #endregion

        #region IsDegaussSupported
        private bool _bIsDegaussSupported;
        public bool IsDegaussSupported
        {
            get
            {
                return _bIsDegaussSupported;
            }
            set
            {
                _bIsDegaussSupported = value;
            }
        }
        #endregion

        #region IsFactDefSupported
        
        private bool _bisFactDefSupported;
        public bool IsFactDefSupported
        {
            get
            {
                return _bisFactDefSupported;
            }
            set
            {
                _bisFactDefSupported = value;
            }
        }
        #endregion


        #region ICloneable Members

        /// <summary>
        /// Fills a new instance field by field: each of the 41 Values fields gets a Clone of the
        /// source's field, the colour temperature list is rebuilt entry by entry, and the three
        /// degauss and factory-default values are copied. A null Values field makes this throw
        /// NullReferenceException.
        /// </summary>
        public object Clone()
        {
            
            CAdvancedMonitorSettings _advMonitorClone = new CAdvancedMonitorSettings();
            _advMonitorClone.Brightness = (Values)this.Brightness.Clone();
            _advMonitorClone.Contrast = (Values)this.Contrast.Clone();
            _advMonitorClone.Tilt = (Values)this.Tilt.Clone();
            _advMonitorClone.HorizontalSize = (Values)this.HorizontalSize.Clone();
            _advMonitorClone.HorizontalPosition = (Values)this.HorizontalPosition.Clone();
            _advMonitorClone.VerticalPosition = (Values)this.VerticalPosition.Clone();
            _advMonitorClone.VerticalSize = (Values)this.VerticalSize.Clone();
            _advMonitorClone.VideoBlackBlue = (Values)this.VideoBlackBlue.Clone();
            _advMonitorClone.VideoBlackGreen = (Values)this.VideoBlackGreen.Clone();
            _advMonitorClone.VideoBlackRed = (Values)this.VideoBlackRed.Clone();
            _advMonitorClone.VideoGainBlue = (Values)this.VideoGainBlue.Clone();
            _advMonitorClone.VideoGainGreen = (Values)this.VideoGainGreen.Clone();
            _advMonitorClone.VideoGainRed = (Values)this.VideoGainRed.Clone();
            _advMonitorClone.Trapezoid = (Values)this.Trapezoid.Clone();
            _advMonitorClone.Focus = (Values)this.Focus.Clone();
            _advMonitorClone.MisconvergenceHorizontal = (Values)this.MisconvergenceHorizontal.Clone();
            _advMonitorClone.MisconvergenceVertical = (Values)this.MisconvergenceVertical.Clone();
            _advMonitorClone.Parallelogram = (Values)this.Parallelogram.Clone();
            _advMonitorClone.PincushionHorizontal = (Values)this.PincushionHorizontal.Clone();
            _advMonitorClone.PincushionHorizontalBalance = (Values)this.PincushionHorizontalBalance.Clone();
            _advMonitorClone.PincushionVertical = (Values)this.PincushionVertical.Clone();
            _advMonitorClone.PincushionVerticalBalance = (Values)this.PincushionVerticalBalance.Clone();
            _advMonitorClone.SaturationBlue = (Values)this.SaturationBlue.Clone();
            _advMonitorClone.SaturationCyan = (Values)this.SaturationCyan.Clone();
            _advMonitorClone.SaturationGreen = (Values)this.SaturationGreen.Clone();
            _advMonitorClone.SaturationMagenta = (Values)this.SaturationMagenta.Clone();
            _advMonitorClone.SaturationRed = (Values)this.SaturationRed.Clone();
            _advMonitorClone.SaturationYellow = (Values)this.SaturationYellow.Clone();
            _advMonitorClone.HueBlue = (Values)this.HueBlue.Clone();
            _advMonitorClone.HueGreen = (Values)this.HueGreen.Clone();
            _advMonitorClone.HueRed = (Values)this.HueRed.Clone();
            _advMonitorClone.HueYellow = (Values)this.HueYellow.Clone();
            _advMonitorClone.HueMagenta = (Values)this.HueMagenta.Clone();
            _advMonitorClone.HueCyan = (Values)this.HueCyan.Clone();
            _advMonitorClone.KeystoneHorizontal = (Values)this.KeystoneHorizontal.Clone();
            _advMonitorClone.KeystoneVertical = (Values)this.KeystoneVertical.Clone();
            _advMonitorClone.Gamma = (Values)this.Gamma.Clone();
            _advMonitorClone.LinearityHorizontal = (Values)this.LinearityHorizontal.Clone();
            _advMonitorClone.LinearityHorizontalBalance = (Values)this.LinearityHorizontalBalance.Clone();
            _advMonitorClone.LinearityVertical = (Values)this.LinearityVertical.Clone();
            _advMonitorClone.LinearityVerticalBalance = (Values)this.LinearityVerticalBalance.Clone();
            // The new instance's list starts empty from its initializer; clearing it keeps the
            // copy holding only the source's entries, in the same order.
            _advMonitorClone.ColorTempList.Clear();
            foreach (string coltmp in ColorTempList)
            {
                // string.Copy gives the clone its own string objects; a null entry in
                // ColorTempList makes it throw ArgumentNullException and stops the whole Clone.
                _advMonitorClone.ColorTempList.Add(string.Copy(coltmp));
            }
            _advMonitorClone.IsDegaussRequired = this.IsDegaussRequired;
            _advMonitorClone.IsDegaussSupported = this.IsDegaussSupported;
            _advMonitorClone.IsFactDefSupported = this.IsFactDefSupported;
            return _advMonitorClone;
        }

        #endregion

        #region Monitor parameters
        /// <summary>
        /// Every parameter starts as a new Values object, so Clone never meets a null field unless
        /// a caller assigns one.
        /// </summary>
        public Values Brightness = new Values();
        public Values Contrast = new Values();
        public Values Tilt = new Values();
        public Values HorizontalSize = new Values();
        public Values VerticalSize = new Values();
        public Values VerticalPosition = new Values();
        public Values HorizontalPosition = new Values();
        public Values VideoGainRed = new Values();
        public Values VideoGainGreen = new Values();
        public Values VideoGainBlue = new Values();
        public Values VideoBlackRed = new Values();
        public Values VideoBlackGreen = new Values();
        public Values VideoBlackBlue = new Values();
        public Values Parallelogram = new Values();
        public Values Trapezoid = new Values();
        public Values Focus = new Values();
        public Values MisconvergenceHorizontal = new Values();
        public Values MisconvergenceVertical = new Values();
        public Values PincushionHorizontal = new Values();
        public Values PincushionHorizontalBalance = new Values();
        public Values PincushionVertical = new Values();
        public Values PincushionVerticalBalance = new Values();
        public Values LinearityHorizontal = new Values();
        public Values LinearityHorizontalBalance = new Values();
        public Values LinearityVertical = new Values();
        public Values LinearityVerticalBalance = new Values();
        public Values SaturationBlue = new Values();
        public Values SaturationGreen = new Values();
        public Values SaturationRed = new Values();
        public Values SaturationYellow = new Values();
        public Values SaturationMagenta = new Values();
        public Values SaturationCyan = new Values();
        public Values HueBlue = new Values();
        public Values HueGreen = new Values();
        public Values HueRed = new Values();
        public Values HueYellow = new Values();
        public Values HueMagenta = new Values();
        public Values HueCyan = new Values();
        public Values KeystoneHorizontal = new Values();
        public Values KeystoneVertical = new Values();
        public Values Gamma = new Values();
        /// <summary>
        /// Kept as a separate List per instance; Clone builds a new list instead of sharing this
        /// one.
        /// </summary>
        public List<string> ColorTempList = new List<string>();
        #endregion

        /// <summary>
        /// All setup is done by the field initializers, so this constructor has nothing to do.
        /// </summary>
        public CAdvancedMonitorSettings()
        {
            
        }
    }
    #endregion


    #region CAdvMonitorConstants
    /// <summary>
    /// Adds no members of its own to MCCSConstants.
    /// </summary>
    public class CAdvMonitorConstants : MCCSConstants
    {

    }
    #endregion

    #region CAdvancedDisplayDevice
    /// <summary>
    /// A CDevice with three flags that record whether the display supports monitor (MCCS), TV and
    /// HDMI settings.
    /// </summary>
    public class CAdvancedDisplayDevice : CDevice
    {

        /// <summary>
        /// Stores the ID in the base U32DeviceID and sets all three support flags to false, so a
        /// new device counts as supporting none until a caller sets them.
        /// </summary>
        public CAdvancedDisplayDevice(UInt32 DeviceID)
        {
            base.U32DeviceID = DeviceID;
            this._IsMCCSSupported = false;
            this._IsTVSettingsSupported = false;
            this._isHDMISupported = false;
        }

        #region IsHDMISupported
        private bool _isHDMISupported;
        public bool IsHDMISupported
        {
            get
            {
                return _isHDMISupported;
            }
            set
            {
                _isHDMISupported = value;
            }
        }
        #endregion

        #region IsMCCSSupported
        private bool _IsMCCSSupported;
        public bool IsMCCSSupported
        {
            get
            {
                return _IsMCCSSupported;
            }
            set
            {
                _IsMCCSSupported = value;
            }
        }
        #endregion

        #region IsTVSettingsSupported
        private bool _IsTVSettingsSupported;
        public bool IsTVSettingsSupported
        {
            get
            {
                return _IsTVSettingsSupported;
            }
            set
            {
                _IsTVSettingsSupported = value;
            }
        }
        #endregion

        #region ToString
        /// <summary>
        /// The text comes entirely from Utils.GetDeviceDisplayStrings for the stored device ID; the
        /// support flags have no effect on it.
        /// </summary>
        public override string ToString()
        {
            return Utils.GetDeviceDisplayStrings(base.U32DeviceID);
        }
        #endregion
    }

    #endregion

    #region CAdvancedDisplaySettings

    /// <summary>
    /// Aggregate of the display device list and the monitor, TV and HDMI settings, with the
    /// rotation, selected device and change notification for this part of the UI.
    /// </summary>
    public class CAdvancedDisplaySettings : ICloneable
    {
        /// <summary>
        /// Clone copies neither this flag nor IsServiceReq nor IsModified, so a clone starts with
        /// false, 0 and false for them.
        /// </summary>
        public bool bIsSupportedToBeQueried;

        #region DeviceID
        private CDevice _iDeviceID;
        /// <summary>
        /// A reference to a CDevice; Clone copies the reference, so the original and the clone
        /// point to the same device object.
        /// </summary>
        public CDevice DeviceID
        {
            get
            {
                return _iDeviceID;
            }
            set
            {
                _iDeviceID = value;
            }
        }
        #endregion

        #region Rotation
        private UInt32 _uiRotation;
        /// <summary>
        /// Raw rotation value, stored and copied by Clone as is; this class does not check its
        /// range.
        /// </summary>
        public UInt32 Rotation
        {
            get
            {
                return _uiRotation;
            }
            set
            {
                _uiRotation = value;
            }
        }
        #endregion

        #region IsServiceReq
        private UInt32 _isServiceReq;
        public UInt32 IsServiceReq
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
        #endregion

        #region IsModified
        private bool _IsModified;
        public bool IsModified
        {
            get
            {
                return _IsModified;
            }
            // Only a true value has an effect outside this class: it makes the apply indicator
            // visible. Setting false leaves the indicator as it was.
            set
            {
                _IsModified = value;
                if (_IsModified)
                {
                    ApplyAnimation.ApplyVisibility = System.Windows.Visibility.Visible;
                }
            }
        }
        #endregion

        #region Change Notifications
        public delegate void StateChangedDelegate(object aService);
        //this will allow GfxUIWindow to register
        //to get informed about changes on this class
        private StateChangedDelegate advancedDisplayStatesChanged;
        /// <summary>
        /// Custom accessors that update the delegate field without a lock. Each pass takes a
        /// snapshot, builds the combined delegate and stores it with CompareExchange only if the
        /// field still holds the snapshot. Otherwise the loop retries with the value another thread
        /// stored. Example: two threads adding handlers at once both read null; one swap succeeds,
        /// the other sees a value other than its snapshot and retries, combining onto the first
        /// handler, so neither handler is lost.
        /// </summary>
        public event StateChangedDelegate StatesChanged
        {
            add
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = advancedDisplayStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)System.Delegate.Combine(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref advancedDisplayStatesChanged, newStatesChanged, tempStatesChanged);
                } while (oldState != tempStatesChanged);
            }
            // Same compare-and-swap loop as add. Delegate.Remove returns the list unchanged when
            // the handler is not in it, and returns null when the last handler is removed.
            remove
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = advancedDisplayStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)System.Delegate.Remove(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref advancedDisplayStatesChanged, newStatesChanged, tempStatesChanged);
                } while (oldState != tempStatesChanged);
            }
        }
        #endregion

        /// <summary>
        /// Each CAdvancedDisplaySettings, including each clone, creates its own ApplyAnimationBase;
        /// IsModified drives it.
        /// </summary>
        private ApplyAnimationBase ApplyAnimation = new ApplyAnimationBase();

        private object _advancedDisplayInstance;
        /// <summary>
        /// Write-only. Every assignment, null included, is passed to the current subscribers; when
        /// there are none the null-conditional call does nothing.
        /// </summary>
        public object AdvancedDisplayInstance
        {
            set
            {
                _advancedDisplayInstance = value;
                advancedDisplayStatesChanged?.Invoke(_advancedDisplayInstance); // let the GfxUIWindow know about it
            }

        }
        /// <summary>
        /// Contain list of Display Devices + supportd Mccs settings and TV settings for each device
        /// </summary>
        public List<CAdvancedDisplayDevice> GDGDeviceList = new List<CAdvancedDisplayDevice>();

        /// <summary>
        /// Contains MCCS settings
        /// </summary>
        public CAdvancedMonitorSettings advMonitorSettings = new CAdvancedMonitorSettings();

        /// <summary>
        /// Replaced by a clone of the source's object when the aggregate is cloned, like
        /// advMonitorSettings and advHDMISettings.
        /// </summary>
        public CAdvancedTVSettings advTVSettings = new CAdvancedTVSettings();

        public CAdvancedHDMISettings advHDMISettings = new CAdvancedHDMISettings();

        /// <summary>
        /// the deep copy of Settings Object
        /// </summary>
        /// <returns></returns>

        #region ICloneable Members

        public object Clone()
        {
            // The new instance gets its own list, settings objects and ApplyAnimationBase from its
            // initializers; the steps below then overwrite them with copies of this object's data.
            CAdvancedDisplaySettings _tempAdvSettings = new CAdvancedDisplaySettings();

            _tempAdvSettings.GDGDeviceList.Clear();
            foreach (CAdvancedDisplayDevice dev in GDGDeviceList)
            {
                // The cast requires CDevice's Clone to return a CAdvancedDisplayDevice, or it
                // throws InvalidCastException. The three support flags are then copied explicitly
                // onto the result.
                CAdvancedDisplayDevice _tempDev = (CAdvancedDisplayDevice)dev.Clone();
                _tempDev.IsMCCSSupported = dev.IsMCCSSupported;
                _tempDev.IsTVSettingsSupported = dev.IsTVSettingsSupported;
                _tempDev.IsHDMISupported = dev.IsHDMISupported;
                _tempAdvSettings.GDGDeviceList.Add(_tempDev);
            }

            _tempAdvSettings.advMonitorSettings = (CAdvancedMonitorSettings)this.advMonitorSettings.Clone();
            _tempAdvSettings.advTVSettings = (CAdvancedTVSettings)this.advTVSettings.Clone();
            _tempAdvSettings.advHDMISettings = (CAdvancedHDMISettings)this.advHDMISettings.Clone();
            // The clone shares the current subscriber list, so assigning its
            // AdvancedDisplayInstance calls the same handlers. Delegates are immutable, so a later
            // subscribe or unsubscribe on one object does not change the other.
            _tempAdvSettings.advancedDisplayStatesChanged = advancedDisplayStatesChanged;
            
            // Reference copy: DeviceID is the same CDevice object in both, unlike the devices in
            // GDGDeviceList, which are cloned.
            _tempAdvSettings.DeviceID = this.DeviceID;
            _tempAdvSettings.Rotation = this.Rotation;
            
            return _tempAdvSettings;
        }
        #endregion

    }

    #endregion
}
