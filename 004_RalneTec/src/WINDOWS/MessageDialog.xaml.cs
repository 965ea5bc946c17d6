using System.Windows;
using System.Windows.Controls;

namespace RalneTec
{
    /// <summary>
    /// Логика взаимодействия для MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : Elysium.Controls.Window
    {
        /// <summary>
        /// Конструктор диалога сообщения
        /// </summary>
        /// <param name="caption">Заголовок</param>
        /// <param name="message">Содержимое сообщения</param>
        /// <param name="x">Левый отступ, Left</param>
        /// <param name="y">Верхний отступ, Top</param>
        /// <param name="width">Ширина</param>
        /// <param name="height">Высота окна</param>
        /// <param name="busena">Состояние окна: обычное, либо весь экран</param>
        public MessageDialog(string caption, string message, double x, double y, double width, double height, WindowState busena)
        {
            InitializeComponent();

            Caption.Text = caption;
            Message.Text = message;

            Left = x;
            Top = y;
            Width = width;
            Height = height;

            // Only the maximized state is carried over; any other state leaves the dialog in its
            // normal state at the given bounds.
            if (busena == WindowState.Maximized) WindowState = WindowState.Maximized;
            // The band's top margin is y plus 40% of the height. For example, y 100 and height 500
            // give 300.
            pranesimas.Margin = new Thickness(5, Top + 0.4 * height, 5, 0);
            pranesimas.Height = 150;

            // The texts and button start at 45% of the width. For example, a width of 800 gives
            // 360.
            Caption.Margin = new Thickness(width * 0.45, 10, 5, 5);
            Message.Margin = new Thickness(width * 0.45, 10, 5, 5);
            okbutton.Margin = new Thickness(width * 0.45, 10, 5, 10);

            // With focus on OK, pressing Enter or Space closes the dialog.
            okbutton.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
