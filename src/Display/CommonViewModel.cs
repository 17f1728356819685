using System.Collections.Generic;
using System.Collections.ObjectModel;
using GfxUIMetro.Display;

namespace GfxUIMetro
{
    /// <summary>
    /// View model of the display settings. A list control binds Items and CurrentSelectedIndex (a
    /// refresh-rate list keeps the rate and interlace flag of each item in RRValue and
    /// InterlacedFlag); the settings window keeps the chosen colour channel and the positions of
    /// controls that move up when a control above them is hidden.
    /// </summary>
    public class CommonViewModel : BaseViewModel
    {
        private ObservableCollection<string> items = new ObservableCollection<string>();
        private int currentSelectedIndex = -1;
        private int selectedColorOption;

        /// <summary>
        /// Called when CurrentSelectedIndex takes a new value.
        /// </summary>
        public GfxUtils.SelectionChangedDelegate SelectionChanged;

        /// <summary>
        /// Called whenever SelectedColorOption is set.
        /// </summary>
        public GfxUtils.SelectionChangedDelegate RGBSelectionChangedCallBack;

        public List<ushort> RRValue = new List<ushort>();
        public List<bool> InterlacedFlag = new List<bool>();

        public ObservableCollection<string> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                NotifyPropertyChanged("Items");
            }
        }

        public int CurrentSelectedIndex
        {
            get
            {
                return currentSelectedIndex;
            }
            set
            {
                if (currentSelectedIndex != value)
                {
                    currentSelectedIndex = value;
                    NotifyPropertyChanged("CurrentSelectedIndex");
                    SelectionChanged?.Invoke();
                }
            }
        }

        public int SelectedColorOption
        {
            get
            {
                return selectedColorOption;
            }
            set
            {
                selectedColorOption = value;
                NotifyPropertyChanged("SelectedColorOption");
                RGBSelectionChangedCallBack?.Invoke();
            }
        }

        /// <summary>
        /// Rows a control moves up (0 in place, negative when a control above it is hidden). The
        /// settings controls here size their rows to the content, so a hidden control leaves no
        /// gap and these only record the state.
        /// </summary>
        public int PARPosition { get; set; }

        public int MoveITContent { get; set; }

        public int MoveScaling { get; set; }

        public int ColorDepthPosition { get; set; }

        public int Movexvycc { get; set; }

        /// <summary>
        /// Tells bindings that the HDMI controls' positions are settled.
        /// </summary>
        public void UpdateHDMIControlPositions()
        {
            NotifyPropertyChanged("PARPosition");
            NotifyPropertyChanged("MoveITContent");
        }
    }
}
