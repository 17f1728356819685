/*
 * Derives a chain of integer positions for settings controls, each offset from the one before it,
 * and raises property-change notifications so bound views re-read them. BasicSettingsPosition
 * anchors the chain, and each Move property adds extra offset before one control, pushing that
 * control and every later one down. Each setter stores its value and then announces all four
 * derived positions.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GfxUIMetro.ThreeDPage
{
    public class ThreeDSettingsCustomizationVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {

                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Method

        /// <summary>
        /// Announces every derived name, because each one depends through the chain on all inputs
        /// that come before it.
        /// </summary>
        public void UpdateControlPositions()
        {
            NotifyPropertyChanged("AnisotropicFilteringPosition");
            NotifyPropertyChanged("AnisotropicFilteringButtonsPosition");
            NotifyPropertyChanged("VerticalSyncPosition");
            NotifyPropertyChanged("AILPosition");
        }

        private int basicSettingsPosition;
        public int BasicSettingsPosition
        {
            get { return basicSettingsPosition; }
            set { basicSettingsPosition = value; UpdateControlPositions(); }
        }
        public int AnisotropicFilteringPosition
        {
            get
            {
                // Example: a base of 10 with all moves at zero gives 14, 16, 18 and 21 down the
                // chain.
                return BasicSettingsPosition + 4;
            }
        }
        public int AnisotropicFilteringButtonsPosition
        {
            get
            {
                return AnisotropicFilteringPosition + 2 + MoveAnisotropicFilteringButtons;
            }
        }
        public int VerticalSyncPosition
        {
            get
            {
                return AnisotropicFilteringButtonsPosition + 2 + MoveVerticalSync;
            }
        }
        private int moveVerticalSync;
        public int MoveVerticalSync
        {
            get { return moveVerticalSync; }
            set { moveVerticalSync = value; UpdateControlPositions(); }
        }
        private int moveAnisotropicFilteringButtons;
        public int MoveAnisotropicFilteringButtons
        {
            get { return moveAnisotropicFilteringButtons; }
            set { moveAnisotropicFilteringButtons = value; UpdateControlPositions(); }
        }
        public int AILPosition
        {
            get
            {
                return VerticalSyncPosition + 3 + MoveAIL;
            }
        }
        private int moveAIL;
        public int MoveAIL
        {
            get { return moveAIL; }
            set { moveAIL = value; UpdateControlPositions(); }
        }

        #endregion
    }
}
