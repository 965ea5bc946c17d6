/*
 * Drives the update window. Construction applies the theme, then the language, both read from
 * settings.xml next to the executable. It then fetches an XML manifest from the update server and
 * compares its install version with the version stamped on ZendeNia.exe in the base directory. If
 * the server version is newer, the package is downloaded to the temp folder with progress shown
 * and run silently on a background task, then the changelog and a launch button appear; otherwise
 * the current program starts and the updater exits. The manifest, the package file name and the
 * language code are fields carried between these steps.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using Elysium;
using Updater.Properties;

namespace Updater
{
    /// <summary>
    /// Logika interakcii&#x17E; pre MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Elysium.Controls.Window
    {
        /// <summary>
        /// Manifest loaded in ProgramUpdate and read again in OnUpdateInstall for the changelog, so
        /// it must stay filled between download and install.
        /// </summary>
        private readonly XmlDocument document = new XmlDocument();
        /// <summary>
        /// Package file name from the manifest, set before the download starts and reused by the
        /// completion handler to find the file in the temp folder.
        /// </summary>
        private string path;
        /// <summary>
        /// Lowercased language code from settings.xml, later used to pick the per-language child of
        /// each changelog entry.
        /// </summary>
        private String kalba;
        /// <summary>
        /// Инициализация системы обновления
        /// </summary>
        public MainWindow()
        {
            // Named controls such as DownloadProgress exist only after this call, so it must
            // precede ProgramUpdate.
            InitializeComponent();
            SetIsMainWindow(this, true);

            setStyle();
            SetLanguage();
            
            // Runs synchronously in the constructor, so when no update is needed the process exits
            // before the window is ever shown.
            ProgramUpdate();
        }
        /// <summary>
        /// Turi užtikrinti, kad klases okno galima būtú perkelti mūsu pačių prietaisu-
        /// антглинis uzrašas, langas aplink ji judina.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // state is checked first; this lets the whole window surface act as a drag handle.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }


        /// <summary>
        /// Встановити визначену мову
        /// </summary>
        private void SetLanguage()
        {

            #region nuskaitymas naustuvimu kuriuos nustate vartotojas
            // BaseDirectory ends with a separator, so plain concatenation yields a full path; a
            // missing file makes FileStream throw out of the constructor, as nothing here catches
            // it.
            String file = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    string str = sr.ReadToEnd();
                    fs.Close();

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(str);

                    // Each indexer returns null when the element is absent, so a missing root,
                    // style or language element surfaces as a NullReferenceException on InnerText.
                    XmlNode nodeLanguage = doc["root"]["style"]["language"];
                    this.kalba = nodeLanguage.InnerText.ToLower();
                    ResourceDictionary resourceDic = new ResourceDictionary();

                    // Matching is case-insensitive: "EN" selects English, while an unlisted code
                    // such as "de" falls through to English too.
                    if (nodeLanguage.InnerText.ToLower() == "en")
                    {
                        resourceDic.Source = new Uri(@"..\Resources\English.xaml", UriKind.Relative);
                    }
                    else if (nodeLanguage.InnerText.ToLower() == "lt")
                    {
                        resourceDic.Source = new Uri(@"..\Resources\Lithuanian.xaml", UriKind.Relative);
                    }
                    else if (nodeLanguage.InnerText.ToLower() == "ru")
                    {
                        resourceDic.Source = new Uri(@"..\Resources\Russian.xaml", UriKind.Relative);
                    }
                    else
                    {
                        resourceDic.Source = new Uri(@"..\Resources\English.xaml", UriKind.Relative);
                    }
                    // Assumes at least three merged dictionaries; the one at index 2 is removed
                    // and the chosen language dictionary is appended at the end, so lookups now
                    // find its strings.
                    Application.Current.Resources.MergedDictionaries.RemoveAt(2);
                    Application.Current.Resources.MergedDictionaries.Add(resourceDic);
                }
            }
            #endregion nuskaitymas naustuvimu kuriuos nustate vartotojas
        }

        /// <summary>
        /// Встановити свій стиль
        /// </summary>
        private void setStyle()
        {
            #region nuskaitymas naustuvimu kuriuos nustate vartotojas

            // Reopens and reparses settings.xml on its own, so setStyle and SetLanguage can be
            // called in either order.
            String file = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    string str = sr.ReadToEnd();
                    fs.Close();

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(str);

                    XmlNode nodeAccentColor = doc["root"]["style"]["accentColor"];
                    XmlNode nodeContrastColor = doc["root"]["style"]["contrastColor"];
                    XmlNode nodeTheme = doc["root"]["style"]["theme"];
                    #region


                    Elysium.Theme theme;
                    // Only text equal to "dark" in any case selects the dark theme; anything else,
                    // including an empty value, gives the light theme.
                    if (nodeTheme.InnerText.ToLower() == Elysium.Theme.Dark.ToString().ToLower())
                    {
                        theme = Elysium.Theme.Dark;
                    }
                    else
                    {
                        theme = Elysium.Theme.Light;
                    }

                    // BrushConverter accepts strings such as "#FF0000" or "Blue" and returns a
                    // SolidColorBrush for them; text it cannot parse throws and stops
                    // construction.
                    Manager.Apply(Application.Current,
                        theme,
                        (SolidColorBrush)new BrushConverter().ConvertFrom(nodeAccentColor.InnerText),
                        (SolidColorBrush)new BrushConverter().ConvertFrom(nodeContrastColor.InnerText));
                    #endregion
                }
            }
            #endregion nuskaitymas naustuvimu kuriuos nustate vartotojas
        }


        /// <summary>
        /// Виявляє поточну версію файлу
        /// </summary>
        public static Version GetVersion(Assembly assembly)
        {
            return assembly.GetName().Version;
        }

        #region Atnaujinimo procesas

        /// <summary>
        /// Обновлення версії програми
        /// Один метод, який перевіряє на наявність оновлення, в разі виявлення оновлення, обновлення завантажується.
        /// </summary>
        private void ProgramUpdate()
        {
            //Створюємо і відправляємо запит на сервер
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("http://updates.example/update/coil_updater.xml");
            
            //Приймаэмо відповідь сервера
            try
            {
                // Error statuses such as 404 make GetResponse throw a WebException, which lands in
                // the outer catch and is shown as a message box.
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream stream = httpWebResponse.GetResponseStream();

                    StreamReader streamReader = new StreamReader(stream);

                    string text = streamReader.ReadToEnd();
                    document.LoadXml(text);

                    // Reads the version from the file's assembly metadata without loading it; if
                    // the file is missing, the exception reaches the outer catch.
                    Version version = AssemblyName.GetAssemblyName(AppDomain.CurrentDomain.BaseDirectory + "ZendeNia.exe").Version;
                    Version serverVersion = Version.Parse(document["root"]["install"]["version"].InnerText);

                    if (version < serverVersion)
                    {
                        //Видимим оновлення
                        DownloadProgress.Visibility = Visibility.Visible;
                        WebClient client = new WebClient();
                        // Handlers are attached before DownloadFileAsync so that neither progress
                        // nor completion events are missed.
                        client.DownloadProgressChanged += clientProgressChanged;
                        client.DownloadFileCompleted += clienDownloadFileCompleted;

                        string downloadLink = document["root"]["install"]["url"].InnerText;
                        path = document["root"]["install"]["path"].InnerText;

                        // GetTempPath ends with a separator, so the package lands directly in the
                        // temp folder under the manifest's file name.
                        client.DownloadFileAsync(new Uri(downloadLink), Path.GetTempPath() + path);
                        client.Dispose();
                    }
                    else
                    {
                        //Старт старої версії aCoil програмы
                        ProcessStartInfo start = new ProcessStartInfo();
                        // Up-to-date case: launches the main executable from the base directory,
                        // then ends the updater.
                        start.FileName = AppDomain.CurrentDomain.BaseDirectory + "ZendeNia.exe";
                        Process proc = new Process();
                        proc.StartInfo = start;
                        try
                        {
                            proc.Start();
                            // Terminates the updater at once, so control never returns to the
                            // constructor.
                            Environment.Exit(0);
                            proc.WaitForExit();
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Could not retrieve document from the URL, response code: " + httpWebResponse.StatusCode, "Update error");
                }
            }
            catch (Exception ex)
            { 
                MessageBox.Show(ex.Message, "Update error");
            }
        }

        /// <summary>
        /// Вивід відсотків завантаження пакета оновлення
        /// </summary>
        private void clientProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            double bytesIn = e.BytesReceived;
            double totalBytes = e.TotalBytesToReceive;
            // Example: 512 of 2048 bytes gives 25.0, which truncates to 25; 1023 of 1024 gives
            // 99.90, shown as 99.
            double percentage = bytesIn / totalBytes * 100;
            DownloadProgress.Value = int.Parse(Math.Truncate(percentage).ToString());
        }

        /// <summary>
        /// Як тільки завантаження буде закінчено встановимо програму в фоновому режимі
        /// </summary>
        private void clienDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A cancelled download has no Error, hence the fallback text; either way no installer
            // is started.
            if (e.Cancelled || e.Error != null)
            {
                MessageBox.Show(e.Error != null ? e.Error.Message : "Download cancelled", "Update error");
                return;
            }
            //Готуємо встановлення пакету оновлення
            ProcessStartInfo upd = new ProcessStartInfo();
            Process proc = new Process();

            // Runs the package with /S and a /D= target set to this program's base directory, so
            // it installs over the current files.
            upd.Arguments = @"/S /D=" + AppDomain.CurrentDomain.BaseDirectory;
            upd.FileName = Path.GetTempPath() + path;

            try
            {
                // Виконуємося у фоновому потоці
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // Повертаємося у ввідний потік
                    Dispatcher.BeginInvoke(new Action(OnStartInstall));
                    //Запускаємо встановлення пакету оновлення
                    proc = Process.Start(upd);
                    proc.WaitForExit();

                    // Повертаемося у вхідний потік
                    Dispatcher.BeginInvoke(new Action(OnUpdateInstall));
                });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                InstallProgress.State = Elysium.Controls.ProgressState.Normal;
            }
        }

        /// <summary>
        /// Старт інсталяції оновлення
        /// </summary>
        private void OnStartInstall()
        {
            InstallProgress.State = Elysium.Controls.ProgressState.Indeterminate;
        }
        
        /// <summary>
        /// Оновлення встановлено
        /// </summary>
        private void OnUpdateInstall()
        {
            InstallProgress.State = Elysium.Controls.ProgressState.Normal;
            InstallProgress.Value = 100;
            StringBuilder stringBuilder = new StringBuilder();

            // Changelog entries are read only through en or lt children, so any other language, ru
            // included, shows the English text.
            if ((kalba != "en") && (kalba != "lt"))
                kalba = "en";

            // Each child of changelog contributes its element name followed by the text of its
            // child named after the language code, one entry per line.
            foreach (XmlElement el in document["root"]["changelog"])
            {
                stringBuilder.Append(el.Name).Replace("<v", "<");
                stringBuilder.AppendLine(el[kalba].InnerText);
            }
            Changelog.Text = stringBuilder.ToString();

            RunDorlaniaCoil.Visibility = Visibility.Visible;
        }

        #endregion

        private void Changelog_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            // The scroll viewer lives in the TextBox template under PART_ContentHost; if the
            // template has none, the style is left unchanged.
            System.Windows.Controls.ScrollViewer sv = txtBox.Template.FindName("PART_ContentHost", txtBox) as System.Windows.Controls.ScrollViewer;

            if (sv != null)
            {
                sv.Style = (Style)FindResource("ScrollViewerStyle1");
            }
        }

        /// <summary>
        /// Shown only after a successful install; starts the updated program from the base
        /// directory and exits the updater.
        /// </summary>
        private void RunDorlaniaCoil_Click(object sender, RoutedEventArgs e)
        {
            //Старт aCoil програмы
            ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = AppDomain.CurrentDomain.BaseDirectory + "ZendeNia.exe";
            Process proc = new Process();
            proc.StartInfo = start;
            try
            {
                proc.Start();
                Environment.Exit(0);
                proc.WaitForExit();
            }
            catch (Exception)
            {
                throw;
            }
        }


    }
}
