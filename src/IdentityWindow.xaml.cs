/*
 * Shows a window displaying an identity string for a set time and then closes it. The caller sets
 * the text, size, position and duration, then calls PreviewId. PreviewId shows the window and
 * starts a DispatcherTimer whose first tick stops the timer and closes the window. SetDuration
 * must come before PreviewId, because the interval is read from _nTicks only when PreviewId runs.
 */
namespace GfxUIMetro
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for IdentityWindow.xaml
    /// </summary>
    public partial class IdentityWindow : Window
    {
        private long _nTicks = 0;
        private readonly DispatcherTimer _idWindowTimer = new DispatcherTimer();

        public IdentityWindow()
        {
            this.InitializeComponent();
            _idWindowTimer.Tick += new EventHandler(this.OnElapsedIdTimer);
        }

        public string Identity
        {
            get { return this.lblIdentity.Text; }
            set { this.lblIdentity.Text = value; }
        }

        public FlowDirection Direction
        {
            set { this.lblIdentity.FlowDirection = value; }
        }

        public void SetDuration(uint ticksInMs)
        {
            // Converts milliseconds to 100-nanosecond ticks. For example, 3000 ms becomes
            // 30,000,000 ticks, or 3 seconds. Left unset, the duration is zero.
            _nTicks = (ticksInMs) * TimeSpan.TicksPerMillisecond;
        }
        
        public void PreviewId()
        {
            this.Show();
            _idWindowTimer.Interval = new TimeSpan(_nTicks);
            _idWindowTimer.Start();
        }

        public void OnElapsedIdTimer(object sender, EventArgs eArgs)
        {
            _idWindowTimer.Stop();
            this.Close();
        }

        // for setting the font size
        public void SetFontSize()
        {            
            // A Graphics for the zero window handle gives the screen's DPI. At 96 DPI the height
            // threshold is 600, with font sizes 400 or 600. At 144 DPI the threshold is 400, with
            // fonts 266.7 or 400.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);

            if (this.Height <= 600 / g.DpiX * 96)
            {
                this.lblIdentity.FontSize = Math.Round(400 / g.DpiX * 96, 1);
            }
            else
            {
                this.lblIdentity.FontSize = Math.Round(600 / g.DpiX * 96, 1);
            }
            g.Dispose();
        }
        public void SetPosition(double l, double t)
        {
            this.Top = t;
            this.Left = l;
        }

        public void SetDimension(double w, double h)
        {
            this.Height = h;
            this.Width = w;
            this.DisplayIdGrid.Height = h;
            this.DisplayIdGrid.Width = w;
            this.DisplayIdCanvas.Height = h;
            this.DisplayIdCanvas.Width = w;
            this.lblIdentity.Height = h;
            this.lblIdentity.Width = w;
            // The circle is 40 units smaller than the window in each direction, so a 300 by 300
            // window holds a 260 by 260 circle. The font becomes 70% of the height, which is 210
            // for that window.
            this.DisplayIdCircle.Height = h - 40; //circle thickness
            this.DisplayIdCircle.Width = w - 40;
            // This font size replaces whatever SetFontSize() chose if SetDimension runs after it.
            this.lblIdentity.FontSize = (h * 0.7);
        }
    }
}
