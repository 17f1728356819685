using System.Windows.Controls;

namespace GfxUIMetro
{
    /// <summary>
    /// Derived pages must implement both members; the base class holds no rotation or navigation
    /// state of its own.
    /// </summary>
    public abstract class MainPage : UserControl
    {
        /// <summary>
        /// Called when the device physical display rotation is changed
        /// </summary>
        /// <param name="isLandscape">Flag indicating if the rotation is landscape</param>
        public abstract void RotationChanged(bool isLandscape);
        /// <summary>
        /// Called when the device's physical back or logo button is pressed.
        /// </summary>
        /// <returns>If the back button has been handled returns true, otherwise returns false.</returns>
        public abstract bool HomePageClicked();
    }
}
