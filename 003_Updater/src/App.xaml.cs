using System.Windows;
using System.Windows.Media;
using Elysium;

namespace Updater
{
    /// <summary>
    /// Основная логіка програми Aplication 
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Встановлюємо стиль matro стиль програми.
        /// </summary>
        private void StartupHandler(object sender, StartupEventArgs e)
        {
            // Applies a default light theme at startup, and MainWindow later reapplies the theme
            // and colours from settings.xml.
            Manager.Apply(this, Theme.Light, AccentBrushes.Blue, Brushes.White);
        }
    }
}
