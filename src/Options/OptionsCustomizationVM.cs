using System.ComponentModel;

namespace GfxUIMetro.Options
{
    /// <summary>
    /// Grid positions of the Tools tabs, which follow MainWindow.IsLandscape: in landscape a tab's
    /// second control (and the second half of the hotkey list) stands beside the first, in
    /// portrait below it.
    /// </summary>
    public class OptionsCustomizationVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int HotkeyList2Row { get { return MainWindow.IsLandscape ? 0 : 1; } }

        public int HotkeyList2Column { get { return MainWindow.IsLandscape ? 1 : 0; } }

        public int ControlsRow { get { return HotkeyList2Row; } }

        public int ControlsColumn { get { return HotkeyList2Column; } }

        public void UpdateHotkeyList2Positions()
        {
            NotifyPropertyChanged("HotkeyList2Row");
            NotifyPropertyChanged("HotkeyList2Column");
        }

        public void UpdateControlPositions()
        {
            NotifyPropertyChanged("ControlsRow");
            NotifyPropertyChanged("ControlsColumn");
        }

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
