using CalcCoil;
using PdfSharp.Xps;
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;
using System.Xml;
using RalneTec.Classes_etc;

namespace RalneTec {
    /// <summary>
    /// Interaction logic for RunAround.xaml
    /// </summary>
    public partial class RunAround : Elysium.Controls.Window {
        private string _easter;
        private bool _paskaiciuota;
        private GridLength[] starHeight;

        private Report rp;
        private DorlaniaWaterCoil awc1, awc2;

        public FlowDocument flowDocument;
        static RunAround() {
            // These class handlers are registered on every TextBox, CheckBox, ComboBox and Window
            // type in the application, not just on this window. They are registered once and
            // passed on to the RunAround that the sender belongs to.

            // Standartiniai Event Handleriai
            EventManager.RegisterClassHandler(typeof(TextBox), TextBox.TextChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as RunAround)?.AnyTextBox_OnTextChanged(s, e)));
            EventManager.RegisterClassHandler(typeof(CheckBox), CheckBox.CheckedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as RunAround)?.AnyCheckBox_OnChecked(s, e)));
            EventManager.RegisterClassHandler(typeof(ComboBox), ComboBox.SelectionChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as RunAround)?.AnyComboBox_OnSelectionChanged(s, e)));

            EventManager.RegisterClassHandler(typeof(TextBox), GotFocusEvent, new RoutedEventHandler(AnyTextBox_OnGotFocus));
            EventManager.RegisterClassHandler(typeof(Window), KeyDownEvent, new KeyEventHandler((s, e) => (s as RunAround)?.Window_KeyDown(s, e)), true);
        }

        public RunAround() {
            InitializeComponent();

            // The initial star heights of the two sketch rows are kept so that a collapsed
            // expander can get its proportional height back when it is opened again.
            starHeight = new GridLength[oldExpanderGrid.RowDefinitions.Count];
            starHeight[0] = oldExpanderGrid.RowDefinitions[0].Height;
            starHeight[1] = oldExpanderGrid.RowDefinitions[1].Height;
        }

        private void ExpandedOrCollapsed(object sender, RoutedEventArgs e) {
            ExpandedOrCollapsed(sender as Expander);
        }

        /// <summary>
        /// When a row collapses, its current height is saved and the row shrinks to Auto with no
        /// minimum. When it expands, the saved height and the 50 px minimum are restored. The
        /// expander's Grid.Row index is used directly as the index into starHeight, so only rows 0
        /// and 1 are valid.
        /// </summary>
        private void ExpandedOrCollapsed(Expander expander) {
            if (starHeight == null) return;
            var row = Grid.GetRow(expander);
            var currentRow = oldExpanderGrid.RowDefinitions[row];
            if (expander.IsExpanded) {
                currentRow.Height = starHeight[row];
                currentRow.MinHeight = 50;
            } else {
                starHeight[row] = currentRow.Height;
                currentRow.Height = GridLength.Auto;
                currentRow.MinHeight = 0;
            }
        }

        private static void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e) {
            TextBox tb = (TextBox)sender;
            tb.SelectAll();
        }

        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e) {
            // Edits are watched only after a calculation has finished, so that typing the inputs
            // does not keep redrawing the blank sketches.
            if (this._paskaiciuota) {
                ComboBox box = (ComboBox)sender;
                Window mainWindow = GetParentWindow(box);
                if (mainWindow != null) {
                    if (mainWindow.GetType().Name == "RunAround") {
                        anyChanges();
                    }
                }
            }
        }

        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e) {
            if (this._paskaiciuota) {
                CheckBox box = (CheckBox)sender;
                Window mainWindow = GetParentWindow(box);
                if (mainWindow != null) {
                    if (mainWindow.GetType().Name == "RunAround") {
                        anyChanges();
                    }
                }
            }
        }

        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e) {
            if (this._paskaiciuota) {
                TextBox box = (TextBox)sender;
                // Read-only result boxes are skipped; otherwise filling in the results would
                // immediately invalidate them.
                if (!box.IsReadOnly) {
                    Window mainWindow = GetParentWindow(box);
                    if (mainWindow != null) {
                        if (mainWindow.GetType().Name == "RunAround") {
                            anyChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree until it reaches a Window. It returns null for an element that
        /// is not attached to a window.
        /// </summary>
        public static Window GetParentWindow(DependencyObject child) {
            var parent = VisualTreeHelper.GetParent(child);
            if (parent == null) return null;
            var parentWindow = parent as Window;
            return parentWindow ?? GetParentWindow(parent);
        }

        /// <summary>
        /// Any edit invalidates the last calculation. The flag is cleared first so that the text
        /// changes made while redrawing do not re-enter this method, and the results panel is
        /// disabled until Calculate runs again.
        /// </summary>
        private void anyChanges() {
            _paskaiciuota = false;
            var sketchCodeDone = sketchCode();
            schema(sketchCodeDone);

            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        #region REIKSMIU KEITIMAI

        #region Koilo dydžio ir išlenkimo keitimas

        private void coilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // This is called during InitializeComponent, before the text boxes exist, because
            // SelectedIndex is set in XAML.
            if (coilHeightValueSupply == null) return;

            // Overall height allows 220 to 2480 mm and has no flange choice. Finned height allows
            // 180 to 2400 mm and enables the flange selector, preset to its third entry.
            if (coilHeightType.SelectedItem == overalHeight) {
                topbottomFlangeValueSupply.SelectedIndex = -1;
                topbottomFlangeValueSupply.IsEnabled = false;
                topbottomFlangeValueExhaust.SelectedIndex = -1;
                topbottomFlangeValueExhaust.IsEnabled = false;

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValueSupply, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValueSupply, 2480);

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValueExhaust, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValueExhaust, 2480);
            } else if (coilHeightType.SelectedItem == finnedHeight) {
                topbottomFlangeValueSupply.SelectedIndex = 2;
                topbottomFlangeValueSupply.IsEnabled = true;

                topbottomFlangeValueExhaust.SelectedIndex = 2;
                topbottomFlangeValueExhaust.IsEnabled = true;

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValueSupply, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValueSupply, 2400);

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValueExhaust, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValueExhaust, 2400);
            }

            // The height basis changes how many tube rows fit, so the circuit list is rebuilt.
            availableCircuitCalc();
        }

        # endregion Koilo dydžio ir išlenkimo keitimas

        #endregion REIKSMIU KEITIMAI

        #region SKAICIAVIMAI

        private void calculate_Click(object sender, RoutedEventArgs e) {
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                string pranesimas;
                string vardas;
                MessageDialog dialogas;
                if (!ivestuDuomenuTikrinimas()) {
                    // Merged dictionary index 2 is where this window looks up all of its localized
                    // strings, so the order in which dictionaries are merged must not change.
                    pranesimas = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    vardas = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
                    dialogas = new MessageDialog(pranesimas, vardas, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState) {
                        Owner = this
                    };

                    Mouse.OverrideCursor = Cursors.Arrow;
                    dialogas.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                int coilLengthSupply = int.Parse(coilLengthValueSupply.Text);
                int coilLengthExhaust = int.Parse(coilLengthValueExhaust.Text);
                int coilLengthTypeCode = coilLengthType.SelectedIndex;
                int coilHeightSupply = int.Parse(coilHeightValueSupply.Text);
                int coilHeightExhaust = int.Parse(coilHeightValueExhaust.Text);
                int coilHeightTypeCode = coilHeightType.SelectedIndex;

                double finPitchSupplyDouble = (Double)CommonCoilCalculation.FinPitches[finPitchValueSupply.SelectedIndex, 1];
                double finPitchExhaustDouble = (Double)CommonCoilCalculation.FinPitches[finPitchValueExhaust.SelectedIndex, 1];

                int noOfRowsSupply = 1;

                double flowRateVolume = 0, flowRateVolumeExhaust = 0;
                // Every flow rate is converted to m³/h. For example, 0.5 m³/s becomes 1800 m³/h,
                // and 500 l/s becomes 1800 m³/h (500 × 3.6).
                switch (flowRateDimensions.SelectedIndex) {
                    case 0:
                        flowRateVolume = double.Parse(flowRateValueSupply.Text);
                        flowRateVolumeExhaust = double.Parse(flowRateValueExhaust.Text);
                        break;
                    case 1:
                        flowRateVolume = double.Parse(flowRateValueSupply.Text) * 3600;
                        flowRateVolumeExhaust = double.Parse(flowRateValueExhaust.Text) * 3600;
                        break;
                    case 2:
                        flowRateVolume = double.Parse(flowRateValueSupply.Text) * 3.6;
                        flowRateVolumeExhaust = double.Parse(flowRateValueExhaust.Text) * 3.6;
                        break;
                }
                double airInletTempSupply = double.Parse(airInletTempValueSupply.Text);
                double airInletTempExhaust = double.Parse(airInletTempValueExhaust.Text);
                double airInletRelHumSupply = double.Parse(airInletRelHumValueSupply.Text);
                double airInletRelHumExhaust = double.Parse(airInletRelHumValueExhaust.Text);
                double airTempCapacityRowsSupply = 0;
                // Index 3 is the fluid-temperature mode, where the supply outlet box is disabled
                // and not read. The exhaust box is read only in rows mode (index 2), because that
                // is the only mode in which it is enabled.
                if (outletParameter.SelectedIndex != 3) {
                    airTempCapacityRowsSupply = double.Parse(airOutlTempCapacityRowsValueSupply.Text);
                }
                double airTempCapacityRowsExhaust = 0;
                if (outletParameter.SelectedIndex == 2) {
                    airTempCapacityRowsExhaust = double.Parse(airOutlTempCapacityRowsValueExhaust.Text);
                }
                int coilRegime = outletParameter.SelectedIndex;
                double waterInletTempSupply = 0;
                //ar pasirinkti įėjimo vandens temperatūros parametrą
                int waterInletTempSelect = waterInTemp.SelectedIndex;
                if (waterInletTempSelect == 1) {
                    waterInletTempSupply = double.Parse(waterInletTempValueSupply.Text);
                }
                double waterOutletTempFlowSupply = 0;
                //ar pasirinkti išėjimo vandens temperatūros parametrą
                int waterOutletTempFlowSelect = waterOutTemp.SelectedIndex;
                if (waterOutletTempFlowSelect == 1) {
                    waterOutletTempFlowSupply = double.Parse(waterOutletTempFlowValueSupply.Text);
                }
                double pdParameterSupply = 0;
                double pdParameterExhaust = 0;
                int circuitParameterSupply = 0;
                int circuitParameterExhaust = 0;
                //ar pasirinkti PD ar cirkuitų skaičių
                if (coilRegime == 0 || coilRegime == 1 || coilRegime == 3) {
                    pdParameterSupply = double.Parse(PDValueSupply.Text);
                    pdParameterExhaust = double.Parse(PDValueExhaust.Text);
                } else {
                    circuitParameterSupply = int.Parse(CircuitsValueSupply.Text);
                    circuitParameterExhaust = int.Parse(CircuitsValueExhaust.Text);
                }

                double nuo_iki_mm = 0;

                // Index 0 is "Auto" and leaves the connection size at 0. All other entries are
                // shifted by one into the ConnectionSizes table.
                if (coilConnection.SelectedIndex != 0) {
                    nuo_iki_mm = (double)CommonCoilCalculation.ConnectionSizes[coilConnection.SelectedIndex - 1, 1];
                }

                int geometryType = geometryTypeSupply.SelectedIndex;
                int geometryTypeExh = geometryTypeExhaust.SelectedIndex;
                //bendras aukštis
                int overallHeight = 0, overallHeightExh = 0;

                // The flange combo boxes have no items in this XAML, so TryParse usually leaves
                // the value at 0.
                int.TryParse(topbottomFlangeValueSupply.Text, out overallHeight);
                int.TryParse(topbottomFlangeValueExhaust.Text, out overallHeightExh);

                //casing gylis
                int casingDepthSupply = 0, casingDepthExh = 0;
                // Casing depth 0 means standard. The box then holds the literal "Standard" set by
                // casingDepth_SelectionChanged, so the selection is read rather than that text,
                // which is not the resource's word in every language.
                if (casingDepth.SelectedItem == standardDepth || string.IsNullOrEmpty(casingDepthValueSupply.Text) || casingDepthValueSupply.Text == (string)Application.Current.Resources.MergedDictionaries[2]["standard"])
                    casingDepthSupply = 0;
                else casingDepthSupply = int.Parse(casingDepthValueSupply.Text);

                if (casingDepth.SelectedItem == standardDepth || string.IsNullOrEmpty(casingDepthValueExhaust.Text) || casingDepthValueExhaust.Text == (string)Application.Current.Resources.MergedDictionaries[2]["standard"])
                    casingDepthExh = 0;
                else casingDepthExh = int.Parse(casingDepthValueExhaust.Text);

                int flowVariantSupplyCode = flowVariantSupply.SelectedIndex;
                int flowVariantExhaustCode = flowVariantExhaust.SelectedIndex;

                // The fluid code is the selected index plus one, so water is 1, ethylene glycol is
                // 2 and propylene glycol is 3.
                int fluidTypeOption = fluidTypeValue.SelectedIndex + 1;
                double glycolContent = double.Parse(glycol.Text);
                double soluteConcentration = 0;
                double soluteConcentrationSized = 0;
                double glycolTypeExtended = 0;
                int atmosphericPressure = int.Parse(atmPressureValue.Text);
                int inspectSideSupplyCode = inspectSideSupply.SelectedIndex;
                int inspectSideExhaustCode = inspectSideExhaust.SelectedIndex;
                int foilTypeSupplyCode = foilTypeSupply.SelectedIndex;
                int foilTypeExhaustCode = foilTypeExhaust.SelectedIndex;

                // A fluid inlet below zero °C is refused unless glycol content is non-zero, since
                // pure water would freeze.
                if (waterInletTempSupply < 0 && glycolContent == 0) {
                    string vardas1, pranesimas1;
                    MessageDialog dialogas1;
                    vardas1 = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    pranesimas1 = (string)Application.Current.Resources.MergedDictionaries[2]["lowWaterTemp"];
                    dialogas1 = new MessageDialog(vardas1, pranesimas1, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState) {
                        Owner = this
                    };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dialogas1.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // Every field is read before this point, so a parse failure on any one field
                // throws here before the calculator runs. The only guard is the blank-field check
                // above, which covers text boxes that are enabled and visible. The order of these
                // arguments must match the calculator's constructor exactly; many of them share
                // the type double or int, so a swap compiles without complaint.
                RunAroundCalculator rc = new RunAroundCalculator(coilHeightSupply, coilHeightExhaust, coilHeightTypeCode,
                    coilLengthSupply, coilLengthExhaust, coilLengthTypeCode, finPitchSupplyDouble, finPitchExhaustDouble, noOfRowsSupply,
                    flowRateVolume, flowRateVolumeExhaust, airInletTempSupply, airInletTempExhaust, airInletRelHumSupply, airInletRelHumExhaust,
                    airTempCapacityRowsSupply, airTempCapacityRowsExhaust, coilRegime, waterInletTempSupply, waterInletTempSelect,
                    waterOutletTempFlowSupply, waterOutletTempFlowSelect, pdParameterSupply, pdParameterExhaust, circuitParameterSupply, circuitParameterExhaust,
                    nuo_iki_mm, geometryType, geometryTypeExh, overallHeight, overallHeightExh, casingDepthSupply, casingDepthExh,
                    flowVariantSupplyCode, flowVariantExhaustCode, fluidTypeOption, glycolContent, soluteConcentration,
                    soluteConcentrationSized, glycolTypeExtended, atmosphericPressure, inspectSideSupplyCode, inspectSideExhaustCode, foilTypeSupplyCode, foilTypeExhaustCode);

                DorlaniaWaterCoil pirmasKoilas = rc.supplyCoil;
                DorlaniaWaterCoil antrasKoilas = rc.exhaustCoil;

                // Slot 0 holds the error code. Slots 1 to 17 hold the dimensions that schema
                // writes into text blocks d1 to d17. Slot 18 is never written, so it stays zero.
                int[] paleidimoKodasT = new int[19];
                int[] paleidimoKodasK = new int[19];

                paleidimoKodasT[0] = pirmasKoilas.ErrorCode;
                paleidimoKodasK[0] = antrasKoilas.ErrorCode;

                // Results and sketches are shown only when both coils report error code zero. If
                // either coil fails, neither is shown, and the sketches fall back to the blank
                // templates.
                if (paleidimoKodasT[0] == 0 && paleidimoKodasK[0] == 0) {
                    paleidimoKodasT[1] = pirmasKoilas.OverallLength;
                    paleidimoKodasT[2] = pirmasKoilas.TopBottomFlange;
                    paleidimoKodasT[3] = pirmasKoilas.OverallHeight;
                    paleidimoKodasT[4] = pirmasKoilas.FinnedHeight;
                    paleidimoKodasT[5] = pirmasKoilas.DrenazoAtvamzdys;
                    paleidimoKodasT[6] = pirmasKoilas.ConnectionLength;
                    paleidimoKodasT[7] = pirmasKoilas.LeftRightFlange;
                    paleidimoKodasT[8] = pirmasKoilas.FinnedLength;
                    paleidimoKodasT[9] = pirmasKoilas.FlansasKolektorius;
                    paleidimoKodasT[10] = pirmasKoilas.CasingDepthA;
                    paleidimoKodasT[11] = pirmasKoilas.CasingDepthB;
                    paleidimoKodasT[12] = pirmasKoilas.CasingDepthC;
                    paleidimoKodasT[13] = pirmasKoilas.CasingDepthTotal;
                    paleidimoKodasT[14] = pirmasKoilas.D14;
                    paleidimoKodasT[15] = pirmasKoilas.D15;
                    paleidimoKodasT[16] = pirmasKoilas.D16;
                    paleidimoKodasT[17] = pirmasKoilas.D17;

                    paleidimoKodasK[1] = antrasKoilas.OverallLength;
                    paleidimoKodasK[2] = antrasKoilas.TopBottomFlange;
                    paleidimoKodasK[3] = antrasKoilas.OverallHeight;
                    paleidimoKodasK[4] = antrasKoilas.FinnedHeight;
                    paleidimoKodasK[5] = antrasKoilas.DrenazoAtvamzdys;
                    paleidimoKodasK[6] = antrasKoilas.ConnectionLength;
                    paleidimoKodasK[7] = antrasKoilas.LeftRightFlange;
                    paleidimoKodasK[8] = antrasKoilas.FinnedLength;
                    paleidimoKodasK[9] = antrasKoilas.FlansasKolektorius;
                    paleidimoKodasK[10] = antrasKoilas.CasingDepthA;
                    paleidimoKodasK[11] = antrasKoilas.CasingDepthB;
                    paleidimoKodasK[12] = antrasKoilas.CasingDepthC;
                    paleidimoKodasK[13] = antrasKoilas.CasingDepthTotal;
                    paleidimoKodasK[14] = antrasKoilas.D14;
                    paleidimoKodasK[15] = antrasKoilas.D15;
                    paleidimoKodasK[16] = antrasKoilas.D16;
                    paleidimoKodasK[17] = antrasKoilas.D17;

                    schema(pirmasKoilas.SketchCode, paleidimoKodasT, antrasKoilas.SketchCode, paleidimoKodasK);

                    awc1 = pirmasKoilas;
                    awc2 = antrasKoilas;

                    setResults(awc1, awc2);
                    // The combined cost of both coils is stored in application settings, which
                    // setDocument later reads for the quoted price.
                    Properties.Settings.Default.primeCost = (double)(awc1.price + awc2.price);
                } else {
                    vardas = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    // Only one message is shown. The supply coil's error takes priority when both
                    // coils fail.
                    if (pirmasKoilas.ErrorCode == 0) {
                        pranesimas = antrasKoilas.ErrorMessage;
                    } else {
                        pranesimas = pirmasKoilas.ErrorMessage;
                    }

                    dialogas = new MessageDialog(vardas, pranesimas, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState) {
                        Owner = this
                    };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dialogas.ShowDialog();
                    Mouse.OverrideCursor = null;

                    var skeletoKodas = sketchCode();
                    schema(skeletoKodas);
                }
            } finally {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// The first coil fills the "Heater" column and the second fills the "Cooler" column. The
        /// results panel is enabled and opened last, after every field has been written.
        /// </summary>
        private void setResults(DorlaniaWaterCoil manoKoilas, DorlaniaWaterCoil kitasKoilas) {
            actCapacityResult.Text = (manoKoilas.totalCapacity).ToString("0.0");
            safetyCapacityResult.Text = (manoKoilas.ReserveOnCapacity).ToString("0.0");
            shrResult.Text = (manoKoilas.shr).ToString("0.00");
            airVolFlowRateResult.Text = (manoKoilas.AirVolumeFlowRate).ToString("0.0");
            airInTempResult.Text = (manoKoilas.AirInT).ToString("0.0");
            airInRhResult.Text = (manoKoilas.AirInRh).ToString("0.0");
            airOutTempResult.Text = (manoKoilas.AirOutT).ToString("0.0");
            airOutRhResult.Text = (manoKoilas.AirOutRh).ToString("0.0");
            airVelocityResult.Text = (manoKoilas.AirVelocity).ToString("0.0");
            // The air pressure drop shown matches the coil's regime: the dry value when the coil
            // runs dry, otherwise the wet value.
            airPdResult.Text = manoKoilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW ?
                manoKoilas.DryAirPressureDrop.ToString("0.0") : manoKoilas.WetAirPressureDrop.ToString("0.0");
            airCondensResult.Text = (manoKoilas.CondensateFlowRate).ToString("0.0");

            string Fluid = string.Empty;
            // Glycol type 0 means water, 2 means ethylene glycol and 4 means propylene glycol. The
            // extended code chooses between volume basis (odd values) and mass basis (even
            // values). Any other combination leaves the fluid text empty.
            if (manoKoilas.GlycolType == 0) Fluid = @"Water 100 %";
            else if (manoKoilas.GlycolType == 2) {
                if (manoKoilas.GlycolTypeExtended == 1) Fluid = "Water + ethylene glycol by volume " + (manoKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                else if (manoKoilas.GlycolTypeExtended == 2) Fluid = "Water + ethylene glycol by mass " + (manoKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
            } else if (manoKoilas.GlycolType == 4) {
                if (manoKoilas.GlycolTypeExtended == 3) Fluid = "Water + propylene glycol by volume " + (manoKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                else if (manoKoilas.GlycolTypeExtended == 4) Fluid = "Water + propylene glycol by mass " + (manoKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
            }

            fluidResult.Text = Fluid;
            fluidInTempResult.Text = (manoKoilas.WaterInT).ToString("0.0");
            FluidOutTempResult.Text = (manoKoilas.WaterOutT).ToString("0.0");
            fluidFlowRateResult.Text = manoKoilas.WaterFlowRate.ToString("0.0");
            fluidPdResult.Text = manoKoilas.TotalCoilPd.ToString("0.0");
            fluidVelocityResult.Text = (manoKoilas.WaterVelocity).ToString("0.0");

            actCapacityResultCooler.Text = (kitasKoilas.totalCapacity).ToString("0.0");
            safetyCapacityResultCooler.Text = (kitasKoilas.ReserveOnCapacity).ToString("0.0");
            shrResultCooler.Text = (kitasKoilas.shr).ToString("0.00");
            airVolFlowRateResultCooler.Text = (kitasKoilas.AirVolumeFlowRate).ToString("0.0");
            airInTempResultCooler.Text = (kitasKoilas.AirInT).ToString("0.0");
            airInRhResultCooler.Text = (kitasKoilas.AirInRh).ToString("0.0");
            airOutTempResultCooler.Text = (kitasKoilas.AirOutT).ToString("0.0");
            airOutRhResultCooler.Text = (kitasKoilas.AirOutRh).ToString("0.0");
            airVelocityResultCooler.Text = (kitasKoilas.AirVelocity).ToString("0.0");
            airPdResultCooler.Text = kitasKoilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW ?
                kitasKoilas.DryAirPressureDrop.ToString("0.0") : kitasKoilas.WetAirPressureDrop.ToString("0.0");
            airCondensResultCooler.Text = (kitasKoilas.CondensateFlowRate).ToString("0.0");

            Fluid = string.Empty;
            if (kitasKoilas.GlycolType == 0) Fluid = @"Water 100 %";
            else if (kitasKoilas.GlycolType == 2) {
                if (kitasKoilas.GlycolTypeExtended == 1) Fluid = "Water + ethylene glycol by volume " + (kitasKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                else if (kitasKoilas.GlycolTypeExtended == 2) Fluid = "Water + ethylene glycol by mass " + (kitasKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
            } else if (kitasKoilas.GlycolType == 4) {
                if (kitasKoilas.GlycolTypeExtended == 3) Fluid = "Water + propylene glycol by volume " + (kitasKoilas.GlycolVolumeFraction * 100).ToString("0.0") + " %";
                else if (kitasKoilas.GlycolTypeExtended == 4) Fluid = "Water + propylene glycol by mass " + (kitasKoilas.GlycolMassFraction * 100).ToString("0.0") + " %";
            }

            fluidResultCooler.Text = Fluid;
            fluidInTempResultCooler.Text = (kitasKoilas.WaterInT).ToString("0.0");
            FluidOutTempResultCooler.Text = (kitasKoilas.WaterOutT).ToString("0.0");
            fluidFlowRateResultCooler.Text = kitasKoilas.WaterFlowRate.ToString("0.0");
            fluidPdResultCooler.Text = kitasKoilas.TotalCoilPd.ToString("0.0");
            fluidVelocityResultCooler.Text = (kitasKoilas.WaterVelocity).ToString("0.0");

            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;
        }

        /// <summary>
        /// All three group boxes are checked before combining the results, so every empty field
        /// turns red, not just the first one found.
        /// </summary>
        private bool ivestuDuomenuTikrinimas() {
            var checkCoilSketch = ivestuDuomenuTikrinimas(coilSketchGroupBox);
            var checkCapacities = ivestuDuomenuTikrinimas(capacitiesGroupBox);
            var checkAvailable = ivestuDuomenuTikrinimas(availableCorrectioGroupBox);

            // In rows mode, an empty editable circuit box means automatic circuiting found no
            // option, so the user has to type a count.
            if (CircuitsValueSupply.Visibility == Visibility.Visible && string.IsNullOrEmpty(CircuitsValueSupply.Text)) {
                MessageBox.Show("Automatic circuiting is impossible. Please enter number of required circuits.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                CircuitsValueSupply.Focus();
                return false;
            }
            if (CircuitsValueExhaust.Visibility == Visibility.Visible && string.IsNullOrEmpty(CircuitsValueExhaust.Text)) {
                MessageBox.Show("Automatic circuiting is impossible. Please enter number of required circuits.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                CircuitsValueExhaust.Focus();
                return false;
            }
            if (checkCoilSketch) if (checkCapacities) return checkAvailable;
            return false;
        }

        private bool ivestuDuomenuTikrinimas(GroupBox container) {
            var neraTusciu = true;
            // Only TextBoxes that are direct children of each group box's grid are checked; combo
            // boxes are never validated here.
            var allTextBoxes = ((Grid)container.Content).Children.OfType<TextBox>();
            foreach (TextBox tb in allTextBoxes) {
                neraTusciu = tusciuTextBoxuPaieska(neraTusciu, tb);
            }

            return neraTusciu;
        }

        private static bool tusciuTextBoxuPaieska(bool neraTusciu, TextBox tb) {
            // Disabled or hidden boxes may be empty. Their red marking is cleared so that an
            // earlier failed check does not linger.
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible) {
                tb.Background = Brushes.Red;
                neraTusciu = false;
            } else tb.ClearValue(BackgroundProperty);
            return neraTusciu;
        }

        #endregion SKAICIAVIMAI

        #region Visual Components

        private void schema(string s1, int[] a1, string s2, int[] a2) {
            // This overload builds its path with "../schemos/", while the blank overload and
            // koiloKodasOutside use "schemos/". Any sketch code passed here has to resolve under
            // this path.
            var resourceUri = new Uri("ZendeNia;component/../schemos/" + s1 + ".xaml", UriKind.Relative);
            var streamInfo = Application.GetResourceStream(resourceUri);

            var result = (Viewbox)XamlReader.Load(new XmlTextReader(streamInfo.Stream));
            sketch.Child = result;
            // The flag is set before the dimension text is typed in. The text edits inside the
            // loaded sketch do not come from this window's input boxes, but the class-wide
            // TextChanged handler still fires for every TextBox in the application.
            _paskaiciuota = true;
            dimensionTyping(result, "d1", a1[1].ToString());
            dimensionTyping(result, "d2", a1[2].ToString());
            dimensionTyping(result, "d2_2", a1[2].ToString());
            dimensionTyping(result, "d3", a1[3].ToString());
            dimensionTyping(result, "d4", a1[4].ToString());
            dimensionTyping(result, "d5", a1[5].ToString());
            dimensionTyping(result, "d6", a1[6].ToString());
            dimensionTyping(result, "d7", a1[7].ToString());
            dimensionTyping(result, "d8", a1[8].ToString());
            dimensionTyping(result, "d9", a1[9].ToString());
            dimensionTyping(result, "d10", a1[10].ToString());
            dimensionTyping(result, "d11", a1[11].ToString());
            dimensionTyping(result, "d12", a1[12].ToString());
            dimensionTyping(result, "d13", a1[13].ToString());
            dimensionTyping(result, "d14", a1[14].ToString());
            dimensionTyping(result, "d14_14", a1[14].ToString());
            dimensionTyping(result, "d15", a1[15].ToString());
            dimensionTyping(result, "d16", a1[16].ToString());
            dimensionTyping(result, "d17", a1[17].ToString());
            dimensionTyping(result, "DE", "DROP ELIMINATOR");
            dimensionTyping(result, "id", "");

            var resourceUri2 = new Uri("ZendeNia;component/../schemos/" + s2 + ".xaml", UriKind.Relative);
            var streamInfo2 = Application.GetResourceStream(resourceUri2);

            var result2 = (Viewbox)XamlReader.Load(new XmlTextReader(streamInfo2.Stream));
            sketch2.Child = result2;
            _paskaiciuota = true;
            dimensionTyping(result2, "d1", a2[1].ToString());
            dimensionTyping(result2, "d2", a2[2].ToString());
            dimensionTyping(result2, "d2_2", a2[2].ToString());
            dimensionTyping(result2, "d3", a2[3].ToString());
            dimensionTyping(result2, "d4", a2[4].ToString());
            dimensionTyping(result2, "d5", a2[5].ToString());
            dimensionTyping(result2, "d6", a2[6].ToString());
            dimensionTyping(result2, "d7", a2[7].ToString());
            dimensionTyping(result2, "d8", a2[8].ToString());
            dimensionTyping(result2, "d9", a2[9].ToString());
            dimensionTyping(result2, "d10", a2[10].ToString());
            dimensionTyping(result2, "d11", a2[11].ToString());
            dimensionTyping(result2, "d12", a2[12].ToString());
            dimensionTyping(result2, "d13", a2[13].ToString());
            dimensionTyping(result2, "d14", a2[14].ToString());
            dimensionTyping(result2, "d14_14", a2[14].ToString());
            dimensionTyping(result2, "d15", a2[15].ToString());
            dimensionTyping(result2, "d16", a2[16].ToString());
            dimensionTyping(result2, "d17", a2[17].ToString());
            dimensionTyping(result2, "DE", "DROP ELIMINATOR");
            dimensionTyping(result2, "id", "");
        }

        /// <summary>
        /// Blank sketches are loaded with every dimension label emptied. If a template for a given
        /// code cannot be loaded, the exception is swallowed and the previous sketch stays on
        /// screen.
        /// </summary>
        private void schema(string[] s) {
            var resourceUri = new Uri("ZendeNia;component/schemos/" + s[0] + ".xaml", UriKind.Relative);
            try {
                var streamInfo = Application.GetResourceStream(resourceUri);

                var result = (Viewbox)XamlReader.Load(new XmlTextReader(streamInfo.Stream));
                sketch.Child = result;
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
            } catch (Exception) {
                // Ignored
            }

            var resourceUri2 = new Uri("ZendeNia;component/schemos/" + s[1] + ".xaml", UriKind.Relative);
            try {
                var streamInfo2 = Application.GetResourceStream(resourceUri2);

                var result2 = (Viewbox)XamlReader.Load(new XmlTextReader(streamInfo2.Stream));
                sketch2.Child = result2;
                dimensionTyping(result2, "d1", string.Empty);
                dimensionTyping(result2, "d2", string.Empty);
                dimensionTyping(result2, "d2_2", string.Empty);
                dimensionTyping(result2, "d3", string.Empty);
                dimensionTyping(result2, "d4", string.Empty);
                dimensionTyping(result2, "d5", string.Empty);
                dimensionTyping(result2, "d6", string.Empty);
                dimensionTyping(result2, "d7", string.Empty);
                dimensionTyping(result2, "d8", string.Empty);
                dimensionTyping(result2, "d9", string.Empty);
                dimensionTyping(result2, "d10", string.Empty);
                dimensionTyping(result2, "d11", string.Empty);
                dimensionTyping(result2, "d12", string.Empty);
                dimensionTyping(result2, "d13", string.Empty);
                dimensionTyping(result2, "d14", string.Empty);
                dimensionTyping(result2, "d14_14", string.Empty);
                dimensionTyping(result2, "d15", string.Empty);
                dimensionTyping(result2, "d16", string.Empty);
                dimensionTyping(result2, "d17", string.Empty);
                dimensionTyping(result2, "DE", "DROP ELIMINATOR");
                dimensionTyping(result2, "id", "");
            } catch (Exception) {
                // Ignored
            }
        }

        /// <summary>
        /// This builds a standalone sketch for the report. Every path under the "Clip" canvas is
        /// forced to black so that it prints clearly; the template must contain a canvas with that
        /// name.
        /// </summary>
        public static Viewbox koiloKodasOutside(string s, int[] a) {
            var resourceUri = new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative);
            var streamInfo = Application.GetResourceStream(resourceUri);

            var result = (Viewbox)XamlReader.Load(new XmlTextReader(streamInfo.Stream));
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

            var clip = (Canvas)result.FindName("Clip");
            foreach (System.Windows.Shapes.Path p in clip.Children.OfType<System.Windows.Shapes.Path>()) {
                p.Stroke = Brushes.Black;
            }

            return result;
        }

        /// <summary>
        /// Templates that lack a given label are silently skipped, so one dimension array can serve
        /// every sketch variant.
        /// </summary>
        private static void dimensionTyping(Viewbox result, string textBlockName, string newText) {
            var parent = ((TextBlock)result.FindName(textBlockName));
            if (parent == null) return;
            var run = new Run(newText);
            parent.Inlines.Clear();
            parent.Inlines.Add(run);
        }

        #region Easteregg

        /// <summary>
        /// The sequence of keys pressed is collected and compared against a fixed word. Any key
        /// that breaks the prefix resets the buffer.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            _easter += e.Key;
            string s = "TRALIWALI";
            if (_easter.Length > s.Length) {
                _easter = string.Empty;
                return;
            }
            if (_easter != s.Substring(0, _easter.Length)) {
                _easter = string.Empty;
                return;
            }
            if (_easter == s) {
                _easter = String.Empty;
                notificationWindow nw = new notificationWindow("a", "egg");
                nw.Show();
            }
        }

        #endregion Easteregg

        private void casingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (casingDepthValueSupply == null) return;

            // Standard depth puts the literal "Standard" in the box and locks it. calculate_Click
            // reads the standard selection as depth 0.
            if (casingDepth.SelectedItem == standardDepth) {
                casingDepthValueSupply.Text = "Standard";
                casingDepthValueSupply.IsEnabled = false;

                casingDepthValueExhaust.Text = "Standard";
                casingDepthValueExhaust.IsEnabled = false;
            }
            if (casingDepth.SelectedItem == customDepth) {
                numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValueSupply, numericTextBox.MaskType.Integer);
                casingDepthValueSupply.Text = string.Empty;
                casingDepthValueSupply.IsEnabled = true;

                numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValueExhaust, numericTextBox.MaskType.Integer);
                casingDepthValueExhaust.Text = string.Empty;
                casingDepthValueExhaust.IsEnabled = true;
            }
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            coilLengthValueSupply.Focus();
        }

        /// <summary>
        /// Code 1 is returned only for exactly one circuit. An unparsable or empty entry gives 0.
        /// </summary>
        private int getCoilCode() {
            int.TryParse(CircuitsValueSupply.Text, out int ncircuits);
            if (ncircuits == 1) return 1;
            return 0;
        }

        /// <summary>
        /// Both sketch containers fire this event; until a calculation exists, it shows the blank
        /// templates.
        /// </summary>
        private void sketch_Loaded(object sender, RoutedEventArgs e) {
            if (!_paskaiciuota) {
                var sketchCodeDone = sketchCode();
                schema(sketchCodeDone);
            }
        }

        /// <summary>
        /// The template name is built from dash-separated parts. For example, one supply circuit
        /// with inspection side 2 gives "h2o-m1-xx-cxx-1cir-1h-is2". If no inspection item matches,
        /// the name ends with a trailing dash.
        /// </summary>
        private string[] sketchCode() {
            var sketchCodeDone = new StringBuilder();
            sketchCodeDone.Append("h2o");
            sketchCodeDone.Append("-");

            sketchCodeDone.Append("m1"); //header defined in the function calc

            sketchCodeDone.Append("-");
            sketchCodeDone.Append("xx"); // let say 1 row)
            sketchCodeDone.Append("-");
            sketchCodeDone.Append("cxx");
            sketchCodeDone.Append("-");

            int.TryParse(CircuitsValueSupply.Text, out int ncircuits);
            if (ncircuits == 1) sketchCodeDone.Append("1cir");
            else sketchCodeDone.Append("xcir");

            sketchCodeDone.Append("-");
            sketchCodeDone.Append("1h");
            sketchCodeDone.Append("-");

            if (inspectSideSupply.SelectedItem == is1) sketchCodeDone.Append("is1");
            else if (inspectSideSupply.SelectedItem == is2) sketchCodeDone.Append("is2");
            else if (inspectSideSupply.SelectedItem == is5) sketchCodeDone.Append("is5");

            var sketchCodeDoneCooler = new StringBuilder();
            sketchCodeDoneCooler.Append("h2o");
            sketchCodeDoneCooler.Append("-");

            sketchCodeDoneCooler.Append("m1"); //header defined in the function calc

            sketchCodeDoneCooler.Append("-");
            sketchCodeDoneCooler.Append("xx"); // let say 1 row)
            sketchCodeDoneCooler.Append("-");
            sketchCodeDoneCooler.Append("cxx");
            sketchCodeDoneCooler.Append("-");

            int.TryParse(CircuitsValueExhaust.Text, out ncircuits);
            if (ncircuits == 1) sketchCodeDoneCooler.Append("1cir");
            else sketchCodeDoneCooler.Append("xcir");

            sketchCodeDoneCooler.Append("-");
            sketchCodeDoneCooler.Append("1h");
            sketchCodeDoneCooler.Append("-");

            if (inspectSideExhaust.SelectedItem == is12) sketchCodeDoneCooler.Append("is1");
            else if (inspectSideExhaust.SelectedItem == is22) sketchCodeDoneCooler.Append("is2");
            else if (inspectSideExhaust.SelectedItem == is52) sketchCodeDoneCooler.Append("is5");

            return new[] { sketchCodeDone.ToString(), sketchCodeDoneCooler.ToString() };
        }

        /// <summary>
        /// The circuit list is filled only in rows mode. Any other outlet mode clears it.
        /// </summary>
        private void availableCircuitCalc() {
            if (noOfCircuitsPD.SelectedIndex == 0) return;
            if (outletParameter.SelectedIndex != 2) {
                CircuitsValueSupply.ItemsSource = new int[] { };
                CircuitsValueExhaust.ItemsSource = new int[] { };
                return;
            }

            int noOfRows;
            var headerLoc = coilHeightType.SelectedIndex;
            int availableCircuitsSupply;
            int availableCircuitsExhaust;
            int topBottomFlangeInt = 0;
            int[] availableCircuitsSupplyArray;
            // While a height is typed its first digits fit no circuits; Calculate warns if it
            // still fits none.
            bool heightTyped = coilHeightValueSupply?.IsKeyboardFocused == true || coilHeightValueExhaust?.IsKeyboardFocused == true;

            if (coilHeightValueSupply != null && !string.IsNullOrEmpty(coilHeightValueSupply.Text) && !string.IsNullOrEmpty(airOutlTempCapacityRowsValueSupply.Text)) {
                noOfRows = int.Parse(airOutlTempCapacityRowsValueSupply.Text);
                var coilHeightSupply = int.Parse(coilHeightValueSupply.Text);
                int.TryParse(topbottomFlangeValueSupply.Text, out topBottomFlangeInt);

                if (topBottomFlangeInt == 0) topBottomFlangeInt = CommonCoilCalculation.FlangeSelected(coilHeightSupply);

                // One circuit is available per 30 mm of finned height. For example, a finned
                // height of 600 mm gives 20. When the height is entered as overall height, it is
                // first converted using the flange, which falls back to the default flange for
                // that height.
                if (headerLoc == 0) availableCircuitsSupply = CommonCoilCalculation.FinnedHeight(CommonCoilCalculation.OverallHeightSelected(coilHeightSupply), topBottomFlangeInt) / 30;
                else availableCircuitsSupply = CommonCoilCalculation.FinnedHeight(coilHeightSupply) / 30;

                availableCircuitsSupplyArray = CommonCoilCalculation.hydraulicCircuits(noOfRows, availableCircuitsSupply);

                // When no hydraulic option fits, the box becomes editable so that the user can
                // type a count by hand.
                if (availableCircuitsSupplyArray.Length == 0) {
                    CircuitsValueSupply.ItemsSource = new int[] { };
                    CircuitsValueSupply.IsEditable = true;
                    if (!heightTyped) {
                        MessageBox.Show("Automatic circuiting is impossible. Please enter number of required circuits.",
                            "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                        CircuitsValueSupply.Focus();
                    }
                } else {
                    CircuitsValueSupply.ItemsSource = availableCircuitsSupplyArray;
                    CircuitsValueSupply.SelectedIndex = 0;
                    CircuitsValueSupply.IsEditable = false;
                }
            } else {
                CircuitsValueSupply.ItemsSource = new int[] { };
            }
            if (coilHeightValueExhaust != null && !string.IsNullOrEmpty(coilHeightValueExhaust.Text) && !string.IsNullOrEmpty(airOutlTempCapacityRowsValueExhaust.Text)) {
                noOfRows = int.Parse(airOutlTempCapacityRowsValueExhaust.Text);
                var coilHeightExhaust = int.Parse(coilHeightValueExhaust.Text);
                int.TryParse(topbottomFlangeValueExhaust.Text, out topBottomFlangeInt);

                if (topBottomFlangeInt == 0) topBottomFlangeInt = CommonCoilCalculation.FlangeSelected(coilHeightExhaust);

                if (headerLoc == 0) availableCircuitsExhaust = CommonCoilCalculation.FinnedHeight(CommonCoilCalculation.OverallHeightSelected(coilHeightExhaust), topBottomFlangeInt) / 30;
                else availableCircuitsExhaust = CommonCoilCalculation.FinnedHeight(coilHeightExhaust) / 30;

                // The exhaust result reuses the supply array variable. Only the exhaust combo box
                // is filled from it here.
                availableCircuitsSupplyArray = CommonCoilCalculation.hydraulicCircuits(noOfRows, availableCircuitsExhaust);

                if (availableCircuitsSupplyArray.Length == 0) {
                    CircuitsValueExhaust.ItemsSource = new int[] { };
                    CircuitsValueExhaust.IsEditable = true;
                    if (!heightTyped) {
                        MessageBox.Show("Automatic circuiting is impossible. Please enter number of required circuits.",
                            "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                        CircuitsValueExhaust.Focus();
                    }
                } else {
                    CircuitsValueExhaust.ItemsSource = availableCircuitsSupplyArray;
                    CircuitsValueExhaust.SelectedIndex = 0;
                    CircuitsValueExhaust.IsEditable = false;
                }
            } else {
                CircuitsValueExhaust.ItemsSource = new int[] { };
            }
        }

        private void noOfCircuitsValue_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            // This blocks any typed character that is not a digit. Pasted text does not pass
            // through this handler.
            Regex re = new Regex("[^0-9]+");
            if (re.IsMatch(e.Text)) {
                e.Handled = re.IsMatch(e.Text);
            }
        }

        /// <summary>
        /// Each outlet mode sets its own input range and mask: temperatures from 20 to 70 °C,
        /// capacity up to 3000 kW, rows as integers from 1 to 12. It also decides whether the
        /// pressure drop or the circuit count is shown. The exhaust value is editable only in rows
        /// mode.
        /// </summary>
        private void outletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (airOutlTempCapacityRowsValueSupply == null) return;
            if (outletParameter.SelectedIndex == 0) {
                airOutlTempCapacityRowsValueSupply.IsEnabled = true;
                airOutlTempCapacityRowsValueExhaust.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueSupply, 20);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueSupply, 70);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueSupply, numericTextBox.MaskType.Decimal);

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueExhaust, 20);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueExhaust, 70);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueExhaust, numericTextBox.MaskType.Decimal);

                noOfCircuitsPD.SelectedIndex = 0;
                CircuitsValueSupply.Visibility = Visibility.Hidden;
                CircuitsValueExhaust.Visibility = Visibility.Hidden;
                PDValueSupply.Visibility = Visibility.Visible;
                PDValueExhaust.Visibility = Visibility.Visible;
                PDValueSupply.IsEnabled = true;
                PDValueExhaust.IsEnabled = true;
            } else if (outletParameter.SelectedIndex == 1) {
                airOutlTempCapacityRowsValueSupply.IsEnabled = true;
                airOutlTempCapacityRowsValueExhaust.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueSupply, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueSupply, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueSupply, numericTextBox.MaskType.Decimal);

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueExhaust, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueExhaust, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueExhaust, numericTextBox.MaskType.Decimal);

                noOfCircuitsPD.SelectedIndex = 0;
                CircuitsValueSupply.Visibility = Visibility.Hidden;
                CircuitsValueExhaust.Visibility = Visibility.Hidden;
                PDValueSupply.Visibility = Visibility.Visible;
                PDValueExhaust.Visibility = Visibility.Visible;
                PDValueSupply.IsEnabled = true;
                PDValueExhaust.IsEnabled = true;
            } else if (outletParameter.SelectedIndex == 2) {
                airOutlTempCapacityRowsValueSupply.IsEnabled = true;
                airOutlTempCapacityRowsValueExhaust.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueSupply, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueSupply, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueSupply, numericTextBox.MaskType.Integer);

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueExhaust, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueExhaust, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueExhaust, numericTextBox.MaskType.Integer);

                noOfCircuitsPD.SelectedIndex = 1;
                CircuitsValueSupply.Visibility = Visibility.Visible;
                CircuitsValueExhaust.Visibility = Visibility.Visible;
                PDValueSupply.Visibility = Visibility.Hidden;
                PDValueExhaust.Visibility = Visibility.Hidden;
            } else if (outletParameter.SelectedIndex == 3) {
                airOutlTempCapacityRowsValueSupply.IsEnabled = false;
                airOutlTempCapacityRowsValueExhaust.IsEnabled = false;

                CircuitsValueSupply.Visibility = Visibility.Hidden;
                CircuitsValueExhaust.Visibility = Visibility.Hidden;
                PDValueSupply.Visibility = Visibility.Visible;
                PDValueExhaust.Visibility = Visibility.Visible;
                PDValueSupply.IsEnabled = true;
                PDValueExhaust.IsEnabled = true;
            }
            // Modes 0 to 2 take the fluid-outlet value as a fixed loop flow, mode 3 as a
            // temperature. The list is not made yet when waterInTemp's first selection calls here.
            if (waterOutTemp != null)
                ((ComboBoxItem)waterOutTemp.Items[1]).Content = outletParameter.SelectedIndex == 3 ? "Fluid outlet temperature, °C" : "Fluid flow rate, l/h";
            availableCircuitCalc();
        }

        private TextBox FindTextBox(DependencyObject d) {
            // Standard recursive visual-tree walker:
            var result = d as TextBox;

            if (d == null || result != null) return result;
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(d); i < count; i++) {
                result = FindTextBox(VisualTreeHelper.GetChild(d, i));
                if (result != null) break;
            }
            return result;
        }

        private void noOfRowsValue_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            availableCircuitCalc();
        }

        private void noOfCircuitsPD_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (CircuitsValueSupply == null || outletParameter == null) return;
            // The two selectors are kept in step: choosing pressure drop leaves rows mode, and
            // choosing circuits forces rows mode. Changing outletParameter re-enters its handler,
            // which sets this selector back.
            if (noOfCircuitsPD.SelectedIndex == 0) {
                CircuitsValueSupply.Visibility = Visibility.Hidden;
                PDValueSupply.Visibility = Visibility.Visible;

                if (outletParameter.SelectedIndex == 2) outletParameter.SelectedIndex = 0;
            }
            if (noOfCircuitsPD.SelectedIndex == 1) {
                CircuitsValueSupply.Visibility = Visibility.Visible;
                PDValueSupply.Visibility = Visibility.Hidden;

                availableCircuitCalc();
                outletParameter.SelectedIndex = 2;
            }
        }

        #endregion Visual Components

        private void coilHeight_ValueChanged(object sender, TextChangedEventArgs e) {
            availableCircuitCalc();
        }

        private void airOutlTempCapacityRowsValue_TextChanged(object sender, TextChangedEventArgs e) {
            availableCircuitCalc();
        }

        private void help_Click(object sender, RoutedEventArgs e) {
            var url = @"manual.pdf";
            System.Diagnostics.Process prc = new System.Diagnostics.Process();
            prc.StartInfo.FileName = url;
            prc.Start();
        }

        private void OpenBtn_Click(object sender, RoutedEventArgs e) {
            Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();
            openFile.Filter = "ZendeNia FIles|*.acoil";
            openFile.Title = "Open ZendeNia project";

            if (openFile.ShowDialog() == true && openFile.FileName != string.Empty) {
                NuskaitomFaila(openFile.FileName);
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e) {
            Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.Filter = "ZendeNia FIles|*.acoil";
            saveFile.Title = "Save ZendeNia project";

            if (saveFile.ShowDialog() == true && saveFile.FileName != string.Empty) {
                // Combo choices are saved as indices and numeric fields as raw text in the current
                // culture, as in WaterCoil.
                var saveas = new RunAroundSaver {
                    LengthType = coilLengthType.SelectedIndex, LengthValueSupply = coilLengthValueSupply.Text, LengthValueExhaust = coilLengthValueExhaust.Text,
                    HeightType = coilHeightType.SelectedIndex, HeightValueSupply = coilHeightValueSupply.Text, HeightValueExhaust = coilHeightValueExhaust.Text,
                    FinPitchSupply = finPitchValueSupply.SelectedIndex, FinPitchExhaust = finPitchValueExhaust.SelectedIndex, NoOfCircuitsPD = noOfCircuitsPD.SelectedIndex,
                    CircuitsValueSupply = CircuitsValueSupply.SelectedIndex, CircuitsValueExhaust = CircuitsValueExhaust.SelectedIndex, PDValueSupply = PDValueSupply.Text, PDValueExhaust = PDValueExhaust.Text,
                    CoilConnection = coilConnection.SelectedIndex, FlowRateDim = flowRateDimensions.SelectedIndex, AirFlowRateSupply = flowRateValueSupply.Text, AirFlowRateExhaust = flowRateValueExhaust.Text,
                    AirInletTempSupply = airInletTempValueSupply.Text, AirInletTempExhaust = airInletTempValueExhaust.Text, AirInletRHSupply = airInletRelHumValueSupply.Text, AirInletRHExhaust = airInletRelHumValueExhaust.Text,
                    OutletParameter = outletParameter.SelectedIndex, OutlTempCapacityRowsValueSupply = airOutlTempCapacityRowsValueSupply.Text, OutlTempCapacityRowsValueExhaust = airOutlTempCapacityRowsValueExhaust.Text,
                    WaterInParameter = waterInTemp.SelectedIndex, WaterInletTemp = waterInletTempValueSupply.Text, WaterOutParameter = waterOutTemp.SelectedIndex, WaterOutValue = waterOutletTempFlowValueSupply.Text,
                    FluidType = fluidTypeValue.SelectedIndex, GlycolRatio = glycol.Text, AtmPressure = atmPressureValue.Text, FoilTypeSupply = foilTypeSupply.SelectedIndex, FoilTypeExhaust = foilTypeExhaust.SelectedIndex,
                    GeometryTypeSupply = geometryTypeSupply.SelectedIndex, GeometryTypeExhaust = geometryTypeExhaust.SelectedIndex, FlangeSupply = topbottomFlangeValueSupply.SelectedIndex, FlangeExhaust = topbottomFlangeValueExhaust.SelectedIndex,
                    CasingDepthType = casingDepth.SelectedIndex, CasingDepthSupply = casingDepthValueSupply.Text, CasingDepthExhaust = casingDepthValueExhaust.Text,
                    FlowVariantSupply = flowVariantSupply.SelectedIndex, FlowVariantExhaust = flowVariantExhaust.SelectedIndex, InspectSideSupply = inspectSideSupply.SelectedIndex, InspectSideExhaust = inspectSideExhaust.SelectedIndex
                };

                DataContractSerializer serializer = new DataContractSerializer(saveas.GetType());
                using (Stream stream = File.Create(saveFile.FileName)) {
                    serializer.WriteObject(stream, saveas);
                }
            }
        }

        /// <summary>
        /// Restores a saved project. Returns silently when the file does not exist.
        /// </summary>
        public void NuskaitomFaila(string failas) {
            if (File.Exists(failas) == false) return;

            DataContractSerializer serializer = new DataContractSerializer(typeof(RunAroundSaver));
            RunAroundSaver saved;
            using (Stream stream = File.OpenRead(failas)) {
                saved = (RunAroundSaver)serializer.ReadObject(stream);
            }

            // Type selectors are set before their values, because their change handlers reset
            // ranges, clear text or repopulate lists (as in WaterCoil.NuskaitomFaila).
            coilLengthType.SelectedIndex = saved.LengthType;
            coilHeightType.SelectedIndex = saved.HeightType;
            noOfCircuitsPD.SelectedIndex = saved.NoOfCircuitsPD;
            coilConnection.SelectedIndex = saved.CoilConnection;
            flowRateDimensions.SelectedIndex = saved.FlowRateDim;

            // Both separators are mapped to the current culture's decimal separator, so files
            // saved under another culture still parse.
            coilLengthValueSupply.Text = ProjectSaver.LocalNumber(saved.LengthValueSupply);
            coilLengthValueExhaust.Text = ProjectSaver.LocalNumber(saved.LengthValueExhaust);
            coilHeightValueSupply.Text = ProjectSaver.LocalNumber(saved.HeightValueSupply);
            coilHeightValueExhaust.Text = ProjectSaver.LocalNumber(saved.HeightValueExhaust);
            finPitchValueSupply.SelectedIndex = saved.FinPitchSupply;
            finPitchValueExhaust.SelectedIndex = saved.FinPitchExhaust;
            PDValueSupply.Text = ProjectSaver.LocalNumber(saved.PDValueSupply);
            PDValueExhaust.Text = ProjectSaver.LocalNumber(saved.PDValueExhaust);
            atmPressureValue.Text = ProjectSaver.LocalNumber(saved.AtmPressure);
            flowRateValueSupply.Text = ProjectSaver.LocalNumber(saved.AirFlowRateSupply);
            flowRateValueExhaust.Text = ProjectSaver.LocalNumber(saved.AirFlowRateExhaust);

            airInletTempValueSupply.Text = ProjectSaver.LocalNumber(saved.AirInletTempSupply);
            airInletTempValueExhaust.Text = ProjectSaver.LocalNumber(saved.AirInletTempExhaust);
            airInletRelHumValueSupply.Text = ProjectSaver.LocalNumber(saved.AirInletRHSupply);
            airInletRelHumValueExhaust.Text = ProjectSaver.LocalNumber(saved.AirInletRHExhaust);
            outletParameter.SelectedIndex = saved.OutletParameter;
            waterInTemp.SelectedIndex = saved.WaterInParameter;
            airOutlTempCapacityRowsValueSupply.Text = ProjectSaver.LocalNumber(saved.OutlTempCapacityRowsValueSupply);
            airOutlTempCapacityRowsValueExhaust.Text = ProjectSaver.LocalNumber(saved.OutlTempCapacityRowsValueExhaust);
            // Restored after outletParameter, because switching to rows mode refills the circuit
            // lists.
            CircuitsValueSupply.SelectedIndex = saved.CircuitsValueSupply;
            CircuitsValueExhaust.SelectedIndex = saved.CircuitsValueExhaust;
            waterInletTempValueSupply.Text = ProjectSaver.LocalNumber(saved.WaterInletTemp);
            waterOutTemp.SelectedIndex = saved.WaterOutParameter;
            waterOutletTempFlowValueSupply.Text = ProjectSaver.LocalNumber(saved.WaterOutValue);

            fluidTypeValue.SelectedIndex = saved.FluidType;
            glycol.Text = saved.GlycolRatio;

            foilTypeSupply.SelectedIndex = saved.FoilTypeSupply;
            foilTypeExhaust.SelectedIndex = saved.FoilTypeExhaust;
            geometryTypeSupply.SelectedIndex = saved.GeometryTypeSupply;
            geometryTypeExhaust.SelectedIndex = saved.GeometryTypeExhaust;
            topbottomFlangeValueSupply.SelectedIndex = saved.FlangeSupply;
            topbottomFlangeValueExhaust.SelectedIndex = saved.FlangeExhaust;
            casingDepth.SelectedIndex = saved.CasingDepthType;
            casingDepthValueSupply.Text = ProjectSaver.LocalNumber(saved.CasingDepthSupply);
            casingDepthValueExhaust.Text = ProjectSaver.LocalNumber(saved.CasingDepthExhaust);
            flowVariantSupply.SelectedIndex = saved.FlowVariantSupply;
            flowVariantExhaust.SelectedIndex = saved.FlowVariantExhaust;
            inspectSideSupply.SelectedIndex = saved.InspectSideSupply;
            inspectSideExhaust.SelectedIndex = saved.InspectSideExhaust;
        }

        #region dėl mygtukų, projekto v1/v2, help

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }

        private void Window_Closed(object sender, EventArgs e) {
        }
        #endregion dėl mygtukų, projekto v1/v2, help

        # region Dokumento paruošimas

        private void setDocument(DorlaniaWaterCoil koilasHeater, DorlaniaWaterCoil koilasCooler) {
            //Parasymo vietos parinktys
            var configLocation = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            // The settings file is opened for exclusive read. If another process holds
            // settings.xml open, this call throws.
            FileStream fs = new FileStream(configLocation, FileMode.Open, FileAccess.Read, FileShare.None);
            StreamReader streamReader = new StreamReader(fs);
            string configContent = streamReader.ReadToEnd();
            fs.Close();

            var xd = new System.Xml.XmlDocument();
            xd.LoadXml(configContent);
            // The report header fields come from settings.xml and must all exist under
            // root/report. A blank name falls back to the Windows user name.
            var name = xd["root"]["report"]["name"]["value"];
            var notes = xd["root"]["report"]["notes"]["value"];
            var offer = xd["root"]["report"]["offer"]["value"];
            var reference = xd["root"]["report"]["reference"]["value"];
            if (string.IsNullOrWhiteSpace(name.InnerText)) name.InnerText = Environment.UserName;



            ResourceDictionary resourceDictionary = Application.Current.Resources.MergedDictionaries[2];

            System.Windows.Media.FontFamily f;
            int FontSize = 12;
            // Calibri is used if it is installed, otherwise Times New Roman. The tagline font size
            // is one point smaller with the fallback font.
            if ((from f1 in System.Drawing.FontFamily.Families
                 select f1.Name into f2
                 where f2 == "Calibri"
                 select f2).Count() == 1)
                f = new System.Windows.Media.FontFamily("Calibri");
            else f = new System.Windows.Media.FontFamily("Times New Roman");

            MemoryStream ms = new MemoryStream();
            System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(ms, FileMode.Create, FileAccess.ReadWrite);
            // The same pack URI is reused on every report, so the old package is removed before
            // the new one is registered.
            Uri theUri = new Uri("pack://InMemoryDocument.xps");
            try {
                PackageStore.RemovePackage(theUri);
            } catch (Exception) {
                throw;
            }
            PackageStore.AddPackage(theUri, package);

            System.Windows.Xps.Packaging.XpsDocument document = new System.Windows.Xps.Packaging.XpsDocument(package,
                System.IO.Packaging.CompressionOption.Fast, theUri.AbsoluteUri);
            XpsDocumentWriter writer = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(document);

            this.flowDocument = new FlowDocument();
            // The page is A4 at 96 DPI: 210 mm = 793.7 px and 297 mm = 1122.5 px.
            this.flowDocument.PageWidth = 793.70078740157480314963647;
            this.flowDocument.PageHeight = 1122.51968503937;
            this.flowDocument.ColumnWidth = this.flowDocument.PageWidth;

            this.flowDocument.PagePadding = new Thickness(72, 28.8, 28.8, 28.8);
            Paragraph p = new Paragraph();
            p.Margin = new Thickness(0);
            p.TextAlignment = TextAlignment.Right;

            InlineUIContainer container = new InlineUIContainer();
            Canvas canvas = new Canvas();
            var resourceLocation = new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative);
            var streamInfo = Application.GetResourceStream(resourceLocation);

            canvas = (Canvas)XamlReader.Load(new XmlTextReader(streamInfo.Stream));
            container.Child = canvas;
            p.Inlines.Add(container);

            Paragraph p125 = new Paragraph(new Run(@"VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            p125.Margin = new Thickness(0);
            p125.TextAlignment = TextAlignment.Center;
            p125.FontFamily = f;
            if (f.Source == "Calibri") {
                p125.FontSize = 7;
            } else {
                p125.FontSize = 6;
            }
            p125.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));

            Table t = new Table();
            t.Margin = new Thickness(0, 7, 0, 0);
            t.FontFamily = f;
            t.FontSize = FontSize;
            t.CellSpacing = 5;

            for (int column = 0; column < 7; column++) {
                t.Columns.Add(new TableColumn());
            }
            t.Columns[0].Width = new GridLength(110);
            t.Columns[1].Width = new GridLength(150);
            t.Columns[2].Width = new GridLength(130);
            t.Columns[3].Width = new GridLength(90);
            t.Columns[4].Width = new GridLength(60);
            t.Columns[5].Width = new GridLength(55);
            t.Columns[6].Width = new GridLength(50);

            t.RowGroups.Add(new TableRowGroup());
            t.RowGroups[0].Rows.Add(new TableRow());
            TableRow currentRow = t.RowGroups[0].Rows[0];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repOffer"].ToString()))));
            currentRow.Cells[0].Name = "repOffer";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            currentRow.Cells[0].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(offer.InnerText))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repReference"].ToString()))));
            currentRow.Cells[2].Name = "repReference";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells[2].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(reference.InnerText))));
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repPrice"].ToString()))));
            currentRow.Cells[4].Name = "repPrice";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;

            double price;
            // List price = prime cost × koefW × priceFactor. The discounted price below removes
            // the discount percentage; for example, 1000 with a 15 % discount becomes 1000 × 0.85
            // = 850.
            price = (Properties.Settings.Default.primeCost * Properties.Settings.Default.koefW * Properties.Settings.Default.priceFactor);
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString()))));

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repEuro"].ToString()))));
            currentRow.Cells[6].Name = "repEuro";

            t.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t.RowGroups[0].Rows[1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repNotes"].ToString()))));
            currentRow.Cells[0].Name = "repNotes";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(notes.InnerText.Replace("\r", " ").Replace("\n", " ")))));
            currentRow.Cells[1].ColumnSpan = 3;
            currentRow.Cells[1].RowSpan = 2;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repDiscount"].ToString()))));
            currentRow.Cells[2].Name = "repDiscount";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells[2].FontWeight = FontWeights.DemiBold;

            int discount = Properties.Settings.Default.discount;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(discount.ToString()))));
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            currentRow.Cells[4].FontWeight = FontWeights.DemiBold;

            t.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t.RowGroups[0].Rows[2];

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repPrice"].ToString()))));
            currentRow.Cells[1].Name = "repPrice";
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            price *= 0.01 * (100 - Properties.Settings.Default.discount);
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repEuro"].ToString()))));
            currentRow.Cells[3].Name = "repEuro";
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            var showPrice = xd["root"]["report"]["showPrice"];
            // Unless showPrice is "yes", the blocks of the price cells are cleared, but their
            // labels are kept.
            if (showPrice.InnerText.ToLower() != "yes") {
                var tcp = t.RowGroups[0].Rows[0].Cells[5];
                tcp.Blocks.Clear();
                tcp = t.RowGroups[0].Rows[1].Cells[3];
                tcp.Blocks.Clear();
                tcp = t.RowGroups[0].Rows[2].Cells[2];
                tcp.Blocks.Clear();
            }

            t.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t.RowGroups[0].Rows[3];
            t.RowGroups[0].Rows[3].FontWeight = FontWeights.Normal;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repWorkOut"].ToString()))));
            currentRow.Cells[0].Name = "repWorkOut";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(name.InnerText))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("00001"))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repRelease"].ToString()))));
            currentRow.Cells[4].Name = "repRelease";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Assembly.GetExecutingAssembly().GetName().Version.ToString()))));
            currentRow.Cells[5].ColumnSpan = 2;

            Table t2 = new Table();
            t2.Margin = new Thickness(0);
            t2.FontFamily = f;
            t2.FontSize = FontSize;
            t2.CellSpacing = 5;

            for (int column = 0; column < 5; column++) {
                t2.Columns.Add(new TableColumn());
            }
            t2.Columns[0].Width = new GridLength(110);
            t2.Columns[1].Width = new GridLength(245);
            t2.Columns[2].Width = new GridLength(100);
            t2.Columns[3].Width = new GridLength(90);
            t2.Columns[4].Width = new GridLength(110);

            t2.RowGroups.Add(new TableRowGroup());
            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[0];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[0].ColumnSpan = 2;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repHeating"].ToString()))));
            currentRow.Cells[1].Name = "repHeating";
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repCooling"].ToString()))));
            currentRow.Cells[2].Name = "repCooling";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[1];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repAir"].ToString()))));
            currentRow.Cells[0].Name = "repAir";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repActCapacity"].ToString()))));
            currentRow.Cells[1].Name = "repActCapacity";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.totalCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.totalCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repkW"].ToString()))));
            currentRow.Cells[4].Name = "repkW";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[2];

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[0].RowSpan = 10;

            currentRow.Cells.Add(new TableCell());

            var ReserveType = koilasHeater.ReserveType;
            double ReserveOn;
            string ReserveOnText;
            switch (ReserveType) {
                case 0:
                    ReserveOnText = resourceDictionary["repSurfSaf"].ToString();
                    ReserveOn = koilasHeater.ReserveOnSurface;
                    currentRow.Cells[1].Name = "repSurfSaf";
                    break;

                case 1:
                    ReserveOnText = resourceDictionary["repSurfCap"].ToString();
                    ReserveOn = koilasHeater.ReserveOnCapacity;
                    currentRow.Cells[1].Name = "repSurfCap";
                    break;

                default:
                    ReserveOn = 0;
                    ReserveOnText = string.Empty;
                    break;
            }

            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(ReserveOnText)));

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(ReserveOn, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            ReserveType = koilasCooler.ReserveType;
            switch (ReserveType) {
                case 0:
                    ReserveOn = koilasCooler.ReserveOnSurface;
                    break;

                case 1:
                    ReserveOn = koilasCooler.ReserveOnCapacity;
                    break;

                // In the default case the heater's label text is kept; only the cooler's value is
                // reset to zero.
                default:
                    ReserveOn = 0;
                    ReserveOnText = string.Empty;
                    break;
            }

            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(ReserveOn, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[3];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repShr"].ToString()))));
            currentRow.Cells[0].Name = "repShr";

            currentRow.Cells.Add(new TableCell());
            // SHR is sensible capacity divided by total capacity. A total capacity of zero gives
            // NaN or infinity.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((koilasHeater.sensibleCapacity / koilasHeater.totalCapacity), 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((koilasCooler.sensibleCapacity / koilasCooler.totalCapacity), 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[4];
            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repAirFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repAirFlowRate";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.AirVolumeFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.AirVolumeFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repAirFlowDimens"].ToString()))));
            currentRow.Cells[3].Name = "repAirFlowDimens";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[5];
            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repInletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repInletTemp";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.AirInT, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.AirInT, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"°C"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[6];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repInletRh"].ToString()))));
            currentRow.Cells[0].Name = "repInletRh";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.AirInRh, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.AirInRh, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[7];
            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repOutletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repOutletTemp";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.AirOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.AirOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"°C"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[8];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repOutletRh"].ToString()))));
            currentRow.Cells[0].Name = "repOutletRh";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.AirOutRh, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.AirOutRh, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"%"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[9];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repActAirVel"].ToString()))));
            currentRow.Cells[0].Name = "repActAirVel";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repVelDimens"].ToString()))));
            currentRow.Cells[3].Name = "repVelDimens";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[10];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repPresDropWetDry"].ToString()))));
            currentRow.Cells[0].Name = "repPresDropWetDry";

            currentRow.Cells.Add(new TableCell());
            // The heater column shows only the dry pressure drop. The cooler shows wet and dry
            // values as "wet / dry".
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.DryAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.WetAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString()
                + " / " + Math.Round(koilasCooler.DryAirPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repPascal"].ToString()))));
            currentRow.Cells[3].Name = "repPascal";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[11];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repCondWater"].ToString()))));
            currentRow.Cells[0].Name = "repCondWater";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repCondDimens"].ToString()))));
            currentRow.Cells[3].Name = "repCondDimens";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[12];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repFluid"].ToString()))));
            currentRow.Cells[0].Name = "repFluid";

            currentRow.Cells[0].FontWeight = FontWeights.DemiBold;

            string Fluid = string.Empty;
            string FluidAmount = string.Empty;

            currentRow.Cells.Add(new TableCell());
            if (koilasHeater.GlycolType == 0) {
                Fluid = resourceDictionary["repWater"].ToString();
                currentRow.Cells[1].Name = "repWater";
                FluidAmount = "100";
            } else if (koilasHeater.GlycolType == 2) {
                if (koilasHeater.GlycolTypeExtended == 1) {
                    Fluid = resourceDictionary["repWaterEGVol"].ToString();
                    currentRow.Cells[1].Name = "repWaterEGVol";
                    FluidAmount = Math.Round(koilasHeater.GlycolVolumeFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                } else if (koilasHeater.GlycolTypeExtended == 2) {
                    Fluid = resourceDictionary["repWaterEGMass"].ToString();
                    currentRow.Cells[1].Name = "repWaterEGMass";
                    FluidAmount = Math.Round(koilasHeater.GlycolMassFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
            } else if (koilasHeater.GlycolType == 4) {
                if (koilasHeater.GlycolTypeExtended == 3) {
                    Fluid = resourceDictionary["repWaterPGVol"].ToString();
                    currentRow.Cells[1].Name = "repWaterPGVol";
                    FluidAmount = Math.Round(koilasHeater.GlycolVolumeFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                } else if (koilasHeater.GlycolTypeExtended == 4) {
                    Fluid = resourceDictionary["repWaterPGMass"].ToString();
                    currentRow.Cells[1].Name = "repWaterPGMass";
                    FluidAmount = Math.Round(koilasHeater.GlycolMassFraction * 100, 1, MidpointRounding.AwayFromZero).ToString();
                }
            }

            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Fluid)));

            currentRow.Cells.Add(new TableCell());
            // The same fluid percentage is printed for both columns, because only the heater's
            // fluid is examined.
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(FluidAmount)));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(FluidAmount)));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[13];
            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[0].RowSpan = 6;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repInletTemp"].ToString()))));
            currentRow.Cells[1].Name = "repInletTemp";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.WaterInT, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.WaterInT, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"°C"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[14];
            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repOutletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repOutletTemp";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.WaterOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.WaterOutT, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"°C"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[15];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repLiqFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repLiqFlowRate";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.WaterFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.WaterFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repLiqFlowDimens"].ToString()))));
            currentRow.Cells[3].Name = "repLiqFlowDimens";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[16];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repPresDrop"].ToString()))));
            currentRow.Cells[0].Name = "repPresDrop";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.TotalCoilPd, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.TotalCoilPd, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repLiqPDDimens"].ToString()))));
            currentRow.Cells[3].Name = "repLiqPDDimens";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[17];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repActFluidVel"].ToString()))));
            currentRow.Cells[0].Name = "repActFluidVel";

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(koilasHeater.WaterVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(koilasCooler.WaterVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repVelDimens"].ToString()))));
            currentRow.Cells[3].Name = "repVelDimens";

            Paragraph pSupply = new Paragraph();
            pSupply.Margin = new Thickness(0, 5, 0, 5);
            pSupply.Padding = new Thickness(0);
            pSupply.BorderThickness = new Thickness(0, 0, 0, 1);
            pSupply.BorderBrush = Brushes.Black;
            pSupply.FontSize = 1;

            Paragraph pExhaust = new Paragraph();
            pExhaust.Margin = new Thickness(0, 5, 0, 5);
            pExhaust.Padding = new Thickness(0);
            pExhaust.BorderThickness = new Thickness(0, 0, 0, 1);
            pExhaust.BorderBrush = Brushes.Black;
            pExhaust.FontSize = 1;

            Paragraph spaceParagraph = new Paragraph();
            spaceParagraph.Margin = new Thickness(0, 5, 0, 5);
            spaceParagraph.Padding = new Thickness(0);
            spaceParagraph.BorderThickness = new Thickness(0, 0, 0, 1);
            spaceParagraph.BorderBrush = Brushes.Black;
            spaceParagraph.FontSize = 1;

            this.flowDocument.Blocks.Add(p);
            this.flowDocument.Blocks.Add(p125);
            this.flowDocument.Blocks.Add(t);
            this.flowDocument.Blocks.Add(pSupply);
            this.flowDocument.Blocks.Add(t2);
            this.flowDocument.Blocks.Add(pExhaust);

            #region antras headeris

            Paragraph p2 = new Paragraph();
            p2.BreakPageBefore = true;
            p2.Margin = new Thickness(0);
            p2.TextAlignment = TextAlignment.Right;

            InlineUIContainer container123 = new InlineUIContainer();
            Canvas canvas12 = new Canvas();
            canvas12 = (Canvas)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative)).Stream));
            container123.Child = canvas12;
            p2.Inlines.Add(container123);

            Paragraph p123 = new Paragraph(new Run(@"VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            p123.Margin = new Thickness(0);
            p123.TextAlignment = TextAlignment.Center;
            p123.FontFamily = f;
            if (f.Source == "Calibri") {
                p123.FontSize = 7;
            } else {
                p123.FontSize = 6;
            }
            p123.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));

            Table t12 = new Table();
            t12.Margin = new Thickness(0, 7, 0, 0);
            t12.FontFamily = f;
            t12.FontSize = FontSize;
            t12.CellSpacing = 5;

            for (int column = 0; column < 3; column++) {
                t12.Columns.Add(new TableColumn());
            }
            t12.Columns[0].Width = new GridLength(110);
            t12.Columns[1].Width = new GridLength(150);
            t12.Columns[2].Width = new GridLength(365);

            t12.RowGroups.Add(new TableRowGroup());
            t12.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t12.RowGroups[0].Rows[0];
            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repSketchSupply"].ToString()))));
            currentRow.Cells[0].Name = "repSketchSupply";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repCoilCode"].ToString()))));
            currentRow.Cells[1].Name = "repCoilCode";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(koilasHeater.coilNomenclature))));
            currentRow.Cells[2].FontWeight = FontWeights.Normal;

            Paragraph p23 = new Paragraph();
            p23.Margin = new Thickness(0);
            p23.TextAlignment = TextAlignment.Center;

            InlineUIContainer container23 = new InlineUIContainer();

            // This uses the same 1 to 17 slot layout as the on-screen sketch arrays.
            int[] paleidimoKodas = new int[19];

            paleidimoKodas[1] = koilasHeater.OverallLength;
            paleidimoKodas[2] = koilasHeater.TopBottomFlange;
            paleidimoKodas[3] = koilasHeater.OverallHeight;
            paleidimoKodas[4] = koilasHeater.FinnedHeight;
            paleidimoKodas[5] = koilasHeater.DrenazoAtvamzdys;
            paleidimoKodas[6] = koilasHeater.ConnectionLength;
            paleidimoKodas[7] = koilasHeater.LeftRightFlange;
            paleidimoKodas[8] = koilasHeater.FinnedLength;
            paleidimoKodas[9] = koilasHeater.FlansasKolektorius;
            paleidimoKodas[10] = koilasHeater.CasingDepthA;
            paleidimoKodas[11] = koilasHeater.CasingDepthB;
            paleidimoKodas[12] = koilasHeater.CasingDepthC;
            paleidimoKodas[13] = koilasHeater.CasingDepthTotal;
            paleidimoKodas[14] = koilasHeater.D14;
            paleidimoKodas[15] = koilasHeater.D15;
            paleidimoKodas[16] = koilasHeater.D16;
            paleidimoKodas[17] = koilasHeater.D17;

            Viewbox result12 = koiloKodasOutside(koilasHeater.SketchCode, paleidimoKodas);
            result12.MaxWidth = 675;
            result12.MaxHeight = 380;
            container23.Child = result12;
            p23.Inlines.Add(container23);

            Table t13 = new Table();
            t13.Margin = new Thickness(0, 0, 0, 5);
            t13.FontFamily = f;
            t13.FontSize = FontSize;
            t13.CellSpacing = 5;

            for (int column = 0; column < 3; column++) {
                t13.Columns.Add(new TableColumn());
            }
            t13.Columns[0].Width = new GridLength(110);
            t13.Columns[1].Width = new GridLength(160);
            t13.Columns[2].Width = new GridLength(365);

            t13.RowGroups.Add(new TableRowGroup());
            t13.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t13.RowGroups[0].Rows[0];
            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repSketchExhaust"].ToString()))));
            currentRow.Cells[0].Name = "repSketchExhaust";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repCoilCode"].ToString()))));
            currentRow.Cells[1].Name = "repCoilCode";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(koilasCooler.coilNomenclature))));
            currentRow.Cells[2].FontWeight = FontWeights.Normal;

            Paragraph p24 = new Paragraph();
            p24.Margin = new Thickness(0);
            p24.TextAlignment = TextAlignment.Center;

            InlineUIContainer container24 = new InlineUIContainer();

            int[] paleidimoKodasK = new int[19];
            paleidimoKodasK[1] = koilasCooler.OverallLength;
            paleidimoKodasK[2] = koilasCooler.TopBottomFlange;
            paleidimoKodasK[3] = koilasCooler.OverallHeight;
            paleidimoKodasK[4] = koilasCooler.FinnedHeight;
            paleidimoKodasK[5] = koilasCooler.DrenazoAtvamzdys;
            paleidimoKodasK[6] = koilasCooler.ConnectionLength;
            paleidimoKodasK[7] = koilasCooler.LeftRightFlange;
            paleidimoKodasK[8] = koilasCooler.FinnedLength;
            paleidimoKodasK[9] = koilasCooler.FlansasKolektorius;
            paleidimoKodasK[10] = koilasCooler.CasingDepthA;
            paleidimoKodasK[11] = koilasCooler.CasingDepthB;
            paleidimoKodasK[12] = koilasCooler.CasingDepthC;
            paleidimoKodasK[13] = koilasCooler.CasingDepthTotal;
            paleidimoKodasK[14] = koilasCooler.D14;
            paleidimoKodasK[15] = koilasCooler.D15;
            paleidimoKodasK[16] = koilasCooler.D16;
            paleidimoKodasK[17] = koilasCooler.D17;

            Viewbox result13 = koiloKodasOutside(koilasCooler.SketchCode, paleidimoKodasK);
            result13.MaxWidth = 675;
            result13.MaxHeight = 380;
            container24.Child = result13;
            p24.Inlines.Add(container24);

            Paragraph pGap = new Paragraph();
            pGap.Margin = new Thickness(0, 5, 0, 5);
            pGap.Padding = new Thickness(0);
            pGap.BorderThickness = new Thickness(0, 0, 0, 1);
            pGap.BorderBrush = Brushes.Black;
            pGap.FontSize = 1;

            Table t14 = new Table();
            t14.Margin = new Thickness(0);
            t14.FontFamily = f;
            t14.FontSize = FontSize;
            t14.CellSpacing = 5;

            for (int column = 0; column < 8; column++) {
                t14.Columns.Add(new TableColumn());
            }
            t14.Columns[0].Width = new GridLength(110);
            t14.Columns[1].Width = new GridLength(45);
            t14.Columns[2].Width = new GridLength(80);
            t14.Columns[3].Width = new GridLength(40);
            t14.Columns[4].Width = new GridLength(185);
            t14.Columns[5].Width = new GridLength(55);
            t14.Columns[6].Width = new GridLength(40);
            t14.Columns[7].Width = new GridLength(85);

            t14.RowGroups.Add(new TableRowGroup());
            t14.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t14.RowGroups[0].Rows[0];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repConnections"].ToString()))));
            currentRow.Cells[0].Name = "repConnections";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].ColumnSpan = 3;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repTechnFeatures"].ToString()))));
            currentRow.Cells[2].Name = "repTechnFeatures";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            t14.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t14.RowGroups[0].Rows[1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repInlet"].ToString()))));
            currentRow.Cells[0].Name = "repInlet";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;

            // The connection sizes are cut from the coil nomenclature: the inlet is the text
            // between the last "-" and the last "/", and the outlet is the text after the last
            // "/". If the nomenclature has no "/", Substring throws.
            int positionA = koilasHeater.coilNomenclature.LastIndexOf("-");
            int positionK = koilasHeater.coilNomenclature.LastIndexOf("/");

            var inletText = "pipe thread EN10226 " + koilasHeater.coilNomenclature.Substring(positionA + 1, positionK - positionA - 1);
            var outletText = "pipe thread EN10226 " + koilasHeater.coilNomenclature.Substring(positionK + 1);

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(inletText))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells[1].ColumnSpan = 3;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repWeightSupExh"].ToString()))));
            currentRow.Cells[2].Name = "repWeightSupExh";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilasHeater.weight, 1, MidpointRounding.AwayFromZero).ToString()
                + " - " + Math.Round(koilasCooler.weight, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";

            t14.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t14.RowGroups[0].Rows[2];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repOutlet"].ToString()))));
            currentRow.Cells[0].Name = "repOutlet";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(outletText))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells[1].ColumnSpan = 3;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repIntVolumeSupExh"].ToString()))));
            currentRow.Cells[2].Name = "repIntVolumeSupExh";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilasHeater.internalVolume, 1, MidpointRounding.AwayFromZero).ToString()
                + " - " + Math.Round(koilasCooler.internalVolume, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repIntVolumeDimens"].ToString()))));
            currentRow.Cells[4].Name = "repIntVolumeDimens";

            t14.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t14.RowGroups[0].Rows[3];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repMaterials"].ToString()))));
            currentRow.Cells[0].Name = "repMaterials";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell());

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repExchSurfaceSupExh"].ToString()))));
            currentRow.Cells[4].Name = "repExchSurfaceSupExh";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(koilasHeater.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()
                + " - " + Math.Round(koilasCooler.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[5].TextAlignment = TextAlignment.Right;
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"m²"))));

            t14.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t14.RowGroups[0].Rows[4];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repTubesManifold"].ToString()))));
            currentRow.Cells[0].Name = "repTubesManifold";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"Cu"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repFines"].ToString()))));
            currentRow.Cells[2].Name = "repFines";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"Al"))));
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repMaxAllPress"].ToString()))));
            currentRow.Cells[4].Name = "repMaxAllPress";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"21"))));
            currentRow.Cells[5].TextAlignment = TextAlignment.Right;
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repMaxAllPressDimens"].ToString()))));
            currentRow.Cells[6].Name = "repMaxAllPressDimens";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"PED 97/23/CE"))));

            t14.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t14.RowGroups[0].Rows[5];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repFrame"].ToString()))));
            currentRow.Cells[0].Name = "repFrame";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"FeZn"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repConnections2"].ToString()))));
            currentRow.Cells[2].Name = "repConnections2";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repBrass"].ToString()))));
            currentRow.Cells[3].Name = "repBrass";
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceDictionary["repMinMaxTemp"].ToString()))));
            currentRow.Cells[4].Name = "repMinMaxTemp";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"-21 / 100"))));
            currentRow.Cells[5].TextAlignment = TextAlignment.Right;
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(@"°C"))));

            this.flowDocument.Blocks.Add(p2);
            this.flowDocument.Blocks.Add(p123);
            this.flowDocument.Blocks.Add(t12);
            this.flowDocument.Blocks.Add(p23);
            this.flowDocument.Blocks.Add(pGap);
            this.flowDocument.Blocks.Add(t13);
            this.flowDocument.Blocks.Add(p24);
            this.flowDocument.Blocks.Add(spaceParagraph);
            this.flowDocument.Blocks.Add(t14);

            #endregion antras headeris

            // The document is paginated into the XPS package before the report window is shown;
            // after that the package is closed.
            writer.Write(((IDocumentPaginatorSource)this.flowDocument).DocumentPaginator);

            rp = new Report(document, flowDocument, this);
            rp.Show();

            document.Close();
        }
        #endregion Dokumento paruošimas

        public static string getDocumentAsXaml(IDocumentPaginatorSource flowDocument) {
            return XamlWriter.Save(flowDocument);
        }

        private void exportToPdf(object sender, RoutedEventArgs e) {
            var openFileDialog = new Microsoft.Win32.SaveFileDialog() {
                Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*",
                DefaultExt = "pdf",
                AddExtension = true,
            };
            // The XPS data is written to memory and closed before PdfSharp reads it back. A file
            // name without a .pdf extension is changed to .pdf before conversion.
            if (openFileDialog.ShowDialog() == true) {
                MemoryStream ms = new MemoryStream();
                System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(ms,
                FileMode.Create, FileAccess.ReadWrite);

                System.Windows.Xps.Packaging.XpsDocument doc = new System.Windows.Xps.Packaging.XpsDocument(package);

                XpsDocumentWriter writer = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(doc);
                writer.Write(((IDocumentPaginatorSource)this.flowDocument).DocumentPaginator);

                doc.Close();
                package.Close();

                var xpsd = PdfSharp.Xps.XpsModel.XpsDocument.Open(ms);

                if (System.IO.Path.GetExtension(openFileDialog.FileName).ToLower() == ".pdf") {
                    XpsConverter.Convert(xpsd, openFileDialog.FileName, 0);
                } else {
                    openFileDialog.FileName = System.IO.Path.ChangeExtension(openFileDialog.FileName, "pdf");
                    XpsConverter.Convert(xpsd, openFileDialog.FileName, 0);
                }

                System.Diagnostics.Process.Start(openFileDialog.FileName);
            }
        }

        private void ToolBar_Loaded(object sender, RoutedEventArgs e) {
            // get the toolbar
            ToolBar toolBar = sender as ToolBar;
            // get the OverflowGrid from the toolbar template
            FrameworkElement overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            // set the Visibility to Collapsed
            if (overflowGrid != null) {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
            // the mainpanelborder is the one which surrounds square the toolbar
            // like a frame the margin was not set to zero
            FrameworkElement mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null) {
                mainPanelBorder.Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// Depth-first search through the visual tree, returning the first element with the given
        /// name.
        /// </summary>
        private T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject {
            var names = new string[1000];
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++) {
                dynamic child = VisualTreeHelper.GetChild(parent, i);
                string nameStr = child.GetValue(FrameworkElement.NameProperty) as string;
                names[i] = nameStr;
                if (nameStr == name)
                    return child as T;
                else {
                    var e = this.FindVisualChildByName<T>(child, name);
                    if (e != null)
                        return e;
                }
            }
            return null;
        }

        private void projectDetails(object sender, ExecutedRoutedEventArgs e) {
            reportDetails rD = new reportDetails(this);
            rD.ShowDialog();
        }

        private void inspSideToolTipLoaded(object sender, RoutedEventArgs e) {
            var resourceLocation = new Uri("ZendeNia;component/schemos/inspectionsides.xaml", UriKind.Relative);
            var streamInfo = Application.GetResourceStream(resourceLocation);

            var result = (Viewbox)XamlReader.Load(new XmlTextReader(streamInfo.Stream));
            ((Viewbox)sender).Child = result;
        }

        private void flowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (flowRateValueSupply == null) return;
            if (flowRateDimensions.SelectedIndex == 0) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueSupply, 90000);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueExhaust, 90000);
            } else if (flowRateDimensions.SelectedIndex == 1) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueSupply, 25);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueExhaust, 25);
            } else if (flowRateDimensions.SelectedIndex == 2) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueSupply, 25000);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueExhaust, 25000);
            }
        }

        private void coilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (coilLengthValueSupply == null) return;
            if (coilLengthType.SelectedIndex == 0) {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValueSupply, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValueSupply, 2400);

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValueExhaust, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValueExhaust, 2400);
            } else if (coilLengthType.SelectedIndex == 1) {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValueSupply, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValueSupply, 2429);

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValueExhaust, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValueExhaust, 2429);
            }
        }

        private void flowRateValueSupply_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(flowRateValueExhaust.Text))
                flowRateValueExhaust.Text = flowRateValueSupply.Text;
        }

        private void flowRateValueExhaust_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(flowRateValueSupply.Text))
                flowRateValueSupply.Text = flowRateValueExhaust.Text;
        }

        private void coilLengthValueSupply_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(coilLengthValueExhaust.Text))
                coilLengthValueExhaust.Text = coilLengthValueSupply.Text;
        }

        private void coilLengthValueExhaust_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(coilLengthValueSupply.Text))
                coilLengthValueSupply.Text = coilLengthValueExhaust.Text;
        }

        private void coilHeightValueSupply_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(coilHeightValueExhaust.Text))
                coilHeightValueExhaust.Text = coilHeightValueSupply.Text;
        }

        private void coilHeightValueExhaust_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(coilHeightValueSupply.Text))
                coilHeightValueSupply.Text = coilHeightValueExhaust.Text;
        }

        private void PDValueSupply_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(PDValueExhaust.Text) && noOfCircuitsPD.SelectedIndex == 0)
                PDValueExhaust.Text = PDValueSupply.Text;
        }

        private void PDValueExhaust_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(PDValueSupply.Text) && noOfCircuitsPD.SelectedIndex == 0)
                PDValueSupply.Text = PDValueExhaust.Text;
        }

        /// <summary>
        /// Results from the last successful calculation are used. The report window is shown again
        /// after setDocument has already shown it.
        /// </summary>
        private void reportGenerator_Click(object sender, RoutedEventArgs e) {
            // Another window's calculation may have stored its own prime cost since.
            Properties.Settings.Default.primeCost = (double)(awc1.price + awc2.price);
            setDocument(awc1, awc2);
            rp.Show();
        }

        /// <summary>
        /// The results column takes the free space only when the sketch panel is collapsed;
        /// otherwise the sketch column takes it.
        /// </summary>
        private void expanded_or_collapsed(object sender, RoutedEventArgs e) {
            if (resultsExpander == null || sketchExpander == null) return;
            if (resultsExpander.IsExpanded && !sketchExpander.IsExpanded) {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1d, GridUnitType.Star);
            } else expanderGrid.ColumnDefinitions[1].Width = new GridLength(1d, GridUnitType.Auto);

            if (sketchExpander.IsExpanded) {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1d, GridUnitType.Star);
            } else expanderGrid.ColumnDefinitions[0].Width = new GridLength(1d, GridUnitType.Auto);
        }

        private void factoryReportGenerator_Click(object sender, RoutedEventArgs e) {
            FactoryReport fr;
            CommonCoilCalculation.RefrigerantStepsConfiguration refStepsConf;

            // A coil with two headers is reported as two equal steps; any other header count as one
            // step. One factory report is produced for each coil.
            if (awc1.headerCount == 2) refStepsConf = CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL;
            else refStepsConf = CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep;

            fr = new FactoryReport(awc1.coilNomenclature, refStepsConf, awc1.ConnectionLength, "");
            fr.MakeReport(this);

            if (awc2.headerCount == 2) refStepsConf = CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL;
            else refStepsConf = CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep;

            fr = new FactoryReport(awc2.coilNomenclature, refStepsConf, awc2.ConnectionLength, "");
            fr.MakeReport(this);
        }
    }
}
