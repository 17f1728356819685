namespace GfxUIMetro.CustomControls
{
    using GfxUIMetro;
    using MetroIntelGenericUIFramework.Common;
    using MetroIntelGenericUIFramework.UserControls;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Threading;

    public class ProfileNameDialog : Window, IComponentConnector
    {
        private string _mSzProfileName;
        private string _mSzNewProfileName;
        private readonly bool _mBRenameCtrl;
        private MainWindow wndParent;
        internal DockPanel MessageBoxDock;
        internal DockPanel MessageBoxTitleBar;
        internal TextBlock MsgBoxTitle;
        internal Grid ProfileWindow;
        internal RowDefinition NewTextboxRow;
        internal TextBlock textBoxDescription;
        internal TextBlock lblProfileName;
        internal TextBox textBoxProfileName;
        internal TextBlock lblNewProfileName;
        internal TextBox textBoxNewProfileName;
        internal Button btnOK;
        internal Button btnCancel;
        private bool _contentLoaded;

        public string ProfileName
        {
            get { return _mSzProfileName; }
            set
            {
                _mSzProfileName = value;
                textBoxProfileName.Text = value;
            }
        }

        public string NewProfileName
        {
            get { return _mSzNewProfileName; }
        }

        public ProfileNameDialog(FrameworkElement owner, string szDescription, bool bRenameCtrl = false)
        {
            this.Owner = owner.GetParentWindow();
            wndParent = (MainWindow)App.Current.MainWindow;
            this.MinWidth = 350;

            if (owner.ActualHeight < owner.ActualWidth)
            {
                this.Width = owner.ActualWidth / 4.1;
            }
            else
            {
                this.Width = owner.ActualHeight / 4.1;
            }
            this.InitializeComponent();
            _mBRenameCtrl = bRenameCtrl;
            MsgBoxTitle.Text = gfxFunc.appName;
            Title = gfxFunc.appName;
            if ((Thread.CurrentThread.CurrentUICulture.Name == "ar-SA") || (Thread.CurrentThread.CurrentUICulture.Name == "he-IL"))
            {
                this.FlowDirection = FlowDirection.RightToLeft;
                MsgBoxTitle.FlowDirection = FlowDirection.RightToLeft;
                MessageBoxTitleBar.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
                MsgBoxTitle.FlowDirection = FlowDirection.LeftToRight;
                MessageBoxTitleBar.FlowDirection = FlowDirection.LeftToRight;
            }

            //Set the localized text using resource string
            textBoxDescription.Text = szDescription;
            lblProfileName.Text = Utils.LoadResource("ProfileName");
            lblNewProfileName.Text = Utils.LoadResource("NewProfileName");
            btnOK.Content = Utils.LoadResource("OK");
            btnCancel.Content = Utils.LoadResource("Cancel");

            if (!bRenameCtrl)
            {
                textBoxProfileName.IsReadOnly = false;
                lblNewProfileName.Visibility = Visibility.Collapsed;
                textBoxNewProfileName.Visibility = Visibility.Collapsed;
            }
            else
            {
                textBoxProfileName.IsReadOnly = true;
            }
            this.MouseLeftButtonDown += delegate { DragMove(); };
        }

        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            bool bValidNewName = true;
            //Don't allow the profile name or the new profile name to have a backslash in it
            string tempProfileName = textBoxProfileName.Text;

            bool bValidName = BValidProfileName(tempProfileName);

            if (!textBoxProfileName.IsReadOnly)
            {
                if (!bValidName)
                {
                    textBoxProfileName.Text = "";
                }
                else if (tempProfileName.Contains("\\"))
                {
                    string szErrorString = Utils.LoadResource("ProfilesErrorInvalidData");
                    GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szErrorString, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, new System.Collections.Generic.List<string> { Utils.LoadResource("OK") });

                    textBoxProfileName.Text = "";
                    bValidName = false;
                }
                else
                {
                    _mSzProfileName = textBoxProfileName.Text;
                }
                DependencyObject scope = FocusManager.GetFocusScope(this);
                FocusManager.SetFocusedElement(scope, null);
            }

            string tempNewProfileName = textBoxNewProfileName.Text;
            if (textBoxProfileName.IsReadOnly)
            {

                bValidNewName = BValidProfileName(tempNewProfileName);

                if (!bValidNewName)
                {
                    textBoxNewProfileName.Text = "";
                }
                else if (tempNewProfileName.Contains("\\"))
                {
                    string szErrorString = GfxUIMetro.Utils.LoadResource("ProfilesErrorInvalidData");
                    GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szErrorString, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, new System.Collections.Generic.List<string> { Utils.LoadResource("OK") });

                    textBoxNewProfileName.Text = "";
                    bValidNewName = false;
                }
                else
                {
                    _mSzNewProfileName = textBoxNewProfileName.Text;
                }
            }

            if ((bValidName == true))
            {
                if ((bValidNewName == true))
                {
                    this.DialogResult = true;
                }
            }
        }

        private bool BValidProfileName(string tempProfileName)
        {
            bool bValidName = true;
            if (tempProfileName.Contains('\\') ||
                tempProfileName.Contains('*') ||
                tempProfileName.Contains('/') ||
                tempProfileName.Contains(':') ||
                tempProfileName.Contains('<') ||
                tempProfileName.Contains('>') ||
                tempProfileName.Contains('?') ||
                tempProfileName.Contains('|') ||
                tempProfileName.Contains('"'))
            {
                string szErrorString = GfxUIMetro.Utils.LoadResource("ProfilesErrorInvalidData");
                GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szErrorString, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, new System.Collections.Generic.List<string> { Utils.LoadResource("OK") });

                bValidName = false;
            }
            return bValidName;
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, null);
            this.Close();
        }

        private void TextBoxProfileNameChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBoxProfile = (TextBox)sender;
            if (32 < textBoxProfile.Text.Length)
            {
                string szErrorString = GfxUIMetro.Utils.LoadResource("ProfilesErrorNameLengthExceeded");
                GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szErrorString, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, new System.Collections.Generic.List<string> { Utils.LoadResource("OK") });
                textBoxProfile.Text = "";
            }
            var szTextString = textBoxProfile.Text;
            szTextString = szTextString.Trim();
            btnOK.IsEnabled = (0 != szTextString.Length);
        }

        private void TextBoxNewProfileNameChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBoxProfile = (TextBox)sender;
            if (32 < textBoxProfile.Text.Length)
            {
                string szErrorString = Utils.LoadResource("ProfilesErrorNameLengthExceeded");
                GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szErrorString, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, new System.Collections.Generic.List<string> { Utils.LoadResource("OK") });
                textBoxProfile.Text = "";
            }
            var szTextString = textBoxProfile.Text;
            szTextString = szTextString.Trim();
            btnOK.IsEnabled = (0 != szTextString.Length);
        }

        private void ProfileNameDialogWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (_mBRenameCtrl)
            {
                Keyboard.Focus(textBoxNewProfileName);
                textBoxProfileName.IsTabStop = false;
            }
            else
            {
                Keyboard.Focus(textBoxProfileName);
                textBoxNewProfileName.IsTabStop = false;
            }
            btnOK.IsEnabled = false;
        }

        private void TextBoxNewProfileNameMouseCapture(object sender, MouseEventArgs e)
        {
            if ((wndParent != null) && (wndParent.m_gfxFunc.m_builder.preferences.bShowVirtualKeyBorad == true))
            {
                Utils.OpenVirtualKeyBoard();
            }
        }
        private void TextBoxProfileNameMouseCapture(object sender, MouseEventArgs e)
        {
            if ((wndParent != null) && (wndParent.m_gfxFunc.m_builder.preferences.bShowVirtualKeyBorad == true) && (!_mBRenameCtrl))
            {
                Utils.OpenVirtualKeyBoard();
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri("/GfxUIMetro;component/customcontrols/profilenamedialog.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((ProfileNameDialog)target).Loaded += new RoutedEventHandler(this.ProfileNameDialogWindowLoaded);
                    return;

                case 2:
                    this.MessageBoxDock = (DockPanel)target;
                    return;

                case 3:
                    this.MessageBoxTitleBar = (DockPanel)target;
                    return;

                case 4:
                    this.MsgBoxTitle = (TextBlock)target;
                    return;

                case 5:
                    this.ProfileWindow = (Grid)target;
                    return;

                case 6:
                    this.NewTextboxRow = (RowDefinition)target;
                    return;

                case 7:
                    this.textBoxDescription = (TextBlock)target;
                    return;

                case 8:
                    this.lblProfileName = (TextBlock)target;
                    return;

                case 9:
                    this.textBoxProfileName = (TextBox)target;
                    this.textBoxProfileName.TextChanged += new TextChangedEventHandler(this.TextBoxProfileNameChanged);
                    this.textBoxProfileName.GotMouseCapture += new MouseEventHandler(this.TextBoxProfileNameMouseCapture);
                    return;

                case 10:
                    this.lblNewProfileName = (TextBlock)target;
                    return;

                case 11:
                    this.textBoxNewProfileName = (TextBox)target;
                    this.textBoxNewProfileName.TextChanged += new TextChangedEventHandler(this.TextBoxNewProfileNameChanged);
                    this.textBoxNewProfileName.GotMouseCapture += new MouseEventHandler(this.TextBoxNewProfileNameMouseCapture);
                    return;

                case 12:
                    this.btnOK = (Button)target;
                    this.btnOK.Click += new RoutedEventHandler(this.BtnOkClick);
                    return;

                case 13:
                    this.btnCancel = (Button)target;
                    this.btnCancel.Click += new RoutedEventHandler(this.BtnCancelClick);
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
