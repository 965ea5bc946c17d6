using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Markup;
using System.Xml;
using Elysium;
using RalneTec;
using CalcCoil;
using RalneTec.Classes_etc;
using Microsoft.Win32;
using System.Windows.Xps.Packaging;
using System.IO.Packaging;
using Settings = RalneTec.Properties.Settings;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Xps;
using PdfSharp.Xps;

namespace RalneTec
{
    public partial class ChangeOver : Elysium.Controls.Window
    {
        /// <summary>
        /// Accumulates key names typed anywhere in the window; compared against a fixed sequence in
        /// Window_KeyDown and reset on any mismatch or overflow.
        /// </summary>
        string _easter;
        /// <summary>
        /// True once a sketch has been drawn from a successful calculation (set in the two-argument
        /// schema). While true, any edit in this window invalidates the results via anyChanges.
        /// </summary>
        bool _paskaiciuota = false;
        /// <summary>
        /// Created by setDocument; reportGenerator_Click calls Show on it straight after, so it is
        /// non-null only once setDocument has run at least once.
        /// </summary>
        Report rp;
        /// <summary>
        /// Heating result of the last successful calculation. Null until Calculate succeeds, so the
        /// report, circuiting and factory report buttons depend on a prior calculation.
        /// </summary>
        DorlaniaWaterCoil awc1;
        /// <summary>
        /// Cooling result of the last successful calculation; its price is what the report price is
        /// based on.
        /// </summary>
        DorlaniaWaterCoil awc2;
        

        /// <summary>
        /// The last generated report document; exportToPdf re-paginates this instance, so
        /// setDocument must run before export.
        /// </summary>
        public System.Windows.Documents.FlowDocument flowDocument;

        /// <summary>
        /// Open windows of this type; the class handlers below forward events to each of them.
        /// </summary>
        private static readonly List<ChangeOver> _openWindows = new List<ChangeOver>();

        static ChangeOver()
        {
            // Class handlers are registered once for every TextBox, CheckBox, ComboBox and Window
            // in the application, not only this one. That is why each handler walks up to the
            // parent window and compares type names before acting.
            EventManager.RegisterClassHandler(typeof(TextBox), TextBoxBase.TextChangedEvent, new RoutedEventHandler((s, e) => { foreach (ChangeOver w in _openWindows.ToArray()) w.AnyTextBox_OnTextChanged(s, e); }));
            EventManager.RegisterClassHandler(typeof(CheckBox), ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => { foreach (ChangeOver w in _openWindows.ToArray()) w.AnyCheckBox_OnChecked(s, e); }));
            EventManager.RegisterClassHandler(typeof(ComboBox), Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) => { foreach (ChangeOver w in _openWindows.ToArray()) w.AnyComboBox_OnSelectionChanged(s, e); }));
            // Selecting all text on focus lets a typed value replace the old one.
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler((s, e) => { foreach (ChangeOver w in _openWindows.ToArray()) w.AnyTextBox_OnGotFocus(s, e); }));
            // handledEventsToo is true so key presses already handled by a control still reach
            // Window_KeyDown.
            EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler((s, e) => { foreach (ChangeOver w in _openWindows.ToArray()) w.Window_KeyDown(s, e); }), true);
        }

        public ChangeOver()
        {
            this.InitializeComponent();

            _openWindows.Add(this);
        }
        private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = (TextBox)sender;

            box.SelectAll();
        }
        /// <summary>
        /// Any selection change after a calculation marks results stale. Controls in other windows
        /// are filtered out by the parent-window type name check.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                ComboBox box = (ComboBox)sender;

                Window parentwindow = GetParentWindow(box) as Window;

                if (parentwindow != null)
                {
                    // Compares type names rather than references, so another open ChangeOver
                    // window would also trigger anyChanges on this one.
                    if (parentwindow.GetType().Name == this.GetType().Name)
                    {
                        anyChanges();
                    }
                }
            }

        }
        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                CheckBox box = (CheckBox)sender;

                Window parentwindow = GetParentWindow(box) as Window;

                if (parentwindow != null)
                {
                    if (parentwindow.GetType().Name == this.GetType().Name)
                    {
                        anyChanges();
                    }
                }
            }
        }
        /// <summary>
        /// Read-only result boxes are skipped, otherwise writing results in setResults would
        /// immediately invalidate them.
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                TextBox box = (TextBox)sender;

                if (box.IsReadOnly==false)
                {
                    Window parentwindow = GetParentWindow(box) as Window;

                    if (parentwindow != null)
                    {
                        if (parentwindow.GetType().Name == this.GetType().Name)
                        {
                            anyChanges();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks the visual tree upwards recursively; returns null for elements not yet in a visual
        /// tree (e.g. items of a closed popup), which the callers treat as "not ours".
        /// </summary>
        public static Window GetParentWindow(DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent == null) return null;

            Window parentWindow = parent as Window;
            if (parentWindow != null)
            {
                return parentWindow;
            }
            else
            {
                return GetParentWindow(parent);
            }
        }
        /// <summary>
        /// Clearing _paskaiciuota first matters: schema(string) does not set it back, and the
        /// expander changes below must not re-enter this path as a "change after calculation".
        /// </summary>
        private void anyChanges()
        {
            _paskaiciuota = false;
            string s = sketchCode();
            schema(s);
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }
        /// <summary>
        /// Overall height allows 220–2480 mm; finned height allows 180–2400 mm, and only for coil
        /// types other than H2O-M1-CWT/CDE does it enable the flange choice. For those two types
        /// the flange box is left as it was because they use a fixed 40 mm flange.
        /// </summary>
        private void coilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null during InitializeComponent, when SelectedIndex in XAML raises this event before
            // later controls exist.
            if (coilHeightValue != null)
            {
                if (coilHeightType.SelectedItem == overalHeight)
                {
                    topbottomFlangeValue.SelectedIndex = -1;
                    topbottomFlangeValue.IsEnabled = false;
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 220);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 2480);
                }
                else if (coilHeightType.SelectedItem == finnedHeight)
                {
                    if (coilTypeValue.SelectedItem != H2OM1CWT && coilTypeValue.SelectedItem != H2OM1CDE)
                    {
                        // Index 2 is the "40" item in the flange list.
                        topbottomFlangeValue.SelectedIndex = 2;
                        topbottomFlangeValue.IsEnabled = true;
                    }
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 180);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 2400);

                }

                availableCircuitCalc();
            }
        }
        /// <summary>
        /// Reads both columns of inputs, builds one coil model per mode, calculates them together
        /// as a change-over coil and shows results and the dimensioned sketch. Validation failures
        /// show a dialog and return with nothing changed.
        /// </summary>
        private void calculate_Click(object sender, RoutedEventArgs e)
        {

            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // Empty enabled and visible text boxes are painted red by this check; the parses
                // below assume it passed and throw FormatException on any non-numeric text.
                if (!ivestuDuomenuTikrinimas())
                {
                    // Merged dictionary 2 is taken as the current language resources throughout
                    // this window.
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string duplicate = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
                    MessageDialog box = new MessageDialog(error, duplicate, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                    box.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    box.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                //Iskvieciama skaiciavimo procedura
                int finHeight = int.Parse(coilHeightValue.Text);                                            //reikšmė mm
                int finHeightType = coilHeightType.SelectedIndex;                                           //1 - finned, 0 - overall
                int coilLengthValueNr = int.Parse(coilLengthValue.Text);                                        //reikšmė mm
                int coilLengthValueType = coilLengthType.SelectedIndex;                                     //1 - finned, 0 - overall
                // Fin pitch in mm is column 1 of the pitch table, row chosen by the combo index.
                double finpitch = (double)CommonCoilCalculation.FinPitches[finPitchValue.SelectedIndex, 1]; //mm
                int holFinPitch1 = Convert.ToInt32(holFinPitch.IsChecked);                                  //0 - not hol, 1 - hol

                //Flow rate
                double flowRate = 0;

                // Converts to m³/h. Example: 2 m³/s × 3600 = 7200 m³/h; 500 l/s × 3.6 = 1800 m³/h.
                switch (flowRateDimensions.SelectedIndex)
                {
                    case 0:
                        flowRate = double.Parse(flowRateValueCooler.Text);
                        break;
                    case 1:
                        flowRate = double.Parse(flowRateValueCooler.Text) * 3600;
                        break;
                    case 2:
                        flowRate = double.Parse(flowRateValueCooler.Text) * 3.6;
                        break;

                }

                double coolAirInletT = double.Parse(airInletTempValueCooler.Text);
                double coolAirInletRhT = double.Parse(airInletRelHumValueCooler.Text);
                double coolAirOutletT = double.Parse(airOutlTempCapacityRowsValueCooler.Text);
                int outParameterIndex = outletParameter.SelectedIndex;

                double coolWaterInletT = double.Parse(waterInletTempValueCooler.Text);
                double coolWaterOutletT = double.Parse(waterOutletTempFlowValueCooler.Text);
                int waterOutletMode = waterOutTempFlow.SelectedIndex;

                double reqDrop = 0.0;
                int circuitsNo = 0;

                // Temperature or capacity mode takes the allowed water pressure drop; row-count
                // mode takes a fixed circuit count instead, so only one of reqDrop and circuitsNo
                // is non-zero.
                if (outParameterIndex == 0 || outParameterIndex == 1)
                {
                    reqDrop = double.Parse(PDValue.Text);
                }
                else
                {
                    circuitsNo = int.Parse(CircuitsValue.Text);
                }

                double connS = 0.0;

                // Index 0 is "Auto"; the size table therefore starts at combo index 1, hence the
                // -1. connS stays 0 for automatic selection.
                if (coilConnection.SelectedIndex != 0)
                {
                    connS = (double)CommonCoilCalculation.ConnectionSizes[coilConnection.SelectedIndex - 1, 1];
                }

                int geomType = geometryType.SelectedIndex;
                int coilType = coilTypeValue.SelectedIndex;

                // TryParse leaves 0 when no flange is selected (overall height mode clears the
                // selection).
                int topBottSec = 0;
                int.TryParse(topbottomFlangeValue.Text, out topBottSec);

                // Coil types 1 and 2 (H2O-M1-CWT and H2O-M1-CDE) always use a 40 mm flange,
                // matching availableCircuitCalc.
                if (coilType == 1 || coilType == 2)
                {
                    topBottSec = 40;
                }

                // The 150 default is overwritten by TryParse even on failure, so an empty or
                // invalid length gives 0, not 150.
                int headLength = 150;
                int.TryParse(connectionLength.Text, out headLength);

                bool freezS = (freezSensorValue.SelectedIndex == 0) ? true : false;
                int casDepth = 0;

                // The box shows the localized word "standard" when standard depth is chosen; 0 is
                // passed to mean standard depth.
                if (string.IsNullOrEmpty(casingDepthValue.Text) || casingDepthValue.Text == (string)Application.Current.Resources.MergedDictionaries[2]["standard"])
                {
                    casDepth = 0;
                }
                else
                {
                    casDepth = int.Parse(casingDepthValue.Text);
                }

                int flowVar = flowVariant.SelectedIndex;

                int fluidType = fluidTypeValue.SelectedIndex;

                double glycolConc = double.Parse(glycol.Text);

                // These three are passed as zero to both coil models.
                double water_in_t = 0.0;
                double TbulbOut = 0.0;
                double topbottFlange = 0.0;

                int reserveOn = int.Parse(inputtedReserve.Text);
                int reserveType = ReserveType.SelectedIndex;

                int AtmPr = int.Parse(atmPressureValue.Text);

                int inspectionSide = inspectSide.SelectedIndex;

                int foilTypeIndex = foilType.SelectedIndex;

                // Below 0 °C pure water is rejected for the cooling side; the outlet temperature
                // only counts when the water outlet field holds a temperature (mode 0) rather than
                // a flow.
                if ((coolWaterInletT < 0 || (coolWaterOutletT < 0 && waterOutletMode == 0)) && glycolConc == 0)
                {
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string duplicate = (string)Application.Current.Resources.MergedDictionaries[2]["lowWaterTemp"];
                    MessageDialog box = new MessageDialog(error, duplicate, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                    box.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    box.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // With a temperature as outlet parameter, inlet and outlet must differ by at least
                // 3 K. Example: 7 → 9 °C is refused, 7 → 12 °C passes.
                if (waterOutletMode == 0 && Math.Abs(coolWaterOutletT - coolWaterInletT) < 3)
                {
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string duplicate = (string)Application.Current.Resources.MergedDictionaries[2]["waterTempDif"];
                    MessageDialog box = new MessageDialog(error, duplicate, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                    box.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    box.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // Despite its name this object carries the cooling inputs; it is passed as the
                // second argument to DorlaniaChangeOverCoil below.
                DorlaniaWaterCoil koilasHeater = new DorlaniaWaterCoil(finHeight, finHeightType, coilLengthValueNr, coilLengthValueType, finpitch, holFinPitch1, flowRate,
                    coolAirInletT, coolAirInletRhT, coolAirOutletT, outParameterIndex, coolWaterInletT, coolWaterOutletT, waterOutletMode, reqDrop, circuitsNo, connS, geomType, coilType, topBottSec,
                    headLength, freezS, casDepth, flowVar, fluidType, glycolConc, water_in_t, TbulbOut, topbottFlange, reserveOn, reserveType, AtmPr, inspectionSide, foilTypeIndex);


                // The same unit conversion is repeated for the heating column; flowRate is reused,
                // so the cooling value must already be consumed above.
                switch (flowRateDimensions.SelectedIndex)
                {
                    case 0:
                        flowRate = double.Parse(flowRateValueHeater.Text);
                        break;
                    case 1:
                        flowRate = double.Parse(flowRateValueHeater.Text) * 3600;
                        break;
                    case 2:
                        flowRate = double.Parse(flowRateValueHeater.Text) * 3.6;
                        break;

                }
                double heatAirInletT = double.Parse(airInletTempValueHeater.Text);
                double heatAirInletRhT = double.Parse(airInletRelHumValueHeater.Text);
                double heatAirOutletT = double.Parse(airOutlTempCapacityRowsValueHeater.Text);
                double heatWaterInletT = double.Parse(waterInletTempValueHeater.Text);
                double heatWaterOutletT = double.Parse(waterOutletTempFlowValueHeater.Text);

                // The heating side gets only the temperature-difference check; the sub-zero water
                // check applies to cooling only.
                if (waterOutletMode == 0 && Math.Abs(heatWaterOutletT - heatWaterInletT) < 3)
                {
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string duplicate = (string)Application.Current.Resources.MergedDictionaries[2]["waterTempDif"];
                    MessageDialog box = new MessageDialog(error, duplicate, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                    box.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    box.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                DorlaniaWaterCoil kitasKoilas = new DorlaniaWaterCoil(finHeight, finHeightType, coilLengthValueNr, coilLengthValueType, finpitch, holFinPitch1, flowRate,
                heatAirInletT, heatAirInletRhT, heatAirOutletT, outParameterIndex, heatWaterInletT, heatWaterOutletT, waterOutletMode, reqDrop, circuitsNo, connS, geomType, coilType, topBottSec,
                headLength, freezS, casDepth, flowVar, fluidType, glycolConc, water_in_t, TbulbOut, topbottFlange, reserveOn, reserveType, AtmPr, inspectionSide, foilTypeIndex);


                // Argument order is heating model first, cooling model second.
                DorlaniaChangeOverCoil ChangeOverCoil = new DorlaniaChangeOverCoil(kitasKoilas, koilasHeater);
                ChangeOverCoil.Calculation();

                // Both modes must succeed; otherwise the cooling error is reported in preference
                // to the heating one.
                if (ChangeOverCoil.CoolerOutputCoil.ErrorCode == 0 && ChangeOverCoil.HeaterOutputCoil.ErrorCode == 0)
                {
                    // Index 0 is unused so that array indices match the d1…d17 names in the
                    // sketch; 19 slots leave index 18 unused too.
                    int[] dimensionsArray = new int[19];

                    dimensionsArray[1] = ChangeOverCoil.CoolerOutputCoil.OverallLength;                                 //1
                    dimensionsArray[2] = ChangeOverCoil.CoolerOutputCoil.TopBottomFlange;                               //2
                    dimensionsArray[3] = ChangeOverCoil.CoolerOutputCoil.OverallHeight;                                 //3
                    dimensionsArray[4] = ChangeOverCoil.CoolerOutputCoil.FinnedHeight;                                  //4
                    dimensionsArray[5] = ChangeOverCoil.CoolerOutputCoil.DrenazoAtvamzdys;                              //5
                    dimensionsArray[6] = ChangeOverCoil.CoolerOutputCoil.ConnectionLength;                              //6
                    dimensionsArray[7] = ChangeOverCoil.CoolerOutputCoil.LeftRightFlange;                               //7
                    dimensionsArray[8] = ChangeOverCoil.CoolerOutputCoil.FinnedLength;                                  //8
                    dimensionsArray[9] = ChangeOverCoil.CoolerOutputCoil.FlansasKolektorius;                            //9
                    dimensionsArray[10] = ChangeOverCoil.CoolerOutputCoil.CasingDepthA;                                 //10
                    dimensionsArray[11] = ChangeOverCoil.CoolerOutputCoil.CasingDepthB;                                 //11
                    dimensionsArray[12] = ChangeOverCoil.CoolerOutputCoil.CasingDepthC;                                 //12
                    dimensionsArray[13] = ChangeOverCoil.CoolerOutputCoil.CasingDepthTotal;                             //13
                    dimensionsArray[14] = ChangeOverCoil.CoolerOutputCoil.D14;                                          //14
                    dimensionsArray[15] = ChangeOverCoil.CoolerOutputCoil.D15;                                          //15
                    dimensionsArray[16] = ChangeOverCoil.CoolerOutputCoil.D16;                                          //16
                    dimensionsArray[17] = ChangeOverCoil.CoolerOutputCoil.D17;                                          //17

                    // Drawing the dimensioned sketch sets _paskaiciuota, so it must come before
                    // setResults to keep result writing from being treated as an edit.
                    schema(ChangeOverCoil.CoolerOutputCoil.SketchCode, dimensionsArray);

                    this.awc1 = ChangeOverCoil.HeaterOutputCoil;
                    this.awc2 = ChangeOverCoil.CoolerOutputCoil;

                    setResults(awc1, awc2);

                    // The stored prime cost is the cooling coil's price; setDocument multiplies it
                    // by the configured factors.
                    Settings.Default.primeCost = (double)awc2.price;
                }
                else
                {
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string duplicate;

                    if (ChangeOverCoil.CoolerOutputCoil.ErrorCode != 0)
                    {
                        duplicate = ChangeOverCoil.CoolerOutputCoil.ErrorMessage;
                    }
                    else
                    {
                        duplicate = ChangeOverCoil.HeaterOutputCoil.ErrorMessage;
                    }


                    MessageDialog box = new MessageDialog(error, duplicate, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                    box.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    box.ShowDialog();
                    Mouse.OverrideCursor = null;
                    // Falls back to the undimensioned sketch for the current selections after a
                    // failed calculation.
                    string s = sketchCode();
                    schema(s);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Fills the heating column from the first coil and the cooling column from the second,
        /// then enables and opens the results panel.
        /// </summary>
        private void setResults(DorlaniaWaterCoil manoKoilas, DorlaniaWaterCoil kitasKoilas)
        {
            // 1 - Heating, 2 - Cooling

            //m1
            actCapacityResult.Text = (manoKoilas.totalCapacity).ToString("0.0");
            //m2
            safetyCapacityResult.Text = manoKoilas.ReserveOnCapacity.ToString("0.0");
            //m3
            shrResult.Text = manoKoilas.shr.ToString("0.00");
            //m4
            airVolFlowRateResult.Text = manoKoilas.AirVolumeFlowRate.ToString("0.0");
            //m5
            airInTempResult.Text = manoKoilas.AirInT.ToString("0.0");
            //m6
            airInRhResult.Text = manoKoilas.AirInRh.ToString("0.0");
            //m7
            airOutTempResult.Text = manoKoilas.AirOutT.ToString("0.0");
            //m8
            airOutRhResult.Text = manoKoilas.AirOutRh.ToString("0.0");
            //m9
            airVelocityResult.Text = manoKoilas.AirVelocity.ToString("0.0");
            //m10 
            airPdResult.Text = manoKoilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW ? manoKoilas.DryAirPressureDrop.ToString("0.0") : manoKoilas.WetAirPressureDrop.ToString("0.0");
            //m11
            airCondensResult.Text = manoKoilas.CondensateFlowRate.ToString("0.0");
            //m12
            string lq = string.Empty;

            //WNG_12_1_0_0       
            if (manoKoilas.GlycolType == 0)
            {
                lq = "Water 100 %";
            }
            //WNG_12_2_0_0
            else if (manoKoilas.GlycolType == 2)
            {
                if (manoKoilas.GlycolTypeExtended == 1)
                {
                    lq = "Water + ethylene glycol by volume " + (manoKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                }
                else if (manoKoilas.GlycolTypeExtended == 2)
                {
                    lq = "Water + ethylene glycol by mass " + (manoKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
                }
            }
            //WNG_12_3_0_0
            else if (manoKoilas.GlycolType == 4)
            {
                if (manoKoilas.GlycolTypeExtended == 3)
                {
                    lq = "Water + propylene glycol by volume " + (manoKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                }
                else if (manoKoilas.GlycolTypeExtended == 4)
                {
                    lq = "Water + propylene glycol by mass " + (manoKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
                }
            }

            fluidResult.Text = lq;
            //m13 
            fluidInTempResult.Text = manoKoilas.WaterInT.ToString("0.0");
            //m14 
            FluidOutTempResult.Text = manoKoilas.WaterOutT.ToString("0.0");
            //m15 
            fluidFlowRateResult.Text = manoKoilas.WaterFlowRate.ToString("0.0");
            //m16 
            fluidPdResult.Text = manoKoilas.TotalCoilPd.ToString("0.0");
            //m17
            fluidVelocityResult.Text = manoKoilas.WaterVelocity.ToString("0.0");
            

            //m1
            actCapacityResultCooler.Text = kitasKoilas.totalCapacity.ToString("0.0");
            //m2
            safetyCapacityResultCooler.Text = kitasKoilas.ReserveOnCapacity.ToString("0.0");
            //m3
            shrResultCooler.Text = kitasKoilas.shr.ToString("0.00");
            //m4
            airVolFlowRateResultCooler.Text = kitasKoilas.AirVolumeFlowRate.ToString("0.0");
            //m5
            airInTempResultCooler.Text = kitasKoilas.AirInT.ToString("0.0");
            //m6
            airInRhResultCooler.Text = kitasKoilas.AirInRh.ToString("0.0");
            //m7
            airOutTempResultCooler.Text = kitasKoilas.AirOutT.ToString("0.0");
            //m8
            airOutRhResultCooler.Text = kitasKoilas.AirOutRh.ToString("0.0");
            //m9
            airVelocityResultCooler.Text = kitasKoilas.AirVelocity.ToString("0.0");
            //m10 
            airPdResultCooler.Text = kitasKoilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW ? kitasKoilas.DryAirPressureDrop.ToString("0.0") : kitasKoilas.WetAirPressureDrop.ToString("0.0");
            //m11
            airCondensResultCooler.Text = kitasKoilas.CondensateFlowRate.ToString("0.0");
            //m12
            lq = string.Empty;

            //WNG_12_1_0_0       
            if (kitasKoilas.GlycolType == 0)
            {
                lq = "Water 100 %";
            }
            //WNG_12_2_0_0
            else if (kitasKoilas.GlycolType == 2)
            {
                if (kitasKoilas.GlycolTypeExtended == 1)
                {
                    lq = "Water + ethylene glycol by volume " + (kitasKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                }
                else if (kitasKoilas.GlycolTypeExtended == 2)
                {
                    lq = "Water + ethylene glycol by mass " + (kitasKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
                }
            }
            //WNG_12_3_0_0
            else if (kitasKoilas.GlycolType == 4)
            {
                if (kitasKoilas.GlycolTypeExtended == 3)
                {
                    lq = "Water + propylene glycol by volume " + (kitasKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                }
                else if (kitasKoilas.GlycolTypeExtended == 4)
                {
                    lq = "Water + propylene glycol by mass " + (kitasKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
                }
            }

            fluidResultCooler.Text = lq;
            //m13
            fluidInTempResultCooler.Text = kitasKoilas.WaterInT.ToString("0.0");
            //m14
            FluidOutTempResultCooler.Text = kitasKoilas.WaterOutT.ToString("0.0");
            //m15
            fluidFlowRateResultCooler.Text = kitasKoilas.WaterFlowRate.ToString("0.0");
            //m16
            fluidPdResultCooler.Text = kitasKoilas.TotalCoilPd.ToString("0.0");
            //m17
            fluidVelocityResultCooler.Text = kitasKoilas.WaterVelocity.ToString("0.0");
            
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;
        }
        /// <summary>
        /// All three group boxes are checked before combining, so every empty field gets
        /// highlighted, not only those in the first bad group.
        /// </summary>
        private bool ivestuDuomenuTikrinimas()
        {
            bool musutikra = ivestuDuomenuTikrinimas(coilSketchGroupBox);
            bool masinosmusutikra = ivestuDuomenuTikrinimas(capacitiesGroupBox);
            bool aplinkosmusutikra = ivestuDuomenuTikrinimas(availableCorrectioGroupBox);

            // In row-count mode an empty circuit choice shows a warning and stops before the other
            // results are combined.
            if (CircuitsValue.Visibility == Visibility.Visible)
                if (string.IsNullOrEmpty(CircuitsValue.Text))
                {
                    string duplicate = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"];
                    System.Windows.MessageBox.Show(error, duplicate, MessageBoxButton.OK, MessageBoxImage.Warning);
                    CircuitsValue.Focus();
                    return false;
                }

            if (musutikra == true && masinosmusutikra == true)
            {
                return aplinkosmusutikra;
            }

            return false;
        }
        /// <summary>
        /// Only text boxes that are direct children of the group's Grid are checked; the editable
        /// circuits ComboBox is handled separately.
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
        /// <summary>
        /// Disabled or hidden boxes (e.g. glycol with water, standard casing depth, hidden pressure
        /// drop) are never flagged. The flag is threaded through so one empty box keeps the result
        /// false.
        /// </summary>
        private static bool tusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
        {
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled == true && tb.IsVisible == true)
            {
                tb.Background = Brushes.Red;

                neraTusciu = false;
            }
            else
            {
                tb.ClearValue(BackgroundProperty);
            }
            return neraTusciu;
        }
        /// <summary>
        /// Loads the sketch for code s and writes the 17 dimensions into the named text blocks; d2
        /// and d14 each appear twice in the drawings. Throws if the resource is missing, unlike the
        /// one-argument overload.
        /// </summary>
        private void schema(string s, int[] a)
        {
            // This URI differs from the other overloads by the "../" segment.
            Uri uri = new Uri("ZendeNia;component/../schemos/" + s + ".xaml", UriKind.Relative);

            StreamResourceInfo Info = Application.GetResourceStream(uri);
            Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(Info.Stream));

            this.sketch.Child = result;
            // Set right after the sketch is attached, before the dimensions are written, so only
            // later user edits count as changes.
            _paskaiciuota = true;

            dimensionTyping(result, "d1", a[1].ToString());
            dimensionTyping(result, "d2", a[2].ToString());
            dimensionTyping(result, "d2_2", a[2].ToString());
            dimensionTyping(result, "d3", a[3].ToString());
            dimensionTyping(result, "d4", a[4].ToString());
            dimensionTyping(result, "d5", a[5].ToString());
            dimensionTyping(result, "d6", a[6].ToString());
            dimensionTyping(result, "d7", a[7].ToString());
            dimensionTyping(result, "d8", a[8].ToString());
            dimensionTyping(result, "d9", a[9].ToString());
            dimensionTyping(result, "d10", a[10].ToString());
            dimensionTyping(result, "d11", a[11].ToString());
            dimensionTyping(result, "d12", a[12].ToString());
            dimensionTyping(result, "d13", a[13].ToString());
            dimensionTyping(result, "d14", a[14].ToString());
            dimensionTyping(result, "d14_14", a[14].ToString());
            dimensionTyping(result, "d15", a[15].ToString());
            dimensionTyping(result, "d16", a[16].ToString());
            dimensionTyping(result, "d17", a[17].ToString());
            dimensionTyping(result, "DE", "DROP ELIMINATOR");
            dimensionTyping(result, "id", "");
        }
        /// <summary>
        /// Undimensioned sketch for the current selections. Any failure, such as a code with no
        /// matching drawing, is swallowed and leaves the previous sketch in place.
        /// </summary>
        private void schema(string s)
        {
            Uri uri = new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative);

            try
            {
                StreamResourceInfo Info = Application.GetResourceStream(uri);
                Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(Info.Stream));

                this.sketch.Child = result;

                dimensionTyping(result, "d1", string.Empty);
                dimensionTyping(result, "d2", string.Empty);
                dimensionTyping(result, "d2_2", string.Empty);
                dimensionTyping(result, "d3", string.Empty);
                dimensionTyping(result, "d4", string.Empty);
                dimensionTyping(result, "d5", string.Empty);
                dimensionTyping(result, "d6", string.Empty);
                dimensionTyping(result, "d7", string.Empty);
                dimensionTyping(result, "d8", string.Empty);
                dimensionTyping(result, "d9", string.Empty);
                dimensionTyping(result, "d10", string.Empty);
                dimensionTyping(result, "d11", string.Empty);
                dimensionTyping(result, "d12", string.Empty);
                dimensionTyping(result, "d13", string.Empty);
                dimensionTyping(result, "d14", string.Empty);
                dimensionTyping(result, "d14_14", string.Empty);
                dimensionTyping(result, "d15", string.Empty);
                dimensionTyping(result, "d16", string.Empty);
                dimensionTyping(result, "d17", string.Empty);
                dimensionTyping(result, "DE", "DROP ELIMINATOR");
                dimensionTyping(result, "id", string.Empty);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Static version used for the report: same dimension filling, plus all paths in the "Clip"
        /// canvas forced to black for print. Throws if the drawing has no "Clip" canvas.
        /// </summary>
        public static Viewbox koiloKodasOutside(string s, int[] a)
        {
            Uri uri = new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative);

            StreamResourceInfo Info = Application.GetResourceStream(uri);
            Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(Info.Stream));

            dimensionTyping(result, "d1", a[1].ToString());
            dimensionTyping(result, "d2", a[2].ToString());
            dimensionTyping(result, "d2_2", a[2].ToString());
            dimensionTyping(result, "d3", a[3].ToString());
            dimensionTyping(result, "d4", a[4].ToString());
            dimensionTyping(result, "d5", a[5].ToString());
            dimensionTyping(result, "d6", a[6].ToString());
            dimensionTyping(result, "d7", a[7].ToString());
            dimensionTyping(result, "d8", a[8].ToString());
            dimensionTyping(result, "d9", a[9].ToString());
            dimensionTyping(result, "d10", a[10].ToString());
            dimensionTyping(result, "d11", a[11].ToString());
            dimensionTyping(result, "d12", a[12].ToString());
            dimensionTyping(result, "d13", a[13].ToString());
            dimensionTyping(result, "d14", a[14].ToString());
            dimensionTyping(result, "d14_14", a[14].ToString());
            dimensionTyping(result, "d15", a[15].ToString());
            dimensionTyping(result, "d16", a[16].ToString());
            dimensionTyping(result, "d17", a[17].ToString());
            dimensionTyping(result, "DE", "DROP ELIMINATOR");
            dimensionTyping(result, "id", "");

            var un = (Canvas)result.FindName("Clip");

            foreach (var item in un.Children.OfType<System.Windows.Shapes.Path>())
            {
                item.Stroke = System.Windows.Media.Brushes.Black;
            }


            return result;
        }
        /// <summary>
        /// Names absent from a given drawing are ignored, so one list of names serves every sketch
        /// variant.
        /// </summary>
        private static void dimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            TextBlock tb = (TextBlock)result.FindName(textBlockName);

            if (tb != null)
            {
                Run run = new Run(newText);

                tb.Inlines.Clear();

                tb.Inlines.Add(run);
            }
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {

            // The buffer is reset as soon as it stops being a prefix of the target, so one wrong
            // key restarts the sequence.
            _easter += e.Key.ToString();

            string easterTest = "TRALIWALI";
            if (_easter.Length > easterTest.Length)
            {
                _easter = string.Empty;
                return;
            }
            if (_easter != easterTest.Substring(0, _easter.Length))
            {
                _easter = string.Empty;
                return;
            }
            if (_easter == easterTest)
            {
                _easter = string.Empty;
                notificationWindow ReportWin = new notificationWindow("a", "egg");
                ReportWin.Show();
            }

        }
        /// <summary>
        /// Null during InitializeComponent. Standard depth shows the localized word and locks the
        /// box; custom clears it and allows integers only.
        /// </summary>
        private void casingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (casingDepthValue != null)
            {
                if (casingDepth.SelectedItem == standardDepth)
                {
                    casingDepthValue.Text = (string)Application.Current.Resources.MergedDictionaries[2]["standard"];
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
        /// Only H2O-M1 allows inspection side 5 and the freeze sensor. M2–M5 also lose side 2;
        /// disallowed current selections are moved to side 1 or "No".
        /// </summary>
        private void coilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (inspectSide != null && freezSensorValue != null)
            {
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

                    if (coilTypeValue.SelectedItem == H2OM2 || coilTypeValue.SelectedItem == H2OM3 || coilTypeValue.SelectedItem == H2OM4 || coilTypeValue.SelectedItem == H2OM5)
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

                // CWT and CDE types have a fixed flange, so the choice is locked; for other types
                // in finned-height mode it defaults to 40 mm.
                if (coilTypeValue.SelectedItem == H2OM1CWT || coilTypeValue.SelectedItem == H2OM1CDE)
                {
                    topbottomFlangeValue.IsEnabled = false;
                }
                else
                {
                    if (coilHeightType.SelectedItem == finnedHeight)
                    {
                        topbottomFlangeValue.IsEnabled = true;
                        topbottomFlangeValue.SelectedIndex = 2;
                    }
                }


                string s = sketchCode();
                schema(s);
            }
        }
        /// <summary>
        /// Even codes for multi-circuit, odd for single-circuit: e.g. type index 3 with 1 circuit
        /// gives 7, otherwise 6. An empty or invalid circuits value counts as multi-circuit.
        /// </summary>
        private int getCoilCode()
        {
            int circs;
            int.TryParse(CircuitsValue.Text, out circs);
            if (circs == 1)
            {
                return (coilTypeValue.SelectedIndex) * 2 + 1;
            }
            else
            {
                return (coilTypeValue.SelectedIndex) * 2;
            }

        }
        /// <summary>
        /// Before any calculation this shows the undimensioned sketch; after one, it keeps the
        /// dimensioned sketch.
        /// </summary>
        private void sketch_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_paskaiciuota)
            {
                string s = sketchCode();
                schema(s);
            }
        }
        /// <summary>
        /// Builds the sketch resource name from the current selections, e.g.
        /// "h2o-m1-xx-cxx-xcir-1h-is1". Parts are joined by '-' in a fixed order that must match
        /// the drawing file names. A part whose selection matches nothing is left empty.
        /// </summary>
        private string sketchCode()
        {
            StringBuilder bp = new StringBuilder();

            //1 - tipas

            bp.Append("h2o");

            //2 - modelis

            bp.Append('-');

            // All three M1 variants share the "m1" model part; the cabinet part below tells them
            // apart.
            if (coilTypeValue.SelectedItem == H2OM1 || (coilTypeValue.SelectedItem == H2OM1CDE) || (coilTypeValue.SelectedItem == H2OM1CWT))
            {
                bp.Append("m1");
            }
            else if (coilTypeValue.SelectedItem == H2OM2)
            {
                bp.Append("m2");
            }
            else if (coilTypeValue.SelectedItem == H2OM3)
            {
                bp.Append("m3");
            }
            else if (coilTypeValue.SelectedItem == H2OM4)
            {
                bp.Append("m4");
            }
            else if (coilTypeValue.SelectedItem == H2OM5)
            {
                bp.Append("m5");
            }

            //3 - freeze sensors

            bp.Append('-');

            if (freezSensorValue.SelectedItem == freezSensorYes)
            {
                bp.Append("fs");
            }
            else if (freezSensorValue.SelectedItem == freezSensorNo)
            {
                bp.Append("xx");
            }

            //4 - cabinet

            bp.Append('-');

            if (coilTypeValue.SelectedItem == H2OM1CWT)
            {
                bp.Append("cwt");
            }
            else if (coilTypeValue.SelectedItem == H2OM1CDE)
            {
                bp.Append("cde");
            }
            else
            {
                bp.Append("cxx");
            }

            //5 - circuits number

            bp.Append('-');

            int a;
            int.TryParse(this.CircuitsValue.Text, out a);

            if (a == 1)
            {
                bp.Append("1cir");
            }
            else
            {
                bp.Append("xcir");
            }

            //6 - no of headers

            bp.Append('-');

            // Always one header here.
            bp.Append("1h");

            //7 - insp side

            bp.Append('-');

            if (this.inspectSide.SelectedItem == is1)
            {
                bp.Append("is1");
            }
            else if (this.inspectSide.SelectedItem == is2)
            {
                bp.Append("is2");
            }
            else if (this.inspectSide.SelectedItem == is5)
            {
                bp.Append("is5");
            }

            return bp.ToString();
        }
        /// <summary>
        /// Offers the valid circuit counts only in circuits mode with "Number of rows" as the
        /// outlet parameter. Otherwise the list is emptied.
        /// </summary>
        private void availableCircuitCalc()
        {
            if (noOfCircuitsPD.SelectedIndex == 0)
            {
                return;
            }
            if (coilHeightValue != null)
            {
                //tikrinam ar visi textboxai pildomi
                if (string.IsNullOrEmpty(coilHeightValue.Text) || string.IsNullOrEmpty(airOutlTempCapacityRowsValueCooler.Text))
                {
                    CircuitsValue.ItemsSource = new int[0];
                    return;
                }
                if (outletParameter.SelectedIndex != 2)
                {
                    CircuitsValue.ItemsSource = new int[0];
                    return;
                }

                // The cooling column holds the row count; in rows mode both columns are kept equal
                // by airOutlTempCapacityRowsValue_TextChanged.
                int noOfRows = int.Parse(airOutlTempCapacityRowsValueCooler.Text);
                int coilType = coilTypeValue.SelectedIndex;
                int coilHeiType = coilHeightType.SelectedIndex;
                int coilHe = int.Parse(coilHeightValue.Text);
                int topbottFlange = 0;
                int.TryParse(topbottomFlangeValue.Text, out topbottFlange);

                // If no flange is chosen, it is derived from the height; CWT/CDE types then
                // override it to 40 mm.
                if (topbottFlange == 0)
                {
                    topbottFlange = CommonCoilCalculation.FlangeSelected(coilHe);
                }

                if (coilType == 1 || coilType == 2)
                {
                    topbottFlange = 40;
                }

                int availableNoOfTubesDuringCircuits;

                // Tube count is finned height divided by 30. Example: 600 mm finned gives 20
                // tubes. Overall height is first converted to finned height using the flange.
                if (coilHeiType == 0)
                {
                    availableNoOfTubesDuringCircuits = CommonCoilCalculation.FinnedHeight(CommonCoilCalculation.OverallHeightSelected(coilHe), topbottFlange) / 30;
                }
                else
                {
                    availableNoOfTubesDuringCircuits = CommonCoilCalculation.FinnedHeight(coilHe) / 30;
                }


                int[] circuitsArray = CommonCoilCalculation.hydraulicCircuits(noOfRows, availableNoOfTubesDuringCircuits);

                // With no valid counts the box becomes editable and the user is warned to type a
                // value (not while the height is typed: Calculate warns then); otherwise the first
                // valid count is preselected and free entry is blocked.
                if (circuitsArray.Length == 0)
                {
                    CircuitsValue.ItemsSource = new int[0];
                    CircuitsValue.IsEditable = true;
                    if (coilHeightValue.IsKeyboardFocused) return;
                    string duplicate = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"];
                    System.Windows.MessageBox.Show(error, duplicate, MessageBoxButton.OK, MessageBoxImage.Warning);
                    CircuitsValue.Focus();
                }
                else
                {
                    CircuitsValue.ItemsSource = circuitsArray;

                    CircuitsValue.SelectedIndex = 0;

                    CircuitsValue.IsEditable = false;
                }
            }
        }
        /// <summary>
        /// Blocks any input containing a non-digit; digits pass through.
        /// </summary>
        private void noOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            if (regex.IsMatch(e.Text))
                e.Handled = regex.IsMatch(e.Text);
        }
        /// <summary>
        /// Sets input limits for both columns to match the outlet parameter: −40…60 °C, 0…3000 kW,
        /// or 1…12 whole rows. Rows mode also switches to circuit entry, the other modes to
        /// pressure drop entry.
        /// </summary>
        private void outletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (airOutlTempCapacityRowsValueCooler != null)
            {
                if (outletParameter.SelectedIndex == 0)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, -40);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 60);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Decimal);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, -40);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 60);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Decimal);
                    noOfCircuitsPD.SelectedIndex = 0;
                    CircuitsValue.Visibility = Visibility.Collapsed;
                    PDValue.Visibility = Visibility.Visible;
                }
                else if (outletParameter.SelectedIndex == 1)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 3000);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Decimal);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 3000);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Decimal);
                    noOfCircuitsPD.SelectedIndex = 0;
                    CircuitsValue.Visibility = Visibility.Collapsed;
                    PDValue.Visibility = Visibility.Visible;
                }
                else if (outletParameter.SelectedIndex == 2)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, 1);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 12);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Integer);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, 1);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 12);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Integer);
                    noOfCircuitsPD.SelectedIndex = 1;
                    CircuitsValue.Visibility = Visibility.Visible;
                    PDValue.Visibility = Visibility.Collapsed;
                }

                availableCircuitCalc();
            }
        }
        private void OnKeyDownHandlerDecimal(object sender, KeyEventArgs e)
        {
        }
        private TextBox FindTextBox(DependencyObject d)
        {
            TextBox tb = d as TextBox;
            if (d != null && tb == null)
            {
                int numVisuals = VisualTreeHelper.GetChildrenCount(d);
                for (int i = 0; i < numVisuals; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(d, i);
                    tb = FindTextBox(child);
                    if (tb != null)
                        break;
                }
            }
            return tb;
        }
        private void noOfRowsValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            availableCircuitCalc();
        }
        /// <summary>
        /// Keeps the circuits/pressure-drop choice and the outlet parameter consistent: circuits
        /// entry requires rows mode, and leaving circuits mode drops rows back to temperature. Each
        /// side sets the other's combo, and the guards stop the loop after one round.
        /// </summary>
        private void noOfCircuitsPD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CircuitsValue != null && outletParameter != null)
            {
                if (noOfCircuitsPD.SelectedIndex == 0)
                {
                    CircuitsValue.Visibility = Visibility.Collapsed;
                    PDValue.Visibility = Visibility.Visible;
                    if (outletParameter.SelectedIndex == 2)
                    {
                        outletParameter.SelectedIndex = 0;
                    }
                }

                if (noOfCircuitsPD.SelectedIndex == 1)
                {
                    CircuitsValue.Visibility = Visibility.Visible;
                    PDValue.Visibility = Visibility.Collapsed;
                    availableCircuitCalc();
                    outletParameter.SelectedIndex = 2;  // <--- circuitsoparametras
                }
            }
        }
        private void coilHeight_ValueChanged(object sender, TextChangedEventArgs e)
        {
            availableCircuitCalc();
        }
        /// <summary>
        /// In rows mode both columns must hold the same row count, so whichever box changed is
        /// copied to both. Writing the same text again raises no further change, which ends the
        /// recursion.
        /// </summary>
        private void airOutlTempCapacityRowsValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (outletParameter.SelectedIndex == 2)
            {
                TextBox tb = sender as TextBox;
                airOutlTempCapacityRowsValueCooler.Text = tb.Text;
                airOutlTempCapacityRowsValueHeater.Text = tb.Text;
            }
            availableCircuitCalc();
        }
        private void help_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("manual.pdf");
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
                // Combo choices are saved as indices and numeric fields as raw text in the current
                // culture, as in WaterCoil.
                var saveas = new ChangeOverSaver
                {
                    LengthType = coilLengthType.SelectedIndex, LengthValue = coilLengthValue.Text, HeightType = coilHeightType.SelectedIndex, HeightValue = coilHeightValue.Text,
                    FinPitch = finPitchValue.SelectedIndex, HoldFP = holFinPitch.IsChecked.Value, NoOfCircuitsPD = noOfCircuitsPD.SelectedIndex, CircuitsValue = CircuitsValue.SelectedIndex, PDValue = PDValue.Text,
                    CoilConnection = coilConnection.SelectedIndex, ReserveType = ReserveType.SelectedIndex, ReserveValue = inputtedReserve.Text, FlowRateDim = flowRateDimensions.SelectedIndex,
                    AirFlowRateHeater = flowRateValueHeater.Text, AirFlowRateCooler = flowRateValueCooler.Text, AirInletTempHeater = airInletTempValueHeater.Text, AirInletTempCooler = airInletTempValueCooler.Text,
                    AirInletRHHeater = airInletRelHumValueHeater.Text, AirInletRHCooler = airInletRelHumValueCooler.Text, OutletParameter = outletParameter.SelectedIndex,
                    OutlTempCapacityRowsValueHeater = airOutlTempCapacityRowsValueHeater.Text, OutlTempCapacityRowsValueCooler = airOutlTempCapacityRowsValueCooler.Text,
                    WaterInletTempHeater = waterInletTempValueHeater.Text, WaterInletTempCooler = waterInletTempValueCooler.Text, WaterOutParameter = waterOutTempFlow.SelectedIndex,
                    WaterOutValueHeater = waterOutletTempFlowValueHeater.Text, WaterOutValueCooler = waterOutletTempFlowValueCooler.Text, FluidType = fluidTypeValue.SelectedIndex, GlycolRatio = glycol.Text,
                    AtmPressure = atmPressureValue.Text, CoilType = coilTypeValue.SelectedIndex, FoilType = foilType.SelectedIndex, GeometryType = geometryType.SelectedIndex, Flange = topbottomFlangeValue.SelectedIndex,
                    ConnectionLength = connectionLength.Text, FreezSensor = freezSensorValue.SelectedIndex, CasingDepthType = casingDepth.SelectedIndex, CasingDepth = casingDepthValue.Text,
                    FlowVariant = flowVariant.SelectedIndex, InspectSide = inspectSide.SelectedIndex
                };

                DataContractSerializer serializer = new DataContractSerializer(saveas.GetType());
                using (Stream stream = File.Create(saveFile.FileName))
                {
                    serializer.WriteObject(stream, saveas);
                }
            }
        }

        /// <summary>
        /// Restores a saved project. Returns silently when the file does not exist.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            if (File.Exists(failas) == false) return;

            DataContractSerializer serializer = new DataContractSerializer(typeof(ChangeOverSaver));
            ChangeOverSaver saved;
            using (Stream stream = File.OpenRead(failas))
            {
                saved = (ChangeOverSaver)serializer.ReadObject(stream);
            }

            // Type selectors are set before their values, because their change handlers reset
            // ranges, clear text or repopulate lists (as in WaterCoil.NuskaitomFaila).
            coilLengthType.SelectedIndex = saved.LengthType;
            coilHeightType.SelectedIndex = saved.HeightType;
            noOfCircuitsPD.SelectedIndex = saved.NoOfCircuitsPD;
            coilConnection.SelectedIndex = saved.CoilConnection;
            ReserveType.SelectedIndex = saved.ReserveType;
            flowRateDimensions.SelectedIndex = saved.FlowRateDim;

            // Both separators are mapped to the current culture's decimal separator, so files
            // saved under another culture still parse.
            coilLengthValue.Text = ProjectSaver.LocalNumber(saved.LengthValue);
            coilHeightValue.Text = ProjectSaver.LocalNumber(saved.HeightValue);
            finPitchValue.SelectedIndex = saved.FinPitch;
            holFinPitch.IsChecked = saved.HoldFP;
            PDValue.Text = ProjectSaver.LocalNumber(saved.PDValue);
            atmPressureValue.Text = ProjectSaver.LocalNumber(saved.AtmPressure);
            inputtedReserve.Text = ProjectSaver.LocalNumber(saved.ReserveValue);
            flowRateValueHeater.Text = ProjectSaver.LocalNumber(saved.AirFlowRateHeater);
            flowRateValueCooler.Text = ProjectSaver.LocalNumber(saved.AirFlowRateCooler);

            airInletTempValueHeater.Text = ProjectSaver.LocalNumber(saved.AirInletTempHeater);
            airInletTempValueCooler.Text = ProjectSaver.LocalNumber(saved.AirInletTempCooler);
            airInletRelHumValueHeater.Text = ProjectSaver.LocalNumber(saved.AirInletRHHeater);
            airInletRelHumValueCooler.Text = ProjectSaver.LocalNumber(saved.AirInletRHCooler);
            outletParameter.SelectedIndex = saved.OutletParameter;
            airOutlTempCapacityRowsValueHeater.Text = ProjectSaver.LocalNumber(saved.OutlTempCapacityRowsValueHeater);
            airOutlTempCapacityRowsValueCooler.Text = ProjectSaver.LocalNumber(saved.OutlTempCapacityRowsValueCooler);
            // Restored after outletParameter, because switching to rows mode refills the circuit
            // list.
            CircuitsValue.SelectedIndex = saved.CircuitsValue;
            waterInletTempValueHeater.Text = ProjectSaver.LocalNumber(saved.WaterInletTempHeater);
            waterInletTempValueCooler.Text = ProjectSaver.LocalNumber(saved.WaterInletTempCooler);
            waterOutTempFlow.SelectedIndex = saved.WaterOutParameter;
            waterOutletTempFlowValueHeater.Text = ProjectSaver.LocalNumber(saved.WaterOutValueHeater);
            waterOutletTempFlowValueCooler.Text = ProjectSaver.LocalNumber(saved.WaterOutValueCooler);

            fluidTypeValue.SelectedIndex = saved.FluidType;
            glycol.Text = saved.GlycolRatio;

            coilTypeValue.SelectedIndex = saved.CoilType;
            foilType.SelectedIndex = saved.FoilType;
            geometryType.SelectedIndex = saved.GeometryType;
            topbottomFlangeValue.SelectedIndex = saved.Flange;
            connectionLength.Text = ProjectSaver.LocalNumber(saved.ConnectionLength);
            freezSensorValue.SelectedIndex = saved.FreezSensor;
            casingDepth.SelectedIndex = saved.CasingDepthType;
            casingDepthValue.Text = ProjectSaver.LocalNumber(saved.CasingDepth);
            flowVariant.SelectedIndex = saved.FlowVariant;
            inspectSide.SelectedIndex = saved.InspectSide;
        }
        /// <summary>
        /// The window can be dragged from any free area.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            _openWindows.Remove(this);
        }
        /// <summary>
        /// Pure water forces concentration 0 and locks the field; the calculation parses this text,
        /// so it must always hold a number.
        /// </summary>
        private void fluidTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (glycol != null)
            {
                if (fluidTypeValue.SelectedIndex == 0)
                {
                    glycol.Text = "0";
                    glycol.IsEnabled = false;
                }
                else
                {
                    glycol.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Builds the printable A4 report from both results, writes it into an in-memory XPS
        /// package and opens the Report window. Reads report header fields from settings.xml next
        /// to the executable; a missing file or missing nodes throw.
        /// </summary>
        private void setDocument(DorlaniaWaterCoil koilasHeater, DorlaniaWaterCoil koilasCooler)
        {
            //username
            string path = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";

            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
            StreamReader sr = new StreamReader(fs);
            string text = sr.ReadToEnd();
            fs.Close();

            XmlDocument xmlDoc = new XmlDocument();
            // External entities in settings.xml are not resolved.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(text);

            XmlNode compilerName = xmlDoc["root"]["report"]["name"]["value"];
            XmlNode notes = xmlDoc["root"]["report"]["notes"]["value"];
            XmlNode offer = xmlDoc["root"]["report"]["offer"]["value"];
            XmlNode reference = xmlDoc["root"]["report"]["reference"]["value"];

            // An empty compiler name falls back to the Windows user name for this report only; the
            // file is not saved.
            if (string.IsNullOrWhiteSpace(compilerName.InnerText))
            {
                compilerName.InnerText = System.Environment.UserName;
            }

            //language resource
            ResourceDictionary currentLanguageDict = Application.Current.Resources.MergedDictionaries[2];
            System.Windows.Media.FontFamily fontFamilyReport;

            // Uses Calibri when installed, otherwise Times New Roman; the header line size below
            // depends on which one was chosen.
            if (System.Drawing.FontFamily.Families.Select(f => f.Name).Where(f => f == "Calibri").ToArray().Count() == 1)
            {
                fontFamilyReport = new System.Windows.Media.FontFamily("Calibri");
            }
            else
            {
                fontFamilyReport = new System.Windows.Media.FontFamily("Times New Roman");
            }

            //report

            int fontSizeReport = 12;

            flowDocument = new FlowDocument();
            // A4 in device-independent pixels: 210 mm / 25.4 × 96 ≈ 793.7 and 297 mm ≈ 1122.5.
            flowDocument.PageWidth = (double)210 / 25.4 * 96;
            flowDocument.PageHeight = (double)297 / 25.4 * 96;
            // One column the width of the page stops FlowDocument from splitting the text into
            // several columns.
            flowDocument.ColumnWidth = flowDocument.PageWidth;
            flowDocument.PagePadding = new System.Windows.Thickness(0.75 * 96, 0.3 * 96, 0.3 * 96, 0.3 * 96);

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            Package container = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            var packageUri = new Uri(@"pack://InMemoryDocument.xps");

            try
            {
                // The package URI is fixed, so any package from a previous report must be removed
                // before adding the new one.
                PackageStore.RemovePackage(packageUri);
            }
            catch (Exception)
            {
                throw;
            }

            PackageStore.AddPackage(packageUri, container);
            XpsDocument xpsDoc = new XpsDocument(container, CompressionOption.Fast, packageUri.AbsoluteUri);
            XpsDocumentWriter docWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);



            Paragraph headerParagraph = new Paragraph();
            headerParagraph.Margin = new Thickness(0);
            headerParagraph.TextAlignment = TextAlignment.Right;
            InlineUIContainer headerUIcont = new InlineUIContainer();

            Canvas headerLogo = new System.Windows.Controls.Canvas();
            headerLogo = (Canvas)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative)).Stream));
            headerUIcont.Child = headerLogo;
            headerParagraph.Inlines.Add(headerUIcont);

            Paragraph headerUrl = new Paragraph(new Run("VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            headerUrl.Margin = new Thickness(0);
            headerUrl.TextAlignment = TextAlignment.Center;
            headerUrl.FontFamily = fontFamilyReport;
            if (fontFamilyReport.Source == "Calibri")
            {
                headerUrl.FontSize = 7;
            }
            else
            {
                headerUrl.FontSize = 6;
            }
            headerUrl.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));

            Table customerTable = new Table();
            customerTable.Margin = new Thickness(0, 7, 0, 0);
            customerTable.FontFamily = fontFamilyReport;
            customerTable.FontSize = fontSizeReport;
            customerTable.CellSpacing = 5;
            for (int i = 0; i < 7; i++)
            {
                customerTable.Columns.Add(new TableColumn());
            }
            customerTable.Columns[0].Width = new GridLength(110);
            customerTable.Columns[1].Width = new GridLength(150);
            customerTable.Columns[2].Width = new GridLength(130);
            customerTable.Columns[3].Width = new GridLength(90);
            customerTable.Columns[4].Width = new GridLength(60);
            customerTable.Columns[5].Width = new GridLength(55);
            customerTable.Columns[6].Width = new GridLength(50);
            customerTable.RowGroups.Add(new TableRowGroup());
            customerTable.RowGroups[0].Rows.Add(new TableRow());

            TableRow fourthtTow = customerTable.RowGroups[0].Rows[0];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repOffer"].ToString()))));
            fourthtTow.Cells[0].Name = "repOffer";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[0].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(offer.InnerText))));
            fourthtTow.Cells[1].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repReference"].ToString()))));
            fourthtTow.Cells[2].Name = "repReference";
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[2].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(reference.InnerText))));
            fourthtTow.Cells[3].FontWeight = FontWeights.DemiBold;

            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repPrice"].ToString()))));
            fourthtTow.Cells[4].Name = "repPrice";
            fourthtTow.Cells[4].TextAlignment = TextAlignment.Right;

            // List price = prime cost × koefW × priceFactor. Example: 1000 × 1.2 × 1.5 = 1800.
            double price = Settings.Default.primeCost * Settings.Default.koefW * Settings.Default.priceFactor;

            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run((Math.Round(price, 2, MidpointRounding.AwayFromZero)).ToString()))));
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repEuro"].ToString()))));
            fourthtTow.Cells[6].Name = "repEuro";

            customerTable.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = customerTable.RowGroups[0].Rows[1];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repNotes"].ToString()))));
            fourthtTow.Cells[0].Name = "repNotes";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(notes.InnerText.Replace("\r", " ").Replace("\n", " ")))));
            fourthtTow.Cells[1].ColumnSpan = 3;
            fourthtTow.Cells[1].RowSpan = 2;
            if (koilasCooler.CoilType == 1 || koilasCooler.CoilType == 2)
            {
                fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run(currentLanguageDict["repNoteInsulationCW"].ToString())));
            }
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repDiscount"].ToString()))));
            fourthtTow.Cells[2].Name = "repDiscount";
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[2].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(Settings.Default.discount.ToString()))));
            fourthtTow.Cells[3].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            fourthtTow.Cells[4].FontWeight = FontWeights.DemiBold;


            customerTable.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = customerTable.RowGroups[0].Rows[2];
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repPrice"].ToString()))));
            fourthtTow.Cells[1].Name = "repPrice";
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[1].FontWeight = FontWeights.DemiBold;
            // Discount applied as a percentage: 1800 with 10 % discount gives 1800 × 0.9 = 1620.
            price *= 0.01 * (100 - Settings.Default.discount);
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run((Math.Round(price, 2, MidpointRounding.AwayFromZero)).ToString()))));
            fourthtTow.Cells[2].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repEuro"].ToString()))));
            fourthtTow.Cells[3].Name = "repEuro";
            fourthtTow.Cells[3].FontWeight = FontWeights.DemiBold;

            // Unless showPrice is "yes" (any case), the three amount cells are emptied while
            // labels stay. The cell indices must follow the table built above.
            XmlNode showPrice = xmlDoc["root"]["report"]["showPrice"];

            if (showPrice.InnerText.ToLower() != "yes")
            {
                TableCell cell = customerTable.RowGroups[0].Rows[0].Cells[5];
                cell.Blocks.Clear();

                TableCell cell2 = customerTable.RowGroups[0].Rows[1].Cells[3];
                cell2.Blocks.Clear();

                TableCell cell3 = customerTable.RowGroups[0].Rows[2].Cells[2];
                cell3.Blocks.Clear();
            }


            customerTable.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = customerTable.RowGroups[0].Rows[3];
            customerTable.RowGroups[0].Rows[3].FontWeight = FontWeights.Normal;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repWorkOut"].ToString()))));
            fourthtTow.Cells[0].Name = "repWorkOut";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(compilerName.InnerText))));
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("00001"))));
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repRelease"].ToString()))));
            fourthtTow.Cells[4].Name = "repRelease";
            fourthtTow.Cells[4].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()))));
            fourthtTow.Cells[5].ColumnSpan = 2;

            Table resultsTable1 = new Table();
            resultsTable1.Margin = new Thickness(0);
            resultsTable1.FontFamily = fontFamilyReport;
            resultsTable1.FontSize = fontSizeReport;
            resultsTable1.CellSpacing = 5;
            for (int i = 0; i < 5; i++)
            {
                resultsTable1.Columns.Add(new TableColumn());
            }
            resultsTable1.Columns[0].Width = new GridLength(110);
            resultsTable1.Columns[1].Width = new GridLength(245);
            resultsTable1.Columns[2].Width = new GridLength(100);
            resultsTable1.Columns[3].Width = new GridLength(90);
            resultsTable1.Columns[4].Width = new GridLength(110);
            resultsTable1.RowGroups.Add(new TableRowGroup());
            resultsTable1.RowGroups[0].Rows.Add(new TableRow());

            fourthtTow = resultsTable1.RowGroups[0].Rows[0];
            fourthtTow.FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[0].ColumnSpan = 2;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repHeating"].ToString()))));
            fourthtTow.Cells[1].Name = "repHeating";
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repCooling"].ToString()))));
            fourthtTow.Cells[2].Name = "repCooling";
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[1];
            fourthtTow.FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repAir"].ToString()))));
            fourthtTow.Cells[0].Name = "repAir";
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repActCapacity"].ToString()))));
            fourthtTow.Cells[1].Name = "repActCapacity";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.totalCapacity, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[3].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.totalCapacity, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[3].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repkW"].ToString()))));
            fourthtTow.Cells[4].Name = "repkW";

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[2];
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[0].RowSpan = 10;
            fourthtTow.Cells.Add(new TableCell());
            string s;
            double reserves;
            // The heating reserve type decides the row label. Reserve type 0 shows surface reserve
            // and 1 capacity reserve, each from its own coil.
            switch (koilasHeater.ReserveType)
            {
                case 0:
                    s = currentLanguageDict["repSurfSaf"].ToString();
                    reserves = koilasHeater.ReserveOnSurface;
                    fourthtTow.Cells[1].Name = "repSurfSaf";
                    break;
                case 1:
                    s = currentLanguageDict["repSurfCap"].ToString();
                    reserves = koilasHeater.ReserveOnCapacity;
                    fourthtTow.Cells[1].Name = "repSurfCap";
                    break;
                default:
                    reserves = 0;
                    s = string.Empty;
                    break;
            }
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run(s)));

            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(reserves, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;

            fourthtTow.Cells.Add(new TableCell());

            switch (koilasCooler.ReserveType)
            {
                case 0:
                    reserves = koilasCooler.ReserveOnSurface;
                    break;
                case 1:
                    reserves = koilasCooler.ReserveOnCapacity;
                    break;
                default:
                    reserves = 0;
                    s = string.Empty;
                    break;
            }
            fourthtTow.Cells[3].Blocks.Add(new Paragraph(new Run((Math.Round(reserves, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[3].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[3];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repShr"].ToString()))));
            fourthtTow.Cells[0].Name = "repShr";
            fourthtTow.Cells.Add(new TableCell());
            // SHR is computed here as sensible / total capacity, rounded to 2 places; a zero total
            // capacity gives NaN or infinity.
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.sensibleCapacity / koilasHeater.totalCapacity, 2, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.sensibleCapacity / koilasCooler.totalCapacity, 2, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(""))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[4];
            fourthtTow.FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repAirFlowRate"].ToString()))));
            fourthtTow.Cells[0].Name = "repAirFlowRate";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.AirVolumeFlowRate, 0, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.AirVolumeFlowRate, 0, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repAirFlowDimens"].ToString()))));
            fourthtTow.Cells[3].Name = "repAirFlowDimens";

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[5];
            fourthtTow.FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repInletTemp"].ToString()))));
            fourthtTow.Cells[0].Name = "repInletTemp";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.AirInT, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.AirInT, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[6];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repInletRh"].ToString()))));
            fourthtTow.Cells[0].Name = "repInletRh";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.AirInRh, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.AirInRh, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[7];
            fourthtTow.FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repOutletTemp"].ToString()))));
            fourthtTow.Cells[0].Name = "repOutletTemp";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.AirOutT, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.AirOutT, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[8];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repOutletRh"].ToString()))));
            fourthtTow.Cells[0].Name = "repOutletRh";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.AirOutRh, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.AirOutRh, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[9];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repActAirVel"].ToString()))));
            fourthtTow.Cells[0].Name = "repActAirVel";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.AirVelocity, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.AirVelocity, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repVelDimens"].ToString()))));
            fourthtTow.Cells[3].Name = "repVelDimens";

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[10];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repPresDropWetDry"].ToString()))));
            fourthtTow.Cells[0].Name = "repPresDropWetDry";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.DryAirPressureDrop, 0, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            // Cooling shows wet / dry air pressure drop; heating shows only the dry value.
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.WetAirPressureDrop, 0, MidpointRounding.AwayFromZero)).ToString() + " / " + (Math.Round(koilasCooler.DryAirPressureDrop, 0, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repPascal"].ToString()))));
            fourthtTow.Cells[3].Name = "repPascal";

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[11];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repCondWater"].ToString()))));
            fourthtTow.Cells[0].Name = "repCondWater";
            fourthtTow.Cells.Add(new TableCell());
            // Heating condensate is always printed as 0.
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.CondensateFlowRate, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repCondDimens"].ToString()))));
            fourthtTow.Cells[3].Name = "repCondDimens";

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[12];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repFluid"].ToString()))));
            fourthtTow.Cells[0].Name = "repFluid";
            fourthtTow.Cells[0].FontWeight = FontWeights.DemiBold;
            string lq = string.Empty;
            string lq2 = string.Empty;
            fourthtTow.Cells.Add(new TableCell());

            //WNG_12_1_0_0       
            if (koilasHeater.GlycolType == 0)
            {
                lq = (string)currentLanguageDict["repWater"].ToString();
                fourthtTow.Cells[1].Name = "repWater";
                lq2 = "100";
            }
            //WNG_12_2_0_0
            else if (koilasHeater.GlycolType == 2)
            {
                if (koilasHeater.GlycolTypeExtended == 1)
                {
                    lq = (string)currentLanguageDict["repWaterEGVol"].ToString();
                    fourthtTow.Cells[1].Name = "repWaterEGVol";
                    lq2 = (Math.Round(koilasHeater.GlycolVolumeFraction * 100, 1, MidpointRounding.AwayFromZero)).ToString();

                }
                else if (koilasHeater.GlycolTypeExtended == 2)
                {
                    lq = (string)currentLanguageDict["repWaterEGMass"].ToString();
                    fourthtTow.Cells[1].Name = "repWaterEGMass";
                    lq2 = (Math.Round(koilasHeater.GlycolMassFraction * 100, 1, MidpointRounding.AwayFromZero)).ToString();
                }
            }
            //WNG_12_3_0_0
            else if (koilasHeater.GlycolType == 4)
            {
                if (koilasHeater.GlycolTypeExtended == 3)
                {
                    lq = (string)currentLanguageDict["repWaterPGVol"].ToString();
                    fourthtTow.Cells[1].Name = "repWaterPGVol";
                    lq2 = (Math.Round(koilasHeater.GlycolVolumeFraction * 100, 1, MidpointRounding.AwayFromZero)).ToString();
                }
                else if (koilasHeater.GlycolTypeExtended == 4)
                {
                    lq = (string)currentLanguageDict["repWaterPGMass"].ToString();
                    fourthtTow.Cells[1].Name = "repWaterPGMass";
                    lq2 = (Math.Round(koilasHeater.GlycolMassFraction * 100, 1, MidpointRounding.AwayFromZero)).ToString();
                }
            }
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run(lq)));
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run(lq2)));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[3].Blocks.Add(new Paragraph(new Run(lq2)));
            fourthtTow.Cells[3].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[13];
            fourthtTow.FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[0].RowSpan = 6;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repInletTemp"].ToString()))));
            fourthtTow.Cells[1].Name = "repInletTemp";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.WaterInT, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[3].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.WaterInT, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[3].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[14];
            fourthtTow.FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repOutletTemp"].ToString()))));
            fourthtTow.Cells[0].Name = "repOutletTemp";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.WaterOutT, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.WaterOutT, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[15];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repLiqFlowRate"].ToString()))));
            fourthtTow.Cells[0].Name = "repLiqFlowRate";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.WaterFlowRate, 0, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.WaterFlowRate, 0, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repLiqFlowDimens"].ToString()))));
            fourthtTow.Cells[3].Name = "repLiqFlowDimens";

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[16];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repPresDrop"].ToString()))));
            fourthtTow.Cells[0].Name = "repPresDrop";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.TotalCoilPd, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.TotalCoilPd, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repLiqPDDimens"].ToString()))));
            fourthtTow.Cells[3].Name = "repLiqPDDimens";

            resultsTable1.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = resultsTable1.RowGroups[0].Rows[17];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repActFluidVel"].ToString()))));
            fourthtTow.Cells[0].Name = "repActFluidVel";
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(koilasHeater.WaterVelocity, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[1].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(koilasCooler.WaterVelocity, 1, MidpointRounding.AwayFromZero)).ToString())));
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repVelDimens"].ToString()))));
            fourthtTow.Cells[3].Name = "repVelDimens";

            Table thirdTable = new Table();
            thirdTable.Margin = new Thickness(0, 0, 0, 5);
            thirdTable.FontFamily = fontFamilyReport;
            thirdTable.FontSize = fontSizeReport;
            thirdTable.CellSpacing = 5;
            for (int i = 0; i < 3; i++)
            {
                thirdTable.Columns.Add(new TableColumn());
            }
            thirdTable.Columns[0].Width = new GridLength(110);
            thirdTable.Columns[1].Width = new GridLength(150);
            thirdTable.Columns[2].Width = new GridLength(365);
            thirdTable.RowGroups.Add(new TableRowGroup());
            thirdTable.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = thirdTable.RowGroups[0].Rows[0];
            fourthtTow.FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repSketch"].ToString()))));
            fourthtTow.Cells[0].Name = "repSketch";
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repCoilCode"].ToString()))));
            fourthtTow.Cells[1].Name = "repCoilCode";
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(koilasCooler.coilNomenclature))));
            fourthtTow.Cells[2].FontWeight = FontWeights.Normal;

            Paragraph headerParagraph2 = new Paragraph();
            headerParagraph2.Margin = new Thickness(0);
            headerParagraph2.TextAlignment = TextAlignment.Center;
            InlineUIContainer headerUIcont2 = new InlineUIContainer();
            // Same 1-based dimension layout as in calculate_Click, taken from the heating coil.
            int[] dimensionsArray = new int[19];

            dimensionsArray[1] = koilasHeater.OverallLength;                                 //1
            dimensionsArray[2] = koilasHeater.TopBottomFlange;                               //2
            dimensionsArray[3] = koilasHeater.OverallHeight;                                 //3
            dimensionsArray[4] = koilasHeater.FinnedHeight;                                  //4
            dimensionsArray[5] = koilasHeater.DrenazoAtvamzdys;                              //5
            dimensionsArray[6] = koilasHeater.ConnectionLength;                              //6
            dimensionsArray[7] = koilasHeater.LeftRightFlange;                               //7
            dimensionsArray[8] = koilasHeater.FinnedLength;                                  //8
            dimensionsArray[9] = koilasHeater.FlansasKolektorius;                            //9
            dimensionsArray[10] = koilasHeater.CasingDepthA;                                 //10
            dimensionsArray[11] = koilasHeater.CasingDepthB;                                 //11
            dimensionsArray[12] = koilasHeater.CasingDepthC;                                 //12
            dimensionsArray[13] = koilasHeater.CasingDepthTotal;                             //13
            dimensionsArray[14] = koilasHeater.D14;                                          //14
            dimensionsArray[15] = koilasHeater.D15;                                          //15
            dimensionsArray[16] = koilasHeater.D16;                                          //16
            dimensionsArray[17] = koilasHeater.D17;                                          //17

            Viewbox dewpointSig = koiloKodasOutside(koilasHeater.SketchCode, dimensionsArray);
            dewpointSig.MaxWidth = 675;
            dewpointSig.MaxHeight = 380;
            headerUIcont2.Child = dewpointSig;
            headerParagraph2.Inlines.Add(headerUIcont2);

            Table thirdTable2 = new Table();
            thirdTable2.Margin = new Thickness(0);
            thirdTable2.FontFamily = fontFamilyReport;
            thirdTable2.FontSize = fontSizeReport;
            thirdTable2.CellSpacing = 5;
            for (int i = 0; i < 8; i++)
            {
                thirdTable2.Columns.Add(new TableColumn());
            }
            thirdTable2.Columns[0].Width = new GridLength(110);
            thirdTable2.Columns[1].Width = new GridLength(45);
            thirdTable2.Columns[2].Width = new GridLength(80);
            thirdTable2.Columns[3].Width = new GridLength(40);
            thirdTable2.Columns[4].Width = new GridLength(170);
            thirdTable2.Columns[5].Width = new GridLength(45);
            thirdTable2.Columns[6].Width = new GridLength(40);
            thirdTable2.Columns[7].Width = new GridLength(110);
            thirdTable2.RowGroups.Add(new TableRowGroup());
            thirdTable2.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = thirdTable2.RowGroups[0].Rows[0];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repConnections"].ToString()))));
            fourthtTow.Cells[0].Name = "repConnections";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[1].ColumnSpan = 3;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repTechnFeatures"].ToString()))));
            fourthtTow.Cells[2].Name = "repTechnFeatures";
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            thirdTable2.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = thirdTable2.RowGroups[0].Rows[1];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repInlet"].ToString()))));
            fourthtTow.Cells[0].Name = "repInlet";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            // Connection sizes are cut from the nomenclature: inlet between the last '-' and the
            // last '/', outlet after the last '/'. Example: "…-1 1/2/2" would yield "1 1" and "2",
            // so the code relies on the sizes themselves containing no '/' or '-'.
            int index1 = koilasHeater.coilNomenclature.LastIndexOf("-");
            int index2 = koilasHeater.coilNomenclature.LastIndexOf("/");
            string connIn = "pipe thread EN10226 " + koilasHeater.coilNomenclature.Substring(index1 + 1, index2 - index1 - 1);
            string connOut = "pipe thread EN10226 " + koilasHeater.coilNomenclature.Substring(index2 + 1);
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(connIn))));
            fourthtTow.Cells[1].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells[1].ColumnSpan = 3;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repWeight"].ToString()))));
            fourthtTow.Cells[2].Name = "repWeight";
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run((Math.Round(koilasHeater.weight, 1, MidpointRounding.AwayFromZero)).ToString()))));
            fourthtTow.Cells[3].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[3].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repWeightDimens"].ToString()))));
            fourthtTow.Cells[4].Name = "repWeightDimens";
            thirdTable2.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = thirdTable2.RowGroups[0].Rows[2];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repOutlet"].ToString()))));
            fourthtTow.Cells[0].Name = "repOutlet";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(connOut))));
            fourthtTow.Cells[1].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells[1].ColumnSpan = 3;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repIntVolume"].ToString()))));
            fourthtTow.Cells[2].Name = "repIntVolume";
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run((Math.Round(koilasHeater.internalVolume, 1, MidpointRounding.AwayFromZero)).ToString()))));
            fourthtTow.Cells[3].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[3].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repIntVolumeDimens"].ToString()))));
            fourthtTow.Cells[4].Name = "repIntVolumeDimens";
            thirdTable2.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = thirdTable2.RowGroups[0].Rows[3];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repMaterials"].ToString()))));
            fourthtTow.Cells[0].Name = "repMaterials";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells[2].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell());
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repExchSurface"].ToString()))));
            fourthtTow.Cells[4].Name = "repExchSurface";
            fourthtTow.Cells[4].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run((Math.Round(koilasHeater.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero)).ToString()))));
            fourthtTow.Cells[5].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[5].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repExchSurfaceDimens"].ToString()))));
            fourthtTow.Cells[6].Name = "repExchSurfaceDimens";
            thirdTable2.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = thirdTable2.RowGroups[0].Rows[4];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repTubesManifold"].ToString()))));
            fourthtTow.Cells[0].Name = "repTubesManifold";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            fourthtTow.Cells[1].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repFines"].ToString()))));
            fourthtTow.Cells[2].Name = "repFines";
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            fourthtTow.Cells[3].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repMaxAllPress"].ToString()))));
            fourthtTow.Cells[4].Name = "repMaxAllPress";
            fourthtTow.Cells[4].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("21"))));
            fourthtTow.Cells[5].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[5].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repMaxAllPressDimens"].ToString()))));
            fourthtTow.Cells[6].Name = "repMaxAllPressDimens";
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("PED 97/23/CE"))));
            thirdTable2.RowGroups[0].Rows.Add(new TableRow());
            fourthtTow = thirdTable2.RowGroups[0].Rows[5];
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repFrame"].ToString()))));
            fourthtTow.Cells[0].Name = "repFrame";
            fourthtTow.Cells[0].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            fourthtTow.Cells[1].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repConnections2"].ToString()))));
            fourthtTow.Cells[2].Name = "repConnections2";
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repBrass"].ToString()))));
            fourthtTow.Cells[3].Name = "repBrass";
            fourthtTow.Cells[3].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run(currentLanguageDict["repMinMaxTemp"].ToString()))));
            fourthtTow.Cells[4].Name = "repMinMaxTemp";
            fourthtTow.Cells[4].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("-21 / 100"))));
            fourthtTow.Cells[5].TextAlignment = TextAlignment.Right;
            fourthtTow.Cells[5].FontWeight = FontWeights.DemiBold;
            fourthtTow.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            var p1 = new Paragraph();
            p1.Margin = new Thickness(0, 5, 0, 5);
            p1.Padding = new Thickness(0);
            p1.BorderThickness = new Thickness(0, 0, 0, 1);
            p1.BorderBrush = Brushes.Black;
            // Font size 1 keeps the empty paragraph minimal so only its bottom border shows as a
            // divider line.
            p1.FontSize = 1;

            var p2 = new Paragraph();
            p2.Margin = new Thickness(0, 5, 0, 5);
            p2.Padding = new Thickness(0);
            p2.BorderThickness = new Thickness(0, 0, 0, 1);
            p2.BorderBrush = Brushes.Black;
            p2.FontSize = 1;

            var p3 = new Paragraph();
            p3.Margin = new Thickness(0, 5, 0, 5);
            p3.Padding = new Thickness(0);
            p3.BorderThickness = new Thickness(0, 0, 0, 1);
            p3.BorderBrush = Brushes.Black;
            p3.FontSize = 1;

            flowDocument.Blocks.Add(headerParagraph);
            flowDocument.Blocks.Add(headerUrl);
            flowDocument.Blocks.Add(customerTable);
            flowDocument.Blocks.Add(p1);
            flowDocument.Blocks.Add(resultsTable1);
            flowDocument.Blocks.Add(p2);
            flowDocument.Blocks.Add(thirdTable);
            flowDocument.Blocks.Add(headerParagraph2);
            flowDocument.Blocks.Add(p3);
            flowDocument.Blocks.Add(thirdTable2);

            // Paginates the document into the in-memory XPS package.
            docWriter.Write(((System.Windows.Documents.IDocumentPaginatorSource)flowDocument).DocumentPaginator);

            rp = new Report(xpsDoc, flowDocument, this);
            rp.Show();

            // The package stays registered in PackageStore after this; the next setDocument
            // removes it.
            xpsDoc.Close();
        }

        public static string getDocumentAsXaml(IDocumentPaginatorSource flowDocument)
        {
            return XamlWriter.Save(flowDocument);
        }
        /// <summary>
        /// Re-paginates the current report into a fresh in-memory XPS and converts it to PDF with
        /// PDFsharp. A name without a .pdf extension is changed to .pdf before writing, and the
        /// result is opened with the default viewer.
        /// </summary>
        private void exportToPdf(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
            dialog.DefaultExt = "pdf";
            dialog.AddExtension = true;

            if (dialog.ShowDialog() == true)
            {
                MemoryStream stream = new MemoryStream();
                Package container = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
                XpsDocument xpsDoc = new XpsDocument(container);
                XpsDocumentWriter docWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
                docWriter.Write(((System.Windows.Documents.IDocumentPaginatorSource)flowDocument).DocumentPaginator);

                // Both the document and package must be closed so the XPS data is fully written to
                // the stream before PDFsharp reads it.
                xpsDoc.Close();
                container.Close();

                PdfSharp.Xps.XpsModel.XpsDocument document = PdfSharp.Xps.XpsModel.XpsDocument.Open(stream);

                if (new FileInfo(dialog.FileName).Extension.ToLower() == ".pdf")
                {
                    XpsConverter.Convert(document, dialog.FileName, 0);
                }
                else
                {
                    dialog.FileName = Path.ChangeExtension(dialog.FileName, "pdf");
                    XpsConverter.Convert(document, dialog.FileName, 0);
                }

                System.Diagnostics.Process.Start(dialog.FileName);
            }

        }
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;

            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Hidden;
            }

            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness(0);
            }
        }
        /// <summary>
        /// Depth-first search by Name through the visual tree; returns the first match or null.
        /// </summary>
        private T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            var names = new string[1000];
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var obj = child.GetValue(FrameworkElement.NameProperty);
                string childName = obj as string;
                names[i] = childName;
                if (childName == name)
                    return child as T;
                var result = FindVisualChildByName<T>(child, name);
                if (result != null)
                    return result;
            }
            return null;
        }
        private void projectDetails(object sender, ExecutedRoutedEventArgs e)
        {
            reportDetails reportDetailWin = new reportDetails(this);
            reportDetailWin.ShowDialog();
        }
        private void inspSideToolTipLoaded(object sender, RoutedEventArgs e)
        {
            Uri uri = new Uri("ZendeNia;component/schemos/inspectionsides.xaml", UriKind.Relative);

            StreamResourceInfo Info = Application.GetResourceStream(uri);
            Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(Info.Stream));

            this.inspSide.Child = result;
        }
        /// <summary>
        /// Maximum airflow depends on the unit: 90000 m³/h, 25 m³/s or 25000 l/s.
        /// </summary>
        private void flowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (flowRateValueCooler != null)
            {
                if (flowRateDimensions.SelectedIndex == 0)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 90000);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 90000);
                }
                else if (flowRateDimensions.SelectedIndex == 1)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 25);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 25);
                }
                else if (flowRateDimensions.SelectedIndex == 2)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 25000);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 25000);
                }
            }
        }
        /// <summary>
        /// Temperature mode allows 30…100 °C for heating and −30…30 °C for cooling; flow mode
        /// allows 0…150000 for both.
        /// </summary>
        private void waterOutTempFlow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (waterOutletTempFlowValueCooler != null)
            {
                if (waterOutTempFlow.SelectedIndex == 0)//TEMP
                {
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueHeater, 30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueHeater, 100);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueCooler, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueCooler, 30);
                }
                else if (waterOutTempFlow.SelectedIndex == 1)//FLOW
                {
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueHeater, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueHeater, 150000);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueCooler, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueCooler, 150000);
                }
            }
        }
        /// <summary>
        /// Overall length 320…2600 mm, finned length 240…2429 mm.
        /// </summary>
        private void coilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (coilLengthValue != null)
            {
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

        }
        /// <summary>
        /// Inspection side 5 excludes the freeze sensor; leaving side 5 re-allows it only for
        /// H2O-M1.
        /// </summary>
        private void inspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.inspectSide.SelectedItem == is5)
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

            string s = sketchCode();
            schema(s);
        }
        /// <summary>
        /// Choosing the freeze sensor forces type H2O-M1 and moves inspection side 5 to side 1,
        /// mirroring the rules in coilTypeValue_SelectionChanged.
        /// </summary>
        private void freezSensorValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (freezSensorValue.SelectedItem == freezSensorYes)
            {
                coilTypeValue.SelectedItem = H2OM1;
                if (this.inspectSide.SelectedItem == is5)
                {
                    this.inspectSide.SelectedItem = is1;
                }
            }
        }
        /// <summary>
        /// Copies airflow to the other mode only when that field is still blank, so both modes
        /// default to the same airflow.
        /// </summary>
        private void flowRateValueHeater_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(flowRateValueCooler.Text))
            {
                flowRateValueCooler.Text = flowRateValueHeater.Text;
            }
        }
        private void flowRateValueCooler_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(flowRateValueHeater.Text))
            {
                flowRateValueHeater.Text = flowRateValueCooler.Text;
            }
        }
        /// <summary>
        /// Only flow values are copied across; outlet temperatures differ between heating and
        /// cooling.
        /// </summary>
        private void waterOutletTempFlowValueHeater_LostFocus(object sender, RoutedEventArgs e)
        {
            if (waterOutTempFlow.SelectedIndex == 1 && string.IsNullOrEmpty(waterOutletTempFlowValueCooler.Text))
            {
                waterOutletTempFlowValueCooler.Text = waterOutletTempFlowValueHeater.Text;
            }
        }
        private void waterOutletTempFlowValueCooler_LostFocus(object sender, RoutedEventArgs e)
        {
            if (waterOutTempFlow.SelectedIndex == 1 && string.IsNullOrEmpty(waterOutletTempFlowValueHeater.Text))
            {
                waterOutletTempFlowValueHeater.Text = waterOutletTempFlowValueCooler.Text;
            }
        }
        /// <summary>
        /// Needs a prior successful calculation; with awc1/awc2 null, setDocument throws.
        /// </summary>
        private void reportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Another window's calculation may have stored its own prime cost since.
            Settings.Default.primeCost = (double)awc2.price;
            setDocument(awc1, awc2);
            rp.Show();
        }
        /// <summary>
        /// An expanded panel takes the free width; collapsed ones size to content. Results fill the
        /// space only when the sketch is collapsed.
        /// </summary>
        private void expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            if (resultsExpander != null && sketchExpander != null)
            {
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
        }
        /// <summary>
        /// Two headers select the two-header layout; every other count uses one header. Uses the
        /// heating coil and throws before any calculation.
        /// </summary>
        private void factoryReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            FactoryReport report;

            CalcCoil.CommonCoilCalculation.RefrigerantStepsConfiguration stepsConfiguration;

            if (awc1.headerCount == 2)
            {
                stepsConfiguration = CalcCoil.CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL;
            }
            else
            {
                stepsConfiguration = CalcCoil.CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep;
            }

            report = new FactoryReport(awc1.coilNomenclature, stepsConfiguration, awc1.ConnectionLength,"");
            report.MakeReport(this);

        }
        /// <summary>
        /// Circuit layout comes from the heating coil result.
        /// </summary>
        private void circuitingReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            int rows = awc1.RowsNumber;
            int tubesPerFinspace = awc1.TubesNumberPerHeight;
            int circuitsNumber = awc1.CircuitsNumber;
            var inspSide = awc1.InspectionSide;

            CircuitingTool tool = new CircuitingTool(rows, tubesPerFinspace, circuitsNumber, inspSide);

            tool.ShowDialog();
        }
    }
}
