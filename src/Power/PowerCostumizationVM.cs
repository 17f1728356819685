/*
 * Computes positions for a chain of controls, each one placed relative to the one before it.
 * ADBPosition starts at 6 plus BatteryPowerPlanPosition. Each later position adds a fixed gap and
 * its own Move offset to the previous position. Any offset change can shift every later control,
 * so each setter raises change notifications for all seven derived positions through
 * UpdateControlPositions.
 */
namespace GfxUIMetro.Power
{
    using System.ComponentModel;
    public class PowerCostumizationVM : INotifyPropertyChanged
    {
        private int batteryPowerPlanPosition;
        private int moveDrrs;
        /// <summary>
        /// Raises change notifications for the computed positions only. BatteryPowerPlanPosition
        /// and the Move properties raise no notification for themselves when set.
        /// </summary>
        public void UpdateControlPositions()
        {
            this.NotifyPropertyChanged("ADBPosition");
            this.NotifyPropertyChanged("DRRSPosition");
            this.NotifyPropertyChanged("RRPosition");
            this.NotifyPropertyChanged("PSRPosition");
            this.NotifyPropertyChanged("DPSTPosition");
            this.NotifyPropertyChanged("DPSTSliderPosition");
            this.NotifyPropertyChanged("DFPSPosition");
        }

        #region Commands

        #region PropertyChangedEventArgs

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call does not cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));               
            }
        }
        #endregion
        #endregion
        public int BatteryPowerPlanPosition
        {
            get
            {
                return this.batteryPowerPlanPosition;
            }

            set
            {
                this.batteryPowerPlanPosition = value;
                this.UpdateControlPositions();
            }
        }
        public int ADBPosition
        {
            get
            {
                // With every input at zero, the chain gives these positions: ADB 6, DRRS 8, RR 10,
                // PSR 11, DPST 13, DPST slider 15 and DFPS 16. Setting BatteryPowerPlanPosition to
                // 1 and MoveDRRS to 2 gives ADB 7, DRRS 11, RR 13, PSR 14, DPST 16, slider 18 and
                // DFPS 19.
                return 6 + this.BatteryPowerPlanPosition;
            }
        }
        public int DRRSPosition
        {
            get
            {
                return this.ADBPosition + 2 + this.MoveDRRS;
            }
        }

        public int RRPosition
        {
            get
            {
                return this.DRRSPosition + 2 + this.MoveRR;
            }
        }

        int moveRR;

        public int MoveRR
        {
            get
            {
                return this.moveRR;
            }

            set
            {
                this.moveRR = value;
                this.UpdateControlPositions();
            }
        }

        int movePSR;

        public int PSRPosition
        {
            get
            {
                return this.RRPosition + 1 + this.MovePSR;
            }
        }

        public int MovePSR
        {
            get
            {
                return this.movePSR;
            }

            set
            {
                this.movePSR = value;
                this.UpdateControlPositions();
            }
        }

        int moveDPST;

        public int DPSTPosition
        {
            get
            {
                return this.PSRPosition + 2 + this.MoveDPST;
            }
        }

        public int DPSTSliderPosition
        {
            get
            {
                // The slider takes no offset of its own and always stays 2 after DPSTPosition, so
                // MoveDPST moves both controls together.
                return this.DPSTPosition + 2;
            }
        }

        public int DFPSPosition
        {
            get
            {
                // DFPS is placed from DPSTPosition, not from the slider. With no offsets it sits 1
                // after the slider.
                return this.DPSTPosition + 3 + this.MoveDFPS;
            }
        }

        int moveDFPS;

        public int MoveDFPS
        {
            get
            {
                return this.moveDFPS;
            }

            set
            {
                this.moveDFPS = value;
                this.UpdateControlPositions();
            }
        }

        public int MoveDPST
        {
            get
            {
                return this.moveDPST;
            }

            set
            {
                this.moveDPST = value;
                this.UpdateControlPositions();
            }
        }

        public int MoveDRRS
        {
            get
            {
                return this.moveDrrs;
            }

            set
            {
                this.moveDrrs = value;
                this.UpdateControlPositions();
            }
        }
    }
}
