/*
 * Turns a TextBox into a capture field for a keyboard shortcut: it reads each key press, keeps the
 * combination and shows it as text. PreviewKeyDown swallows every key except Tab and rejects keys
 * pressed without a modifier. It passes other keys to ProcessKey, which sorts each key into a
 * group and sets the shared _hotkeyKey, Gesture and Modifiers state, and UpdateKeyText then builds
 * the visible text from that state. The focus handlers work as a pair: gaining focus saves the
 * current text in backupText and shows the "HotkeyEnter" prompt, and losing focus puts the saved
 * text back if the prompt is still showing. The constructor also binds the font size to the size
 * of the nearest Grid ancestor.
 */
using GfxUIMetro.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;

namespace GfxUIMetro.Options
{
    /// <summary>
    /// Class used to set the functionality of a TextBox which maps an action of hotkey.
    /// </summary>
    public class HotKeyTextBox : TextBox
    {
        #region Private Variables

        /// <summary>
        /// Holds the hotkey
        /// </summary>
        private Key _hotkeyKey;

        /// <summary>
        /// Holds the gesture
        /// </summary>
        private KeyGesture Gesture;

        /// <summary>
        /// Holds the modifier keys (Eg Ctrl, Alt etc)
        /// </summary>
        private ModifierKeys Modifiers;

        /// <summary>
        /// Parent window object
        /// </summary>
        private MainWindow WndParent;

        /// <summary>
        /// Holds the key code
        /// </summary>
        private System.Windows.Input.Key keyCode;

        /// <summary>
        /// Holds the text value in textbox
        /// </summary>
        private string backupText;

        /// <summary>
        /// To initialize and set the key code
        /// </summary>
        public System.Windows.Input.Key KeyCode
        {
            get
            {
                return keyCode;
            }
            set
            {
                keyCode = value;
            }
        }
        #endregion

        /// <summary>
        /// Initialises the HotKeyBox object
        /// </summary>
        public HotKeyTextBox()
        {
            // A null main window gives a null WndParent, but a main window of any other type makes
            // this cast throw, so the control can only be built where the application's main
            // window is a MainWindow.
            WndParent = (MainWindow)System.Windows.Application.Current.MainWindow;
            // PreviewKeyDown runs before the TextBox's own text input, so marking keys handled
            // there keeps typed characters out of the box; the text changes only through this
            // class.
            PreviewKeyDown += HotKeyTextBox_PreviewKeyDown;
            GotKeyboardFocus += HotKeyTextBox_GotKeyboardFocus;   
            LostKeyboardFocus += HotKeyTextBox_LostKeyboardFocus;
            IsEnabledChanged += HotKeyTextBox_IsEnabledChanged;
            ContextMenu = null;

            // set the flow direction when default locale is Hebrew or Arabic for textbox as In
            // hotkey mapping textbox all text should be left to right.
            if (Thread.CurrentThread.CurrentUICulture.Name == "ar-SA" ||
                Thread.CurrentThread.CurrentUICulture.Name == "he-IL")
            {
                // The text runs left to right, as the comment above requires, while the right
                // alignment keeps it at the same edge as the rest of a right-to-left layout.
                FlowDirection = System.Windows.FlowDirection.LeftToRight;
                this.TextAlignment = System.Windows.TextAlignment.Right;
            }

            // The font size is not fixed; the MediumFontSize converter gets the ActualWidth and
            // ActualHeight of the nearest Grid above this box, in that order, so the text size
            // follows that grid's size.
            System.Windows.Data.MultiBinding myMultiBinding = new System.Windows.Data.MultiBinding();
            myMultiBinding.Converter = new MetroIntelGenericUIFramework.Common.MediumFontSize();
            System.Windows.Data.Binding bindingWidth = new System.Windows.Data.Binding();
            System.Windows.Data.Binding bindingHeight = new System.Windows.Data.Binding();
            bindingWidth.RelativeSource = new System.Windows.Data.RelativeSource() { AncestorType = typeof(System.Windows.Controls.Grid)};
            bindingHeight.RelativeSource = new System.Windows.Data.RelativeSource() { AncestorType = typeof(System.Windows.Controls.Grid) };

            bindingWidth.Path = new PropertyPath(FrameworkElement.ActualWidthProperty);
            bindingHeight.Path = new PropertyPath(FrameworkElement.ActualHeightProperty);

            myMultiBinding.Bindings.Add(bindingWidth);
            myMultiBinding.Bindings.Add(bindingHeight);
            // The binding is set as a local value in the constructor, so a FontSize given in XAML
            // on this control replaces it.
            SetBinding(FontSizeProperty, myMultiBinding);
            // Keeps the box at least 30 units tall whatever size the bound font turns out to be.
            this.MinHeight = 30;
        }

        /// <summary>
        /// HotkeyMapping Textbox control enabled i.e. associate action field is enabled
        /// | associate hotkey textbox control also enable.
        /// </summary>
        /// <param name="sender"></param>
        private void HotKeyTextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsEnabled)
            {
                Background = System.Windows.Media.Brushes.White;
            }
            else
            {
                // The disabled background is parsed from a hex colour string, and a new brush is
                // made each time the control is disabled.
                Background = (Brush)new BrushConverter().ConvertFrom("#E2E2E2");
            }
        }

        /// <summary>
        /// HotkeyMapping Textbox Lost focus i.e when focus out from Hotkey Textbox field.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {            
            // The saved text comes back only when the prompt is still showing, that is, when no
            // combination was accepted while the box had focus; an accepted combination such as
            // Ctrl plus A stays.
            if (Text.CompareTo(GfxUIMetro.Utils.LoadResource("HotkeyEnter")) == 0)
                Text = backupText;
        }

        /// <summary>
        /// HotkeyMapping Textbox Got focus i.e when focus moves into Hotkey Textbox field.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The old text must be saved before the prompt replaces it, because the lost-focus
            // handler and the error paths in ProcessKey restore it from backupText.
            backupText = Text;            
            if (Text.Length < 0)
            {
                UpdateKeyText();
            }
            else
            {
                Text = GfxUIMetro.Utils.LoadResource("HotkeyEnter");
            }
        }

        /// <summary>
        /// To set the preview of the Hotkey keys.
        /// </summary>
        private void HotKeyTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            bool returnValue = true;
            // Tab is left alone so focus can still move to the next control; every other key is
            // marked handled so the TextBox never inserts it as a character.
            if (e.Key != Key.Tab)
            {
                e.Handled = true;
                // Auto-repeat events from a held key are ignored, so holding a key does not
                // rebuild the text over and over.
                if (!e.IsRepeat)
                {
                    Key key = e.Key;
                    // When Alt is held, WPF reports the key as Key.System and puts the real key in
                    // SystemKey; for example, Alt plus F arrives as System with SystemKey F.
                    if (Key.System == key)
                    {
                        key = e.SystemKey;
                    }

                    // The left Windows key is dropped at once, and neither the stored state nor
                    // the text changes.
                    if (key != Key.LWin)
                    {
                        // The modifiers are read from the keyboard as the key goes down, so they
                        // hold whatever Ctrl, Shift, Alt or Windows keys are pressed at that
                        // moment.
                        Modifiers = Keyboard.Modifiers;

                        // A bare key is rejected: pressing A alone puts the prompt back and does
                        // not touch the stored combination.
                        if (Modifiers == ModifierKeys.None)
                        {
                            returnValue = false;
                        }
                        else
                        {
                            returnValue = ProcessKey(key);
                        }

                        // For example, Ctrl plus Shift plus A is accepted by ProcessKey, and
                        // UpdateKeyText shows the Ctrl and Shift resource texts followed by A.
                        if (returnValue)
                        {
                            UpdateKeyText();
                        }
                        else
                        {
                            Text = GfxUIMetro.Utils.LoadResource("HotkeyEnter");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To set or validate the key values into settings textbox.
        /// </summary>
        /// <param name="K"></param>
        private bool ProcessKey(Key K)
        {
            bool result = true;
            // In the Key enum this range holds the left and right Shift, Ctrl and Alt keys;
            // pressing one of them alone clears the stored key but returns true, and UpdateKeyText
            // then leaves the text as it is.
            if (K >= Key.LeftShift && K <= Key.RightAlt)
            {
                _hotkeyKey = Key.None;
            }
            else if ((K >= Key.D0 && K <= Key.Z) || (K >= Key.F1 && K <= Key.F12) || (K >= Key.NumPad0 && K <= Key.NumPad9)
                || (K == Key.Up || K == Key.Left || K == Key.Right || K == Key.Down))
            {
                // Arrow keys show a fixed rotation text and clear the stored key, so UpdateKeyText
                // does not rebuild an earlier combination over it.
                if (K == Key.Up || K == Key.Left || K == Key.Right || K == Key.Down)
                {
                    _hotkeyKey = Key.None;
                    switch (K)
                    {
                        case Key.Up:
                            Text = GfxUIMetro.Utils.LoadResource("HotkeyActionRotateZeroDefault");
                            break;
                        case Key.Left:
                            Text = GfxUIMetro.Utils.LoadResource("HotkeyActionRotate90Default");
                            break;
                        case Key.Right:
                            Text = GfxUIMetro.Utils.LoadResource("HotkeyActionRotate270Default");
                            break;
                        case Key.Down:
                            Text = GfxUIMetro.Utils.LoadResource("HotkeyActionRotate180Default");
                            break;
                    }
                }
                else
                {
                    // Letters, digits, F1 to F12 and number pad digits are stored here, and
                    // UpdateKeyText later turns them into display text.
                    _hotkeyKey = K;
                }

                try
                {
                    try
                    {
                        // The KeyGesture constructor throws NotSupportedException for combinations
                        // it does not accept; the retry without modifiers can throw too, and an
                        // exception from that retry goes to the outer NotSupportedException
                        // handler.
                        Gesture = new KeyGesture(K, Keyboard.Modifiers);
                    }
                    catch (NotSupportedException)
                    {
                        // For buggy Microsoft code in KeyGesture which does not accept a Modifier for the Windows Key
                        Gesture = new KeyGesture(K);
                    }
                }
                catch (NotSupportedException)
                {
                    // Unfortunately I've seen this happen in testing and can't find the cause!
                    string msgContent = GfxUIMetro.Utils.LoadResource("HotkeyErrorMessage");
                    // The text that was saved on focus comes back, but since this returns false,
                    // PreviewKeyDown then replaces it with the prompt.
                    Text = backupText;
                    // Shows the HotkeyErrorMessage text in a framework message box with one
                    // localized OK label, centered on its owner.
                    MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, msgContent, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Error, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { GfxUIMetro.Utils.LoadResource("OK") }, false, 0, string.Empty);
                    result = false; 
                }
                catch (System.ComponentModel.InvalidEnumArgumentException)
                {
                    // Differentiate between this and the previous catch block when needed
                    string msgContent = GfxUIMetro.Utils.LoadResource("HotkeyErrorMessage");
                    // Same handling as the NotSupportedException case: restore the saved text,
                    // show the error and return false.
                    Text = backupText;
                    MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, msgContent, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Error, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { GfxUIMetro.Utils.LoadResource("OK") }, false, 0, string.Empty);
                    result = false;
                }
                catch (Exception)
                {
                    // Something happened and we don't know what
                    string msgContent = GfxUIMetro.Utils.LoadResource("HotkeyErrorMessage");
                    // Any other exception from building the gesture gets the same restore, message
                    // and false result.
                    Text = backupText;
                    MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, msgContent, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Error, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { GfxUIMetro.Utils.LoadResource("OK") }, false, 0, string.Empty);
                    result = false;
                }
            }
            else
            {
                // Keys outside the accepted groups, such as Escape or Space, clear the key,
                // gesture and modifiers, so a later UpdateKeyText call has no combination to
                // rebuild.
                Gesture = new KeyGesture(Key.None);
                _hotkeyKey = Key.None;
                Modifiers = ModifierKeys.None;
                if (Key.LWin == K)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// To get converted number format.
        /// </summary>
        /// <param name="key"></param>
        private string GetConvertedNumberValue(Key key)
        {
            // Keys not listed in the switch keep their enum name, for example Key.A gives "A";
            // digit keys, whose enum names are D0 to D9, become the bare digit, so Key.D7 gives
            // "7" and NumPad3 gives "Num 3".
            string result = key.ToString();
            switch (key)
            {
                case Key.NumPad0:
                    {
                        result = "Num 0";
                        break;
                    }
                case Key.NumPad1:
                    {
                        result = "Num 1";
                        break;
                    }
                case Key.NumPad2:
                    {
                        result = "Num 2";
                        break;
                    }
                case Key.NumPad3:
                    {
                        result = "Num 3";
                        break;
                    }
                case Key.NumPad4:
                    {
                        result = "Num 4";
                        break;
                    }
                case Key.NumPad5:
                    {
                        result = "Num 5";
                        break;
                    }
                case Key.NumPad6:
                    {
                        result = "Num 6";
                        break;
                    }
                case Key.NumPad7:
                    {
                        result = "Num 7";
                        break;
                    }
                case Key.NumPad8:
                    {
                        result = "Num 8";
                        break;
                    }
                case Key.NumPad9:
                    {
                        result = "Num 9";
                        break;
                    }
                case Key.D0:
                    {
                        result = "0";
                        break;
                    }
                case Key.D1:
                    {
                        result = "1";
                        break;
                    }
                case Key.D2:
                    {
                        result = "2";
                        break;
                    }
                case Key.D3:
                    {
                        result = "3";
                        break;
                    }
                case Key.D4:
                    {
                        result = "4";
                        break;
                    }
                case Key.D5:
                    {
                        result = "5";
                        break;
                    }
                case Key.D6:
                    {
                        result = "6";
                        break;
                    }
                case Key.D7:
                    {
                        result = "7";
                        break;
                    }
                case Key.D8:
                    {
                        result = "8";
                        break;
                    }
                case Key.D9:
                    {
                        result = "9";
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// To display the text in the hotkey mapping textbox field.
        /// </summary>
        private void UpdateKeyText()
        {
            KeyGestureConverter c = new KeyGestureConverter();
            // With nothing stored and the box unfocused, the method returns and the text stays as
            // it is; when focused, the empty case also leaves the text unchanged.
            if (c.ConvertToString(Gesture) == "" && _hotkeyKey == Key.None && Modifiers == ModifierKeys.None)
            {
                if (!IsFocused)
                {
                    return;
                }
            }
            else
            {
                if (_hotkeyKey == Key.Snapshot)
                {
                    // The Snapshot case adds to the current text rather than rebuilding it.
                    Text += "PrintScreen";
                }
                else if (_hotkeyKey != Key.None)
                {
                    string hotkeyKey = _hotkeyKey.ToString();
                    // Digit names go through GetConvertedNumberValue so the box shows "5" or "Num
                    // 5" and not the enum names "D5" or "NumPad5".
                    if (((_hotkeyKey >= Key.D0) && (_hotkeyKey <= Key.D9)) || ((_hotkeyKey >= Key.NumPad0) && (_hotkeyKey <= Key.NumPad9)))
                    {
                        hotkeyKey = GetConvertedNumberValue(_hotkeyKey);
                    }

                    string CtrlKey = GfxUIMetro.Utils.LoadResource("HotkeyModifierControlKey");
                    string ShiftKey = GfxUIMetro.Utils.LoadResource("HotkeyModifierShiftKey");
                    string AltKey = GfxUIMetro.Utils.LoadResource("HotkeyModifierAltKey");
                    // The text is rebuilt from empty, always in the order Ctrl, Shift, Alt and
                    // then the key, whatever order the keys were pressed in; Control and Alt with
                    // F5 gives the Ctrl text, then the Alt text, then "F5", and a held Windows
                    // modifier adds no text.
                    Text = string.Empty;
                    if ((Modifiers & ModifierKeys.Control) != 0)
                    {
                        Text = CtrlKey;
                    }
                    if ((Modifiers & ModifierKeys.Shift) != 0)
                    {
                        Text += ShiftKey;
                    }
                    if ((Modifiers & ModifierKeys.Alt) != 0)
                    {
                        Text += AltKey;
                    }
                    Text += hotkeyKey;
                }
            }
        }
    }
}
