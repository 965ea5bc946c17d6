using CalcCoil;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Management;
using System.Printing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for DorlaniaProduct.xaml
    /// </summary>
    public partial class DorlaniaProduct : Elysium.Controls.Window
    {

        /// <summary>
        /// One connection is shared by every instance of this window. The constructor opens it only
        /// when it is closed, and Window_Closed closes it again once no other instance is open.
        /// </summary>
        private static SQLiteConnection con = new SQLiteConnection(Properties.Settings.Default.amprodConnectionString);
        private SQLiteCommand cmd = new SQLiteCommand(con);
        private string _easter;


        /// <summary>
        /// True once a sketch with real dimensions is shown for a finished calculation. While it is
        /// set, any edit to the inputs throws the results away through anyChanges.
        /// </summary>
        private bool _paskaiciuota; // nustatoma ar buvo apskaiciuotas manoKoilas


        private Report rp;
        private CalcCoil.DorlaniaWaterCoil awc;
        public FlowDocument flowDocument;

        static DorlaniaProduct()
        {
            // These class handlers are global: they fire for every TextBox, CheckBox, ComboBox and
            // Window in the application. They are registered once and passed on to the
            // DorlaniaProduct window that the sender belongs to.
            EventManager.RegisterClassHandler(typeof(TextBox), TextBoxBase.TextChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as DorlaniaProduct)?.AnyTextBox_OnTextChanged(s, e)));
            EventManager.RegisterClassHandler(typeof(CheckBox), ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as DorlaniaProduct)?.AnyCheckBox_OnChecked(s, e)));
            EventManager.RegisterClassHandler(typeof(ComboBox), Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as DorlaniaProduct)?.AnyComboBox_OnSelectionChanged(s, e)));
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(AnyTextBox_OnGotFocus));
            // The final true makes the key handler run even for key presses that a focused control
            // has already marked handled.
            EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler((s, e) => (s as DorlaniaProduct)?.Window_KeyDown(s, e)), true);
        }

        public DorlaniaProduct()
        {
            InitializeComponent();
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            fillProductsList();
        }

        private void fillProductsList()
        {
            // During InitializeComponent the product group's selection events can fire before this
            // ComboBox exists, so a null list means there is nothing to fill yet.
            if (DorlaniaProductsList == null)
                return;

            DorlaniaProductsList.Items.Clear();
            cmd.CommandText = "SELECT name FROM ProductData WHERE coilgroup = @coilgroup";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@coilgroup", productGroup.Text);
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                DorlaniaProductsList.Items.Add(reader["name"]);
            }
            reader.Close();
            // Selecting the first product fires DorlaniaProductsList_SelectionChanged, which loads
            // that product's default conditions into the input boxes.
            DorlaniaProductsList.SelectedIndex = 0;
        }

        private static void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                ComboBox comboBox = (ComboBox)sender;
                Window parentWindow = GetParentWindow(comboBox);
                // The check on the type name keeps controls in other windows (dialogs, reports)
                // from resetting this window's results.
                if (parentWindow != null && parentWindow.GetType().Name == "DorlaniaProduct")
                {
                    anyChanges();
                }
            }
        }

        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                CheckBox checkBox = (CheckBox)sender;
                Window parentWindow = GetParentWindow(checkBox);
                if (parentWindow != null && parentWindow.GetType().Name == "DorlaniaProduct")
                {
                    anyChanges();
                }
            }
        }

        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                TextBox textBox = (TextBox)sender;
                // The result boxes are read-only. Skipping them means setResults can write its
                // values without marking the calculation as stale.
                if (!textBox.IsReadOnly)
                {
                    Window parentWindow = GetParentWindow(textBox);
                    if (parentWindow != null && parentWindow.GetType().Name == "DorlaniaProduct")
                    {
                        anyChanges();
                    }
                }
            }
        }

        public static Window GetParentWindow(DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            if (parent == null)
                return null;

            Window window = parent as Window;
            if (window != null)
                return window;

            return GetParentWindow(parent);
        }

        private void anyChanges()
        {
            // The flag is cleared first so that further edits do not run this reset again. The
            // blank sketch loaded next leaves the flag false.
            _paskaiciuota = false;
            string code = sketchCode();
            schema(code);
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        private void calculate_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (!ivestuDuomenuTikrinimas())
                {
                    string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string message = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
                    MessageDialog dialog = new MessageDialog(title, message, Left, Top, ActualWidth, ActualHeight, WindowState);
                    dialog.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                cmd.CommandText = "SELECT ID FROM ProductData WHERE name = @name";
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@name", DorlaniaProductsList.Text);
                cmd.Connection = con;
                object productId = cmd.ExecuteScalar();
                cmd.CommandText = "SELECT * FROM nomenclature WHERE ID = @id";
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@id", productId);
                SQLiteDataReader reader = cmd.ExecuteReader();
                reader.Read();

                double airFlow = 0;
                // The coil calculation expects m³/h. For example, 0.5 m³/s becomes 1800 m³/h, and
                // 1000 l/s becomes 3600 m³/h.
                switch (flowRateDimensions.SelectedIndex)
                {
                    case 0:
                        airFlow = double.Parse(flowRateValue.Text);
                        break;
                    case 1:
                        airFlow = double.Parse(flowRateValue.Text) * 3600;
                        break;
                    case 2:
                        airFlow = double.Parse(flowRateValue.Text) * 3.6;
                        break;
                }
                double airInTemp = double.Parse(airInletTempValue.Text);
                double airInRh = double.Parse(airInletRelHumValue.Text);
                int outletParam = outletParameter.SelectedIndex;
                double outletValue;
                // In "Rows" mode the input box is disabled, and the row count comes from the
                // catalogue record instead.
                if (outletParam == 2)
                    outletValue = (int)reader["rows"];
                else
                    outletValue = double.Parse(airOutlTempCapacityRowsValue.Text);
                double waterInTemp = double.Parse(waterInletTempValue.Text);
                double waterOutValue = double.Parse(waterOutletTempFlowValue.Text);
                int waterOutParam = waterOutTempFlow.SelectedIndex;
                int flowArrangement = flowVariant.SelectedIndex;
                int fluidType = fluidTypeValue.SelectedIndex;
                double glycolPercent = double.Parse(glycol.Text);
                double param1 = 0;
                double param2 = 0;
                double param3 = 0;
                int atmPressure = int.Parse(atmPressureValue.Text);

                // && binds tighter than ||. The test is therefore "fluid inlet below 0 °C, or an
                // outlet temperature below 0 °C is entered". A flow-rate value in the second box
                // is never treated as a temperature here. Sub-zero fluid is allowed only when a
                // glycol share is given.
                if (waterInTemp < 0 || waterOutValue < 0 && waterOutParam == 0)
                {
                    if (glycolPercent == 0)
                    {
                        reader.Close();
                        string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                        string message = (string)Application.Current.Resources.MergedDictionaries[2]["lowWaterTemp"];
                        MessageDialog dialog = new MessageDialog(title, message, Left, Top, ActualWidth, ActualHeight, WindowState);
                        dialog.Owner = this;
                        Mouse.OverrideCursor = Cursors.Arrow;
                        dialog.ShowDialog();
                        Mouse.OverrideCursor = null;
                        return;
                    }
                }

                // Only applies when the second fluid box holds an outlet temperature. The fluid
                // inlet and outlet must differ by at least 3 K, so 70/68 is rejected while 70/67
                // passes.
                if (waterOutParam == 0 && Math.Abs(waterOutValue - waterInTemp) < 3)
                {
                    reader.Close();
                    string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string message = (string)Application.Current.Resources.MergedDictionaries[2]["waterTempDif"];
                    MessageDialog dialog = new MessageDialog(title, message, Left, Top, ActualWidth, ActualHeight, WindowState);
                    dialog.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // The argument order must match the DorlaniaProductNomenclature constructor
                // exactly. Several neighbouring arguments are plain ints or doubles, so a swap
                // would still compile.
                DorlaniaProductNomenclature nomenclature = new DorlaniaProductNomenclature(
                    (int)reader["height"],
                    (int)reader["length"],
                    Math.Round((int)reader["finpitch"] * 0.1, 1),
                    airFlow, airInTemp, airInRh, outletValue, outletParam,
                    waterInTemp, waterOutValue, waterOutParam,
                    (int)reader["circuits"],
                    (int)reader["rows"],
                    (double)reader["intletsize"],
                    (int)reader["geom"],
                    (int)reader["coiltype"],
                    (int)reader["flange"],
                    150,
                    Convert.ToBoolean(reader["freezsen"]),
                    (int)reader["depth"],
                    flowArrangement, fluidType, glycolPercent,
                    param1, param2, param3, 0d, 0,
                    atmPressure,
                    (int)reader["inspside"],
                    0);
                // The reader must be closed before the shared command is used again.
                reader.Close();

                DorlaniaWaterCoil coil = nomenclature.ac;
                // Index 0 holds the error code. Indices 1 to 17 map to the sketch labels d1 to
                // d17, and index 18 is never read.
                int[] dims = new int[19];
                dims[0] = coil.ErrorCode;
                if (dims[0] == 0)
                {
                    dims[1] = coil.OverallLength;
                    dims[2] = coil.TopBottomFlange;
                    dims[3] = coil.OverallHeight;
                    dims[4] = coil.FinnedHeight;
                    dims[5] = coil.DrenazoAtvamzdys;
                    dims[6] = coil.ConnectionLength;
                    dims[7] = coil.LeftRightFlange;
                    dims[8] = coil.FinnedLength;
                    dims[9] = coil.FlansasKolektorius;
                    dims[10] = coil.CasingDepthA;
                    dims[11] = coil.CasingDepthB;
                    dims[12] = coil.CasingDepthC;
                    dims[13] = coil.CasingDepthTotal;
                    dims[14] = coil.D14;
                    dims[15] = coil.D15;
                    dims[16] = coil.D16;
                    dims[17] = coil.D17;
                    schema(coil.SketchCode, dims);
                    awc = coil;
                    setResults(coil);
                    // The offer price in setDocument is built from this prime cost. It stays as it
                    // is until the next successful calculation.
                    Properties.Settings.Default.primeCost = (double)coil.price;
                }
                else
                {
                    string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    MessageDialog dialog = new MessageDialog(title, coil.ErrorMessage, Left, Top, ActualWidth, ActualHeight, WindowState);
                    dialog.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    // After an error the blank sketch replaces any old dimensioned one, so that no
                    // stale sizes stay on screen.
                    string code = sketchCode();
                    schema(code);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void setResults(DorlaniaWaterCoil manoKoilas)
        {
            actCapacityResult.Text = manoKoilas.totalCapacity.ToString("0.0");
            safetyCapacityResult.Text = manoKoilas.ReserveOnCapacity.ToString("0.0");
            shrResult.Text = manoKoilas.shr.ToString("0.00");
            airVolFlowRateResult.Text = manoKoilas.AirVolumeFlowRate.ToString("0.0");
            airInTempResult.Text = manoKoilas.AirInT.ToString("0.0");
            airInRhResult.Text = manoKoilas.AirInRh.ToString("0.0");
            airOutTempResult.Text = manoKoilas.AirOutT.ToString("0.0");
            airOutRhResult.Text = manoKoilas.AirOutRh.ToString("0.0");
            airVelocityResult.Text = manoKoilas.AirVelocity.ToString("0.0");
            // Heating coils run dry, so the dry air pressure drop is shown for them and the wet
            // one for every other mode.
            airPdResult.Text = manoKoilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW
                ? manoKoilas.DryAirPressureDrop.ToString("0.0")
                : manoKoilas.WetAirPressureDrop.ToString("0.0");
            airCondensResult.Text = manoKoilas.CondensateFlowRate.ToString("0.0");

            string fluid = string.Empty;
            // GlycolType and GlycolTypeExtended come from the coil. Any pair not listed here
            // leaves the fluid text empty.
            if (manoKoilas.GlycolType == 0)
            {
                fluid = "Water 100 %";
            }
            else if (manoKoilas.GlycolType == 2)
            {
                if (manoKoilas.GlycolTypeExtended == 1)
                    fluid = "Water + ethylene glycol by volume " + (manoKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                else if (manoKoilas.GlycolTypeExtended == 2)
                    fluid = "Water + ethylene glycol by mass " + (manoKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
            }
            else if (manoKoilas.GlycolType == 4)
            {
                if (manoKoilas.GlycolTypeExtended == 3)
                    fluid = "Water + propylene glycol by volume " + (manoKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                else if (manoKoilas.GlycolTypeExtended == 4)
                    fluid = "Water + propylene glycol by mass " + (manoKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
            }
            fluidResult.Text = fluid;
            fluidInTempResult.Text = manoKoilas.WaterInT.ToString("0.0");
            FluidOutTempResult.Text = manoKoilas.WaterOutT.ToString("0.0");
            fluidFlowRateResult.Text = manoKoilas.WaterFlowRate.ToString("0.0");
            fluidPdResult.Text = manoKoilas.TotalCoilPd.ToString("0.0");
            fluidVelocityResult.Text = manoKoilas.WaterVelocity.ToString("0.0");
            // Enabling and expanding the results comes last, after every value has been written.
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;
        }

        private bool ivestuDuomenuTikrinimas()
        {
            bool allFilled = ivestuDuomenuTikrinimas(capacitiesGroupBox);
            return allFilled;
        }

        /// <summary>
        /// Only the direct TextBox children of the input grid are checked. Boxes nested in other
        /// panels are skipped.
        /// </summary>
        private bool ivestuDuomenuTikrinimas(GroupBox container)
        {
            bool allFilled = true;
            foreach (TextBox textBox in ((Grid)container.Content).Children.OfType<TextBox>())
            {
                // Every box is visited, even after an empty one has been found, so that all empty
                // boxes get the red background.
                allFilled = tusciuTextBoxuPaieska(allFilled, textBox);
            }
            return allFilled;
        }

        private static bool tusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
        {
            // Disabled or hidden boxes count as filled. The glycol box while "Water" is chosen,
            // and the outlet box in "Rows" mode, may therefore be empty.
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
            {
                tb.Background = Brushes.Red;
                neraTusciu = false;
            }
            else
            {
                tb.ClearValue(Control.BackgroundProperty);
            }
            return neraTusciu;
        }

        private void schema(string s, int[] a)
        {
            // This overload places the real dimensions and sets the calculated flag.
            Uri uri = new Uri("ZendeNia;component/../schemos/" + s + ".xaml", UriKind.Relative);
            StreamResourceInfo resource = Application.GetResourceStream(uri);
            Viewbox viewbox = (Viewbox)XamlReader.Load(new XmlTextReader(resource.Stream));
            sketch.Child = viewbox;
            // The flag is set as soon as the dimensioned sketch is in place. From then on, any
            // input edit returns the window to the blank sketch.
            _paskaiciuota = true;
            dimensionTyping(viewbox, "d1", a[1].ToString());
            dimensionTyping(viewbox, "d2", a[2].ToString());
            // Some sketches show the same dimension twice, under a second name with a suffix. Both
            // names get the same value.
            dimensionTyping(viewbox, "d2_2", a[2].ToString());
            dimensionTyping(viewbox, "d3", a[3].ToString());
            dimensionTyping(viewbox, "d4", a[4].ToString());
            dimensionTyping(viewbox, "d5", a[5].ToString());
            dimensionTyping(viewbox, "d6", a[6].ToString());
            dimensionTyping(viewbox, "d7", a[7].ToString());
            dimensionTyping(viewbox, "d8", a[8].ToString());
            dimensionTyping(viewbox, "d9", a[9].ToString());
            dimensionTyping(viewbox, "d10", a[10].ToString());
            dimensionTyping(viewbox, "d11", a[11].ToString());
            dimensionTyping(viewbox, "d12", a[12].ToString());
            dimensionTyping(viewbox, "d13", a[13].ToString());
            dimensionTyping(viewbox, "d14", a[14].ToString());
            dimensionTyping(viewbox, "d14_14", a[14].ToString());
            dimensionTyping(viewbox, "d15", a[15].ToString());
            dimensionTyping(viewbox, "d16", a[16].ToString());
            dimensionTyping(viewbox, "d17", a[17].ToString());
            dimensionTyping(viewbox, "DE", "DROP ELIMINATOR");
            dimensionTyping(viewbox, "id", "");
        }

        private void schema(string s)
        {
            Uri uri = new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative);
            // Sketch names are built from the input choices. If no matching resource exists, the
            // current sketch stays as it is instead of failing.
            try
            {
                StreamResourceInfo resource = Application.GetResourceStream(uri);
                Viewbox viewbox = (Viewbox)XamlReader.Load(new XmlTextReader(resource.Stream));
                sketch.Child = viewbox;
                dimensionTyping(viewbox, "d1", string.Empty);
                dimensionTyping(viewbox, "d2", string.Empty);
                dimensionTyping(viewbox, "d2_2", string.Empty);
                dimensionTyping(viewbox, "d3", string.Empty);
                dimensionTyping(viewbox, "d4", string.Empty);
                dimensionTyping(viewbox, "d5", string.Empty);
                dimensionTyping(viewbox, "d6", string.Empty);
                dimensionTyping(viewbox, "d7", string.Empty);
                dimensionTyping(viewbox, "d8", string.Empty);
                dimensionTyping(viewbox, "d9", string.Empty);
                dimensionTyping(viewbox, "d10", string.Empty);
                dimensionTyping(viewbox, "d11", string.Empty);
                dimensionTyping(viewbox, "d12", string.Empty);
                dimensionTyping(viewbox, "d13", string.Empty);
                dimensionTyping(viewbox, "d14", string.Empty);
                dimensionTyping(viewbox, "d14_14", string.Empty);
                dimensionTyping(viewbox, "d15", string.Empty);
                dimensionTyping(viewbox, "d16", string.Empty);
                dimensionTyping(viewbox, "d17", string.Empty);
                dimensionTyping(viewbox, "DE", "DROP ELIMINATOR");
                dimensionTyping(viewbox, "id", string.Empty);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This static copy is used for the printed offer. It does not touch any window, and it
        /// turns every outline in the sketch's "Clip" canvas black for print.
        /// </summary>
        public static Viewbox koiloKodasOutside(string s, int[] a)
        {
            Uri uri = new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative);
            StreamResourceInfo resource = Application.GetResourceStream(uri);
            Viewbox viewbox = (Viewbox)XamlReader.Load(new XmlTextReader(resource.Stream));
            dimensionTyping(viewbox, "d1", a[1].ToString());
            dimensionTyping(viewbox, "d2", a[2].ToString());
            dimensionTyping(viewbox, "d2_2", a[2].ToString());
            dimensionTyping(viewbox, "d3", a[3].ToString());
            dimensionTyping(viewbox, "d4", a[4].ToString());
            dimensionTyping(viewbox, "d5", a[5].ToString());
            dimensionTyping(viewbox, "d6", a[6].ToString());
            dimensionTyping(viewbox, "d7", a[7].ToString());
            dimensionTyping(viewbox, "d8", a[8].ToString());
            dimensionTyping(viewbox, "d9", a[9].ToString());
            dimensionTyping(viewbox, "d10", a[10].ToString());
            dimensionTyping(viewbox, "d11", a[11].ToString());
            dimensionTyping(viewbox, "d12", a[12].ToString());
            dimensionTyping(viewbox, "d13", a[13].ToString());
            dimensionTyping(viewbox, "d14", a[14].ToString());
            dimensionTyping(viewbox, "d14_14", a[14].ToString());
            dimensionTyping(viewbox, "d15", a[15].ToString());
            dimensionTyping(viewbox, "d16", a[16].ToString());
            dimensionTyping(viewbox, "d17", a[17].ToString());
            dimensionTyping(viewbox, "DE", "DROP ELIMINATOR");
            dimensionTyping(viewbox, "id", "");
            // The print sketch must contain a Canvas named "Clip", otherwise the loop below fails
            // on null.
            Canvas clip = (Canvas)viewbox.FindName("Clip");
            foreach (System.Windows.Shapes.Path path in clip.Children.OfType<System.Windows.Shapes.Path>())
            {
                path.Stroke = Brushes.Black;
            }
            return viewbox;
        }

        private static void dimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            // Names missing from a sketch are skipped, so the same list of labels works for every
            // sketch layout.
            TextBlock textBlock = (TextBlock)result.FindName(textBlockName);
            if (textBlock != null)
            {
                Run run = new Run(newText);
                textBlock.Inlines.Clear();
                textBlock.Inlines.Add(run);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Key names are collected one after another and compared with a fixed sequence. A
            // wrong key, or a run longer than the sequence, starts the match over from empty. The
            // wrong key itself is not kept as a new first letter.
            _easter += e.Key.ToString();
            string secret = "TRALIWALI";
            if (_easter.Length > secret.Length)
            {
                _easter = string.Empty;
                return;
            }
            if (_easter != secret.Substring(0, _easter.Length))
            {
                _easter = string.Empty;
                return;
            }
            if (_easter == secret)
            {
                _easter = string.Empty;
                notificationWindow notification = new notificationWindow("a", "egg");
                notification.Show();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            flowRateValue.Focus();
        }

        private int getCoilCode()
        {
            return 1;
        }

        private void sketch_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_paskaiciuota)
            {
                string code = sketchCode();
                schema(code);
            }
        }

        /// <summary>
        /// The code is the same for every input, so the blank sketch before a calculation is always
        /// the same drawing.
        /// </summary>
        private string sketchCode()
        {
            StringBuilder code = new StringBuilder();
            code.Append("h2o");
            code.Append("-");
            code.Append("m1");
            code.Append("-");
            code.Append("xx");
            code.Append("-");
            code.Append("cxx");
            code.Append("-");
            code.Append("1cir");
            code.Append("-");
            code.Append("1h");
            code.Append("-");
            code.Append("is1");
            return code.ToString();
        }

        private TextBox FindTextBox(DependencyObject d)
        {
            TextBox textBox = d as TextBox;
            if (d != null && textBox == null)
            {
                int count = VisualTreeHelper.GetChildrenCount(d);
                for (int i = 0; i < count; i++)
                {
                    textBox = FindTextBox(VisualTreeHelper.GetChild(d, i));
                    if (textBox != null)
                        break;
                }
            }
            return textBox;
        }

        private void help_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("manual.pdf");
        }

        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();
            openFile.Filter = "ZendeNia FIles|*.acoil";
            openFile.Title = "Open ZendeNia project";

            if (openFile.ShowDialog() == true && openFile.FileName != string.Empty)
            {
                NuskaitomFaila(openFile.FileName);
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.Filter = "ZendeNia FIles|*.acoil";
            saveFile.Title = "Save ZendeNia project";

            if (saveFile.ShowDialog() == true && saveFile.FileName != string.Empty)
            {
                IssaugomFaila(saveFile.FileName);
            }
        }

        /// <summary>
        /// Writes the current inputs to a project file (DataContractSerializer XML of
        /// DorlaniaProductSaver, wt=ap).
        /// </summary>
        private void IssaugomFaila(string failas)
        {
            // Combo choices are saved as indices and numeric fields as raw text in the current
            // culture, as in WaterCoil. The Heating and refrigerant fields of the saver belong to
            // no control of this window: they stay null and are left out of the file.
            var saveas = new Classes_etc.DorlaniaProductSaver(productGroup.SelectedIndex, DorlaniaProductsList.SelectedIndex, flowRateDimensions.SelectedIndex, flowRateValue.Text, null, airInletTempValue.Text, null, airInletRelHumValue.Text, null, outletParameter.SelectedIndex, airOutlTempCapacityRowsValue.Text, null, waterInletTempValue.Text, null, waterOutTempFlow.SelectedIndex, waterOutletTempFlowValue.Text, null, fluidTypeValue.SelectedIndex, glycol.Text, atmPressureValue.Text, null, null, null, null, null, null, null, 0, 0, flowVariant.SelectedIndex);

            DataContractSerializer serializer = new DataContractSerializer(saveas.GetType());
            using (Stream stream = File.Create(failas))
            {
                serializer.WriteObject(stream, saveas);
            }
        }

        /// <summary>
        /// Restores a saved project (StartWindow.ReadWindowsType opens ap files here). Returns
        /// silently when the file does not exist.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            if (File.Exists(failas) == false) return;

            DataContractSerializer serializer = new DataContractSerializer(typeof(Classes_etc.DorlaniaProductSaver));
            Classes_etc.DorlaniaProductSaver saved;
            using (Stream stream = File.OpenRead(failas))
            {
                saved = (Classes_etc.DorlaniaProductSaver)serializer.ReadObject(stream);
            }

            // The group fills the product list, as its DropDownClosed does, and choosing the product
            // loads its catalogue defaults; the saved values then replace them. Type selectors are
            // set before their values, because their change handlers reset limits and texts.
            productGroup.SelectedIndex = saved.ProductGroup;
            fillProductsList();
            DorlaniaProductsList.SelectedIndex = saved.DorlaniaProductsList;
            flowRateDimensions.SelectedIndex = saved.FlowRateDim;

            // Both separators are mapped to the current culture's decimal separator, so files
            // saved under another culture still parse.
            flowRateValue.Text = Classes_etc.ProjectSaver.LocalNumber(saved.AirFlowRate);
            airInletTempValue.Text = Classes_etc.ProjectSaver.LocalNumber(saved.AirInletTemp);
            airInletRelHumValue.Text = Classes_etc.ProjectSaver.LocalNumber(saved.AirInletRH);
            outletParameter.SelectedIndex = saved.OutletParameter;
            airOutlTempCapacityRowsValue.Text = Classes_etc.ProjectSaver.LocalNumber(saved.OutlTempCapacityRowsValue);
            waterInletTempValue.Text = Classes_etc.ProjectSaver.LocalNumber(saved.WaterInletTemp);
            waterOutTempFlow.SelectedIndex = saved.WaterOutParameter;
            waterOutletTempFlowValue.Text = Classes_etc.ProjectSaver.LocalNumber(saved.WaterOutValue);

            fluidTypeValue.SelectedIndex = saved.FluidType;
            glycol.Text = saved.GlycolRatio;
            atmPressureValue.Text = Classes_etc.ProjectSaver.LocalNumber(saved.AtmPressure);
            flowVariant.SelectedIndex = saved.FlowVariant;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Clicking anywhere on the window surface drags the window.
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (!Application.Current.Windows.OfType<DorlaniaProduct>().Any(w => w != this))
                con.Close();
        }

        private void fluidTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (glycol == null)
                return;

            if (fluidTypeValue.SelectedIndex == 0)
            {
                glycol.Text = "0";
                glycol.IsEnabled = false;
                return;
            }
            glycol.IsEnabled = true;
        }

        private void setDocument(DorlaniaWaterCoil koilas)
        {
            string settingsPath = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            // settings.xml must sit next to the executable. It also needs root/report/name, notes,
            // offer, reference (each with a value child) and showPrice, or the lookups below fail
            // on null.
            FileStream settingsStream = new FileStream(settingsPath, FileMode.Open, FileAccess.Read, FileShare.None);
            StreamReader settingsReader = new StreamReader(settingsStream);
            string settingsText = settingsReader.ReadToEnd();
            settingsStream.Close();
            XmlDocument settings = new XmlDocument();
            settings.XmlResolver = null;
            settings.LoadXml(settingsText);
            XmlNode nameNode = settings["root"]["report"]["name"]["value"];
            XmlNode notesNode = settings["root"]["report"]["notes"]["value"];
            XmlNode offerNode = settings["root"]["report"]["offer"]["value"];
            XmlNode referenceNode = settings["root"]["report"]["reference"]["value"];
            // A blank author name falls back to the Windows user name. The change is made only in
            // memory and is not saved back to the file.
            if (string.IsNullOrWhiteSpace(nameNode.InnerText))
                nameNode.InnerText = Environment.UserName;

            ResourceDictionary res = Application.Current.Resources.MergedDictionaries[2];
            bool heating = koilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW;
            FontFamily fontFamily;
            int fontSize = 12;
            // Calibri is used when installed, otherwise Times New Roman. The slogan font size
            // below is tuned to whichever one was picked.
            if (System.Drawing.FontFamily.Families.Select(f => f.Name).Where(f => f == "Calibri").Count() == 1)
                fontFamily = new FontFamily("Calibri");
            else
                fontFamily = new FontFamily("Times New Roman");

            MemoryStream packageStream = new MemoryStream();
            Package package = Package.Open(packageStream, FileMode.Create, FileAccess.ReadWrite);
            Uri packageUri = new Uri("pack://InMemoryDocument.xps");
            // PackageStore refuses a URI that is already registered. The package from an earlier
            // report is removed first, so this method can run more than once.
            PackageStore.RemovePackage(packageUri);
            PackageStore.AddPackage(packageUri, package);
            XpsDocument xpsDocument = new XpsDocument(package, CompressionOption.Fast, packageUri.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDocument);

            flowDocument = new FlowDocument();
            // A4 at 96 units per inch: 210 mm / 25.4 × 96 ≈ 793.7 and 297 mm / 25.4 × 96 ≈ 1122.5.
            flowDocument.PageWidth = 793.7007874015748;
            flowDocument.PageHeight = 1122.51968503937;
            // A column as wide as the page keeps the document in one column.
            flowDocument.ColumnWidth = flowDocument.PageWidth;
            // The left margin is 72 units (0.75 inch); the other three are 28.8 units (0.3 inch).
            flowDocument.PagePadding = new Thickness(72, 28.799999999999997, 28.799999999999997, 28.799999999999997);

            // logo
            Paragraph logoParagraph = new Paragraph();
            logoParagraph.Margin = new Thickness(0);
            logoParagraph.TextAlignment = TextAlignment.Right;
            InlineUIContainer logoContainer = new InlineUIContainer();
            Canvas logo = (Canvas)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative)).Stream));
            logoContainer.Child = logo;
            logoParagraph.Inlines.Add(logoContainer);

            Paragraph sloganParagraph = new Paragraph(new Run("VĖDINIMO ĮRANGA • VENTILĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            sloganParagraph.Margin = new Thickness(0);
            sloganParagraph.TextAlignment = TextAlignment.Center;
            sloganParagraph.FontFamily = fontFamily;
            if (fontFamily.Source == "Calibri")
                sloganParagraph.FontSize = 7;
            else
                sloganParagraph.FontSize = 6;
            sloganParagraph.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));

            // offer header
            Table headerTable = new Table();
            headerTable.Margin = new Thickness(0, 7, 0, 0);
            headerTable.FontFamily = fontFamily;
            headerTable.FontSize = fontSize;
            headerTable.CellSpacing = 5;
            for (int i = 0; i < 7; i++)
                headerTable.Columns.Add(new TableColumn());
            headerTable.Columns[0].Width = new GridLength(110);
            headerTable.Columns[1].Width = new GridLength(150);
            headerTable.Columns[2].Width = new GridLength(130);
            headerTable.Columns[3].Width = new GridLength(90);
            headerTable.Columns[4].Width = new GridLength(60);
            headerTable.Columns[5].Width = new GridLength(55);
            headerTable.Columns[6].Width = new GridLength(50);
            headerTable.RowGroups.Add(new TableRowGroup());

            headerTable.RowGroups[0].Rows.Add(new TableRow());
            TableRow row = headerTable.RowGroups[0].Rows[0];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOffer"].ToString()))));
            row.Cells[0].Name = "repOffer";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            row.Cells[0].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(offerNode.InnerText))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repReference"].ToString()))));
            row.Cells[2].Name = "repReference";
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells[2].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(referenceNode.InnerText))));
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPrice"].ToString()))));
            row.Cells[4].Name = "repPrice";
            row.Cells[4].TextAlignment = TextAlignment.Right;
            // The list price is prime cost × koefW × priceFactor, all three read from the
            // settings.
            double price = Properties.Settings.Default.primeCost * Properties.Settings.Default.koefW * Properties.Settings.Default.priceFactor;
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repEuro"].ToString()))));
            row.Cells[6].Name = "repEuro";

            headerTable.RowGroups[0].Rows.Add(new TableRow());
            row = headerTable.RowGroups[0].Rows[1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repNotes"].ToString()))));
            row.Cells[0].Name = "repNotes";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            // Line breaks in the notes become spaces, so the text wraps inside its spanned cell.
            row.Cells.Add(new TableCell(new Paragraph(new Run(notesNode.InnerText.Replace("\r", " ").Replace("\n", " ")))));
            row.Cells[1].ColumnSpan = 3;
            row.Cells[1].RowSpan = 2;
            // Coil types 1 and 2 get an extra note, but only in cooling mode.
            if (koilas.CoilType == 1 || koilas.CoilType == 2)
            {
                if (koilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.CW)
                    row.Cells[1].Blocks.Add(new Paragraph(new Run(res["repNoteInsulationCW"].ToString())));
            }
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repDiscount"].ToString()))));
            row.Cells[2].Name = "repDiscount";
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells[2].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.discount.ToString()))));
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            row.Cells[4].FontWeight = FontWeights.DemiBold;

            headerTable.RowGroups[0].Rows.Add(new TableRow());
            row = headerTable.RowGroups[0].Rows[2];
            row.Cells.Add(new TableCell());
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPrice"].ToString()))));
            row.Cells[1].Name = "repPrice";
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            // Applies the percentage discount. For example, a list price of 200 with a discount of
            // 15 gives 200 × 0.01 × 85 = 170.
            price *= 0.01 * (100 - Properties.Settings.Default.discount);
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[2].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repEuro"].ToString()))));
            row.Cells[3].Name = "repEuro";
            row.Cells[3].FontWeight = FontWeights.DemiBold;

            XmlNode showPriceNode = settings["root"]["report"]["showPrice"];
            // Any value other than "yes" (in any case) blanks the three price and discount
            // figures. Their labels stay in place.
            if (showPriceNode.InnerText.ToLower() != "yes")
            {
                // These cell indexes must follow the cell order built above. Adding a cell earlier
                // in a row moves the value that gets blanked.
                TableCell priceCell = headerTable.RowGroups[0].Rows[0].Cells[5];
                priceCell.Blocks.Clear();
                TableCell discountCell = headerTable.RowGroups[0].Rows[1].Cells[3];
                discountCell.Blocks.Clear();
                TableCell finalPriceCell = headerTable.RowGroups[0].Rows[2].Cells[2];
                finalPriceCell.Blocks.Clear();
            }

            headerTable.RowGroups[0].Rows.Add(new TableRow());
            row = headerTable.RowGroups[0].Rows[3];
            headerTable.RowGroups[0].Rows[3].FontWeight = FontWeights.Normal;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repWorkOut"].ToString()))));
            row.Cells[0].Name = "repWorkOut";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(nameNode.InnerText))));
            row.Cells.Add(new TableCell(new Paragraph(new Run("00001"))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repRelease"].ToString()))));
            row.Cells[4].Name = "repRelease";
            row.Cells[4].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(Assembly.GetExecutingAssembly().GetName().Version.ToString()))));
            row.Cells[5].ColumnSpan = 2;

            // performance parameters
            Table parametersTable = new Table();
            parametersTable.Margin = new Thickness(0);
            parametersTable.FontFamily = fontFamily;
            parametersTable.FontSize = fontSize;
            parametersTable.CellSpacing = 5;
            for (int i = 0; i < 5; i++)
                parametersTable.Columns.Add(new TableColumn());
            parametersTable.Columns[0].Width = new GridLength(110);
            parametersTable.Columns[1].Width = new GridLength(245);
            parametersTable.Columns[2].Width = new GridLength(100);
            parametersTable.Columns[3].Width = new GridLength(90);
            parametersTable.Columns[4].Width = new GridLength(110);
            parametersTable.RowGroups.Add(new TableRowGroup());

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[0];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell());
            row.Cells[0].ColumnSpan = 2;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repHeating"].ToString()))));
            row.Cells[1].Name = "repHeating";
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCooling"].ToString()))));
            row.Cells[2].Name = "repCooling";
            row.Cells[2].TextAlignment = TextAlignment.Right;

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[1];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repAir"].ToString()))));
            row.Cells[0].Name = "repAir";
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repActCapacity"].ToString()))));
            row.Cells[1].Name = "repActCapacity";
            row.Cells.Add(new TableCell());
            // Each value is written to the heating column or the cooling column, depending on the
            // mode. The other column stays empty but still present, so the columns keep lining up.
            if (heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.totalCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.totalCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repkW"].ToString()))));
            row.Cells[4].Name = "repkW";

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[2];
            row.Cells.Add(new TableCell());
            // This empty cell spans the ten air rows below it. Those rows therefore start with
            // their label in cell 0 and have one cell fewer.
            row.Cells[0].RowSpan = 10;
            row.Cells.Add(new TableCell());
            string reserveLabel;
            double reserve;
            // Reserve type 0 reports the safety on surface, type 1 the safety on capacity. Any
            // other type prints an empty label and 0.
            switch (koilas.ReserveType)
            {
                case 0:
                    reserveLabel = res["repSurfSaf"].ToString();
                    reserve = koilas.ReserveOnSurface;
                    row.Cells[1].Name = "repSurfSaf";
                    break;
                case 1:
                    reserveLabel = res["repSurfCap"].ToString();
                    reserve = koilas.ReserveOnCapacity;
                    row.Cells[1].Name = "repSurfCap";
                    break;
                default:
                    reserve = 0;
                    reserveLabel = string.Empty;
                    break;
            }
            row.Cells[1].Blocks.Add(new Paragraph(new Run(reserveLabel)));
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(reserve, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(reserve, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[3];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repShr"].ToString()))));
            row.Cells[0].Name = "repShr";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.sensibleCapacity / koilas.totalCapacity, 2, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.sensibleCapacity / koilas.totalCapacity, 2, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(""))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[4];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repAirFlowRate"].ToString()))));
            row.Cells[0].Name = "repAirFlowRate";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirVolumeFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirVolumeFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repAirFlowDimens"].ToString()))));
            row.Cells[3].Name = "repAirFlowDimens";

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[5];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repInletTemp"].ToString()))));
            row.Cells[0].Name = "repInletTemp";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirInT, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirInT, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[6];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repInletRh"].ToString()))));
            row.Cells[0].Name = "repInletRh";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirInRh, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirInRh, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[7];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOutletTemp"].ToString()))));
            row.Cells[0].Name = "repOutletTemp";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[8];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOutletRh"].ToString()))));
            row.Cells[0].Name = "repOutletRh";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirOutRh, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirOutRh, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[9];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repActAirVel"].ToString()))));
            row.Cells[0].Name = "repActAirVel";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repVelDimens"].ToString()))));
            row.Cells[3].Name = "repVelDimens";

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[10];
            if (heating)
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPresDrop"].ToString()))));
                row.Cells[0].Name = "repPresDrop";
            }
            else
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPresDropWetDry"].ToString()))));
                row.Cells[0].Name = "repPresDropWetDry";
            }
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.DryAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            // In cooling mode both air pressure drops are printed as "wet / dry".
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WetAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(koilas.DryAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPascal"].ToString()))));
            row.Cells[3].Name = "repPascal";

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[11];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCondWater"].ToString()))));
            row.Cells[0].Name = "repCondWater";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCondDimens"].ToString()))));
            row.Cells[3].Name = "repCondDimens";

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[12];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repFluid"].ToString()))));
            row.Cells[0].Name = "repFluid";
            row.Cells[0].FontWeight = FontWeights.DemiBold;
            string fluidName = string.Empty;
            string fluidFraction = string.Empty;
            row.Cells.Add(new TableCell());
            if (koilas.GlycolType == 0)
            {
                fluidName = res["repWater"].ToString();
                row.Cells[1].Name = "repWater";
                fluidFraction = "100";
            }
            else if (koilas.GlycolType == 2)
            {
                if (koilas.GlycolTypeExtended == 1)
                {
                    fluidName = res["repWaterEGVol"].ToString();
                    row.Cells[1].Name = "repWaterEGVol";
                    fluidFraction = Math.Round(koilas.GlycolVolumeFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
                else if (koilas.GlycolTypeExtended == 2)
                {
                    fluidName = res["repWaterEGMass"].ToString();
                    row.Cells[1].Name = "repWaterEGMass";
                    fluidFraction = Math.Round(koilas.GlycolMassFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
            }
            else if (koilas.GlycolType == 4)
            {
                if (koilas.GlycolTypeExtended == 3)
                {
                    fluidName = res["repWaterPGVol"].ToString();
                    row.Cells[1].Name = "repWaterPGVol";
                    fluidFraction = Math.Round(koilas.GlycolVolumeFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
                else if (koilas.GlycolTypeExtended == 4)
                {
                    fluidName = res["repWaterPGMass"].ToString();
                    row.Cells[1].Name = "repWaterPGMass";
                    fluidFraction = Math.Round(koilas.GlycolMassFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
            }
            row.Cells[1].Blocks.Add(new Paragraph(new Run(fluidName)));
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(fluidFraction)));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[3].Blocks.Add(new Paragraph(new Run(fluidFraction)));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[13];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell());
            // This cell spans the six fluid rows that follow, the same way the air block does
            // above.
            row.Cells[0].RowSpan = 6;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repInletTemp"].ToString()))));
            row.Cells[1].Name = "repInletTemp";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterInT, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterInT, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[14];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOutletTemp"].ToString()))));
            row.Cells[0].Name = "repOutletTemp";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[15];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repLiqFlowRate"].ToString()))));
            row.Cells[0].Name = "repLiqFlowRate";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repLiqFlowDimens"].ToString()))));
            row.Cells[3].Name = "repLiqFlowDimens";

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[16];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPresDrop"].ToString()))));
            row.Cells[0].Name = "repPresDrop";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.TotalCoilPd, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.TotalCoilPd, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repLiqPDDimens"].ToString()))));
            row.Cells[3].Name = "repLiqPDDimens";

            parametersTable.RowGroups[0].Rows.Add(new TableRow());
            row = parametersTable.RowGroups[0].Rows[17];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repActFluidVel"].ToString()))));
            row.Cells[0].Name = "repActFluidVel";
            row.Cells.Add(new TableCell());
            if (heating)
                row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            if (!heating)
                row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repVelDimens"].ToString()))));
            row.Cells[3].Name = "repVelDimens";

            // coil code
            Table codeTable = new Table();
            codeTable.Margin = new Thickness(0, 0, 0, 5);
            codeTable.FontFamily = fontFamily;
            codeTable.FontSize = fontSize;
            codeTable.CellSpacing = 5;
            for (int i = 0; i < 3; i++)
                codeTable.Columns.Add(new TableColumn());
            codeTable.Columns[0].Width = new GridLength(110);
            codeTable.Columns[1].Width = new GridLength(150);
            codeTable.Columns[2].Width = new GridLength(365);
            codeTable.RowGroups.Add(new TableRowGroup());
            codeTable.RowGroups[0].Rows.Add(new TableRow());
            row = codeTable.RowGroups[0].Rows[0];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repSketch"].ToString()))));
            row.Cells[0].Name = "repSketch";
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCoilCode"].ToString()))));
            row.Cells[1].Name = "repCoilCode";
            row.Cells.Add(new TableCell(new Paragraph(new Run(koilas.coilNomenclature))));
            row.Cells[2].FontWeight = FontWeights.Normal;

            // sketch
            Paragraph sketchParagraph = new Paragraph();
            sketchParagraph.Margin = new Thickness(0);
            sketchParagraph.TextAlignment = TextAlignment.Center;
            InlineUIContainer sketchContainer = new InlineUIContainer();
            // The array follows the same index layout as in calculate_Click. Index 0 is left at 0
            // because the print sketch does not read it.
            int[] dims = new int[19];
            dims[1] = koilas.OverallLength;
            dims[2] = koilas.TopBottomFlange;
            dims[3] = koilas.OverallHeight;
            dims[4] = koilas.FinnedHeight;
            dims[5] = koilas.DrenazoAtvamzdys;
            dims[6] = koilas.ConnectionLength;
            dims[7] = koilas.LeftRightFlange;
            dims[8] = koilas.FinnedLength;
            dims[9] = koilas.FlansasKolektorius;
            dims[10] = koilas.CasingDepthA;
            dims[11] = koilas.CasingDepthB;
            dims[12] = koilas.CasingDepthC;
            dims[13] = koilas.CasingDepthTotal;
            dims[14] = koilas.D14;
            dims[15] = koilas.D15;
            dims[16] = koilas.D16;
            dims[17] = koilas.D17;
            Viewbox sketchViewbox = koiloKodasOutside(koilas.SketchCode, dims);
            // The limits keep the sketch within the printable area of the A4 page.
            sketchViewbox.MaxWidth = 675;
            sketchViewbox.MaxHeight = 380;
            sketchContainer.Child = sketchViewbox;
            sketchParagraph.Inlines.Add(sketchContainer);

            // technical features
            Table featuresTable = new Table();
            featuresTable.Margin = new Thickness(0);
            featuresTable.FontFamily = fontFamily;
            featuresTable.FontSize = fontSize;
            featuresTable.CellSpacing = 5;
            for (int i = 0; i < 8; i++)
                featuresTable.Columns.Add(new TableColumn());
            featuresTable.Columns[0].Width = new GridLength(110);
            featuresTable.Columns[1].Width = new GridLength(45);
            featuresTable.Columns[2].Width = new GridLength(80);
            featuresTable.Columns[3].Width = new GridLength(40);
            featuresTable.Columns[4].Width = new GridLength(170);
            featuresTable.Columns[5].Width = new GridLength(45);
            featuresTable.Columns[6].Width = new GridLength(40);
            featuresTable.Columns[7].Width = new GridLength(110);
            featuresTable.RowGroups.Add(new TableRowGroup());

            featuresTable.RowGroups[0].Rows.Add(new TableRow());
            row = featuresTable.RowGroups[0].Rows[0];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repConnections"].ToString()))));
            row.Cells[0].Name = "repConnections";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[1].ColumnSpan = 3;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repTechnFeatures"].ToString()))));
            row.Cells[2].Name = "repTechnFeatures";
            row.Cells[2].TextAlignment = TextAlignment.Right;

            featuresTable.RowGroups[0].Rows.Add(new TableRow());
            row = featuresTable.RowGroups[0].Rows[1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repInlet"].ToString()))));
            row.Cells[0].Name = "repInlet";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            // The connection sizes are cut from the end of the coil code. The inlet is the text
            // between the last '-' and the last '/', and the outlet is the text after that '/'. If
            // the code has no '/' after its last '-', Substring throws.
            int dashIndex = koilas.coilNomenclature.LastIndexOf("-");
            int slashIndex = koilas.coilNomenclature.LastIndexOf("/");
            string inletThread = "pipe thread EN10226 " + koilas.coilNomenclature.Substring(dashIndex + 1, slashIndex - dashIndex - 1);
            string outletThread = "pipe thread EN10226 " + koilas.coilNomenclature.Substring(slashIndex + 1);
            row.Cells.Add(new TableCell(new Paragraph(new Run(inletThread))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells[1].ColumnSpan = 3;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repWeight"].ToString()))));
            row.Cells[2].Name = "repWeight";
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilas.weight, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repWeightDimens"].ToString()))));
            row.Cells[4].Name = "repWeightDimens";

            featuresTable.RowGroups[0].Rows.Add(new TableRow());
            row = featuresTable.RowGroups[0].Rows[2];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOutlet"].ToString()))));
            row.Cells[0].Name = "repOutlet";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(outletThread))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells[1].ColumnSpan = 3;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repIntVolume"].ToString()))));
            row.Cells[2].Name = "repIntVolume";
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilas.internalVolume, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repIntVolumeDimens"].ToString()))));
            row.Cells[4].Name = "repIntVolumeDimens";

            featuresTable.RowGroups[0].Rows.Add(new TableRow());
            row = featuresTable.RowGroups[0].Rows[3];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repMaterials"].ToString()))));
            row.Cells[0].Name = "repMaterials";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repExchSurface"].ToString()))));
            row.Cells[4].Name = "repExchSurface";
            row.Cells[4].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilas.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[5].TextAlignment = TextAlignment.Right;
            row.Cells[5].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repExchSurfaceDimens"].ToString()))));
            row.Cells[6].Name = "repExchSurfaceDimens";

            featuresTable.RowGroups[0].Rows.Add(new TableRow());
            row = featuresTable.RowGroups[0].Rows[4];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repTubesManifold"].ToString()))));
            row.Cells[0].Name = "repTubesManifold";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repFines"].ToString()))));
            row.Cells[2].Name = "repFines";
            row.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repMaxAllPress"].ToString()))));
            row.Cells[4].Name = "repMaxAllPress";
            row.Cells[4].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("21"))));
            row.Cells[5].TextAlignment = TextAlignment.Right;
            row.Cells[5].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repMaxAllPressDimens"].ToString()))));
            row.Cells[6].Name = "repMaxAllPressDimens";
            row.Cells.Add(new TableCell(new Paragraph(new Run("PED 97/23/CE"))));

            featuresTable.RowGroups[0].Rows.Add(new TableRow());
            row = featuresTable.RowGroups[0].Rows[5];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repFrame"].ToString()))));
            row.Cells[0].Name = "repFrame";
            row.Cells[0].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repConnections2"].ToString()))));
            row.Cells[2].Name = "repConnections2";
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repBrass"].ToString()))));
            row.Cells[3].Name = "repBrass";
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repMinMaxTemp"].ToString()))));
            row.Cells[4].Name = "repMinMaxTemp";
            row.Cells[4].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("-21 / 100"))));
            row.Cells[5].TextAlignment = TextAlignment.Right;
            row.Cells[5].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            // separator lines
            Paragraph separator1 = new Paragraph();
            separator1.Margin = new Thickness(0, 5, 0, 5);
            separator1.Padding = new Thickness(0);
            separator1.BorderThickness = new Thickness(0, 0, 0, 1);
            separator1.BorderBrush = Brushes.Black;
            separator1.FontSize = 1;
            Paragraph separator2 = new Paragraph();
            separator2.Margin = new Thickness(0, 5, 0, 5);
            separator2.Padding = new Thickness(0);
            separator2.BorderThickness = new Thickness(0, 0, 0, 1);
            separator2.BorderBrush = Brushes.Black;
            separator2.FontSize = 1;
            Paragraph separator3 = new Paragraph();
            separator3.Margin = new Thickness(0, 5, 0, 5);
            separator3.Padding = new Thickness(0);
            separator3.BorderThickness = new Thickness(0, 0, 0, 1);
            separator3.BorderBrush = Brushes.Black;
            separator3.FontSize = 1;

            // The order of the blocks here is the order on the page.
            flowDocument.Blocks.Add(logoParagraph);
            flowDocument.Blocks.Add(sloganParagraph);
            flowDocument.Blocks.Add(headerTable);
            flowDocument.Blocks.Add(separator1);
            flowDocument.Blocks.Add(parametersTable);
            flowDocument.Blocks.Add(separator2);
            flowDocument.Blocks.Add(codeTable);
            flowDocument.Blocks.Add(sketchParagraph);
            flowDocument.Blocks.Add(separator3);
            flowDocument.Blocks.Add(featuresTable);

            // The document is paginated into the in-memory XPS package before the Report window
            // takes it. The package is closed only after the window has been shown.
            writer.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
            rp = new Report(xpsDocument, flowDocument, this);
            rp.Show();
            xpsDocument.Close();
        }

        public static string getDocumentAsXaml(IDocumentPaginatorSource flowDocument)
        {
            return XamlWriter.Save(flowDocument);
        }

        private void exportToPdf(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
            dialog.DefaultExt = "pdf";
            dialog.AddExtension = true;
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                MemoryStream stream = new MemoryStream();
                Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
                XpsDocument xpsDocument = new XpsDocument(package);
                XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
                writer.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
                xpsDocument.Close();
                package.Close();
                PdfSharp.Xps.XpsModel.XpsDocument pdfSource = PdfSharp.Xps.XpsModel.XpsDocument.Open(stream);
                // A name without a .pdf extension is saved with .pdf instead, and the converted
                // file is then opened with the default viewer.
                if (Path.GetExtension(dialog.FileName).ToLower() == ".pdf")
                {
                    PdfSharp.Xps.XpsConverter.Convert(pdfSource, dialog.FileName, 0);
                }
                else
                {
                    dialog.FileName = Path.ChangeExtension(dialog.FileName, "pdf");
                    PdfSharp.Xps.XpsConverter.Convert(pdfSource, dialog.FileName, 0);
                }
                Process.Start(dialog.FileName);
            }
        }

        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            // Hides the toolbar's overflow button and removes its inner margin. The part names are
            // the ones used by the standard ToolBar template.
            FrameworkElement overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
                overflowGrid.Visibility = Visibility.Collapsed;

            FrameworkElement mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
                mainPanelBorder.Margin = new Thickness(0);
        }

        private T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++)
            {
                // dynamic lets GetValue be called on any visual child without a cast.
                dynamic child = VisualTreeHelper.GetChild(parent, i);
                string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                if (controlName == name)
                    return child as T;

                T result = FindVisualChildByName<T>(child, name);
                if (result != null)
                    return result;
            }
            return default(T);
        }

        private void projectDetails(object sender, ExecutedRoutedEventArgs e)
        {
            reportDetails details = new reportDetails(this);
            details.ShowDialog();
        }

        private void flowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (flowRateValue == null)
                return;

            if (flowRateDimensions.SelectedIndex == 0)
            {
                // All three limits come to the same air flow: 90000 m³/h, which equals 25 m³/s and
                // 25000 l/s.
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 90000);
                return;
            }
            if (flowRateDimensions.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25);
                return;
            }
            if (flowRateDimensions.SelectedIndex == 2)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25000);
            }
        }

        private void waterOutTempFlow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (waterOutletTempFlowValue == null)
                return;

            if (waterOutTempFlow.SelectedIndex == 0)
            {
                // The limits depend on the meaning of the box: a temperature from -30 to 100 °C,
                // or a flow rate from 0 to 150000.
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -30);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 100);
                return;
            }
            if (waterOutTempFlow.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 150000);
            }
        }

        private void DorlaniaProductsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DorlaniaProductsList.SelectedItem == null)
                return;

            SQLiteCommand selectCommand = new SQLiteCommand();
            selectCommand.Connection = con;
            selectCommand.CommandText = "SELECT * FROM ProductData WHERE name = @name";
            selectCommand.Parameters.AddWithValue("@name", (string)DorlaniaProductsList.SelectedItem);
            SQLiteDataReader reader = selectCommand.ExecuteReader();
            reader.Read();

            // The catalogue values are in m³/h and describe an outlet temperature and a fluid
            // outlet temperature, so the unit and mode selectors are reset to match them.
            flowRateDimensions.SelectedIndex = 0;
            flowRateValue.Text = reader["flow"].ToString();
            airInletTempValue.Text = reader["airintemp"].ToString();
            airInletRelHumValue.Text = reader["airinrh"].ToString();
            // Capacity mode is switched back to outlet temperature. "Rows" mode is kept, because
            // it does not use the value from the box.
            outletParameter.SelectedIndex = outletParameter.SelectedIndex == 1 ? 0 : outletParameter.SelectedIndex;
            airOutlTempCapacityRowsValue.Text = reader["airouttemp"].ToString();
            waterInletTempValue.Text = reader["waterintemp"].ToString();
            waterOutTempFlow.SelectedIndex = 0;
            waterOutletTempFlowValue.Text = reader["waterouttemp"].ToString();
            reader.Close();
        }

        private void productGroup_DropDownClosed(object sender, EventArgs e)
        {
            fillProductsList();
        }

        private void outletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (airOutlTempCapacityRowsValue == null)
                return;

            switch (outletParameter.SelectedIndex)
            {
                case 0:
                case 1:
                    airOutlTempCapacityRowsValue.IsEnabled = true;
                    break;
                case 2:
                    airOutlTempCapacityRowsValue.IsEnabled = false;
                    break;
            }
        }

        private void reportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // setDocument already shows the report window. This call brings the same window
            // forward again. Another window's calculation may have stored its own prime cost since.
            Properties.Settings.Default.primeCost = (double)awc.price;
            setDocument(awc);
            rp.Show();
        }

        private void expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            if (resultsExpander == null || sketchExpander == null)
                return;

            // The results panel takes the free width only when the sketch is collapsed. An
            // expanded sketch always takes the star width itself.
            if (resultsExpander.IsExpanded && !sketchExpander.IsExpanded)
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            else
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);

            if (sketchExpander.IsExpanded)
            {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                return;
            }
            expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
        }

        private void factoryReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            CommonCoilCalculation.RefrigerantStepsConfiguration stepsConfiguration;
            // A coil with two headers is sent to the factory report as a two-step configuration;
            // any other count is sent as one step.
            if (awc.headerCount == 2)
                stepsConfiguration = CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL;
            else
                stepsConfiguration = CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep;

            Classes_etc.FactoryReport factoryReport = new Classes_etc.FactoryReport(awc.coilNomenclature, stepsConfiguration, awc.ConnectionLength, "");
            factoryReport.MakeReport(this);
        }
    }
}
