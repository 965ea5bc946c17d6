/*
 * Sends a registration code to a server, stores a profile file built from a successful reply, and
 * lets the user choose the active stored profile and edit two pricing settings. Window_Loaded
 * fills profilesList from the first line of each file in the profiles folder beside the
 * executable. profilesList_SelectionChanged maps the chosen entry back to its file name, saves it
 * to Settings.Default.profile and reads koefW from the fourth line. Button_Click writes new
 * profile files in that same line layout, so all three depend on it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Reflection;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Text.RegularExpressions;
using RalneTec.Classes_etc;
using RalneTec.Properties;
using Elysium.Controls;

namespace RalneTec
{
	public partial class RegisterWindow : Elysium.Controls.Window
	{
		public RegisterWindow()
		{
			InitializeComponent();
			// RegisterClassHandler applies to the TextBox type application-wide, not just this
			// window, and a further registration is added each time a RegisterWindow is
			// constructed.
			EventManager.RegisterClassHandler(typeof(TextBox), GotFocusEvent, new RoutedEventHandler(AnyTextBox_OnGotFocus));
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			// DragMove throws unless the left button is down, so it is only called while the
			// button is pressed.
			if (e.ButtonState == MouseButtonState.Pressed)
			{
				DragMove();
			}
		}

		void Window_Loaded(object sender, RoutedEventArgs e)
		{
			var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
			// GlobVar.vietiniai runs on a pool thread; the continuation uses the UI scheduler
			// captured just above because it changes klientuValdymas, which is shown only when the
			// result is 1.
			Task.Factory.StartNew(() => GlobVar.vietiniai()).ContinueWith(task => { if (task.Result == 1) { klientuValdymas.Visibility = Visibility.Visible; } }, scheduler);
			priceFactor.Text = Settings.Default.priceFactor.ToString();
			discount.Text = Settings.Default.discount.ToString();
			profilesList.Items.Clear();
			var myPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
			var pr = new DirectoryInfo(myPath + "\\profiles\\");
			string myProfile = string.Empty;
			// Settings.Default.profile holds a file name rather than a display entry, so the loop
			// below compares it with file.Name.
			if (Settings.Default.profile != string.Empty) { myProfile = Settings.Default.profile; }
			string selectedProfile = string.Empty;
			foreach (FileInfo file in pr.GetFiles())
			{
				StreamReader srr2 = new StreamReader(myPath + "\\profiles\\" + file.Name);
				string zaidimas2 = srr2.ReadToEnd();
				srr2.Close();
				// The file text goes through EncryptDecrypt with false and the same key
				// Button_Click uses with true when writing; the first resulting line is the
				// display entry.
				string[] dekriptuota2 = GlobVar.EncryptDecrypt(false, zaidimas2, "PROFILE-ENCRYPTION-KEY").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
				profilesList.Items.Add(dekriptuota2[0]);
				if (file.Name == myProfile) { selectedProfile = dekriptuota2[0]; }
			}
			// IndexOf returns the first equal entry, so when two profiles share a first line the
			// earlier one is selected.
			if (selectedProfile != string.Empty) { profilesList.SelectedIndex = profilesList.Items.IndexOf(selectedProfile); }
			else
			{
				if (profilesList.Items.Count > 0) { profilesList.SelectedIndex = 0; }
				else { profilesList.Items.Add("No available profiles found"); profilesList.SelectedIndex = 0; }
			}
		}

		void Button_Click(object sender, RoutedEventArgs e)
		{
			string atsakymas = string.Empty;
			string keysas = "PROFILE-ENCRYPTION-KEY";
			var kodas = RegCode.Text;
			var vartotojoId = FingerPrint.Value();

			using (var wc = new WebClient())
			{
				var values = new NameValueCollection();
				values["kodas"] = GlobVar.EncryptDecrypt(true, kodas, keysas);
				values["vartotojoId"] = GlobVar.EncryptDecrypt(true, vartotojoId, keysas);
				values["versija"] = GlobVar.EncryptDecrypt(true, Assembly.GetExecutingAssembly().GetName().Version.ToString(), keysas);
				try
				{
					var response = wc.UploadValues("http://updates.example/aCoil/Registracija2.php", "POST", values);

					atsakymas = Encoding.UTF8.GetString(response);
					// Every character above U+007F is removed from the reply before it is passed
					// to EncryptDecrypt.
					atsakymas = Regex.Replace(atsakymas, @"[^\u0000-\u007F]", string.Empty);
					// The key here is the vartotojoId value from the request, passed back through
					// EncryptDecrypt with false and keysas.
					atsakymas = GlobVar.EncryptDecrypt(false, atsakymas, GlobVar.EncryptDecrypt(false, values["vartotojoId"], keysas));
				}
				catch (Exception exp)
				{
					MessageBox.Show(exp.Message);
					return;
				}
			}

			// A usable reply splits on '-' into exactly five fields: field 1 becomes the profile's
			// fourth line and koefW, and field 4 is the status code; any other count only writes
			// to the console.
			var atsks = atsakymas.Split('-');
			if (atsks.Length != 5)
			{
				Console.WriteLine("kazkas blogai");
				return;
			}


#region parsisiun profili arba notifikacija apie klaida
			Int32 z;
			Int32.TryParse(atsks[4], out z);
			var myPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
			string message = string.Empty;
			string caption = string.Empty;

			switch (z)
			{
				case 0:
					string failas;
					do
					{
						// The dot in the random name is replaced by the second character of
						// another random name, and a new name is drawn while one with that name
						// exists in profiles.
						failas = Path.GetRandomFileName().Replace('.', Path.GetRandomFileName()[1]);
					} while (File.Exists(myPath + "\\profiles\\" + failas));

					var toWrite = new StringBuilder();
					toWrite.AppendLine(kodas);
					toWrite.AppendLine(vartotojoId);
					toWrite.AppendLine(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds.ToString());
					toWrite.Append(atsks[1]);

					var fs = new FileStream(myPath + "\\profiles\\" + failas, FileMode.Create);
					var st = new StreamWriter(fs);
					st.Write(GlobVar.EncryptDecrypt(true, toWrite.ToString(), keysas));
					st.Close();
					fs.Close();

					// The texts come from the third merged resource dictionary, so the order of
					// the application's merged dictionaries matters.
					caption = (string)Application.Current.Resources.MergedDictionaries[2]["regCong"];
					message = (string)Application.Current.Resources.MergedDictionaries[2]["regOk"];
					MessageBox.Show(message, caption);
					Settings.Default.profile = failas;
					Settings.Default.Save();
					// double.Parse uses the current culture and throws if reply field 1 is not a
					// number in that format.
					Settings.Default.koefW = double.Parse(atsks[1]);
					break;
				case 1:
					caption = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
					message = (string)Application.Current.Resources.MergedDictionaries[2]["regAlready"];
					MessageBox.Show(message, caption);
					break;
				case 2:
					caption = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
					message = (string)Application.Current.Resources.MergedDictionaries[2]["regDeactivated"];
					MessageBox.Show(message, caption);
					break;
				case 3:
					caption = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
					message = (string)Application.Current.Resources.MergedDictionaries[2]["regWrong"];
					MessageBox.Show(message, caption);
					break;
				case 4:
					caption = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
					message = (string)Application.Current.Resources.MergedDictionaries[2]["regUsed"];
					MessageBox.Show(message, caption);
					break;
				case 5:
					caption = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
					message = (string)Application.Current.Resources.MergedDictionaries[2]["regSomething"];
					MessageBox.Show(message, caption);
					break;
				// Any status other than 0 to 5 shows the same regSomething text as status 5.
				default:
					caption = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
					message = (string)Application.Current.Resources.MergedDictionaries[2]["regSomething"];
					MessageBox.Show(message, caption);
					break;
			}
#endregion
		}

		void profilesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var myPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
			var pr = new DirectoryInfo(myPath + "\\profiles\\");
			var selected = profilesList.SelectedItem as string;
			// Every file is checked, so if several share the selected first line, the last one
			// enumerated sets profile and koefW.
			foreach (FileInfo file in pr.GetFiles())
			{
				StreamReader srr = new StreamReader(myPath + "\\profiles\\" + file.Name);
				string zaidimas = srr.ReadToEnd();
				srr.Close();
				string[] dekriptuota = GlobVar.EncryptDecrypt(false, zaidimas, "PROFILE-ENCRYPTION-KEY").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
				if (dekriptuota[0] == selected)
				{
					Settings.Default.profile = file.Name;
					Settings.Default.Save();
					Settings.Default.koefW = double.Parse(dekriptuota[3]);
				}
			}
		}

		void klientuValdymas_Click(object sender, RoutedEventArgs e) { Process.Start("http://clients.example/acoil/index.php"); }

		void priceFactor_TextChanged(object sender, TextChangedEventArgs e)
		{
			double result = Settings.Default.priceFactor;
			var txt = sender as TextBox;
			// TryParse writes 0 when it fails, so an empty box saves 0; the setting is saved on
			// every text change, including the one Window_Loaded causes.
			double.TryParse(txt.Text, out result);
			Settings.Default.priceFactor = result;
			Settings.Default.Save();
		}

		void discount_TextChanged(object sender, TextChangedEventArgs e)
		{
			int result = Settings.Default.discount;
			var txt = sender as TextBox;
			// As with priceFactor, an empty or non-integer entry stores 0, and text such as 12.5
			// also fails int parsing.
			int.TryParse(txt.Text, out result);
			Settings.Default.discount = result;
			Settings.Default.Save();
		}

		void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
		{
			// The direct cast holds because the class handler is registered for TextBox only.
			var item = (TextBox)sender;
			item.SelectAll();
		}
	}
}
