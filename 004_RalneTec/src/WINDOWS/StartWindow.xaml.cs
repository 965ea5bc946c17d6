/*
 * Runs the application's start window. On creation it applies the theme, colors and UI language
 * stored in settings.xml beside the executable, and on initialization it asks a server for a newer
 * version and starts an updater if there is one. The menu handlers change theme, accent, contrast
 * or language, apply the change at once, and write it back to the same settings.xml so the next
 * start restores it. On load it checks the stored registration profile against a server and sets
 * Properties.Settings.Default.koefW from the reply. Each other menu item opens one tool window and
 * closes this one, and a file path given on the command line opens in the window that matches its
 * type.
 */
using RalneTec.Classes_etc;
using System;
using System.IO;
using System.Windows;
using System.Linq;
using System.IO.Compression;
using System.Xml;
using System.Windows.Media;
using System.Net;
using System.Resources;
using Elysium;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Text;
using System.Windows.Input;

namespace RalneTec
{
    /// <summary>
    /// Program "pagalvė"
    /// </summary>
    public partial class StartWindow : Elysium.Controls.Window
    {
        /// <summary>
        /// Holds the letters typed so far toward the key word checked in Window_KeyDown. It starts
        /// null, and the first += turns it into the first key's name.
        /// </summary>
        private string _abrakadabra;


        /// <summary>
        /// "Pagalvės" konstruktorius
        /// </summary>
        public StartWindow()
        {
            InitializeComponent();
            SetIsMainWindow(this, true);
            // setStyle and SetLanguage both read settings.xml, which must exist and hold
            // root/style with accentColor, contrastColor, theme and language elements. If an
            // element is missing, the indexer returns null and the next InnerText access throws.
            setStyle();
            SetLanguage();
        }


        private static void SetLanguage()
        {
            // The whole file is read into a string and the stream is closed before parsing, so a
            // later doc.Save on the same path can open it again.
            var settingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            var fsr = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.None);
            var streamReader = new StreamReader(fsr);
            string str = streamReader.ReadToEnd();
            fsr.Close();

            var doc = new XmlDocument();
            doc.LoadXml(str);

            var language = doc["root"]["style"]["language"];

            var uri = new ResourceDictionary();

            // The value is lowercased before comparing, so "LT", "Lt" and "lt" all select
            // Lithuanian. Any other value, an empty element included, falls back to English.
            if (language.InnerText.ToLower() == "en")
                uri.Source = new Uri("..\\Resources\\English.xaml", UriKind.Relative);
            else if (language.InnerText.ToLower() == "lt")
                uri.Source = new Uri("..\\Resources\\Lithuanian.xaml", UriKind.Relative);
            else if (language.InnerText.ToLower() == "ru")
                uri.Source = new Uri("..\\Resources\\Russian.xaml", UriKind.Relative);
            else
                uri.Source = new Uri("..\\Resources\\English.xaml", UriKind.Relative);

            // Index 2 must hold the language dictionary. The old one is removed and the new one
            // appended, so with exactly three merged dictionaries the new one lands back at index
            // 2 and later swaps keep replacing the language.
            Application.Current.Resources.MergedDictionaries.RemoveAt(2);
            Application.Current.Resources.MergedDictionaries.Add(uri);


        }

        /// <summary>
        /// Compares the running assembly version with the version in an XML file on the update
        /// server. If the server's is newer, it starts Updater.exe from the program folder,
        /// downloading it first when it is absent. The request is synchronous, so it completes
        /// before Window_Initialized returns.
        /// </summary>
        private void ProgramUpdate()
        {
            var httpRequest = (HttpWebRequest)WebRequest.Create("http://www.coilmaker.example/Update/aCoil/update/acoil_updater.xml");
            try
            {
                // Error statuses such as 404 make GetResponse throw a WebException, so they end in
                // the catch below instead of the else branch.
                var response = (HttpWebResponse)httpRequest.GetResponse();


                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var dataStream = response.GetResponseStream();
                    var readStream = new StreamReader(dataStream);
                    var xmlUpdate = readStream.ReadToEnd();
                    var xmlUpdateDoc = new XmlDocument();
                    xmlUpdateDoc.LoadXml(xmlUpdate);

                    var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                    // The server file must hold root/install/version with a parseable version
                    // string. A missing element or bad text throws and is shown by the catch.
                    var serverVersion = Version.Parse(xmlUpdateDoc["root"]["install"]["version"].InnerText);

                    if (version < serverVersion)
                    {

                        // An updater already on disk is started directly. Otherwise the download
                        // runs asynchronously, and clienDownloadFileCompleted starts the updater
                        // when it finishes.
                        if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Updater.exe") == true)
                        { atnaujinam(); }
                        else
                        {
                            var client = new WebClient();
                            client.DownloadFileCompleted += clienDownloadFileCompleted;
                            var Url = "http://www.coilmaker.example/Update/aCoil/update/Updater.exe";
                            var downloadPath = AppDomain.CurrentDomain.BaseDirectory + "Updater.exe";
                            client.DownloadFileAsync(new Uri(Url), downloadPath);
                            client.Dispose();
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Could not retrieve document from the URL, response code: " + response.StatusCode, "Update error");
                    return;
                }

            }
            catch (Exception a)
            {
                // Any failure here, including an updater that cannot start, is only shown to the
                // user, and startup carries on.
                MessageBox.Show(a.Message, "Update error");
            }


        }


        /// <summary>
        /// Runs when the updater download ends. On an error or cancellation the file is deleted, so
        /// the next ProgramUpdate does not find a partial download and run it. A failed delete is
        /// ignored.
        /// </summary>
        private void clienDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled)
            {
                try { File.Delete(AppDomain.CurrentDomain.BaseDirectory + "Updater.exe"); }
                catch (Exception) { }
                return;
            }
            atnaujinam();
        }

        /// <summary>
        /// Starts Updater.exe from the program folder, then ends this process with exit code 0
        /// right after the start succeeds.
        /// </summary>
        private void atnaujinam()
        {

            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "Updater.exe";
            System.Diagnostics.Process exeProcess = new System.Diagnostics.Process();
            exeProcess.StartInfo = startInfo;

            try
            {
                exeProcess.Start();
                Environment.Exit(0);
                exeProcess.WaitForExit();
            }
            catch (Exception)
            {
                // A start failure, such as a missing file, goes back to the caller. When called
                // from ProgramUpdate it reaches that method's catch and is shown as a message.
                throw;
            }
        }


        /// <summary>
        /// Nustatom programos temas
        /// </summary>
        private void setStyle()
        {
            var settingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            var fsr = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.None);
            var streamReader = new StreamReader(fsr);
            string str = streamReader.ReadToEnd();
            fsr.Close();

            var doc = new XmlDocument();
            doc.LoadXml(str);
            var accentColor = doc["root"]["style"]["accentColor"];
            var contrastColor = doc["root"]["style"]["contrastColor"];
            var theme = doc["root"]["style"]["theme"];

            Theme appliedTheme;
            // Only "dark", in any letter case, picks the dark theme. Every other value, an empty
            // one included, gives the light theme.
            if (theme.InnerText.ToLower() == "dark")
                appliedTheme = Theme.Dark;
            else
                appliedTheme = Theme.Light;

            // BrushConverter parses the stored text, for example "#FF0078D7" or "White"; the click
            // handlers below write it in #AARRGGBB form. Text it cannot parse throws, and a result
            // that is not a solid color fails the cast.
            Manager.Apply(Application.Current, appliedTheme, (SolidColorBrush)(new BrushConverter().ConvertFrom(accentColor.InnerText)), (SolidColorBrush)(new BrushConverter().ConvertFrom(contrastColor.InnerText)));

        }


        /// <summary>
        /// "Pagalvės" perkėlimas
        /// </summary>
        /// <param name="e">Mygtuko paspaudimas</param>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // state is checked first.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Nustatoma balta kontrasto spalva
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WhiteClick(object sender, RoutedEventArgs e)
        {
            // Applies the contrast at once, then stores Brushes.White.ToString(), which is
            // "#FFFFFFFF", as contrastColor so setStyle restores it at the next start.
            Manager.Apply(Application.Current, null, Brushes.White);

            var settingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            var fsr = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.None);
            var streamReader = new StreamReader(fsr);
            string str = streamReader.ReadToEnd();
            fsr.Close();

            var doc = new XmlDocument();
            doc.LoadXml(str);
            var conColor = doc["root"]["style"]["contrastColor"];
            conColor.InnerText = Brushes.White.ToString();
            doc.Save(settingsFile);
        }

        /// <summary>
        /// Nustatoma juoda kontrasto spalva
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BlackClick(object sender, RoutedEventArgs e)
        {
            // Stores "#FF000000" as contrastColor, the same way WhiteClick stores white.
            Manager.Apply(Application.Current, null, Brushes.Black);

            var settingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            var fsr = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.None);
            var streamReader = new StreamReader(fsr);
            string str = streamReader.ReadToEnd();
            fsr.Close();

            var doc = new XmlDocument();
            doc.LoadXml(str);
            var conColor = doc["root"]["style"]["contrastColor"];
            conColor.InnerText = Brushes.Black.ToString();
            doc.Save(settingsFile);
        }

        /// <summary>
        /// These paths are built once per process from the Windows folder. The glyph handlers use
        /// Segoe UI when its file exists and fall back to Verdana otherwise.
        /// </summary>
        private static readonly string Windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
        private static readonly string SegoeUI = Windows + "\\Fonts\\SegoeUI.ttf";
        private static readonly string Verdana = Windows + "\\Fonts\\Verdana.ttf";

        private void ContrastGlyphInitialized(object sender, EventArgs e)
        {
            // Initialized fires before the glyph first renders, so it is drawn with the chosen
            // font from the start.
            ContrastGlyph.FontUri = new System.Uri(File.Exists(SegoeUI) ? SegoeUI : Verdana);
        }

        private void AccentGlyphInitialized(object sender, EventArgs e)
        {
            AccentGlyph.FontUri = new Uri(File.Exists(SegoeUI) ? SegoeUI : Verdana);
        }

        private void AccentClick(object sender, RoutedEventArgs e)
        {
            // e.Source is the item actually clicked, so one handler can serve every accent item. A
            // source that is not a MenuItem is ignored.
            var src = e.Source as System.Windows.Controls.MenuItem;
            if (src != null)
            {
                // Each accent item must carry a Rectangle icon filled with a SolidColorBrush;
                // anything else makes these casts throw.
                var color = (SolidColorBrush)((System.Windows.Shapes.Rectangle)src.Icon).Fill;
                Manager.Apply(Application.Current, color, null);

                var settingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
                var fsr = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.None);
                var streamReader = new StreamReader(fsr);
                string str = streamReader.ReadToEnd();
                fsr.Close();

                var doc = new XmlDocument();
                doc.LoadXml(str);
                var acColor = doc["root"]["style"]["accentColor"];
                // color.ToString() gives the #AARRGGBB text that setStyle parses back at startup.
                acColor.InnerText = color.ToString();
                doc.Save(settingsFile);
            }

        }

        private void LightClick(object sender, RoutedEventArgs e)
        {
            // Stores "light" in lowercase. setStyle treats any value other than "dark" as light
            // anyway.
            Manager.Apply(Application.Current, Theme.Light);

            var settingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            var fsr = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.None);
            var streamReader = new StreamReader(fsr);
            string str = streamReader.ReadToEnd();
            fsr.Close();

            var doc = new XmlDocument();
            doc.LoadXml(str);
            var theme = doc["root"]["style"]["theme"];
            theme.InnerText = "light";
            doc.Save(settingsFile);
        }


        private void ThemeGlyphInitialized(object sender, EventArgs e)
        {
            ThemeGlyph.FontUri = new System.Uri(File.Exists(SegoeUI) ? SegoeUI : Verdana);
        }

        private void DarkClick(object sender, RoutedEventArgs e)
        {

            // "dark" is the only value setStyle maps to the dark theme, so the stored text must
            // match it.
            Manager.Apply(Application.Current, Theme.Dark);

            var settingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            var fsr = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.None);
            var streamReader = new StreamReader(fsr);
            string str = streamReader.ReadToEnd();
            fsr.Close();

            var doc = new XmlDocument();
            doc.LoadXml(str);
            var theme = doc["root"]["style"]["theme"];
            theme.InnerText = "dark";
            doc.Save(settingsFile);
        }


        /// <summary>
        /// Parodomi gamintojo kontaktai
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AuthorsClick(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("www.coilmaker.example"); 
        }

        /// <summary>
        /// Registracijos kodo įvedimas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterClick(object sender, RoutedEventArgs e)
        {
            RegisterWindow regWind = new RegisterWindow();
            // ShowDialog blocks here until the registration window closes, and this window takes
            // no input meanwhile.
            regWind.ShowDialog();
        }

        /// <summary>
        /// Parodomas "Apie programą" langas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutClick(object sender, RoutedEventArgs e)
        {
            AboutWindow aboutWind = new AboutWindow();
            aboutWind.ShowDialog();
        }

        /// <summary>
        /// Pereinama į vandeninio aušintuvo skaičiavimo langą
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WaterCoil_Click(object sender, RoutedEventArgs e)
        {
            WaterCoil wcw = new WaterCoil();
            Elysium.Controls.Window.SetIsMainWindow(wcw, true);
            // Of the tool windows opened from this menu, only the water coil window is first given
            // the last saved project, last/wc.acoil under the program folder.
            wcw.NuskaitomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/wc.acoil");
            wcw.Show();
            // The new window is shown before this one closes. Under WPF's default shutdown mode,
            // closing first would leave no window open and end the application.
            Close();
        }

        /// <summary>
        /// Pereinama į plokštelinio aušintuvo skaičiavimo langą
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeOver_Click(object sender, RoutedEventArgs e)
        {
            ChangeOver cow = new ChangeOver();
            Elysium.Controls.Window.SetIsMainWindow(cow, true);
            cow.Show();
            Close();
        }

        /// <summary>
        /// Pereinama į rekuperacinio aušintuvo skaičiavimo langą
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RunAround_Click(object sender, RoutedEventArgs e)
        {
            RunAround rcw = new RunAround();
            Elysium.Controls.Window.SetIsMainWindow(rcw, true);
            rcw.Show();
            Close();
        }

        /// <summary>
        /// Pereinama į kondensatoriaus skaičiavimo langą
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CondenserCoil_Click(object sender, RoutedEventArgs e)
        {
            CondenserCoil cc = new CondenserCoil();
            Elysium.Controls.Window.SetIsMainWindow(cc, true);
            cc.Show();
            Close();
        }

        /// <summary>
        /// Pereinama į evaporatoriaus skaičiavimo langą
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EvaporatorCoil_Click(object sender, RoutedEventArgs e)
        {
            EvaporatorCoil ec = new EvaporatorCoil();
            Elysium.Controls.Window.SetIsMainWindow(ec, true);
            ec.Show();
            Close();
        }

        /// <summary>
        /// Pereinama į kainų skaičiuoklę
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PriceCalculator_Click(object sender, RoutedEventArgs e)
        {
            PriceCalculator pc = new PriceCalculator();
            Elysium.Controls.Window.SetIsMainWindow(pc, true);
            pc.Show();
            Close();
        }

        /// <summary>
        /// Pereinama į kontūravimo įrankį
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CircuitingTool_Click(object sender, RoutedEventArgs e)
        {
            CircuitingTool ct = new CircuitingTool();
            Elysium.Controls.Window.SetIsMainWindow(ct, true);
            ct.Show();
            Close();
        }

        /// <summary>
        /// Pereinama į gamintojo galimybių langą
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DorlaniaProduct_Click(object sender, RoutedEventArgs e)
        {
            DorlaniaProduct ap = new DorlaniaProduct();
            Elysium.Controls.Window.SetIsMainWindow(ap, true);
            ap.Show();
            Close();
        }

        /// <summary>
        /// Pereinama į Psichrometrijos įrankį
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Psychro_Click(object sender, RoutedEventArgs e)
        {
            Psychro psy = new Psychro();
            Elysium.Controls.Window.SetIsMainWindow(psy, true);
            psy.Show();
            Close();
        }


        /// <summary>
        /// Pereinama į gamybos ir montavimo kaštų skaičiuoklę
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PPU_Click(object sender, RoutedEventArgs e)
        {
            PPUWindow ppuw = new PPUWindow();
            Elysium.Controls.Window.SetIsMainWindow(ppuw, true);
            ppuw.Show();
            Close();
        }

        /// <summary>
        /// Aktyvioje lango lentelėje parodoma ir panaudojama lt kalba
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ltLang_Click(object sender, RoutedEventArgs e)
        {
            var uri = new ResourceDictionary();
            uri.Source = new Uri("..\\Resources\\Lithuanian.xaml", UriKind.Relative);

            // Swaps the language dictionary under the same index-2 rule as SetLanguage, then
            // stores "lt" so the next start uses the same language.
            Application.Current.Resources.MergedDictionaries.RemoveAt(2);
            Application.Current.Resources.MergedDictionaries.Add(uri);

            writeLanguage("lt");

        }

        private void enLang_Click(object sender, RoutedEventArgs e)
        {
            var uri = new ResourceDictionary();
            uri.Source = new Uri("..\\Resources\\English.xaml", UriKind.Relative);

            Application.Current.Resources.MergedDictionaries.RemoveAt(2);
            Application.Current.Resources.MergedDictionaries.Add(uri);

            writeLanguage("en");
        }

        private void ruLang_Click(object sender, RoutedEventArgs e)
        {
            var uri = new ResourceDictionary();
            uri.Source = new Uri("..\\Resources\\Russian.xaml", UriKind.Relative);

            Application.Current.Resources.MergedDictionaries.RemoveAt(2);
            Application.Current.Resources.MergedDictionaries.Add(uri);

            writeLanguage("ru");
        }

        /// <summary>
        /// Stores a language code in root/style/language. The codes the click handlers pass, "lt",
        /// "en" and "ru", are exactly the ones SetLanguage maps back to dictionaries.
        /// </summary>
        private void writeLanguage(string lang)
        {
            var settingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";

            var fsr = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.None);
            var streamReader = new StreamReader(fsr);
            string str = streamReader.ReadToEnd();
            fsr.Close();

            var doc = new XmlDocument();
            doc.LoadXml(str);
            var language = doc["root"]["style"]["language"];
            language.InnerText = lang;
            doc.Save(settingsFile);
        }

        /// <summary>
        /// Appends each key's name and keeps the buffer only while it is a prefix of "ABRAKADABRA";
        /// letter keys are named by their letter, so typing A then B gives "AB". A wrong key clears
        /// the buffer rather than starting again from that key: after "ABR", pressing X gives
        /// "ABRX", which is no prefix, so the buffer empties. Completing the word clears the buffer
        /// and enables condenserItem.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            _abrakadabra += e.Key.ToString();

            string que = "ABRAKADABRA";
            // The length is checked first so that Substring is never asked for more characters
            // than the word has. A multi-letter key name such as "Space" also breaks the prefix.
            if (_abrakadabra.Length > que.Length)
                _abrakadabra = String.Empty;
            else if (_abrakadabra != que.Substring(0, _abrakadabra.Length))
                _abrakadabra = String.Empty;
            else if (_abrakadabra == que)
            {
                _abrakadabra = String.Empty;
                condenserItem.IsEnabled = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When UpdateSettings is true, Upgrade copies the user settings kept by the previous
            // application version. Clearing the flag and saving makes this happen once per
            // version.
            if (Properties.Settings.Default.UpdateSettings)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpdateSettings = false;
                Properties.Settings.Default.Save();
            }

            sutvarkomProfilius();
        }



        /// <summary>
        /// Checks the profile named by the profile setting. It decrypts that file from the profiles
        /// folder next to the executable, posts its first two lines and the running version to a
        /// registration script, then decrypts the reply and acts on its status. Without a setting
        /// or file, koefW becomes 0; a failed request returns with koefW unchanged.
        /// </summary>
        private void sutvarkomProfilius()
        {
            if (Properties.Settings.Default.profile != String.Empty)
            {
                string profileNumber = Properties.Settings.Default.profile;
                string path = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                if (File.Exists(path + "\\profiles\\" + profileNumber))
                {
                    var reader = new StreamReader(path + "\\profiles\\" + profileNumber);
                    var encriptedProfileData = reader.ReadToEnd();
                    reader.Close();

                    string profileData = GlobVar.EncryptDecrypt(false, encriptedProfileData, "XXXXX-XXXXX-XXXXX-XXXXX");
                    string[] profileDataLines = profileData.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                    String result = String.Empty;
                    using (var client = new WebClient())
                    {
                        var values = new NameValueCollection();
                        // Each posted field is encrypted with the same key that the profile file
                        // uses.
                        values["kodas"] = GlobVar.EncryptDecrypt(true, profileDataLines[0], "XXXXX-XXXXX-XXXXX-XXXXX");
                        values["vartotojoId"] = GlobVar.EncryptDecrypt(true, profileDataLines[1], "XXXXX-XXXXX-XXXXX-XXXXX");
                        values["versija"] = GlobVar.EncryptDecrypt(true, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), "XXXXX-XXXXX-XXXXX-XXXXX");

                        try
                        {
                            var response = client.UploadValues("http://www.coilmaker.example/Update/aCoil/Registracija2.php", "POST", values);
                            result = Encoding.UTF8.GetString(response);
                            // Drops every character outside the 0–127 range, for example a
                            // byte-order mark U+FEFF, before the reply is decrypted.
                            result = Regex.Replace(result, @"[^\u0000-\u007F]", string.Empty);
                            // The reply is decrypted with the decrypted form of the posted user id
                            // as its key, not with the fixed key.
                            result = GlobVar.EncryptDecrypt(false, result, GlobVar.EncryptDecrypt(false, values["vartotojoId"], "XXXXX-XXXXX-XXXXX-XXXXX"));
                        }
                        catch (Exception)
                        {
                            return;
                        }


                    }

                    // The reply must split on '-' into exactly five parts; otherwise nothing
                    // changes. For "a-12-c-d-1" the status is "1" and part 1, "12", becomes koefW.
                    string[] responseStrings = result.Split('-');
                    if (responseStrings.Length != 5)
                        return;

                    int codeValid = 5;
                    // When the fifth part is not a number, TryParse sets codeValid to 0. Such a
                    // reply therefore goes to case 0, not case 5, and leaves koefW unchanged.
                    int.TryParse(responseStrings[4], out codeValid);
                    switch (codeValid)
                    {
                        case 0:
                            break;
                        case 1:
                            var profileDataToSave = new StringBuilder();
                            profileDataToSave.AppendLine(profileDataLines[0]);
                            profileDataToSave.AppendLine(profileDataLines[1]);
                            profileDataToSave.AppendLine((DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds.ToString());
                            profileDataToSave.Append(profileDataLines[3]);
                            // FileMode.Create empties the existing profile before the new content
                            // is written.
                            var fs = new FileStream(path + "\\profiles\\" + profileNumber, FileMode.Create);
                            var sw = new StreamWriter(fs);
                            sw.Write(GlobVar.EncryptDecrypt(true, profileDataToSave.ToString(), "XXXXX-XXXXX-XXXXX-XXXXX"));
                            sw.Close();
                            fs.Close();
                            Properties.Settings.Default.koefW = Double.Parse(responseStrings[1]);
                            return;
                        case 2:
                            Properties.Settings.Default.koefW = 0;
                            MessageBox.Show("The registration code is deactivated. Check the code you have entered or contact your sales manager.");
                            return;
                        case 3:
                            // Statuses 3 and 4 delete the profile file, so later starts find none
                            // and set koefW to 0. Status 2 keeps the file.
                            File.Delete(path + "\\profiles\\" + profileNumber);
                            Properties.Settings.Default.koefW = 0;
                            MessageBox.Show("The registration code is wrong. Check the code you have entered or contact your sales manager.");
                            return;
                        case 4:
                            File.Delete(path + "\\profiles\\" + profileNumber);
                            Properties.Settings.Default.koefW = 0;
                            MessageBox.Show("This registration code is used on another PC. Check the code you have entered or contact your sales manager.");
                            return;
                        case 5:
                            Properties.Settings.Default.koefW = 0;
                            MessageBox.Show("Something goes wrong.");
                            return;
                        default:
                            Properties.Settings.Default.koefW = 0;
                            MessageBox.Show("Something else goes wrong.");
                            return;
                    }

                }
                else
                {
                    Properties.Settings.Default.koefW = 0;
                    return;
                }
            }
            else
            {
                Properties.Settings.Default.koefW = 0;
                return;
            }

        }

        /// <summary>
        /// Returns the name of the first file, in GetFiles order, whose first line decrypted with
        /// raktas equals userCode, or an empty string when none matches. GetFiles throws if the
        /// profiles folder does not exist.
        /// </summary>
        private string profileName(string userCode, string raktas)
        {
            string path = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            var d = new DirectoryInfo(path + "\\profiles\\");
            FileInfo[] Files = d.GetFiles();
            foreach (FileInfo file in Files)
            {
                StreamReader sr = new StreamReader(path + "\\profiles\\" + file.Name);
                string itemDecoded = sr.ReadLine();
                sr.Close();
                string itemAtName = GlobVar.EncryptDecrypt(false, itemDecoded, raktas);

                if (itemAtName == userCode)
                {
                    return file.Name;
                }
            }
            return string.Empty;
        }


        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Element 0 of GetCommandLineArgs is the program itself, so vadovas[1] is the first
            // real argument, such as a project file path.
            var vadovas = Environment.GetCommandLineArgs();
            if (vadovas.Length > 1 && ReadWindowsType(vadovas[1]))
            {
                // This window closes only when a project window actually opened; otherwise it
                // stays as the start screen.
                Close();
            }
        }

        /// <summary>
        /// Opens a project file in the window of its type and returns true when one opened.
        /// WaterCoil writes DataContractSerializer XML and the other windows NetDataContractSerializer
        /// XML; both hold the window type as the root's element wt.
        /// </summary>
        public static bool ReadWindowsType(string file)
        {
            if (!File.Exists(file)) return false;
            string wt;
            try
            {
                // Only the root's direct children are searched, and by local name, so wt is found
                // whatever namespace each serializer gives it. A missing wt yields null, and a
                // malformed file raises the XmlException caught below.
                wt = System.Xml.Linq.XDocument.Load(file).Root.Elements().FirstOrDefault(el => el.Name.LocalName == "wt")?.Value;
            }
            catch (XmlException)
            {
                return false;
            }
            // A file without wt is treated as a water coil project. Enum.TryParse here is
            // case-sensitive and also accepts numbers: "WC" fails, while "42" parses to an
            // undefined value that the switch maps to null.
            if (!Enum.TryParse(wt ?? nameof(WindowTypes.wc), out WindowTypes atejo)) return false;
            // Every project window reads its file with a public NuskaitomFaila(string).
            Elysium.Controls.Window window = atejo switch
            {
                WindowTypes.wc => new WaterCoil(),
                WindowTypes.co => new ChangeOver(),
                WindowTypes.ra => new RunAround(),
                WindowTypes.ct => new CircuitingTool(),
                WindowTypes.cc => new CondenserCoil(),
                WindowTypes.ec => new EvaporatorCoil(),
                WindowTypes.rc => new ReversibleCoil(),
                WindowTypes.pl => new PPU_LCHX(),
                WindowTypes.ap => new DorlaniaProduct(),
                _ => null
            };
            // An unmatched type returns false before any window is marked as main or shown.
            if (window == null) return false;
            Elysium.Controls.Window.SetIsMainWindow(window, true);
            ((dynamic)window).NuskaitomFaila(file);
            window.Show();
            return true;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // The update check runs at initialization, before the window is shown. When
            // Updater.exe already exists and the server version is newer, atnaujinam ends the
            // process before the start window appears.
            ProgramUpdate();
        }
    }
}
