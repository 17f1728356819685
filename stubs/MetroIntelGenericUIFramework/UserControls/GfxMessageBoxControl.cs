// Stand-in for the maker's UI control library: GfxMessageBoxControl, a modal message box with an optional countdown. Written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MetroIntelGenericUIFramework.Common;

namespace MetroIntelGenericUIFramework.UserControls
{
    public class GfxMessageBoxControl : Window
    {
        // One symbol per GfxMessageBoxImage member, in declaration order.
        private const string Symbols = "\u26D4\u26A0\u2139";

        private GfxMessageBoxResult result;

        /// <summary>
        /// Shows the message modally over the window holding owner and returns the answer. The
        /// button texts come in the order of the answers (OK; Yes, No). Closing the box, or the
        /// countdown of showCountdown running out after countdownSeconds, gives the last answer
        /// (No for YesNo). The countdown line is countdownText followed by the seconds left.
        /// </summary>
        public static GfxMessageBoxResult ShowDialogMe(DependencyObject owner, WindowStartupLocation startupLocation, string message, string caption,
            GfxMessageBoxImage image, GfxMessageBoxButton button, List<string> buttonTexts, bool showCountdown = false, int countdownSeconds = 0, string countdownText = "")
        {
            GfxMessageBoxResult[] answers = button == GfxMessageBoxButton.YesNo
                ? new[] { GfxMessageBoxResult.Yes, GfxMessageBoxResult.No }
                : new[] { GfxMessageBoxResult.OK };
            GfxMessageBoxControl box = new GfxMessageBoxControl
            {
                Title = caption,
                Owner = owner.GetParentWindow(),
                WindowStartupLocation = startupLocation,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                MaxWidth = 500,
                result = answers[answers.Length - 1]
            };

            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            for (int i = 0; i < answers.Length && i < buttonTexts.Count; i++)
            {
                GfxMessageBoxResult answer = answers[i];
                Button answerButton = new Button { Content = new TextBlock { Text = buttonTexts[i] }, MinWidth = 80, Margin = new Thickness(4) };
                answerButton.Click += (s, e) =>
                {
                    box.result = answer;
                    box.Close();
                };
                row.Children.Add(answerButton);
            }

            TextBlock countdown = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) };
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            int secondsLeft = countdownSeconds;
            Action showSeconds = () => countdown.Text = countdownText + " " + secondsLeft;
            timer.Tick += (s, e) =>
            {
                secondsLeft--;
                showSeconds();
                if (secondsLeft <= 0)
                {
                    box.Close();
                }
            };

            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            DockPanel text = new DockPanel();
            text.Children.Add(new TextBlock { Text = Symbols[(int)image].ToString(), FontSize = 28, Margin = new Thickness(8) });
            text.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) });
            panel.Children.Add(text);
            if (showCountdown)
            {
                showSeconds();
                panel.Children.Add(countdown);
                timer.Start();
            }

            panel.Children.Add(row);
            box.Content = panel;
            box.ShowDialog();
            timer.Stop();
            return box.result;
        }
    }
}
