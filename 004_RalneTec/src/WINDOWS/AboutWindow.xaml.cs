/*
 * Code-behind for an about window that fills its text blocks from the running assembly's metadata
 * and from strings in the application's resources. It also lets the user drag the window by
 * pressing the left mouse button on it.
 */
using System;
using System.Windows.Controls;
using System.Reflection;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Elysium.Controls.Window
    {
        
        public AboutWindow()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// WPF's DragMove throws unless the left button is down, so the button state is checked
        /// before calling it.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {   
            // Perskaityti produkto duomenis iš asemblio atributų
            Assembly assembly = Assembly.GetExecutingAssembly();

            AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)assembly.GetCustomAttributes(
                typeof(AssemblyTitleAttribute),
                false)[0];

            AssemblyProductAttribute productAttribute = (AssemblyProductAttribute)assembly.GetCustomAttributes(
                typeof(AssemblyProductAttribute),
                false)[0];

            AssemblyCopyrightAttribute copyrightAbbtribute = (AssemblyCopyrightAttribute)assembly.GetCustomAttributes(
                typeof(AssemblyCopyrightAttribute),
                false)[0];

            AssemblyCompanyAttribute companyAttribute = (AssemblyCompanyAttribute)assembly.GetCustomAttributes(
                typeof(AssemblyCompanyAttribute),
                false)[0];

            // Perskaityti produkto versiją
            Version productVersion = assembly.GetName().Version;

            // Įrašyti gautus duomenis į langą
            this.Title = 
                (string)App.Current.Resources.MergedDictionaries[2]["about"] + // Apie
                " " +
                titleAttribute.Title;
            titleTblock.Text = titleAttribute.Title;
            productTblock.Text = productAttribute.Product;
            versionTblock.Text = string.Format("Version {0}", productVersion.ToString());
            copyrightTblock.Text = copyrightAbbtribute.Copyright.ToString();
            companyTblock.Text = companyAttribute.Company;
            // Reads the third merged resource dictionary by position, so the about,
            // descriptionText and changeLog keys must live there. Reordering the merged
            // dictionaries changes which one is read.
            descriptionTbox.Text = (string)App.Current.Resources.MergedDictionaries[2]["descriptionText"];
            // The newline puts the change log on its own line after the description.
            descriptionTbox.Text += "\n";
            descriptionTbox.Text += (string)App.Current.Resources.MergedDictionaries[2]["changeLog"];
        }
    }
}
