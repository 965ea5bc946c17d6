/*
 * Shows a small notification with a caption and message, a progress bar that fills over seven
 * seconds, and a slide-in from the right edge of the screen once the window has loaded. The window
 * closes from a button click or when a storyboard wired to Storyboard_Completed finishes, and it
 * can be dragged with the left mouse button.
 */
namespace RalneTec
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using Elysium.Controls;

    /// <summary>
    /// Interaction logic for NotificationWindow.xaml
    /// </summary>
    public partial class notificationWindow : Elysium.Controls.Window
    {
        /// <summary>
        /// Initializes a notification
        /// </summary>
        public notificationWindow(string caption, string message)
        {
            this.InitializeComponent();

            this.Loaded += this.windowLoaded;

            this.captionTextBlock.Text = caption;
            this.messageTextBlock.Text = message;

            // The progress value runs from 0 to 100 over this span, independent of the slide-in
            // storyboard started in windowLoaded.
            TimeSpan aTime = TimeSpan.FromSeconds(7);

            Duration duration = new Duration(aTime);
            System.Windows.Media.Animation.DoubleAnimation animation = new DoubleAnimation(0, 100, duration);

            this.notifyProgress.BeginAnimation(RangeBase.ValueProperty, animation);
        }

        private void windowLoaded(object sender, RoutedEventArgs e)
        {
            // Setup "pop-out" animation
            Storyboard board = new Storyboard();
            DoubleAnimation popOut = new DoubleAnimation();

            // With a work area whose right edge is at 1920 and a 300-wide window, Left moves from
            // 1970 (off screen) to 1590, leaving 30 pixels of margin.
            popOut.From = SystemParameters.WorkArea.Right + 50;
            popOut.To = SystemParameters.WorkArea.Right - this.Width - 30;
            popOut.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 750));
            // The first quarter of the 750 ms, 187.5 ms, accelerates; the rest runs at constant
            // speed.
            popOut.AccelerationRatio = .25;

            board.Children.Add(popOut);
            Storyboard.SetTargetProperty(popOut, new PropertyPath(System.Windows.Window.LeftProperty));

            board.Begin(this);
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws unless the left button is actually down, so the state is checked
            // first.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
