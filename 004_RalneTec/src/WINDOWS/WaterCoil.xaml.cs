using System;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using Elysium.Controls;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using PdfSharp.Xps;
using Elysium;
using RalneTec.Classes_etc;
using System.Windows.Media.Effects;
using System.Diagnostics;
using Window = System.Windows.Window;


namespace RalneTec
{
    /// <summary>
    /// Interaction logic for WaterCoil.xaml
    /// </summary>
    public partial class WaterCoil : Elysium.Controls.Window
    {
        private string _easter;
        private bool _paskaiciuota;

        private Report rp;
        private CalcCoil.DorlaniaWaterCoil awc;

        public FlowDocument flowDocument;
              
      

        static WaterCoil()
        {
            // These are class handlers, so they fire for every TextBox, CheckBox and ComboBox in
            // the application, not just this window. They are registered once and passed on to
            // the WaterCoil that owns the sender.
            EventManager.RegisterClassHandler(typeof(TextBox), TextBoxBase.TextChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as WaterCoil)?.AnyTextBox_OnTextChanged(s, e)));
            EventManager.RegisterClassHandler(typeof(CheckBox), ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as WaterCoil)?.AnyCheckBox_OnChecked(s, e)));
            EventManager.RegisterClassHandler(typeof(ComboBox), Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as WaterCoil)?.AnyComboBox_OnSelectionChanged(s, e)));
            EventManager.RegisterClassHandler(typeof(TextBox), TextBox.GotFocusEvent, new RoutedEventHandler(AnyTextBox_OnGotFocus));
            // Passing true for handledEventsToo lets keys that the focused control already handled
            // still reach the key-sequence check.
            EventManager.RegisterClassHandler(typeof(Window), KeyDownEvent, new KeyEventHandler((s, e) => (s as WaterCoil)?.Window_KeyDown(s, e)), true);
        }

        public WaterCoil()
        {
            InitializeComponent();
        }

        /// <summary>
        /// After a successful calculation, any selection change in this window hides the results
        /// and redraws the sketch without dimensions.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            
                // _paskaiciuota is true only while the shown results match the inputs. Before the
                // first calculation there is nothing to invalidate.
                if (_paskaiciuota)
                {
                    ComboBox senderOfComboBox = (ComboBox)sender;
                    var parentOfComboBox = GetParentWindow(senderOfComboBox);
                    // The class handler also runs for combo boxes in other windows. Matching on
                    // the type name keeps those windows from resetting this one.
                    if (parentOfComboBox != null && parentOfComboBox.GetType().Name == "WaterCoil")
                    {
                        anyChanges();
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
         
                else
                {
                    return;
                }
        }

        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {

            if (_paskaiciuota)
            {
                CheckBox senderOfCheckBox = (CheckBox)sender;
                var parentOfCheckBox = GetParentWindow(senderOfCheckBox);
                if (parentOfCheckBox != null && parentOfCheckBox.GetType().Name == "WaterCoil")
                {
                    anyChanges();
                }
            }
        }
        
        
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            
                // The result boxes are read-only and are filled by setResults. Excluding them
                // keeps that filling from counting as a user edit and resetting the results it
                // just wrote.
                if (_paskaiciuota && !((TextBox)sender).IsReadOnly)
                {
                    TextBox sender1 = (TextBox) sender;
                    if (sender1.IsReadOnly==false){
                    var parentOfTextBox = GetParentWindow(sender1);
                    if (parentOfTextBox != null && parentOfTextBox.GetType().Name == "WaterCoil")
                    {

                        anyChanges();
                    }
                    }
                }
        }
                
        /// <summary>
        /// Walks up the visual tree until it reaches a Window. It returns null when the element is
        /// not attached to a visual tree, for example content that is not currently displayed.
        /// </summary>
        public static Window GetParentWindow(DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            if (parent == null)
            {
                return null;
            }

            var window = parent as Window;
            if (window != null)
            {
                return window;
            }
            else
            {
                return GetParentWindow(parent);
            }
        }
        /// <summary>
        /// The flag is cleared first. The one-argument schema overload never sets it back, so later
        /// edits do not run this again until the next successful calculation.
        /// </summary>
        private void anyChanges()
        {
        
                _paskaiciuota = false;
                String kodas = sketchCode();
                schema(kodas);
                resultsExpander.IsExpanded = false;
                resultsExpander.IsEnabled = false;

            
        }

        private static void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox s = (TextBox)sender;
            s.SelectAll();
        }

        private void coilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (coilHeightValue == null)
            { return; }


            // Overall height allows 220 to 2480 mm and has no separate flange choice. Finned
            // height allows 180 to 2400 mm and enables the flange selector.
            if (coilHeightType.SelectedItem == overalHeight)
            {
                topbottomFlangeValue.SelectedIndex = -1;
                topbottomFlangeValue.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 2480  );
                
            }
            else if (coilHeightType.SelectedItem == finnedHeight)
            {
                
                // CWT and DE variants keep the flange selector disabled, and their flange is
                // forced to 40 in calculate_Click.
                if (coilTypeValue.SelectedItem != H2OM1CWT && coilTypeValue.SelectedItem != H2OM1CDE)
                {
                    // Index 2 is the "150" item of the flange list.
                    topbottomFlangeValue.SelectedIndex = 2;
                    topbottomFlangeValue.IsEnabled = true;
                }
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 2400);



           }

            availableCircuitCalc();
        }

        /// <summary>
        /// Reads every input, checks fluid temperatures, runs the coil calculation and then either
        /// shows the results and dimensioned sketch or shows the calculator's error message and
        /// redraws the blank sketch.
        /// </summary>
        private void calculate_Click(object sender, RoutedEventArgs e)
        {

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {

                //Tikrinam ar nera tusciu langeliu su privalomomis ivesti reiksmemis
                if (!ivestuDuomenuTikrinimas())
                {
                    string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string description = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];

                    var errorWindow = new MessageDialog(title,description, Left, Top, ActualWidth, ActualHeight, WindowState);
                    errorWindow.Owner = this;

                    Mouse.OverrideCursor = Cursors.Arrow;
                    errorWindow.ShowDialog();
                    Mouse.OverrideCursor = null;

                    return;
                }



                int nominalHeight = int.Parse(coilHeightValue.Text);
                int nominalHeightType = coilHeightType.SelectedIndex;

                int nominalLength = int.Parse(coilLengthValue.Text);
                int nominalLengthType = coilLengthType.SelectedIndex;

                // Column 1 of FinPitches holds the pitch value for the selected combo index.
                double finPitch = CalcCoil.CommonCoilCalculation.FinPitches[finPitchValue.SelectedIndex,1];

                int finPitchHold = Convert.ToInt32(holFinPitch.IsChecked);

                double airFlowRate = 0;
                // Normalises air flow to m³/h. For example, 2 m³/s × 3600 = 7200 m³/h, and 500 l/s
                // × 3.6 = 1800 m³/h.
                switch (flowRateDimensions.SelectedIndex)
                {
                    case 0:
                        {
                            airFlowRate = double.Parse(flowRateValue.Text);
                            break;
                        }

                    case 1:
                        {
                            airFlowRate = double.Parse(flowRateValue.Text) * 3600;
                            break;
                        }

                    case 2:
                        {
                            airFlowRate = double.Parse(flowRateValue.Text) * 3.6;
                            break;
                        }


                }

                double airInletTemp = double.Parse(airInletTempValue.Text);
                double airInletRelHum = double.Parse(airInletRelHumValue.Text);
                double outletParameter1 = double.Parse(airOutlTempCapacityRowsValue.Text);

                int outletParameter = this.outletParameter.SelectedIndex;

                double waterInletTemp = double.Parse(waterInletTempValue.Text);

                double waterOutletTempFlow = double.Parse(waterOutletTempFlowValue.Text);

                int waterOutParameter = waterOutTempFlow.SelectedIndex;

                double pdValue = 0;
                int circuitValue = 0;
                // Outlet modes 0 and 1 (temperature, capacity) use the pressure-drop limit. Mode 2
                // (number of rows) uses the circuit count instead.
                if (outletParameter == 0 || outletParameter == 1)
                {
                    pdValue = double.Parse(PDValue.Text);
                }
                else
                {
                    circuitValue = int.Parse(CircuitsValue.Text);
                }

                
                double connectionSize = 0;
                // Index 0 is "Auto" and leaves connectionSize at 0. Other indices are shifted by
                // one into the ConnectionSizes table.
                if (coilConnection.SelectedIndex != 0)
                {
                    connectionSize = CalcCoil.CommonCoilCalculation.ConnectionSizes[coilConnection.SelectedIndex-1,1];
                }



                #region Papildomi parametrai
                int geometryvar = geometryType.SelectedIndex;
                int type = coilTypeValue.SelectedIndex;
                int neto = 0;
                // When no flange item is selected, TryParse leaves neto at 0.
                int.TryParse(topbottomFlangeValue.Text, out neto);

                // Coil type indices 1 and 2 are the CWT and DE variants. They always use a 40 mm
                // flange.
                if (type == 1 || type == 2)
                {
                    neto = 40;
                }

    

                int minConnLength = 150;
                int.TryParse(connectionLength.Text, out minConnLength);


                // Index 0 of the freeze sensor list is "Yes".
                bool freezeVar = freezSensorValue.SelectedIndex == 0 ? true : false;

                int casingDepthInt = 0;
                // With standard casing depth the box holds non-numeric text, so the depth stays 0.
                int.TryParse(casingDepthValue.Text, out casingDepthInt);

                int flowvar = flowVariant.SelectedIndex ;

                int fluidType = fluidTypeValue.SelectedIndex;
                double glycolRatio = double.Parse(glycol.Text);
                double noOfDropEliminatorsA = 0;
                double noOfDropEliminatorsB = 0;
                double noOfDropEliminatorsC = 0;
                 double resValue = int.Parse(inputtedReserve.Text);
                 int resType = ReserveType.SelectedIndex;

                 int atmPressure = int.Parse(atmPressureValue.Text);

                int inspsidevar = inspectSide.SelectedIndex;

                int foilTypeInt = foilType.SelectedIndex;
                #endregion


              
                
                 // A fluid temperature below 0 °C is rejected for plain water. The outlet value
                 // counts as a temperature only when waterOutTempFlow is in mode 0; in mode 1 it
                 // is a flow rate.
                 if ((waterInletTemp < 0) || (waterOutletTempFlow < 0 && waterOutTempFlow.SelectedIndex == 0))
                 {
                     if (glycolRatio == 0)
                     {
                         string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                         string description = (string)Application.Current.Resources.MergedDictionaries[2]["lowWaterTemp"];

                         var errorWindow = new MessageDialog(title, description, Left, Top, ActualWidth, ActualHeight, WindowState);
                         errorWindow.Owner = this;

                         Mouse.OverrideCursor = Cursors.Arrow;
                         errorWindow.ShowDialog();
                         Mouse.OverrideCursor = null;
                         return;

                     }
                 }

                 // In temperature mode, inlet and outlet must differ by at least 3 K. For example,
                 // 7/9 °C is rejected and 7/12 °C is accepted.
                 if (waterOutTempFlow.SelectedIndex == 0 && Math.Abs(waterOutletTempFlow - waterInletTemp) < 3)
                 {
                     string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                     string description = (string)Application.Current.Resources.MergedDictionaries[2]["waterTempDif"];

                    var errorWindow = new MessageDialog(title, description, Left, Top, ActualWidth, ActualHeight, WindowState);
                    errorWindow.Owner = this;

                    Mouse.OverrideCursor = Cursors.Arrow;
                    errorWindow.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;

                 }
                CalcCoil.DorlaniaWaterCoil manoKoilas;

                // finPitchValue is disabled when "Tube bank" is chosen. That path uses the
                // tube-bank calculator instead of a fixed pitch.
                if (finPitchValue.IsEnabled == false)
                {
                    var manoTubeBank = new CalcCoil.DorlaniaTubeBankCoil(nominalHeight, nominalHeightType, nominalLength, nominalLengthType,airFlowRate, airInletTemp, airInletRelHum, outletParameter1, outletParameter, waterInletTemp, waterOutletTempFlow, waterOutParameter, pdValue, circuitValue, connectionSize, geometryvar, type, neto, minConnLength, freezeVar, casingDepthInt, flowvar, fluidType, glycolRatio, noOfDropEliminatorsA, noOfDropEliminatorsB, noOfDropEliminatorsC, resValue, resType, atmPressure, inspsidevar, foilTypeInt);
                    manoTubeBank.Calculation(manoTubeBank);
                    // The -999 constructor values are never used for results. Every readable,
                    // non-indexed property of the tube-bank result is copied by name onto this
                    // object, but only where it has a writable property of the same name.
                    manoKoilas = new CalcCoil.DorlaniaWaterCoil(-999, -999, -999, -999, -999d, -999, -999d, -999d, -999d, -999d, -999, -999d, -999d, -999, -999d, -999, 0d, 0, 0, 40, 150, false, 0, 0, 0, 0d, 0d, 0d, 0d, 0d, 0, 101325, 0, 0);

                    var koilas2 = manoKoilas.GetType();
                    foreach (PropertyInfo prop in manoTubeBank.GetType().GetProperties())
                    {
                        if (prop.CanRead && prop.GetIndexParameters().Length <= 0)
                        {
                            PropertyInfo otherProp = koilas2.GetProperty(prop.Name);
                            if (otherProp != null && otherProp.CanWrite)
                            {
                                otherProp.SetValue(manoKoilas, prop.GetValue(manoTubeBank, null), null);
                            }
                        }
                    }
                }
                else
                {
                    manoKoilas = new CalcCoil.DorlaniaWaterCoil(nominalHeight, nominalHeightType, nominalLength, nominalLengthType, finPitch, finPitchHold, airFlowRate, airInletTemp, airInletRelHum, outletParameter1, outletParameter, waterInletTemp, waterOutletTempFlow, waterOutParameter, pdValue, circuitValue, connectionSize, geometryvar, type, neto, minConnLength, freezeVar, casingDepthInt, flowvar, fluidType, glycolRatio, noOfDropEliminatorsA, noOfDropEliminatorsB, noOfDropEliminatorsC, resValue, resType, atmPressure, inspsidevar,foilTypeInt);

                    // Calculation runs only when the constructor itself reported no input error.
                    // Otherwise the constructor's ErrorCode and message are shown below.
                    if (manoKoilas.ErrorCode == 0)
                        manoKoilas.Calculation(manoKoilas);
                }


                var errorCode = manoKoilas.ErrorCode;
                switch (errorCode)
                {
                    case 0:
                        // Slot 0 holds the error code. Slots 1 to 17 feed the sketch labels d1 to
                        // d17, and slot 18 is not written.
                        int[] parametrai = new int[19];
                        parametrai[0] = manoKoilas.ErrorCode;
                        parametrai[1] = manoKoilas.OverallLength;
                        parametrai[2] = manoKoilas.TopBottomFlange;
                        parametrai[3] = manoKoilas.OverallHeight;
                        parametrai[4] = manoKoilas.FinnedHeight;
                        parametrai[5] = manoKoilas.DrenazoAtvamzdys;
                        parametrai[6] = manoKoilas.ConnectionLength;
                        parametrai[7] = manoKoilas.LeftRightFlange;
                        parametrai[8] = manoKoilas.FinnedLength;
                        parametrai[9] = manoKoilas.FlansasKolektorius;
                        parametrai[10] = manoKoilas.CasingDepthA;
                        parametrai[11] = manoKoilas.CasingDepthB;
                        parametrai[12] = manoKoilas.CasingDepthC;
                        parametrai[13] = manoKoilas.CasingDepthTotal;
                        parametrai[14] = manoKoilas.D14;
                        parametrai[15] = manoKoilas.D15;
                        parametrai[16] = manoKoilas.D16;
                        parametrai[17] = manoKoilas.D17;
                        
                        
                            // This overload sets _paskaiciuota, so edits made after this point
                            // invalidate the results.
                            schema(manoKoilas.SketchCode, parametrai);

                            // awc is the coil used by the report, circuiting, PPU and factory
                            // buttons.
                            awc = manoKoilas;

                            this.setResults(manoKoilas);


                            // The stored cost is the base for the price shown in the datasheet
                            // built by setDocument.
                            Properties.Settings.Default.primeCost = (double) manoKoilas.price;

                        break;

                    default:
                        {
                            string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                            var errorWindow = new MessageDialog(title, manoKoilas.ErrorMessage, Left, Top, ActualWidth, ActualHeight, WindowState);
                            errorWindow.Owner = this;

                            Mouse.OverrideCursor = Cursors.Arrow;
                            errorWindow.ShowDialog();
                            Mouse.OverrideCursor = null;

                            // After an error the sketch returns to its undimensioned form for the
                            // current selections.
                            string kodas = sketchCode();
                            schema(kodas);
                        }

                        break;
                }
            }
            finally
            {
                Mouse.OverrideCursor = null; 
            }
        }

        private void setResults(CalcCoil.DorlaniaWaterCoil manoKoilas)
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
            // Only the pressure drop that matches the coil's operating mode is shown.
            airPdResult.Text = manoKoilas.koiloRezimas == CalcCoil.CommonCoilCalculation.KoiloRezimas.HW ? manoKoilas.DryAirPressureDrop.ToString("0.0") : manoKoilas.WetAirPressureDrop.ToString("0.0");
            airCondensResult.Text = manoKoilas.CondensateFlowRate.ToString("0.0");

            string fluidResultString = string.Empty;
            // Only GlycolType 0, 2 and 4 with matching extended types produce a label. Any other
            // combination leaves the fluid field empty.
            if (manoKoilas.GlycolType == 0)
            {
                fluidResultString = "Water 100 %";
            }
            else if (manoKoilas.GlycolType == 2)
            {
                if (manoKoilas.GlycolTypeExtended == 1)
                {
                    fluidResultString = "Water + ethylene glycol by volume " + (manoKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                }
                else if (manoKoilas.GlycolTypeExtended == 2)
                {
                    fluidResultString = "Water + ethylene glycol by mass " + (manoKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
                }
            }

            else if (manoKoilas.GlycolType == 4)
            {
                if (manoKoilas.GlycolTypeExtended == 3)
                {
                    fluidResultString = "Water + propylene glycol by volume " + (manoKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                }
                else if (manoKoilas.GlycolTypeExtended == 4)
                {
                    fluidResultString ="Water + propylene glycol by mass " + (manoKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
                }
            }

            fluidResult.Text = fluidResultString;
            fluidInTempResult.Text = manoKoilas.WaterInT.ToString("0.0");
            FluidOutTempResult.Text = manoKoilas.WaterOutT.ToString("0.0");
            fluidFlowRateResult.Text = manoKoilas.WaterFlowRate.ToString("0.0");
            fluidPdResult.Text = manoKoilas.TotalCoilPd.ToString("0.0");
            fluidVelocityResult.Text = manoKoilas.WaterVelocity.ToString("0.0");


            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;






        }

        /// <summary>
        /// All three groups are checked before any result is returned, so every empty box is
        /// painted red in one pass, not just the first one found.
        /// </summary>
        private bool ivestuDuomenuTikrinimas()
        {
            var neraTusciu = true;
            //patikrinam, ar yra tusti TextBoxai
            neraTusciu = ivestuDuomenuTikrinimas(coilSketchGroupBox);

            //capacities
            bool neraTusciu2 = ivestuDuomenuTikrinimas(capacitiesGroupBox);

            bool neraTusciu3 = ivestuDuomenuTikrinimas(availableCorrectioGroupBox);

              // The circuit box is visible only in rows mode. If it is empty there, a warning is
              // shown and focus moves to it.
              if (CircuitsValue.Visibility == Visibility.Visible && string.IsNullOrEmpty(CircuitsValue.Text))
              {
                    string title = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                    string warning = (string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"];

                  System.Windows.MessageBox.Show(warning, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                  CircuitsValue.Focus();
                  return false;

              }


            if (neraTusciu == false)
            { return false; }
            else
            {
                if (neraTusciu2 == false)
                { return false; }
                else
                {
                    if (neraTusciu3 == false)
                    { return false; }

                    else
                    { return true; }
                }

            }
        }

        /// <summary>
        /// Checks only the TextBox children placed directly in the group's Grid. ComboBoxes and
        /// nested boxes are not examined.
        /// </summary>
        private bool ivestuDuomenuTikrinimas(GroupBox container)
        {
            bool neraTusciu = true;
            foreach (TextBox tb in ((Grid)container.Content).Children.OfType<TextBox>())
            {
                neraTusciu = tusciuTextBoxuPaieska(neraTusciu, tb);
            }

            return neraTusciu;
        }

        private static bool tusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
        {
            // Disabled or hidden boxes may stay empty. A box that is filled again loses its red
            // background.
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
            {
                tb.Background = Brushes.Red;
                neraTusciu = false;
            }
            else
            {
                tb.ClearValue(TextBox.BackgroundProperty);
            }
            return neraTusciu;
        }

        /// <summary>
        /// Loads the sketch XAML resource named after the sketch code and writes the computed
        /// dimensions into its named text blocks.
        /// </summary>
        private void schema(string s, int[] a)
        {
            Uri resourceLocater = new Uri("ZendeNia;component/../schemos/" + s + ".xaml", System.UriKind.Relative);
            System.Windows.Resources.StreamResourceInfo streamInfo =Application.GetResourceStream(resourceLocater);
            Viewbox koilasSviesui = (Viewbox)System.Windows.Markup.XamlReader.Load(new XmlTextReader(streamInfo.Stream));
            sketch.Child = koilasSviesui;
            _paskaiciuota = true;

            dimensionTyping(koilasSviesui, "d1", a[1].ToString());

            dimensionTyping(koilasSviesui, "d2", a[2].ToString());
            dimensionTyping(koilasSviesui, "d2_2", a[2].ToString());
            dimensionTyping(koilasSviesui, "d3", a[3].ToString());
            dimensionTyping(koilasSviesui, "d4", a[4].ToString());
            dimensionTyping(koilasSviesui, "d5", a[5].ToString());
            dimensionTyping(koilasSviesui, "d6", a[6].ToString());
            dimensionTyping(koilasSviesui, "d7", a[7].ToString());
            dimensionTyping(koilasSviesui, "d8", a[8].ToString());
            dimensionTyping(koilasSviesui, "d9", a[9].ToString());
            dimensionTyping(koilasSviesui, "d10", a[10].ToString());
            dimensionTyping(koilasSviesui, "d11", a[11].ToString());
            dimensionTyping(koilasSviesui, "d12", a[12].ToString());
            dimensionTyping(koilasSviesui, "d13", a[13].ToString());
            dimensionTyping(koilasSviesui, "d14", a[14].ToString());
            dimensionTyping(koilasSviesui, "d14_14", a[14].ToString());
            dimensionTyping(koilasSviesui, "d15", a[15].ToString());
            dimensionTyping(koilasSviesui, "d16", a[16].ToString());
            dimensionTyping(koilasSviesui, "d17", a[17].ToString());
            // The drop-eliminator label always gets fixed text and the id label is always blanked,
            // whatever the dimensions are.
            dimensionTyping(koilasSviesui, "DE", "DROP ELIMINATOR");
            dimensionTyping(koilasSviesui, "id", "");
        }

        /// <summary>
        /// Shows the sketch for the current selections with all dimension labels blank.
        /// </summary>
        private void schema(string s)
        {
            Uri resourceLocater = new Uri("ZendeNia;component/schemos/" + s + ".xaml", System.UriKind.Relative);
             // A sketch code with no matching resource throws here. The exception is swallowed, so
             // the previous sketch stays on screen.
             try
            {
            System.Windows.Resources.StreamResourceInfo streamInfo =Application.GetResourceStream(resourceLocater);
            Viewbox koilasSviesui = (Viewbox)System.Windows.Markup.XamlReader.Load(new XmlTextReader(streamInfo.Stream));
            sketch.Child = koilasSviesui;

            dimensionTyping(koilasSviesui, "d1", string.Empty);
            dimensionTyping(koilasSviesui, "d2", string.Empty);
            dimensionTyping(koilasSviesui, "d2_2", string.Empty);
            dimensionTyping(koilasSviesui, "d3", string.Empty);
            dimensionTyping(koilasSviesui, "d4", string.Empty);
            dimensionTyping(koilasSviesui, "d5", string.Empty);
            dimensionTyping(koilasSviesui, "d6", string.Empty);
            dimensionTyping(koilasSviesui, "d7", string.Empty);
            dimensionTyping(koilasSviesui, "d8", string.Empty);
            dimensionTyping(koilasSviesui, "d9", string.Empty);
            dimensionTyping(koilasSviesui, "d10", string.Empty);
            dimensionTyping(koilasSviesui, "d11", string.Empty);
            dimensionTyping(koilasSviesui, "d12", string.Empty);
            dimensionTyping(koilasSviesui, "d13", string.Empty);
            dimensionTyping(koilasSviesui, "d14", string.Empty);
            dimensionTyping(koilasSviesui, "d14_14", string.Empty);
            dimensionTyping(koilasSviesui, "d15", string.Empty);
            dimensionTyping(koilasSviesui, "d16", string.Empty);
            dimensionTyping(koilasSviesui, "d17", string.Empty);
            dimensionTyping(koilasSviesui, "DE", "DROP ELIMINATOR");
            dimensionTyping(koilasSviesui, "id", string.Empty);
             }
             catch (System.Exception)
	         {
                //nieko neveikiant, jei failo nera tada nerodo......
	         }

        }

        /// <summary>
        /// Builds a sketch for the printed report. It expects a canvas named "Clip" and turns its
        /// paths black so they print on a white page.
        /// </summary>
        public static Viewbox koiloKodasOutside(string s, int[] a)
        {
            Uri resourceLocater = new Uri("ZendeNia;component/schemos/" + s + ".xaml", System.UriKind.Relative);
            System.Windows.Resources.StreamResourceInfo streamInfo = Application.GetResourceStream(resourceLocater);
            Viewbox schematic = (Viewbox)System.Windows.Markup.XamlReader.Load(new XmlTextReader(streamInfo.Stream));

            // Fills d1 to d17 from a[1] to a[17]. The array needs at least 18 elements.
            for (int i = 1; i <= 17; i++)
            {
                dimensionTyping(schematic, "d" + i, a[i].ToString());
            }
            dimensionTyping(schematic, "d2_2", a[2].ToString());
            dimensionTyping(schematic, "d14_14", a[14].ToString());
            dimensionTyping(schematic, "DE", "DROP ELIMINATOR");
            dimensionTyping(schematic, "id", "");

            Canvas clipCanvas = (Canvas)schematic.FindName("Clip");
            foreach (System.Windows.Shapes.Path line in clipCanvas.Children.OfType<System.Windows.Shapes.Path>())
            {
                line.Stroke = Brushes.Black;
            }

            return schematic;
        }

        /// <summary>
        /// A name that a particular sketch does not contain is skipped, so one label list serves
        /// every sketch layout.
        /// </summary>
        private static void dimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            var textBlock1 = (TextBlock)result.FindName(textBlockName);
            if (textBlock1 != null)
            {
                var run1 = new Run(newText);
                textBlock1.Inlines.Clear();
                textBlock1.Inlines.Add(run1);
            }
        }

        /// <summary>
        /// Keeps the keys typed so far only while they form a prefix of the constant. Any other
        /// key, or a key whose name is longer than one letter and overruns the prefix, resets the
        /// buffer.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Key enum names are appended, so letter keys add one character each.
            _easter = _easter + e.Key;
            const string s = "TRALIWALI";
            if (_easter.Length > s.Length)
            {
                _easter = string.Empty;
                return;
            }

            if (_easter != s.Substring(0, _easter.Length))
            {
                _easter = string.Empty;
                return;
            }

            if (_easter == s)
            {
                _easter = string.Empty;
                var notfWin = new notificationWindow("a", "egg");
                notfWin.Show();
            }
        }

        /// <summary>
        /// Standard depth shows a localised label and locks the box. Custom depth clears the box
        /// and allows integers only.
        /// </summary>
        private void casingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (casingDepthValue != null)
            {
                if (casingDepth.SelectedItem == standardDepth)
                {
                    casingDepthValue.Text = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["standard"];
                    casingDepthValue.IsEnabled = false;
                }

                if (casingDepth.SelectedItem == customDepth)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValue, numericTextBox.MaskType.Integer);
                    casingDepthValue.Text = string.Empty;
                    casingDepthValue.IsEnabled = true;
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            coilLengthValue.Focus();

        }

        /// <summary>
        /// Non-M1 types cannot use inspection side IS5 or the freeze sensor, and M2 to M5 also
        /// cannot use IS2. An invalid current choice falls back to IS1 or "No".
        /// </summary>
        private void coilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (inspectSide == null || freezSensorValue == null)
            { return; }

            if (coilTypeValue.SelectedItem != H2OM1) 
            {
                is5.IsEnabled = false;
                if (inspectSide.SelectedItem == is5)
                {
                    inspectSide.SelectedItem = is1;
                }
                freezSensorYes.IsEnabled = false;
                if (freezSensorValue.SelectedItem == freezSensorYes)
                {
                    freezSensorValue.SelectedItem = freezSensorNo;
                }


                if (coilTypeValue.SelectedItem == H2OM2 || coilTypeValue.SelectedItem == H2OM3 ||
                    coilTypeValue.SelectedItem == H2OM4 || coilTypeValue.SelectedItem == H2OM5)
                {
                    is2.IsEnabled = false;
                    if (inspectSide.SelectedItem == is2)
                    {
                        inspectSide.SelectedItem = is1;
                    }
                }
                else
                {
                    is2.IsEnabled = true;
                }
            }

            else
            {
                is2.IsEnabled = true;
                is5.IsEnabled = true;
                freezSensorYes.IsEnabled = true;


            }

            #region WT and DE coils
            if (coilTypeValue.SelectedItem == H2OM1CWT || coilTypeValue.SelectedItem == H2OM1CDE)
            {
                topbottomFlangeValue.IsEnabled = false;
            }
            else if (coilHeightType.SelectedItem == finnedHeight)
            {
                topbottomFlangeValue.IsEnabled = true;
                topbottomFlangeValue.SelectedIndex = 2;
            }
            #endregion


            String kodas = sketchCode();
            schema(kodas);
        }

        /// <summary>
        /// Returns two codes per coil type: an odd code when exactly one circuit is entered and an
        /// even code otherwise.
        /// </summary>
        private  int getCoilCode()
        {
            int circInt;
            int.TryParse(CircuitsValue.Text, out circInt);

            if (circInt==1)
            {
                
                return coilTypeValue.SelectedIndex*2+1;
            }
           return coilTypeValue.SelectedIndex*2;
           
        }

        private void sketch_Loaded(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota == false)
            {

                String kodas = sketchCode();
                schema(kodas);
            }

        }

        /// <summary>
        /// The result must match a XAML resource name under schemos. For example, M1 without freeze
        /// sensor, standard casing, several circuits and IS1 gives "h2o-m1-xx-cxx-xcir-1h-is1".
        /// </summary>
        private string sketchCode()
        {
            StringBuilder kodas = new StringBuilder();
            kodas.Append("h2o");
            kodas.Append("-");
            
            if (coilTypeValue.SelectedItem == H2OM1 || coilTypeValue.SelectedItem == H2OM1CDE || coilTypeValue.SelectedItem == H2OM1CWT)
            {
                kodas.Append("m1");
            }
            else if (coilTypeValue.SelectedItem == H2OM2)
            {
                kodas.Append("m2");
            }
            else if (coilTypeValue.SelectedItem == H2OM3)
            {
                kodas.Append("m3");
            }
            else if (coilTypeValue.SelectedItem == H2OM4)
            {
                kodas.Append("m4");
            }
            else if (coilTypeValue.SelectedItem == H2OM5)
            {
                kodas.Append("m5");
            }

            kodas.Append("-");
            if (freezSensorValue.SelectedItem == freezSensorYes)
            {
                kodas.Append("fs");
            }
            else if (freezSensorValue.SelectedItem == freezSensorNo)
            {
                kodas.Append("xx");
            }

            kodas.Append("-");
            if (coilTypeValue.SelectedItem == H2OM1CWT)
            {
                kodas.Append("cwt");
            }
            else if (coilTypeValue.SelectedItem == H2OM1CDE)
            {
                kodas.Append("cde");
            }
            else

            {
                kodas.Append("cxx");
            }


            kodas.Append("-");
            int circInt;
            // An empty or non-numeric circuit entry parses as 0 and gives "xcir".
            int.TryParse(CircuitsValue.Text, out circInt);

            if (circInt==1)
            {
                kodas.Append("1cir");
            }
            else
            {
                kodas.Append("xcir");
            }

            kodas.Append("-");
            kodas.Append("1h");


            kodas.Append("-");
            if (inspectSide.SelectedItem == is1)
            {
                kodas.Append("is1");
            }
            else if (inspectSide.SelectedItem == is2)
            {
                kodas.Append("is2");
            }
            else if (inspectSide.SelectedItem == is5)
            {
                kodas.Append("is5");
            }





            return kodas.ToString();
        }

        /// <summary>
        /// Fills the circuit choices for rows mode from the row count and the number of tube
        /// positions in the finned height.
        /// </summary>
        private void availableCircuitCalc()
        {

            // Nothing is recalculated while pressure drop is the selected criterion.
            if (noOfCircuitsPD.SelectedIndex == 0)
            {  
                return;
            }

            if (coilHeightValue == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(coilHeightValue.Text) == true || string.IsNullOrEmpty(airOutlTempCapacityRowsValue.Text) == true)
            {
                CircuitsValue.ItemsSource = new int[] { };
                return;
            }
            if (outletParameter.SelectedIndex != 2) 
            {
                CircuitsValue.ItemsSource = new int[] { };
                return;
            }
            // In rows mode this field holds the row count, not a height.
            int nominalHeight = int.Parse(airOutlTempCapacityRowsValue.Text);

            int coilTypeneto = coilTypeValue.SelectedIndex;
            int heightType = coilHeightType.SelectedIndex;
            int docNeto;
            int overallHeight = int.Parse(coilHeightValue.Text);
            int.TryParse(topbottomFlangeValue.Text, out docNeto);
            // With no flange chosen, the flange is derived from the entered height.
            if (docNeto == 0)
            {
                docNeto = CalcCoil.CommonCoilCalculation.FlangeSelected(overallHeight);
            }
            if (coilTypeneto == 1 || coilTypeneto == 2)
            {
                docNeto = 40;
            }

            int hardVar;

            if (heightType == 0)
            {
                // Integer division by 30. For example, a finned height of 600 gives 20 and 615
                // also gives 20.
                hardVar = CalcCoil.CommonCoilCalculation.FinnedHeight(CalcCoil.CommonCoilCalculation.OverallHeightSelected(overallHeight), docNeto) / 30;

            }
            else
            {
                hardVar = CalcCoil.CommonCoilCalculation.FinnedHeight(overallHeight) / 30 ;


            }


            // An empty list means no automatic circuiting. The box becomes editable so the user
            // can type a count. While the height is typed its first digits fit no circuits, so the
            // warning waits; Calculate gives it if the height still fits none.
            int[] a = CalcCoil.CommonCoilCalculation.hydraulicCircuits(nominalHeight, hardVar);
            if (a.Length == 0)
            {
                CircuitsValue.ItemsSource = new int[] { };
                CircuitsValue.IsEditable = true;
                if (coilHeightValue.IsKeyboardFocused) return;
                string title = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["warning"];
                string warning = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"];

                System.Windows.MessageBox.Show(warning, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                CircuitsValue.Focus();

                return;
            }
            CircuitsValue.ItemsSource = a;
            CircuitsValue.SelectedIndex = 0;
            // A computed list forces a choice from it, and the first entry is preselected.
            CircuitsValue.IsEditable = false;
        }

        private void noOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that contains a non-digit.
            Regex regex = new Regex("[^0-9]+");
            if (regex.IsMatch(e.Text))
            {
                e.Handled = regex.IsMatch(e.Text);
            }

        }

        private void outletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (airOutlTempCapacityRowsValue == null)
            {
                return;
            }
            if (outletParameter.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, -40);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 60);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, numericTextBox.MaskType.Decimal);
                // Temperature and capacity modes switch the criterion back to pressure drop,
                // because the circuit list exists only in rows mode.
                noOfCircuitsPD.SelectedIndex = 0;
                CircuitsValue.Visibility = Visibility.Hidden;
                PDValue.Visibility = Visibility.Visible;

            }
            else if (outletParameter.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, numericTextBox.MaskType.Decimal);
                noOfCircuitsPD.SelectedIndex = 0;
                CircuitsValue.Visibility = Visibility.Hidden;
                PDValue.Visibility = Visibility.Visible;

            }
            else if (outletParameter.SelectedIndex == 2)
            {
                // Rows mode accepts integers from 1 to 12 and forces the circuit criterion.
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, numericTextBox.MaskType.Integer);
                noOfCircuitsPD.SelectedIndex = 1;
                CircuitsValue.Visibility = Visibility.Visible;
                PDValue.Visibility = Visibility.Hidden;
            }
            availableCircuitCalc();
        }

        private void OnKeyDownHandlerDecimal(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private TextBox FindTextBox(DependencyObject d)
        {
            TextBox t = d as TextBox;
            if (d != null && t == null)
            {
                int number = VisualTreeHelper.GetChildrenCount(d);
                for (int i = 0; i < number; ++i)
                {
                    t = FindTextBox(VisualTreeHelper.GetChild(d, i));
                    if (t != null)
                        break;
                }
            }
            return t;
        }

        private void noOfRowsValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            availableCircuitCalc();
        }

        private void noOfCircuitsPD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CircuitsValue == null || outletParameter==null)
            {
                return;
            }
            
           if (noOfCircuitsPD.SelectedIndex == 0)
            {
                
                CircuitsValue.Visibility = Visibility.Hidden;
                PDValue.Visibility = Visibility.Visible;
                // Leaving the circuit criterion also leaves rows mode, because rows mode requires
                // a circuit count.
                if (outletParameter.SelectedIndex == 2)
                {
                    outletParameter.SelectedIndex = 0;
                }
            }

            if (noOfCircuitsPD.SelectedIndex == 1)
            {
                CircuitsValue.Visibility = Visibility.Visible;
                PDValue.Visibility = Visibility.Hidden;
                availableCircuitCalc();
                // Setting rows mode here raises outletParameter_SelectionChanged, which sets
                // noOfCircuitsPD to 1 again and refills the list.
                outletParameter.SelectedIndex = 2;
                
            }


        }

        private void coilHeight_ValueChanged(object sender, TextChangedEventArgs e)
        {
            availableCircuitCalc();
        }

        private void airOutlTempCapacityRowsValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            availableCircuitCalc();
        }

        private void help_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("manual.pdf");
        }
      

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            // The current inputs are saved on close; StartWindow reopens them from last/wc.acoil.
            // The "last" folder must exist for File.Create to succeed.
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/wc.acoil");
        }

        private void fluidTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (glycol == null)
            {
                return;
            }

            if (fluidTypeValue.SelectedIndex == 0)
            {
                // Plain water always has a 0 % glycol ratio, which the temperature check in
                // calculate_Click relies on.
                glycol.Text = "0";
                glycol.IsEnabled = false;
                
            }
            else
            {
                glycol.IsEnabled = true;
                
            }
        }

        /// <summary>
        /// Builds the A4 datasheet FlowDocument, writes it into an in-memory XPS package and
        /// creates the Report window from it.
        /// </summary>
        private void setDocument(CalcCoil.DorlaniaWaterCoil koilas)
        {

            // settings.xml must contain root/report with name, notes, offer, reference and
            // showPrice. A missing node throws before any document is built.
            string path = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            FileStream f = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
            StreamReader s = new StreamReader(f);
            string xmlContent = s.ReadToEnd();
            f.Close();


            XmlDocument xmlDoc2 = new XmlDocument();
            xmlDoc2.LoadXml(xmlContent);
            
                XmlNode userName = xmlDoc2["root"]["report"]["name"]["value"];
                XmlNode projectNotes = xmlDoc2["root"]["report"]["notes"]["value"];
                XmlNode offerNo = xmlDoc2["root"]["report"]["offer"]["value"];
                XmlNode reference = xmlDoc2["root"]["report"]["reference"]["value"];
            
            if (string.IsNullOrWhiteSpace(userName.InnerText))
            {
                // An empty author name falls back to the Windows user name.
                userName.InnerText = Environment.UserName;
            }

            ResourceDictionary s1 = Application.Current.Resources.MergedDictionaries[2];

            bool isSummer = koilas.koiloRezimas == CalcCoil.CommonCoilCalculation.KoiloRezimas.HW;

            FontFamily tableLineFont;
            int pavadinimoSize = 12;
            tableLineFont = new FontFamily("Calibri, Times New Roman");

            var xps = new MemoryStream();
            Package package = Package.Open(xps, FileMode.Create,
                         FileAccess.ReadWrite);
            var documentUriF = new Uri("pack://InMemoryDocument.xps");
            try
            {
                // PackageStore is keyed by URI. The previous report's package is removed so that
                // adding it again on the next report does not fail.
                PackageStore.RemovePackage(documentUriF);
            }
            catch (Exception)
            {
                throw;
            }
            PackageStore.AddPackage(documentUriF, package);
            XpsDocument doc = new XpsDocument(package, CompressionOption.Fast,
                                             documentUriF.AbsoluteUri);

           XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);

            flowDocument = new FlowDocument();
            // A4 at 96 DIP per inch: 210 mm / 25.4 × 96 ≈ 793.7 and 297 mm gives ≈ 1122.5. The
            // padding is 0.75 in on the left and 0.3 in elsewhere.
            flowDocument.PageWidth = 793.7007874015748;
            flowDocument.PageHeight = 1122.51968503937;
            flowDocument.ColumnWidth = flowDocument.PageWidth;
            flowDocument.PagePadding = new Thickness(72, 28.799999999999997, 28.799999999999997, 28.799999999999997);

            Paragraph logo = new Paragraph();
            logo.Margin = new Thickness(0);
            logo.TextAlignment = TextAlignment.Right;
                InlineUIContainer logoas = new InlineUIContainer();
                Canvas logotipas = new Canvas();

            logotipas = (Canvas)System.Windows.Markup.XamlReader.Load(new XmlTextReader(System.Windows.Application.GetResourceStream(new Uri("ZendeNia;component/schemos/logo.xaml", System.UriKind.Relative)).Stream));

            logoas.Child = logotipas;
            logo.Inlines.Add(logoas);
            

            Paragraph line1 = new Paragraph((new Run("VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA")));
            line1.Margin = new Thickness(0);
            line1.TextAlignment = TextAlignment.Center;
            line1.FontFamily = tableLineFont;

            if (tableLineFont.Source == "Calibri")
            {
                line1.FontSize = 7;
            }
            else
            {
                line1.FontSize = 6;
            }
            line1.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));


            Table header1 = new Table();
            header1.Margin = new Thickness(0, 7, 0, 0);
            header1.FontFamily = tableLineFont;
            header1.FontSize = pavadinimoSize;
            header1.CellSpacing = 5;
            for (int i = 0; i < 7; i++)
            {
                header1.Columns.Add(new TableColumn());
            }
            header1.Columns[0].Width = new System.Windows.GridLength(110);
            header1.Columns[1].Width = new System.Windows.GridLength(150);
            header1.Columns[2].Width = new System.Windows.GridLength(130);
            header1.Columns[3].Width = new System.Windows.GridLength(90);
            header1.Columns[4].Width = new System.Windows.GridLength(60);
            header1.Columns[5].Width = new System.Windows.GridLength(55);
            header1.Columns[6].Width = new System.Windows.GridLength(50);
            header1.RowGroups.Add(new TableRowGroup());
            header1.RowGroups[0].Rows.Add(new TableRow());
            TableRow tr = header1.RowGroups[0].Rows[0];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repOffer"].ToString()))));
            tr.Cells[0].Name = "repOffer";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            tr.Cells[0].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(offerNo.InnerText))));
            tr.Cells[1].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repReference"].ToString()))));
            tr.Cells[2].Name = "repReference";
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells[2].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(reference.InnerText))));
            tr.Cells[3].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repPrice"].ToString()))));
            tr.Cells[4].Name = "repPrice";
            tr.Cells[4].TextAlignment = TextAlignment.Right;
            // List price is cost × koefW × priceFactor. For example, 100 × 1.2 × 1.5 = 180.
            var kaina1 =Properties.Settings.Default.primeCost * Properties.Settings.Default.koefW *Properties.Settings.Default.priceFactor;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(kaina1, 2, MidpointRounding.AwayFromZero).ToString()))));
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repEuro"].ToString()))));
            tr.Cells[6].Name = "repEuro";

            header1.RowGroups[0].Rows.Add(new TableRow());
            tr = header1.RowGroups[0].Rows[1];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repNotes"].ToString()))));
            tr.Cells[0].Name = "repNotes";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(projectNotes.InnerText.Replace("\r", " ").Replace("\n", " ")))));
            tr.Cells[1].ColumnSpan = 3;
            tr.Cells[1].RowSpan = 2;
            if (koilas.CoilType == 1 || koilas.CoilType == 2)
            {
                if (koilas.koiloRezimas == CalcCoil.CommonCoilCalculation.KoiloRezimas.CW)
                {
                    tr.Cells[1].Blocks.Add(new Paragraph(new Run(s1["repNoteInsulationCW"].ToString())));
                }
            }
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repDiscount"].ToString()))));
            tr.Cells[2].Name = "repDiscount";
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells[2].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.discount.ToString()))));
            tr.Cells[3].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tr.Cells[4].FontWeight = FontWeights.DemiBold;

            header1.RowGroups[0].Rows.Add(new TableRow());
            tr = header1.RowGroups[0].Rows[2];
            tr.Cells.Add(new TableCell());
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repPrice"].ToString()))));
            tr.Cells[1].Name = "repPrice";
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells[1].FontWeight = FontWeights.DemiBold;
            // The discount is a percentage. For example, 180 with a 10 % discount gives 180 × 0.01
            // × 90 = 162.
            kaina1 *= 0.01 * (100 - Properties.Settings.Default.discount);
            tr.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(kaina1, 2, MidpointRounding.AwayFromZero).ToString()))));
            tr.Cells[2].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repEuro"].ToString()))));
            tr.Cells[3].Name = "repEuro";
            tr.Cells[3].FontWeight = FontWeights.DemiBold;

            XmlNode showPrice = xmlDoc2["root"]["report"]["showPrice"];
            // Any value other than "yes", in any letter case, hides the price.
            if (showPrice.InnerText.ToLower() != "yes")
            {
                TableCell priceLabel = header1.RowGroups[0].Rows[0].Cells[5];
                priceLabel.Blocks.Clear();
                TableCell priceValue = header1.RowGroups[0].Rows[1].Cells[3];
                priceValue.Blocks.Clear();
                TableCell priceEuro = header1.RowGroups[0].Rows[2].Cells[2];
                priceEuro.Blocks.Clear();
            }
            header1.RowGroups[0].Rows.Add(new TableRow());
            tr = header1.RowGroups[0].Rows[3];
            header1.RowGroups[0].Rows[3].FontWeight = FontWeights.Normal;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repWorkOut"].ToString()))));
            tr.Cells[0].Name = "repWorkOut";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(userName.InnerText))));
            tr.Cells.Add(new TableCell(new Paragraph(new Run("00001"))));
            tr.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repRelease"].ToString()))));
            tr.Cells[4].Name = "repRelease";
            tr.Cells[4].TextAlignment = System.Windows.TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()))));
            tr.Cells[5].ColumnSpan = 2;


            Table tb = new Table();
            tb.Margin = new Thickness(0);
            tb.FontFamily = tableLineFont;
            tb.FontSize = pavadinimoSize;
            tb.CellSpacing = 5;
            for (int i = 0; i < 5; i++)
            {
                tb.Columns.Add(new TableColumn());
            }
            tb.Columns[0].Width = new System.Windows.GridLength(110);
            tb.Columns[1].Width = new System.Windows.GridLength(245);
            tb.Columns[2].Width = new System.Windows.GridLength(100);
            tb.Columns[3].Width = new System.Windows.GridLength(90);
            tb.Columns[4].Width = new System.Windows.GridLength(110);
            tb.RowGroups.Add(new TableRowGroup());
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[0];
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell());
            tr.Cells[0].ColumnSpan = 2;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repHeating"].ToString()))));
            tr.Cells[1].Name = "repHeating";
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repCooling"].ToString()))));
            tr.Cells[2].Name = "repCooling";
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[1];
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repAir"].ToString()))));
            tr.Cells[0].Name = "repAir";
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repActCapacity"].ToString()))));
            tr.Cells[1].Name = "repActCapacity";
            tr.Cells.Add(new TableCell());
            // A dry-system coil is reported in the heating column and a wet one in the cooling
            // column. Each value fills one of the two cells and the other stays empty.
            if (isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.totalCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.totalCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[3].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repkW"].ToString()))));
            tr.Cells[4].Name = "repkW";
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[2];
            tr.Cells.Add(new TableCell());
            // Spans the air section rows that follow, so the "Air" label stands alone in column 0.
            tr.Cells[0].RowSpan = 10;
            tr.Cells.Add(new TableCell());
            string harwareReserveString;
            double hardwareReserveValue;
            // Reserve types 0 (surface) and 1 (capacity) are labelled. Any other type prints an
            // empty label and 0.
            switch (koilas.ReserveType)
            {
                case 0:
                    harwareReserveString = s1["repSurfSaf"].ToString();
                    hardwareReserveValue = koilas.ReserveOnSurface;
                    tr.Cells[1].Name = "repSurfSaf";
                    break;
                case 1:
                    harwareReserveString = s1["repSurfCap"].ToString();
                    hardwareReserveValue = koilas.ReserveOnCapacity;
                    tr.Cells[1].Name = "repSurfCap";
                    break;
                default:
                    hardwareReserveValue = 0;
                    harwareReserveString = string.Empty;
                    break;
            }
            tr.Cells[1].Blocks.Add(new Paragraph(new Run(harwareReserveString)));
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(hardwareReserveValue, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(hardwareReserveValue, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[3].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[3];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repShr"].ToString()))));
            tr.Cells[0].Name = "repShr";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                // SHR is sensible over total capacity. A total of 0 gives NaN.
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((koilas.sensibleCapacity / koilas.totalCapacity), 2, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((koilas.sensibleCapacity / koilas.totalCapacity), 2, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[4];
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repAirFlowRate"].ToString()))));
            tr.Cells[0].Name = "repAirFlowRate";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirVolumeFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirVolumeFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repAirFlowDimens"].ToString()))));
            tr.Cells[3].Name = "repAirFlowDimens";
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[5];
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repInletTemp"].ToString()))));
            tr.Cells[0].Name = "repInletTemp";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirInT, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirInT, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[6];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repInletRh"].ToString()))));
            tr.Cells[0].Name = "repInletRh";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirInRh, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirInRh, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[7];
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repOutletTemp"].ToString()))));
            tr.Cells[0].Name = "repOutletTemp";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[8];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repOutletRh"].ToString()))));
            tr.Cells[0].Name = "repOutletRh";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirOutRh, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirOutRh, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[9];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repActAirVel"].ToString()))));
            tr.Cells[0].Name = "repActAirVel";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repVelDimens"].ToString()))));
            tr.Cells[3].Name = "repVelDimens";
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[10];
            if (isSummer)
            {
                tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repPresDrop"].ToString()))));
                tr.Cells[0].Name = "repPresDrop";
            }
            else
            {
                tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repPresDropWetDry"].ToString()))));
                tr.Cells[0].Name = "repPresDropWetDry";
            }
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.DryAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                // Wet coils show "wet / dry" air pressure drop, for example "145 / 98".
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WetAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString()
                    + " / "
                    + Math.Round(koilas.DryAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repPascal"].ToString()))));
            tr.Cells[3].Name = "repPascal";
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[11];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repCondWater"].ToString()))));
            tr.Cells[0].Name = "repCondWater";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                // A dry coil produces no condensate, so 0 is printed directly.
                tr.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repCondDimens"].ToString()))));
            tr.Cells[3].Name = "repCondDimens";
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[12];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repFluid"].ToString()))));
            tr.Cells[0].Name = "repFluid";
            tr.Cells[0].FontWeight = FontWeights.DemiBold;
            string fluidType = string.Empty;
            string fluidValue = string.Empty;
            tr.Cells.Add(new TableCell());
            if (koilas.GlycolType == 0)
            {
                fluidType = s1["repWater"].ToString();
                tr.Cells[1].Name = "repWater";
                fluidValue = "100";
            }
            else if (koilas.GlycolType == 2)
            {
                if (koilas.GlycolTypeExtended == 1)
                {
                    fluidType = s1["repWaterEGVol"].ToString();
                    tr.Cells[1].Name = "repWaterEGVol";
                    fluidValue = Math.Round(koilas.GlycolVolumeFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
                else if (koilas.GlycolTypeExtended == 2)
                {
                    fluidType = s1["repWaterEGMass"].ToString();
                    tr.Cells[1].Name = "repWaterEGMass";
                    fluidValue = Math.Round(koilas.GlycolMassFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
            }
            else if (koilas.GlycolType == 4)
            {
                if (koilas.GlycolTypeExtended == 3)
                {
                    fluidType = s1["repWaterPGVol"].ToString();
                    tr.Cells[1].Name = "repWaterPGVol";
                    fluidValue = Math.Round(koilas.GlycolVolumeFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
                else if (koilas.GlycolTypeExtended == 4)
                {
                    fluidType = s1["repWaterPGMass"].ToString();
                    tr.Cells[1].Name = "repWaterPGMass";
                    fluidValue = Math.Round(koilas.GlycolMassFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
            }

            tr.Cells[1].Blocks.Add(new Paragraph(new Run(fluidType)));

            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(fluidValue)));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[3].Blocks.Add(new Paragraph(new Run(fluidValue)));
            }
            tr.Cells[3].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[13];
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell());
            // Spans the fluid rows so that the fluid type label sits alone in column 0.
            tr.Cells[0].RowSpan = 6;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repInletTemp"].ToString()))));
            tr.Cells[1].Name = "repInletTemp";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterInT, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterInT, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[3].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[14];
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repOutletTemp"].ToString()))));
            tr.Cells[0].Name = "repOutletTemp";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[15];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repLiqFlowRate"].ToString()))));
            tr.Cells[0].Name = "repLiqFlowRate";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repLiqFlowDimens"].ToString()))));
            tr.Cells[3].Name = "repLiqFlowDimens";
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[16];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repPresDrop"].ToString()))));
            tr.Cells[0].Name = "repPresDrop";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.TotalCoilPd, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.TotalCoilPd, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repLiqPDDimens"].ToString()))));
            tr.Cells[3].Name = "repLiqPDDimens";
            tb.RowGroups[0].Rows.Add(new TableRow());
            tr = tb.RowGroups[0].Rows[17];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repActFluidVel"].ToString()))));
            tr.Cells[0].Name = "repActFluidVel";
            tr.Cells.Add(new TableCell());
            if (isSummer)
            {
                tr.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            if (!isSummer)
            {
                tr.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilas.WaterVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            }
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repVelDimens"].ToString()))));
            tr.Cells[3].Name = "repVelDimens";


            Table header3 = new Table();
            header3.Margin = new Thickness(0, 0, 0, 5);
            header3.FontFamily = tableLineFont;
            header3.FontSize = pavadinimoSize;
            header3.CellSpacing = 5;
            for (int i = 0; i < 3; i++)
            {
                header3.Columns.Add(new TableColumn());
            }
            header3.Columns[0].Width = new System.Windows.GridLength(110);
            header3.Columns[1].Width = new System.Windows.GridLength(150);
            header3.Columns[2].Width = new System.Windows.GridLength(365);
            header3.RowGroups.Add(new TableRowGroup());
            header3.RowGroups[0].Rows.Add(new TableRow());
            tr = header3.RowGroups[0].Rows[0];
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repSketch"].ToString()))));
            tr.Cells[0].Name = "repSketch";
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repCoilCode"].ToString()))));
            tr.Cells[1].Name = "repCoilCode";
            tr.Cells.Add(new TableCell(new Paragraph(new Run(koilas.coilNomenclature))));
            tr.Cells[2].FontWeight = FontWeights.Normal;



            Paragraph sketch = new Paragraph();
            sketch.Margin = new Thickness(0);
            sketch.TextAlignment = TextAlignment.Center;
            InlineUIContainer inlineUiContainer = new InlineUIContainer();
            var a = new int[19];
            a[1] = koilas.OverallLength;
            a[2] = koilas.TopBottomFlange;
            a[3] = koilas.OverallHeight;
            a[4] = koilas.FinnedHeight;
            a[5] = koilas.DrenazoAtvamzdys;
            a[6] = koilas.ConnectionLength;
            a[7] = koilas.LeftRightFlange;
            a[8] = koilas.FinnedLength;
            a[9] = koilas.FlansasKolektorius;
            a[10] = koilas.CasingDepthA;
            a[11] = koilas.CasingDepthB;
            a[12] = koilas.CasingDepthC;
            a[13] = koilas.CasingDepthTotal;
            a[14] = koilas.D14;
            a[15] = koilas.D15;
            a[16] = koilas.D16;
            a[17] = koilas.D17;
            Viewbox schematic = koiloKodasOutside(koilas.SketchCode, a);
            schematic.MaxWidth = 675;
            schematic.MaxHeight = 380;
            inlineUiContainer.Child = schematic;
            sketch.Inlines.Add(inlineUiContainer);



            Table header2 = new Table();
            header2.Margin = new Thickness(0);
            header2.FontFamily = tableLineFont;
            header2.FontSize = pavadinimoSize;
            header2.CellSpacing = 5;
            for (int i = 0; i < 8; i++)
            {
                header2.Columns.Add(new TableColumn());
            }
            header2.Columns[0].Width = new System.Windows.GridLength(110);
            header2.Columns[1].Width = new System.Windows.GridLength(45);
            header2.Columns[2].Width = new System.Windows.GridLength(80);
            header2.Columns[3].Width = new System.Windows.GridLength(40);
            header2.Columns[4].Width = new System.Windows.GridLength(170);
            header2.Columns[5].Width = new System.Windows.GridLength(45);
            header2.Columns[6].Width = new System.Windows.GridLength(40);
            header2.Columns[7].Width = new System.Windows.GridLength(110);
            header2.RowGroups.Add(new TableRowGroup());
            header2.RowGroups[0].Rows.Add(new TableRow());
            tr = header2.RowGroups[0].Rows[0];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repConnections"].ToString()))));
            tr.Cells[0].Name = "repConnections";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            tr.Cells[1].ColumnSpan = 3;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repTechnFeatures"].ToString()))));
            tr.Cells[2].Name = "repTechnFeatures";
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            header2.RowGroups[0].Rows.Add(new TableRow());
            tr = header2.RowGroups[0].Rows[1];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repInlet"].ToString()))));
            tr.Cells[0].Name = "repInlet";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            // The nomenclature is expected to end with "-inlet/outlet". For a tail such as
            // "-2×½_1×⅝/3×22" the inlet is "2×½_1×⅝" and the outlet is "3×22".
            int startIndexH = koilas.coilNomenclature.LastIndexOf("-");
            int endIndexH = koilas.coilNomenclature.LastIndexOf("/");

            string inlet = "pipe thread EN10226 " + koilas.coilNomenclature.Substring((startIndexH + 1), (endIndexH - startIndexH - 1));
            string outlet = "pipe thread EN10226 " + koilas.coilNomenclature.Substring((endIndexH + 1));
            tr.Cells.Add(new TableCell(new Paragraph(new Run(inlet))));
            tr.Cells[1].FontWeight = FontWeights.DemiBold;
            tr.Cells[1].ColumnSpan = 3;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repWeight"].ToString()))));
            tr.Cells[2].Name = "repWeight";
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilas.weight, 1, MidpointRounding.AwayFromZero).ToString()))));
            tr.Cells[3].TextAlignment = TextAlignment.Right;
            tr.Cells[3].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repWeightDimens"].ToString()))));
            tr.Cells[4].Name = "repWeightDimens";
            header2.RowGroups[0].Rows.Add(new TableRow());
            tr = header2.RowGroups[0].Rows[2];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repOutlet"].ToString()))));
            tr.Cells[0].Name = "repOutlet";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(outlet))));
            tr.Cells[1].FontWeight = FontWeights.DemiBold;
            tr.Cells[1].ColumnSpan = 3;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repIntVolume"].ToString()))));
            tr.Cells[2].Name = "repIntVolume";
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilas.internalVolume, 1, MidpointRounding.AwayFromZero).ToString()))));
            tr.Cells[3].TextAlignment = TextAlignment.Right;
            tr.Cells[3].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repIntVolumeDimens"].ToString()))));
            tr.Cells[4].Name = "repIntVolumeDimens";
            header2.RowGroups[0].Rows.Add(new TableRow());
            tr = header2.RowGroups[0].Rows[3];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repMaterials"].ToString()))));
            tr.Cells[0].Name = "repMaterials";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            tr.Cells.Add(new TableCell());
            tr.Cells[2].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell());
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repExchSurface"].ToString()))));
            tr.Cells[4].Name = "repExchSurface";
            tr.Cells[4].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilas.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            tr.Cells[5].TextAlignment = TextAlignment.Right;
            tr.Cells[5].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repExchSurfaceDimens"].ToString()))));
            tr.Cells[6].Name = "repExchSurfaceDimens";
            header2.RowGroups[0].Rows.Add(new TableRow());
            tr = header2.RowGroups[0].Rows[4];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repTubesManifold"].ToString()))));
            tr.Cells[0].Name = "repTubesManifold";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            tr.Cells[1].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repFines"].ToString()))));
            tr.Cells[2].Name = "repFines";
            if (koilas.FinsNumberPerCoil == 0)
            {
                tr.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
            }
            else
            {
                tr.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            }
            tr.Cells[3].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repMaxAllPress"].ToString()))));
            tr.Cells[4].Name = "repMaxAllPress";
            tr.Cells[4].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("21"))));
            tr.Cells[5].TextAlignment = TextAlignment.Right;
            tr.Cells[5].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repMaxAllPressDimens"].ToString()))));
            tr.Cells[6].Name = "repMaxAllPressDimens";
            tr.Cells.Add(new TableCell(new Paragraph(new Run("PED 97/23/CE"))));


            header2.RowGroups[0].Rows.Add(new TableRow());
            tr = header2.RowGroups[0].Rows[5];
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repFrame"].ToString()))));
            tr.Cells[0].Name = "repFrame";
            tr.Cells[0].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            tr.Cells[1].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repConnections2"].ToString()))));
            tr.Cells[2].Name = "repConnections2";
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repBrass"].ToString()))));
            tr.Cells[3].Name = "repBrass";
            tr.Cells[3].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run(s1["repMinMaxTemp"].ToString()))));
            tr.Cells[4].Name = "repMinMaxTemp";
            tr.Cells[4].TextAlignment = TextAlignment.Right;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("-21 / 100"))));
            tr.Cells[5].TextAlignment = TextAlignment.Right;
            tr.Cells[5].FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));


            Paragraph lineParagraph1 = new Paragraph();
            lineParagraph1.Margin = new Thickness(0, 5, 0, 5);
            lineParagraph1.Padding = new Thickness(0, 0, 0, 0);
            lineParagraph1.BorderThickness = new Thickness(0, 0, 0, 1);
            lineParagraph1.BorderBrush = Brushes.Black;
            lineParagraph1.FontSize = 1;

            Paragraph lineParagraph2 = new Paragraph();
            lineParagraph2.Margin = new Thickness(0, 5, 0, 5);
            lineParagraph2.Padding = new Thickness(0, 0, 0, 0);
            lineParagraph2.BorderThickness = new Thickness(0, 0, 0, 1);
            lineParagraph2.BorderBrush = Brushes.Black;
            lineParagraph2.FontSize = 1;

            Paragraph lineParagraph3 = new Paragraph();
            lineParagraph3.Margin = new Thickness(0, 5, 0, 5);
            lineParagraph3.Padding = new Thickness(0, 0, 0, 0);
            lineParagraph3.BorderThickness = new Thickness(0, 0, 0, 1);
            lineParagraph3.BorderBrush = Brushes.Black;
            lineParagraph3.FontSize = 1;

            flowDocument.Blocks.Add(logo);
            flowDocument.Blocks.Add(line1);
            flowDocument.Blocks.Add(header1);
            flowDocument.Blocks.Add(lineParagraph1);
            flowDocument.Blocks.Add(tb);
            flowDocument.Blocks.Add(lineParagraph2);
            flowDocument.Blocks.Add(header3);
            flowDocument.Blocks.Add(sketch);
            flowDocument.Blocks.Add(lineParagraph3);
            flowDocument.Blocks.Add(header2);

            // The document is paginated into the XPS package before the Report window receives it.
            writer.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);

            rp = new Report(doc, flowDocument, this);



            doc.Close();
        }



        public static string getDocumentAsXaml(IDocumentPaginatorSource flowDocument)
        {
            return System.Windows.Markup.XamlWriter.Save(flowDocument);
        }

        /// <summary>
        /// Re-renders the last generated datasheet into a fresh in-memory XPS package and converts
        /// that to PDF. The datasheet must already have been built by the report button.
        /// </summary>
        private void exportToPdf(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
            saveFileDialog1.DefaultExt = "pdf";
            saveFileDialog1.AddExtension = true;
            if (saveFileDialog1.ShowDialog() == true)
            {
                var xps = new MemoryStream();
                Package package = Package.Open(xps, FileMode.Create,
                                                FileAccess.ReadWrite);
                var file = new XpsDocument(package);
                var writer = XpsDocument.CreateXpsDocumentWriter(file);

                writer.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);

                // The XPS package must be closed and flushed before PdfSharp reads the stream.
                file.Close();
                package.Close();
                PdfSharp.Xps.XpsModel.XpsDocument model = PdfSharp.Xps.XpsModel.XpsDocument.Open(xps);
                if (Path.GetExtension(saveFileDialog1.FileName).ToLower() == ".pdf")
                {
                    XpsConverter.Convert(model, saveFileDialog1.FileName, 0);
                }
                else
                {
                    // Any other extension is replaced with .pdf, so the file opened afterwards is
                    // always the PDF.
                    saveFileDialog1.FileName = Path.ChangeExtension(saveFileDialog1.FileName, "pdf");
                    XpsConverter.Convert(model, saveFileDialog1.FileName, 0);
                }
                System.Diagnostics.Process.Start(saveFileDialog1.FileName);
            }


        }

        /// <summary>
        /// Hides the toolbar overflow button and removes the main panel margin that the template
        /// reserves for it.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness();
            }
        }
        private T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            string[] hela = new string[1000];
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                //here I'm checking the child for the name
                string controlName = child.GetValue(NameProperty) as string;
                hela[i] = controlName;
                if (controlName == name) return child as T;
                //not found, so we need to check all the children of this child
                var result = this.FindVisualChildByName<T>(child, name);
                //found here? return it.
                if (result != null) return result;
            }

            return null;
        }

        private void projectDetails(object sender, ExecutedRoutedEventArgs e)
        {
            reportDetails detalesw = new reportDetails(this);
            detalesw.ShowDialog();
        }

        private void inspSideToolTipLoaded(object sender, RoutedEventArgs e)
        {
            Uri resourceLocater = new Uri("ZendeNia;component/schemos/inspectionsides.xaml", System.UriKind.Relative);
            System.Windows.Resources.StreamResourceInfo streamInfo = Application.GetResourceStream(resourceLocater);
            Viewbox InspSideScheme = (Viewbox)System.Windows.Markup.XamlReader.Load(new XmlTextReader(streamInfo.Stream));
            inspSide.Child = InspSideScheme;
        }

        private void flowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (flowRateValue == null)
            {
                return;
            }

            if (flowRateDimensions.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 90000);
            }

            else if (flowRateDimensions.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25);
            }

            else if (flowRateDimensions.SelectedIndex == 2)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25000);
            }
        }

        private void waterOutTempFlow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (waterOutletTempFlowValue == null)
            { return; }


            if (waterOutTempFlow.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -30);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 100);
            }

            else if (waterOutTempFlow.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 150000);
            }
        }

        private void coilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (coilLengthValue == null)
            { return; }

            if (coilLengthType.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 320);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2600);

            }
            else if (coilLengthType.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2429);
            }
        }

        /// <summary>
        /// IS5 cannot have a freeze sensor. Other sides allow it again only for type M1.
        /// </summary>
        private void inspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (inspectSide.SelectedItem == is5)
            {
                freezSensorYes.IsEnabled = false;
                if (freezSensorValue.SelectedItem == freezSensorYes)
                {
                    freezSensorValue.SelectedItem = freezSensorNo;
                }
            }
            else if (coilTypeValue.SelectedItem == H2OM1)
            {
                freezSensorYes.IsEnabled = true;
            }
            String kodas = sketchCode();
            schema(kodas);
        }

        private void freezSensorValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing a freeze sensor forces type M1, and moves an IS5 selection to IS1.
            if (freezSensorValue.SelectedItem == freezSensorYes)
            {
                coilTypeValue.SelectedItem = H2OM1;

                if (inspectSide.SelectedItem == is5)
                {
                    inspectSide.SelectedItem = is1;
                }
            }
        }

        private void reportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Another window's calculation may have stored its own prime cost since.
            Properties.Settings.Default.primeCost = (double)awc.price;
            setDocument(awc);
            rp.Show();
        }

        private void expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            if (resultsExpander == null || sketchExpander == null)
            {
                return;
            }

            // The results column stretches only when the sketch is collapsed. An expanded sketch
            // takes the remaining width.
            if (resultsExpander.IsExpanded == true && sketchExpander.IsExpanded == false)
            {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
            }

            if (sketchExpander.IsExpanded == true)
            {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
            }
        }

        private void finPitch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (finPitchValue == null)
            {
                return;
            }
            if (finPitchType.SelectedIndex == 0)
            {
                finPitchValue.IsEnabled = true;
            }
            else
            {
                finPitchValue.IsEnabled = false;
            }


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
        /// Writes the current inputs to a project file (DataContractSerializer XML of WaterCoilSaver).
        /// </summary>
        private void IssaugomFaila(string failas)
        {
            // Combo choices are saved as indices and numeric fields as raw text in the current
            // culture.
            var saveas = new WaterCoilSaver(coilLengthType.SelectedIndex,coilLengthValue.Text,coilHeightType.SelectedIndex, coilHeightValue.Text, finPitchType.SelectedIndex, finPitchValue.SelectedIndex, holFinPitch.IsChecked.Value,noOfCircuitsPD.SelectedIndex, CircuitsValue.SelectedIndex, PDValue.Text, coilConnection.SelectedIndex, atmPressureValue.Text, ReserveType.SelectedIndex, inputtedReserve.Text, flowRateDimensions.SelectedIndex, flowRateValue.Text, airInletTempValue.Text, airInletRelHumValue.Text,outletParameter.SelectedIndex, airOutlTempCapacityRowsValue.Text, waterInletTempValue.Text, waterOutTempFlow.SelectedIndex, waterOutletTempFlowValue.Text, fluidTypeValue.SelectedIndex, glycol.Text,coilTypeValue.SelectedIndex,geometryType.SelectedIndex, topbottomFlangeValue.SelectedIndex, connectionLength.Text, freezSensorValue.SelectedIndex, casingDepth.SelectedIndex, casingDepthValue.Text, flowVariant.SelectedIndex, inspectSide.SelectedIndex, foilType.SelectedIndex);

            DataContractSerializer serializer = new DataContractSerializer(saveas.GetType());
            using (Stream stream = File.Create(failas))
            {
                serializer.WriteObject(stream, saveas);
            }
        }

        /// <summary>
        /// Restores a saved project. Returns silently when the file does not exist.
        /// </summary>
        public  void NuskaitomFaila(string failas)
        {
            if (File.Exists(failas) == false) return;

            DataContractSerializer serializer = new DataContractSerializer(typeof(WaterCoilSaver));
            WaterCoilSaver saved;
            using (Stream stream = File.OpenRead(failas))
            {
                saved = (WaterCoilSaver)serializer.ReadObject(stream);
            }

            // Type selectors are set before their values, because their change handlers reset
            // ranges, clear text or repopulate lists. For example, custom casing depth clears the
            // box, and water forces glycol to 0.
            coilLengthType.SelectedIndex = saved.LengthType;
            coilHeightType.SelectedIndex = saved.HeightType;
            finPitchType.SelectedIndex = saved.FinPitchType;
            noOfCircuitsPD.SelectedIndex = saved.NoOfCircuitsPD;
            coilConnection.SelectedIndex = saved.CoilConnection;
            ReserveType.SelectedIndex = saved.ReserveType;
            flowRateDimensions.SelectedIndex = saved.FlowRateDim;

            // Both separators are mapped to the current culture's decimal separator, so files
            // saved under another culture still parse.
            coilLengthValue.Text = saved.LengthValue.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            coilHeightValue.Text = saved.HeightValue.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            finPitchValue.SelectedIndex = saved.FinPitch;
            holFinPitch.IsChecked = saved.HoldFP;
            PDValue.Text = saved.PDValue.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            atmPressureValue.Text = saved.AtmPressure.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            inputtedReserve.Text = saved.ReserveValue.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            flowRateValue.Text = saved.AirFlowRate.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

            airInletTempValue.Text = saved.AirInletTemp.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            airInletRelHumValue.Text = saved.AirInletRH.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            outletParameter.SelectedIndex = saved.OutletParameter;
            airOutlTempCapacityRowsValue.Text = saved.OutlTempCapacityRowsValue.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            // Restored after outletParameter, because switching to rows mode refills the circuit
            // list.
            CircuitsValue.SelectedIndex = saved.CircuitsValue;
            waterInletTempValue.Text = saved.WaterInletTemp.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            waterOutTempFlow.SelectedIndex = saved.WaterOutParameter;
            waterOutletTempFlowValue.Text = saved.WaterOutValue.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

            fluidTypeValue.SelectedIndex = saved.FluidType;
            glycol.Text = saved.GlycolRatio;

            coilTypeValue.SelectedIndex = saved.CoilType;
            geometryType.SelectedIndex = saved.GeometryType;
            topbottomFlangeValue.SelectedIndex = saved.Flange;
            connectionLength.Text = saved.ConnectionLength.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            freezSensorValue.SelectedIndex = saved.FreezSensor;
            casingDepth.SelectedIndex = saved.CasingDepthType;
            casingDepthValue.Text = saved.CasingDepth.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            flowVariant.SelectedIndex = saved.FlowVariant;
            inspectSide.SelectedIndex = saved.InspectSide;
            foilType.SelectedIndex = saved.FoilType;
        }

        private void factoryReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Two headers map to the two-step configuration. Any other count maps to OneStep.
            var a = new FactoryReport(awc.coilNomenclature,
                awc.headerCount == 2 ? CalcCoil.CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL : CalcCoil.CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep, awc.ConnectionLength, "");
            if (a.errorMessage == string.Empty)
            {
                a.MakeReport(this);
            }
            else
            {
                MessageBox.Show(a.errorMessage);
            }
        }

        private void circuitingReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            CircuitingTool circuit = new CircuitingTool(awc.RowsNumber, awc.TubesNumberPerHeight, awc.CircuitsNumber, awc.InspectionSide);
            circuit.ShowDialog();
        }

        private void ppuReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // The glycol mass fraction is passed as a percentage, for example 0.3 is passed as 30.
            PPUWindow ppu = new PPUWindow(awc.WaterFlowRate, awc.WaterInT, awc.WaterOutT, awc.GlycolType, 100*awc.GlycolMassFraction, awc.TotalCoilPd);
            ppu.ShowDialog();
        }
    }
}
