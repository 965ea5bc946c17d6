/*
 * Sets the app's language and theme: the static constructor makes WPF elements use the current
 * culture's formatting, and startup applies a light theme with a blue accent.
 */
namespace RalneTec
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public sealed partial class App : System.Windows.Application
	{
		static App()
		{
			// WPF elements otherwise default to en-US formatting, whatever the system culture is.
			System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.FrameworkElement),
				new System.Windows.FrameworkPropertyMetadata(
					System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
		}

		void StartupHandler(object sender, System.Windows.StartupEventArgs e)
		{
			var accentColor = new System.Windows.Media.SolidColorBrush();
			accentColor.Color = System.Windows.Media.Color.FromArgb(255, 32, 65, 154);
			Elysium.Manager.Apply(this, Elysium.Theme.Light, accentColor, System.Windows.Media.Brushes.White);
		}
	}
}
