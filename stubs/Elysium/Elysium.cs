// Stand-in for the Elysium WPF theme library (no package registry serves it).
// Written from the calls of 003_Updater and 004_RalneTec only: the theme and accent
// brushes, the window base class and the few controls their XAML names.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.codeplex.com/elysium", "Elysium.Controls")]

namespace Elysium
{
    /// <summary>
    /// Supplies theme and accent brushes through application resources, plus a few WPF controls
    /// that use them. Manager.Apply puts two dictionaries at the front of the merged dictionaries
    /// on its first call and later overwrites their entries. Window binds its background and
    /// foreground to those brushes by resource reference, so a later Apply also recolours open
    /// windows. ProgressBar.State sets the standard IsIndeterminate flag, and DropDownCommandButton
    /// opens its Submenu below itself when clicked.
    /// </summary>
    public enum Theme { Light, Dark }

    public static class AccentBrushes
    {
        public static SolidColorBrush Blue => Freeze(Color.FromRgb(0x1B, 0xA1, 0xE2));

        private static SolidColorBrush Freeze(Color c)
        {
            var b = new SolidColorBrush(c);
            b.Freeze();
            return b;
        }
    }

    /// <summary>
    /// Keeps the theme brushes in Application.Resources.MergedDictionaries[0] and the accent and
    /// contrast brushes in [1]; the first call inserts both, later calls update them, so the
    /// dictionary that App.xaml declares stands at [2]. A null argument keeps the current value.
    /// </summary>
    public static class Manager
    {
        public static void Apply(Application application, Theme? theme, SolidColorBrush accent, SolidColorBrush contrast)
        {
            var merged = application.Resources.MergedDictionaries;
            if (merged.Count < 2 || !merged[0].Contains("ForegroundBrush") || !merged[1].Contains("AccentBrush"))
            {
                merged.Insert(0, new ResourceDictionary());
                merged.Insert(1, new ResourceDictionary());
                theme = theme ?? Theme.Light;
                accent = accent ?? AccentBrushes.Blue;
                contrast = contrast ?? Brushes.White;
            }
            if (theme.HasValue)
            {
                bool dark = theme.Value == Theme.Dark;
                merged[0]["ForegroundBrush"] = new SolidColorBrush(dark ? Colors.White : Colors.Black);
                merged[0]["BackgroundBrush"] = new SolidColorBrush(dark ? Color.FromRgb(0x1E, 0x1E, 0x1E) : Colors.White);
            }
            if (accent != null)
                merged[1]["AccentBrush"] = accent;
            if (contrast != null)
                merged[1]["ContrastBrush"] = contrast;
        }

        public static void Apply(Application application, Theme? theme)
        {
            Apply(application, theme, null, null);
        }

        public static void Apply(Application application, SolidColorBrush accent, SolidColorBrush contrast)
        {
            Apply(application, null, accent, contrast);
        }
    }
}

namespace Elysium.Controls
{
    public class Window : System.Windows.Window
    {
        public static readonly DependencyProperty IsMainWindowProperty =
            DependencyProperty.RegisterAttached("IsMainWindow", typeof(bool), typeof(Window), new PropertyMetadata(false));

        public static void SetIsMainWindow(System.Windows.Window window, bool value)
        {
            window.SetValue(IsMainWindowProperty, value);
            if (value && Application.Current != null)
                Application.Current.MainWindow = window;
        }

        public static bool GetIsMainWindow(System.Windows.Window window)
        {
            return (bool)window.GetValue(IsMainWindowProperty);
        }

        public Window()
        {
            SetResourceReference(BackgroundProperty, "BackgroundBrush");
            SetResourceReference(ForegroundProperty, "ForegroundBrush");
        }
    }

    public enum ProgressState { Normal, Indeterminate }

    public class ProgressBar : System.Windows.Controls.ProgressBar
    {
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof(ProgressState), typeof(ProgressBar),
                new PropertyMetadata(ProgressState.Normal, (d, e) =>
                    ((ProgressBar)d).IsIndeterminate = (ProgressState)e.NewValue == ProgressState.Indeterminate));

        public ProgressState State
        {
            get { return (ProgressState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }
    }

    public class ToggleSwitch : CheckBox
    {
    }

    /// <summary>The menu that a DropDownCommandButton opens below itself.</summary>
    public class Submenu : ContextMenu
    {
    }

    [ContentProperty("Content")]
    public class DropDownCommandButton : Button
    {
        public static readonly DependencyProperty SubmenuProperty =
            DependencyProperty.Register("Submenu", typeof(Submenu), typeof(DropDownCommandButton));

        public Submenu Submenu
        {
            get { return (Submenu)GetValue(SubmenuProperty); }
            set { SetValue(SubmenuProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (Submenu == null)
                return;
            Submenu.PlacementTarget = this;
            Submenu.Placement = PlacementMode.Bottom;
            Submenu.IsOpen = true;
        }
    }
}
