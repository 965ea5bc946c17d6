/*
 * Builds a reversible direct-expansion coil selection: the inputs become a cooling Evaporator and
 * a heating Condenser, which run together through a Reversible object. calculate_Click validates
 * and parses the boxes, fills both coils and calls Calculation. It then either draws the
 * dimensioned sketch and writes the results, or shows the error. The flag _paskaiciuota marks that
 * a dimensioned sketch is on screen; class-wide input handlers clear it through anyChanges on any
 * later edit, which also redraws a blank sketch and disables the results. The report, factory
 * report and circuiting buttons read the coil fields that calculate_Click last stored. Projects
 * are saved and loaded as ReversibleSaver objects through one DataContractSerializer.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Xml;
using CalcCoil;
using CalcCoil.Coils.Freon;
using CalcCoil.Dimensions;
using CalcCoil.States;
using Elysium;

namespace RalneTec {
    /// <summary>
    /// Interaction logic for ReversibleCoil.xaml
    /// </summary>
    public partial class ReversibleCoil : Elysium.Controls.Window {

        //easteregg
        private string _easter;

        //skaiciuojant ar testi parinkima
        private bool _paskaiciuota;

        /// <summary>
        /// Report window made by setDocument from the in-memory XPS copy and the flow document.
        /// setDocument shows it, and reportGenerator_Click calls Show on it again after setDocument
        /// returns.
        /// </summary>
        private Report rp;

        /// <summary>
        /// Cooling-mode coil from the latest calculate_Click, replaced on every run even when the
        /// calculation reports an error. Its dimensions are the only ones drawn in the sketches,
        /// and the report, factory report and circuiting tool read their coil data from it.
        /// </summary>
        private Evaporator coilCooler;
        /// <summary>
        /// Heating-mode coil from the latest calculate_Click. It is built with a fixed 500 by 500
        /// finned size and with zero evaporation temperature and superheat. Its results fill the
        /// plain result boxes and the heating column of the report.
        /// </summary>
        private Condenser coilHeater;


        //report
        public FlowDocument flowDocument;

        static ReversibleCoil() {
            // These handlers are registered on the class, so they fire for every TextBox, CheckBox
            // and ComboBox in the application, not only in this window. They are registered once
            // and passed on to the ReversibleCoil window that owns the sender.
            EventManager.RegisterClassHandler(typeof(TextBox), TextBoxBase.TextChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as ReversibleCoil)?.AnyTextBox_OnTextChanged(s, e)));
            // Only CheckedEvent is hooked for check boxes, so checking a box resets a finished
            // calculation while unchecking one does not reach anyChanges. As with the text and
            // combo handlers, a sender outside a ReversibleCoil window gives a failed cast and the
            // event is ignored.
            EventManager.RegisterClassHandler(typeof(CheckBox), ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as ReversibleCoil)?.AnyCheckBox_OnChecked(s, e)));
            EventManager.RegisterClassHandler(typeof(ComboBox), Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as ReversibleCoil)?.AnyComboBox_OnSelectionChanged(s, e)));
            // Unlike the other registrations, this static handler has no window filter. Every
            // TextBox in the application selects its whole text when it gains focus, so typing
            // replaces the old value.
            EventManager.RegisterClassHandler(typeof(TextBox), GotFocusEvent, new RoutedEventHandler(AnyTextBox_OnGotFocus));
            // Registered on Window with handledEventsToo set, so key presses reach Window_KeyDown
            // even after a focused control has marked them handled. The cast drops key events from
            // other window types.
            EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler((s, e) => (s as ReversibleCoil)?.Window_KeyDown(s, e)), true);
        }

        /// <summary>
        /// InitializeComponent builds the controls from XAML, and selection handlers can run before
        /// every named field is assigned. That is why several handlers below start by returning
        /// when a control field is still null.
        /// </summary>
        public ReversibleCoil() {
            InitializeComponent();
        }

        /// <summary>
        /// Static because it is registered in the static constructor, so it has no access to the
        /// window and runs for text boxes in every window.
        /// </summary>
        private static void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e) {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Combo selections only matter once a dimensioned sketch is shown. Before a calculation,
        /// or after anyChanges has already run, _paskaiciuota is false and the event is ignored.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e) {
            if (_paskaiciuota) {
                //atstatome skaiciuotos kintamaji i tuscia
                Window myWindow = GetParentWindow((ComboBox)sender);
                // The window type is compared by name. The class handler already routed only
                // ReversibleCoil-owned senders here, so this check is made again from the sender's
                // own visual tree.
                if (myWindow != null && myWindow.GetType().Name == "ReversibleCoil") {
                    anyChanges();
                }
            }
        }

        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e) {
            if (_paskaiciuota) {
                //atstatome skaiciuotos kintamaji i tuscia
                Window myWindow = GetParentWindow((CheckBox)sender);
                if (myWindow != null && myWindow.GetType().Name == "ReversibleCoil") {
                    anyChanges();
                }
            }
        }

        /// <summary>
        /// Same gate as the combo handler, with one more rule: text boxes marked read-only are
        /// skipped, so text written into them does not count as an edit of the inputs.
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e) {
            if (_paskaiciuota) {
                TextBox s = (TextBox)sender;
                if (!s.IsReadOnly) {
                    //atstatome skaiciuotos kintamaji i tuscia
                    Window myWindow = GetParentWindow(s);
                    if (myWindow != null && myWindow.GetType().Name ==  "ReversibleCoil") {
                        anyChanges();
                    }
                }
            }
        }
        /// <summary>
        /// Climbs the visual tree one parent at a time by recursion until a Window is reached. It
        /// returns null when the element is not in a visual tree yet, or when the chain of parents
        /// ends without a Window. Each class handler relies on that null to skip the event.
        /// </summary>
        public static Window GetParentWindow(DependencyObject child) {
            // Get the visual parent of this element.
            var visual = VisualTreeHelper.GetParent(child);
            if (visual == null) return null;

            // If the parent is a Window, we're done.
            var parent = visual as Window;
            if (parent != null) {
                return parent;
            }

            // Otherwise, try again...
            return GetParentWindow(visual);
        }
        /// <summary>
        /// Undoes a finished calculation. It clears _paskaiciuota so later edits stop calling this
        /// method, redraws the sketch for the current selections without dimensions, and collapses
        /// and disables the results expander so stale numbers cannot be read. coilCooler and
        /// coilHeater are left as they were, so the report buttons still see the last calculation.
        /// </summary>
        private void anyChanges(){
            _paskaiciuota = false;
            string s = sketchCode();
            schema(s);
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        /// <summary>
        /// Switches the height box between the overall and the finned meaning. The two ranges are
        /// shifted by 40 mm: overall allows 220 to 1640 and finned allows 180 to 1600. The null
        /// check covers a call made while InitializeComponent is still connecting fields.
        /// </summary>
        private void coilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (coilHeightValue == null) return;
            // Overall height: the flange combo is emptied and disabled, so its text is blank and
            // calculate_Click's TryParse gives a flange of 0, unless the coil type forces 40.
            if (coilHeightType.SelectedItem == overalHeight) {
                topbottomFlangeValue.SelectedIndex = -1;
                topbottomFlangeValue.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 1640);
            } else if (coilHeightType.SelectedItem == finnedHeight) {
                // Finned height: the flange becomes selectable with item 2 preselected. DXM1CWT
                // and DXM1CDE leave the flange combo untouched, and coilTypeValue_SelectionChanged
                // keeps it disabled for them.
                if (coilTypeValue.SelectedItem != DXM1CWT && coilTypeValue.SelectedItem != DXM1CDE) {
                    topbottomFlangeValue.SelectedIndex = 2;
                    topbottomFlangeValue.IsEnabled = true;
                }
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 1600);
            }
            // The available circuit list depends on the height, so it is rebuilt after each
            // height-type change. availableCircuitCalc itself does nothing unless rows are the
            // outlet parameter.
            availableCircuitCalc();
        }

        /// <summary>
        /// Runs one full calculation from the current inputs. The finally block clears the wait
        /// cursor set here on every exit, including the early return after failed validation and
        /// any exception thrown by the int.Parse and double.Parse calls below.
        /// </summary>
        private void calculate_Click(object sender, RoutedEventArgs e) {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try {
                // Validation only checks for blank enabled boxes, not whether the text parses.
                // Texts and titles come from the third merged resource dictionary, which all
                // localized lookups in this window use.
                if (!ivestuDuomenuTikrinimas()) {
                    string errorTitle = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string emptyFields = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
                    var emptyDialog = new MessageDialog(errorTitle, emptyFields, Left, Top, ActualWidth, ActualHeight, WindowState) { Owner = this };
                    // The override cursor is switched to an arrow while the modal dialog is open,
                    // because the wait cursor would otherwise show over the dialog. It is cleared
                    // after the dialog closes.
                    Mouse.OverrideCursor = Cursors.Arrow;
                    emptyDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                //arguments
                //coil height
                int coilHeightVal = int.Parse(coilHeightValue.Text);
                // Index 0 means overall height and index 1 means finned height. The value goes to
                // one of the two height slots of FreonCoilDimensions and the other slot gets 0.
                // The int.Parse above throws on text that is not a whole number.
                int coilHeightTypeVal = coilHeightType.SelectedIndex;

                //coil length
                int coilLengthVal = int.Parse(coilLengthValue.Text);
                int coilLengthTypeVal = coilLengthType.SelectedIndex;

                //FinPitch nuskaitymas
                double finPitchVal = Constants.FinPitches[finPitchValue.SelectedIndex, 1];
                Convert.ToInt32(holFinPitch.IsChecked);

                //oro debito vienetu konvetrorius
                double flowRate = 0;
                // Converts the typed flow rate by the selected unit index. Index 0 uses the value
                // as typed, index 1 multiplies it by 3600 and index 2 by 3.6, so 2.5 with index 1
                // and 2500 with index 2 both give 9000. Any other index leaves 0.
                switch (flowRateDimensions.SelectedIndex) {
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

                double airInletTempValCooler = double.Parse(airInletTempValueCooler.Text);
                double airInletRelHumVal = double.Parse(airInletRelHumValueCooler.Text);
                double outletTemperature = double.Parse(airOutlTempCapacityRowsValueCooler.Text);
                // The same text box holds one of three values, chosen by this index. Modes 0 and 1
                // pass it as a double to the first or second outlet slot of UsageDataFreon, and
                // mode 2 truncates it to an int for the third slot. The slots not chosen get null
                // or 0.
                int outletParameterSel = outletParameter.SelectedIndex;
                double maxOutletTemperature = 0;
                int rowsNr = 0;
                // Modes 0 and 1 set maxOutletTemperature to 80 and keep rowsNr at 0. Mode 2 passes
                // 0 as the maximum and parses rowsNr from the circuit combo's text, which throws
                // when that text is not a whole number.
                if (outletParameterSel == 0 || outletParameterSel == 1)
                {
                    maxOutletTemperature = 80;
                }
                else
                {
                    rowsNr = int.Parse(CircuitsValue.Text);
                }

                int geometryTypeVal = geometryType.SelectedIndex;
                int coilTypeVal = coilTypeValue.SelectedIndex;

                int topBottomFlangeVal = 0;
                int.TryParse(topbottomFlangeValue.Text, out topBottomFlangeVal);
                // Coil type indices 1 and 2 always use a 40 mm flange, whatever the combo shows.
                // TryParse gives 0 for a blank combo.
                if (coilTypeVal == 1 || coilTypeVal == 2) {
                    topBottomFlangeVal = 40;
                }

                int connectionLengthVal = 150;
                int.TryParse(connectionLength.Text, out connectionLengthVal);

                int casingDepthVal = 0;
                // With the standard depth option the box holds a localized word set by
                // casingDepth_SelectionChanged, so this TryParse fails and 0 is passed. Only the
                // custom option yields a number.
                int.TryParse(casingDepthValue.Text, out casingDepthVal);
                int flowVariantVal = flowVariant.SelectedIndex;
                int refrigerantVal = refrigerantType.SelectedIndex;
                // Parsed as an int and then widened to double, so a reserve typed with a decimal
                // separator throws here.
                double inputtedReserveVal = int.Parse(inputtedReserve.Text);
                int reserveTypeVal = ReserveType.SelectedIndex;
                // The pressure box is likewise read as a whole number.
                int atdPressureVal = int.Parse(atmPressureValue.Text);

                int inspSideVal = inspectSide.SelectedIndex;

                int foilTypeVal = foilType.SelectedIndex;

                double evapTempCooler = double.Parse(evaporationTempValueCooler.Text);
                double condTempCooler = double.Parse(condensingTempValueCooler.Text);
                double subTempCooler = double.Parse(subCoolValueCooler.Text);
                double superheatingTemperature = double.Parse(superHeatValueCooler.Text);

                double[] refrigerantStepCapacity = null;
                // Per-step capacities are sent only in the by-capacity mode (index 1); otherwise
                // null is passed. The array has six slots, and a slot stays 0 when its box is
                // blank or disabled. With configuration index 3, enableStepsCapacities enables
                // three boxes, giving {a, b, c, 0, 0, 0}.
                if (circByCapacityMode.SelectedIndex == 1) {
                    refrigerantStepCapacity = new double[6];
                    if (!string.IsNullOrWhiteSpace(firstStepCapacity.Text) && firstStepCapacity.IsEnabled)
                        refrigerantStepCapacity[0] = double.Parse(firstStepCapacity.Text);
                    if (!string.IsNullOrWhiteSpace(secondStepCapacity.Text) && secondStepCapacity.IsEnabled)
                        refrigerantStepCapacity[1] = double.Parse(secondStepCapacity.Text);
                    if (!string.IsNullOrWhiteSpace(thirdStepCapacity.Text) && thirdStepCapacity.IsEnabled)
                        refrigerantStepCapacity[2] = double.Parse(thirdStepCapacity.Text);
                    if (!string.IsNullOrWhiteSpace(fourthStepCapacity.Text) && fourthStepCapacity.IsEnabled)
                        refrigerantStepCapacity[3] = double.Parse(fourthStepCapacity.Text);
                    if (!string.IsNullOrWhiteSpace(fifthStepCapacity.Text) && fifthStepCapacity.IsEnabled)
                        refrigerantStepCapacity[4] = double.Parse(fifthStepCapacity.Text);
                    if (!string.IsNullOrWhiteSpace(sixthStepCapacity.Text) && sixthStepCapacity.IsEnabled)
                        refrigerantStepCapacity[5] = double.Parse(sixthStepCapacity.Text);
                }


                // A new Evaporator is created for each run, so nothing from an earlier calculation
                // carries over into this one.
                coilCooler = new Evaporator();

                // Air enters with the cooler's humidity and temperature and leaves as an empty
                // AirParameters for the calculation to fill. The fourth UsageDataFreon value is 0
                // here, in the slot where the heater passes its hot gas temperature. Height and
                // length each go to the finned or the overall slot chosen by their type index, so
                // an overall height of 600 becomes finned 0 and overall 600.
                coilCooler.SetInputData(
                    new InputData(
                        new AirParameters(airInletRelHumVal, airInletTempValCooler),
                        new AirParameters(),
                        null,
                        null
                    ),
                    new UsageDataFreon(
                        flowRate,
                        evapTempCooler,
                        condTempCooler,
                        0,
                        subTempCooler,
                        superheatingTemperature,
                        (RefrigerantType)refrigerantVal,
                        (RefrigerantStepsConfiguration)circuitsConfiguration.SelectedIndex,
                        refrigerantStepCapacity,
                        maxOutletTemperature,
                        outletParameterSel == 0 ? outletTemperature : (double?)null,
                        outletParameterSel == 1 ? outletTemperature : 0,
                        outletParameterSel == 2 ? (int)outletTemperature : 0,
                        rowsNr,
                        null,
                        atdPressureVal,
                        (InspectionSide)inspSideVal,
                        (CalcCoil.States.ReserveType)reserveTypeVal,
                        inputtedReserveVal,
                        ""),
                    new FreonCoilDimensions(
                        (GeometryType)geometryTypeVal,
                        coilHeightTypeVal == 1 ? coilHeightVal : 0, //finned height
                        coilLengthTypeVal == 1 ? coilLengthVal : 0, //finned length
                        coilHeightTypeVal == 0 ? coilHeightVal : 0, //overall height
                        coilLengthTypeVal == 0 ? coilLengthVal : 0, //overall length
                        finPitchVal,
                        foilTypeVal,
                        topBottomFlangeVal,
                        connectionLengthVal,
                        null, null, null, null,
                        (CoilType)coilTypeVal,
                        casingDepthVal)
                    );

                // The heater reads its own air inlet values. The unit index is shared with the
                // cooler, so both flow rates use the same conversion.
                double temperature = double.Parse(airInletTempValueHeater.Text);
                double relHumidity = double.Parse(airInletRelHumValueHeater.Text);
                double flowRateHeater = 0;
                // Same conversion as for the cooler, applied to the heater's box: 10 with index 1
                // gives 36000.
                switch (flowRateDimensions.SelectedIndex) {
                    case 0:
                        flowRateHeater = double.Parse(flowRateValueHeater.Text);
                        break;
                    case 1:
                        flowRateHeater = double.Parse(flowRateValueHeater.Text) * 3600;
                        break;
                    case 2:
                        flowRateHeater = double.Parse(flowRateValueHeater.Text) * 3.6;
                        break;
                }

                double condTempHeater = double.Parse(condensingTempValueHeater.Text);
                double subTempHeater = double.Parse(subCoolValueHeater.Text);
                double outTempHeater = double.Parse(airOutlTempCapacityRowsValueHeater.Text);

                // The condenser gets zero evaporation temperature and superheat, no step
                // capacities and a fixed 500 by 500 finned size. It shares with the cooler the
                // refrigerant, the steps configuration, the outlet mode, rowsNr, the pressure, the
                // inspection side, the reserve and the remaining geometry choices.
                coilHeater = new Condenser();
                coilHeater.SetInputData(
                    new InputData(
                        new AirParameters(relHumidity, temperature),
                        new AirParameters(),
                        null,
                        null
                    ),
                    new UsageDataFreon(
                        flowRateHeater, //debitas
                        0, //evaporation temperature
                        condTempHeater,
                        double.Parse(hotGasValueHeater.Text), //hot gas
                        subTempHeater,
                        0, //superheating
                        (RefrigerantType)refrigerantVal,
                        (RefrigerantStepsConfiguration)circuitsConfiguration.SelectedIndex,
                        null,
                        maxOutletTemperature,
                        outletParameterSel == 0 ? outTempHeater : (double?)null,
                        outletParameterSel == 1 ? outTempHeater : 0,
                        outletParameterSel == 2 ? (int)outTempHeater : 0,
                        rowsNr,
                        null,
                        atdPressureVal,
                        (InspectionSide)inspSideVal,
                        (CalcCoil.States.ReserveType)reserveTypeVal,
                        inputtedReserveVal,
                        ""),
                    new FreonCoilDimensions(
                        (GeometryType)geometryTypeVal,
                        500, //finned height
                        500, //finned length
                        0, //overall height
                        0, //overall length
                        finPitchVal,
                        foilTypeVal,
                        topBottomFlangeVal,
                        connectionLengthVal,
                        null, null, null, null,
                        (CoilType)coilTypeVal,
                        casingDepthVal
                    )
                    );

                // Reversible receives both coils, and Calculation runs the pair. Results and any
                // error are read back afterwards from coilCooler and coilHeater, not from
                // reversibleCoil.
                Reversible reversibleCoil = new Reversible(coilCooler, coilHeater);
                reversibleCoil.Calculation();

                // Slot 0 carries the error code, and slots 1 to 23 carry the dimensions written
                // into the sketch text blocks d1 to d23. setDocument rebuilds the same layout as
                // dimensArray.
                int[] resultTable = new int[24];

                //error checkinimas
                resultTable[0] = 0;
                // Below, the code only tests whether slot 0 is zero. The cooler is checked second,
                // so when both coils fail, slot 0 ends up with the cooler's code.
                if (coilHeater.ErrorInfo.ErrorCode != 0) {
                    resultTable[0] = coilHeater.ErrorInfo.ErrorCode;
                }
                if (coilCooler.ErrorInfo.ErrorCode != 0) {
                    resultTable[0] = coilCooler.ErrorInfo.ErrorCode;
                }

                // Success path. The dimensions come from the cooler only, in the order the sketch
                // names expect; a changed order would put numbers on the wrong dimension lines.
                if (resultTable[0] == 0) {
                    resultTable[1] = coilCooler.FreonCoilDimensions.OverallLength;
                    resultTable[2] = coilCooler.FreonCoilDimensions.TopBottomFlange;
                    resultTable[3] = coilCooler.FreonCoilDimensions.OverallHeight;
                    resultTable[4] = coilCooler.FreonCoilDimensions.FinnedHeight;
                    resultTable[5] = coilCooler.FreonCoilDimensions.FinnedLength;
                    resultTable[6] = coilCooler.FreonCoilDimensions.FlansasKolektorius;
                    resultTable[7] = coilCooler.FreonCoilDimensions.LeftRightFlange;
                    resultTable[8] = coilCooler.FreonCoilDimensions.CasingDepthTotal;
                    resultTable[9] = coilCooler.FreonCoilDimensions.ConnectionLength;
                    resultTable[10] = coilCooler.FreonCoilDimensions.CasingDepthA;
                    resultTable[11] = coilCooler.FreonCoilDimensions.CasingDepthB;
                    resultTable[12] = coilCooler.FreonCoilDimensions.CasingDepthC;
                    resultTable[13] = coilCooler.FreonCoilDimensions.CasingDepthD;
                    resultTable[14] = coilCooler.FreonCoilDimensions.CasingDepthE;
                    resultTable[15] = coilCooler.FreonCoilDimensions.CasingDepthF;
                    resultTable[16] = coilCooler.FreonCoilDimensions.CasingDepthG;
                    resultTable[17] = coilCooler.FreonCoilDimensions.D17;
                    resultTable[18] = coilCooler.FreonCoilDimensions.D18;
                    resultTable[19] = coilCooler.FreonCoilDimensions.D19;
                    resultTable[20] = coilCooler.FreonCoilDimensions.D20;
                    resultTable[21] = coilCooler.FreonCoilDimensions.D21;
                    resultTable[22] = coilCooler.FreonCoilDimensions.D22;
                    resultTable[23] = coilCooler.FreonCoilDimensions.D23;
                    // schema with an array loads the sketch named by the calculated SketchCode and
                    // sets _paskaiciuota, so any edit made from here on calls anyChanges.
                    schema(coilCooler.FreonCoilDimensions.SketchCode, resultTable);

                    // setResults then fills the result boxes and opens the results expander.
                    setResults();
                    // The calculated price is stored in application settings. setDocument reads it
                    // back as the base of the report price, and reportGenerator_Click stores it
                    // again before building the report.
                    Properties.Settings.Default.primeCost = coilCooler.FreonResults.CalculatedPrice;
                } else {
                    //the heater error is shown first, otherwise the cooler error
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string message = (coilHeater.ErrorInfo.ErrorCode != 0) ? coilHeater.ErrorInfo.ErrorMessage : coilCooler.ErrorInfo.ErrorMessage;

                    var dialog = new MessageDialog(error, message, Left, Top, ActualWidth, ActualHeight, WindowState) { Owner = this };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    // After an error the sketch falls back to the blank drawing for the current
                    // selections, built from sketchCode rather than from the coil's SketchCode.
                    var s = sketchCode();
                    schema(s);
                }
            } finally {
                // Clears the override cursor on every exit, including exceptions thrown while
                // parsing or during the calculation.
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Writes the heater's values into the plain result boxes and the cooler's values into the
        /// *Cooler boxes. Capacities are multiplied by 0.001 before formatting, so 12345 becomes
        /// 12.3. Air temperatures and humidities are nullable, and .Value throws if the calculation
        /// left one unset.
        /// </summary>
        private void setResults(){
            //rezultatu irasymas
            actCapacityResult.Text = (0.001 * coilHeater.UsageDataFreon.CoilCapacity).ToString("0.0");
            safetyCapacityResult.Text = coilHeater.UsageDataFreon.CalculatedReserveCapacity.ToString("0.0");
            shrResult.Text = coilHeater.UsageDataFreon.CoilSHR.ToString("0.00");
            airVolFlowRateResult.Text = coilHeater.UsageDataFreon.AirVolFlowrate.ToString("0.0");
            airInTempResult.Text = coilHeater.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
            airInRhResult.Text = coilHeater.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
            airOutTempResult.Text = coilHeater.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
            airOutRhResult.Text = coilHeater.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
            airVelocityResult.Text = coilHeater.FreonResults.AirVelocity.ToString("0.0");
            airPdResult.Text = coilHeater.FreonResults.CalculatedAirDryPressureDrop.ToString("0.0");
            airCondensResult.Text = coilHeater.UsageDataFreon.CondensateFlowRate.ToString("0.0");
            // Shows the enum member name of the refrigerant, not a localized text.
            fluidResult.Text = coilHeater.UsageDataFreon.RefrigerantType.ToString();
            // For the heater, the fluid inlet is the hot gas temperature and the outlet is cycle
            // point 4; the cooler uses cycle points 5 and 61 instead.
            fluidInTempResult.Text = coilHeater.UsageDataFreon.HotGasTemperature.ToString("0.0");
            fluidOutTempResult.Text = coilHeater.UsageDataFreon.RefrCycle.Point4.Temperature.ToString("0.0");
            fluidFlowRateResult.Text = coilHeater.UsageDataFreon.FreonMassFlowRate.ToString("0.00");
            fluidPdResult.Text = coilHeater.FreonResults.CalculatedFreonPressureDrop.ToString("0.0");
            fluidVelocityResult.Text = coilHeater.FreonResults.FluidVelocity.ToString("0.00");
            //rezultatu irasymas
            actCapacityResultCooler.Text = (0.001 * coilCooler.UsageDataFreon.CoilCapacity).ToString("0.0");
            safetyCapacityResultCooler.Text = coilCooler.UsageDataFreon.CalculatedReserveCapacity.ToString("0.0");
            shrResultCooler.Text = coilCooler.UsageDataFreon.CoilSHR.ToString("0.00");
            airVolFlowRateResultCooler.Text = coilCooler.UsageDataFreon.AirVolFlowrate.ToString("0.0");
            airInTempResultCooler.Text = coilCooler.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
            airInRhResultCooler.Text = coilCooler.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
            airOutTempResultCooler.Text = coilCooler.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
            airOutRhResultCooler.Text = coilCooler.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
            airVelocityResultCooler.Text = coilCooler.FreonResults.AirVelocity.ToString("0.0");
            airPdResultCooler.Text = coilCooler.FreonResults.CalculatedAirDryPressureDrop.ToString("0.0");
            airCondensResultCooler.Text = coilCooler.UsageDataFreon.CondensateFlowRate.ToString("0.0");
            fluidInTempResultCooler.Text = coilCooler.UsageDataFreon.RefrCycle.Point5.Temperature.ToString("0.0");
            fluidOutTempResultCooler.Text = coilCooler.UsageDataFreon.RefrCycle.Point61.Temperature.ToString("0.0");
            fluidFlowRateResultCooler.Text = coilCooler.UsageDataFreon.FreonMassFlowRate.ToString("0.00");
            fluidPdResultCooler.Text = coilCooler.FreonResults.CalculatedFreonPressureDrop.ToString("0.0");
            fluidVelocityResultCooler.Text = coilCooler.FreonResults.FluidVelocity.ToString("0.00");
            // The expander is enabled before it is expanded; anyChanges reverses both steps.
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;
            // schema(string) clears this nomenclature text again whenever a blank sketch is drawn.
            coilNomenclature.Text = coilCooler.FreonResults.CoilNomenclature;
        }
        #region Timeto tikrinimui

        /// <summary>
        /// Checks the three input group boxes and the circuit count. Because of the &amp;= form,
        /// every group box is evaluated, so all blank boxes are painted red in one pass instead of
        /// stopping at the first. When the circuit combo is enabled but empty, a warning is shown
        /// and false is returned, and calculate_Click then shows its own empty-fields dialog as
        /// well.
        /// </summary>
        private bool ivestuDuomenuTikrinimas() {
            bool neraTusciu = ivestuDuomenuTikrinimas(coilSketchGroupBox);
            neraTusciu &= ivestuDuomenuTikrinimas(capacitiesGroupBox);
            neraTusciu &= ivestuDuomenuTikrinimas(availableCorrectioGroupBox);
            if (CircuitsValue.IsEnabled && string.IsNullOrEmpty(CircuitsValue.Text)) {
                var s = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], s, MessageBoxButton.OK, MessageBoxImage.Warning);
                CircuitsValue.Focus();
                return false;
            }
            return neraTusciu;
        }

        /// <summary>
        /// Scans only the TextBoxes that are direct children of the Grid forming the GroupBox
        /// content. Boxes nested deeper are not checked, and content that is not a Grid makes the
        /// cast throw.
        /// </summary>
        private bool ivestuDuomenuTikrinimas(GroupBox container) {
            //katras textboxas tikrinamas, ar nera tuscias
            bool neraTusciu = true;

            //tikrinam tik enable textboxsus
            foreach (TextBox tb in ((Grid)container.Content).Children.OfType<TextBox>()) {
                // Each box receives the running result, so once one box is blank the result stays
                // false for all the rest.
                neraTusciu = tusciuTextBoxuPaieska(neraTusciu, tb);
            }
            return neraTusciu;
        }

        /// <summary>
        /// A box counts as missing when its text is blank or whitespace and it is both enabled and
        /// visible, so hidden or disabled boxes are never flagged.
        /// </summary>
        private static bool tusciuTextBoxuPaieska(bool neraTusciu, TextBox tb) {
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible) {
                tb.Background = Brushes.Red;
                neraTusciu &= false;
            } else {
                // ClearValue drops the local red background so the style's value shows again. This
                // removes the highlight once a flagged box has been filled.
                tb.ClearValue(Control.BackgroundProperty);
            }
            return neraTusciu;
        }

        #endregion
        #region Schema
        /// <summary>
        /// Draws the dimensioned sketch. The XAML resource schemos/&lt;code&gt;.xaml is loaded into
        /// the sketch border, and its named text blocks get the array values, so the array needs at
        /// least 24 entries. There is no try block, so a code without a matching resource throws
        /// into calculate_Click.
        /// </summary>
        private void schema(string s, int[] a) {
            //isvalomos visos buvusios reiksmes
            Viewbox result = (Viewbox)System.Windows.Markup.XamlReader.Load(new System.Xml.XmlTextReader(System.Windows.Application.GetResourceStream(new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative)).Stream));
            sketch.Child = result;
            // Setting the flag here, before the values are written, is what arms anyChanges for
            // later edits.
            _paskaiciuota = true;
            //uzdedamos naujos
            dimensionTyping(result, "d1", a[1].ToString());
            dimensionTyping(result, "d2", a[2].ToString());
            // d2_2 repeats slot 2 for sketches that print that value in a second place. The id
            // block is always emptied.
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
            dimensionTyping(result, "d15", a[15].ToString());
            dimensionTyping(result, "d16", a[16].ToString());
            dimensionTyping(result, "d17", a[17].ToString());
            dimensionTyping(result, "d18", a[18].ToString());
            dimensionTyping(result, "d19", a[19].ToString());
            dimensionTyping(result, "d20", a[20].ToString());
            dimensionTyping(result, "d21", a[21].ToString());
            dimensionTyping(result, "d22", a[22].ToString());
            dimensionTyping(result, "d23", a[23].ToString());
            dimensionTyping(result, "id", string.Empty);
        }
        /// <summary>
        /// Draws the same sketch without dimensions by emptying every known text block. It clears
        /// the nomenclature box and returns when the sketch border does not exist yet. Any load
        /// failure is swallowed, so a missing resource leaves the previous drawing in place. It
        /// does not change _paskaiciuota.
        /// </summary>
        private void schema(string s) {
            if (sketch == null) return;
            if (coilNomenclature != null) coilNomenclature.Text = string.Empty;
            Uri path = new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative);
            try {
                Viewbox result = (Viewbox)System.Windows.Markup.XamlReader.Load(new System.Xml.XmlTextReader(System.Windows.Application.GetResourceStream(path).Stream));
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
                dimensionTyping(result, "d15", string.Empty);
                dimensionTyping(result, "d16", string.Empty);
                dimensionTyping(result, "d17", string.Empty);
                dimensionTyping(result, "d18", string.Empty);
                dimensionTyping(result, "d19", string.Empty);
                dimensionTyping(result, "d20", string.Empty);
                dimensionTyping(result, "d21", string.Empty);
                dimensionTyping(result, "d22", string.Empty);
                dimensionTyping(result, "d23", string.Empty);
                dimensionTyping(result, "id", string.Empty);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Builds a separate dimensioned sketch for the printed report. Unlike the on-screen
        /// sketch, it also fills "d14_14" and draws every path in the "Clip" canvas in black. It
        /// expects the array to have at least 24 entries.
        /// </summary>
        public System.Windows.Controls.Viewbox koiloKodasOutside(string s, int[] a) {
            System.Windows.Controls.Viewbox result = (System.Windows.Controls.Viewbox)System.Windows.Markup.XamlReader.Load(new System.Xml.XmlTextReader(System.Windows.Application.GetResourceStream(new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative)).Stream));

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
            dimensionTyping(result, "d18", a[18].ToString());
            dimensionTyping(result, "d19", a[19].ToString());
            dimensionTyping(result, "d20", a[20].ToString());
            dimensionTyping(result, "d21", a[21].ToString());
            dimensionTyping(result, "d22", a[22].ToString());
            dimensionTyping(result, "d23", a[23].ToString());
            dimensionTyping(result, "id", string.Empty);

            // Every sketch used for the report must contain a Canvas named Clip; otherwise
            // FindName returns null and this loop throws. Each Path directly on that canvas gets a
            // black stroke.
            foreach (System.Windows.Shapes.Path path in ((System.Windows.Controls.Canvas)result.FindName("Clip")).Children.OfType<System.Windows.Shapes.Path>()) {
                path.Stroke = System.Windows.Media.Brushes.Black;
            }
            return result;
        }


        /// <summary>
        /// Replaces the whole content of the named TextBlock with one Run. Names absent from a
        /// sketch are skipped, so one list of names serves sketches that show only some dimensions.
        /// FindName works here because XamlReader.Load gives the loaded tree its own name scope.
        /// </summary>
        private static void dimensionTyping(Viewbox result, string textBlockName, string newText) {
            TextBlock resultTextBox = (TextBlock)result.FindName(textBlockName);
            if (resultTextBox != null) {
                Run newRun = new Run(newText);
                // The inlines are cleared first, so any text the XAML file ships with is removed
                // even when newText is empty.
                resultTextBox.Inlines.Clear();
                resultTextBox.Inlines.Add(newRun);
            }
        }
        #endregion
        /// <summary>
        /// Tracks key presses for a hidden sequence by appending each Key name; Key.T adds "T".
        /// When the buffer is no longer a prefix of the target, it is emptied and the key that
        /// broke it is dropped. So "TRT" clears, and the final T does not start a new attempt.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e) {
            _easter += e.Key.ToString();
            const string egg = "TRALIWALI";
            // The length check has to come first, because Substring with a length beyond the
            // target's would throw.
            if (_easter.Length > egg.Length) {
                _easter = string.Empty;
                return;
            }
            if (_easter != egg.Substring(0, _easter.Length)) {
                _easter = string.Empty;
                return;
            }
            // A full match clears the buffer and opens a non-modal notification window.
            if (_easter == egg) {
                _easter = string.Empty;
                notificationWindow dialog = new notificationWindow("a", "egg");
                dialog.Show();
            }
        }
        /// <summary>
        /// Switches the casing depth box between a fixed localized label and free integer input.
        /// The null check covers calls made during InitializeComponent.
        /// </summary>
        private void casingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (casingDepthValue != null) {
                // Standard: the box shows a localized word and is disabled. calculate_Click turns
                // this into a depth of 0, because the word does not parse.
                if (casingDepth.SelectedItem == standardDepth) {
                    casingDepthValue.Text = (string)Application.Current.Resources.MergedDictionaries[2]["standard"];
                    casingDepthValue.IsEnabled = false;
                }
                // Custom: an integer mask is applied and the box is emptied, waiting for a typed
                // depth.
                if (casingDepth.SelectedItem == customDepth) {
                    numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValue, numericTextBox.MaskType.Integer);
                    casingDepthValue.Text = string.Empty;
                    casingDepthValue.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Puts the caret in the length box when the window opens; the class-wide focus handler
        /// also selects its text.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            coilLengthValue.Focus();
        }

        /// <summary>
        /// Keeps the inspection-side choices and the flange combo in step with the coil type.
        /// Option is5 is offered only for DXM1, is2 is withdrawn for DXM2 to DXM5, and a selection
        /// that becomes unavailable is moved to is1. The sketch is redrawn last, so it reflects the
        /// adjusted side.
        /// </summary>
        private void coilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (inspectSide == null) return;
            if (coilTypeValue.SelectedItem != DXM1) {
                is5.IsEnabled = false;
                if (inspectSide.SelectedItem == is5) inspectSide.SelectedItem = is1;
                if (coilTypeValue.SelectedItem == DXM2 || coilTypeValue.SelectedItem == DXM3 || coilTypeValue.SelectedItem == DXM4 || coilTypeValue.SelectedItem == DXM5) {
                    is2.IsEnabled = false;
                    if (inspectSide.SelectedItem == is2) inspectSide.SelectedItem = is1;
                } else is2.IsEnabled = true;
            } else {
                is2.IsEnabled = true;
                is5.IsEnabled = true;
            }
            // DXM1CWT and DXM1CDE never get a selectable flange here. Other types get it back with
            // item 2 only when the height is given as finned, matching
            // coilHeight_SelectionChanged.
            if (coilTypeValue.SelectedItem == DXM1CWT || coilTypeValue.SelectedItem == DXM1CDE) {
                topbottomFlangeValue.IsEnabled = false;
            } else if (coilHeightType.SelectedItem == finnedHeight) {
                topbottomFlangeValue.IsEnabled = true;
                topbottomFlangeValue.SelectedIndex = 2;
            }
            var s = sketchCode();
            schema(s);

        }
        private int getCoilCode() {
            int g;
            int.TryParse(CircuitsValue.Text, out g);
            return g == 1 ? coilTypeValue.SelectedIndex * 2 + 1 : coilTypeValue.SelectedIndex * 2;
        }
        /// <summary>
        /// Loaded can fire again when the sketch re-enters the visual tree. The flag check keeps
        /// that from replacing a dimensioned sketch with a blank one.
        /// </summary>
        private void sketch_Loaded(object sender, RoutedEventArgs e) {
            if (!_paskaiciuota) {
                var s = sketchCode();
                schema(s);
            }
        }
        
        /// <summary>
        /// Builds the sketch resource name from the dx prefix plus model, variant, steps layout and
        /// inspection side, joined by dashes. For DXM2 with configuration index 1 and side is1, the
        /// result is dx-m2-cxx-2steps-il-is1. Any other inspection side leaves the last part empty,
        /// so the name ends in a dash, and schema(string) then keeps the old drawing if no such
        /// resource exists.
        /// </summary>
        private string sketchCode() {
            StringBuilder sb = new StringBuilder();
            sb.Append("dx");
            sb.Append("-");
            // All three DXM1 variants share the m1 drawing family, and their difference goes into
            // the next part. With no matching selection this part stays empty.
            if (coilTypeValue.SelectedItem == DXM1 || coilTypeValue.SelectedItem == DXM1CDE || coilTypeValue.SelectedItem == DXM1CWT) { sb.Append("m1"); } else if (coilTypeValue.SelectedItem == DXM2) { sb.Append("m2"); } else if (coilTypeValue.SelectedItem == DXM3) { sb.Append("m3"); } else if (coilTypeValue.SelectedItem == DXM4) { sb.Append("m4"); } else if (coilTypeValue.SelectedItem == DXM5) { sb.Append("m5"); }
            sb.Append("-");
            if (coilTypeValue.SelectedItem == DXM1CWT) {
                sb.Append("cwt");
            } else if (coilTypeValue.SelectedItem == DXM1CDE) {
                sb.Append("cde");
            } else {
                sb.Append("cxx");
            }
            sb.Append("-");
            // The six configuration indices map to fixed layout names. The step counts in these
            // names match how many capacity boxes enableStepsCapacities enables for each index.
            switch (circuitsConfiguration.SelectedIndex) {
                case 0: sb.Append("1step-rc"); break;
                case 1: sb.Append("2steps-il"); break;
                case 2: sb.Append("2steps-fc"); break;
                case 3: sb.Append("3steps-il"); break;
                case 4: sb.Append("4steps-mc"); break;
                case 5: sb.Append("6steps-mc"); break;
            }
            sb.Append("-");
            if (inspectSide.SelectedItem == is1) {
                sb.Append("is1");
            } else if (inspectSide.SelectedItem == is2) {
                sb.Append("is2");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fills the circuit combo with the circuit counts allowed for the typed rows and height.
        /// It acts only in rows mode (outlet index 2), and a blank height or rows box gives an
        /// empty list. The height is first turned into a finned height and then reduced as the code
        /// below shows before hydraulicCircuits is asked.
        /// </summary>
        private void availableCircuitCalc() {
            if (outletParameter.SelectedIndex != 2) return;
            if (coilHeightValue == null) return;
            if (string.IsNullOrEmpty(coilHeightValue.Text) || string.IsNullOrEmpty(airOutlTempCapacityRowsValueCooler.Text)) {
                CircuitsValue.ItemsSource = new int[0];
                return;
            }
            if (outletParameter.SelectedIndex != 2) {
                CircuitsValue.ItemsSource = new int[0];
                return;
            }
            // In this mode the rows text is integer-masked and kept to allowed values by
            // airOutlTempCapacityRowsValue_TextChanged, but int.Parse still throws on text it
            // cannot read.
            int rows = int.Parse(airOutlTempCapacityRowsValueCooler.Text);
            int coilTypeVal = coilTypeValue.SelectedIndex;
            int coilHeightTypeVal = coilHeightType.SelectedIndex;
            int geometryType = 0;
            int coilHeightValue1 = int.Parse(coilHeightValue.Text);
            int topBottomFlangeVal = 0;
            int.TryParse(topbottomFlangeValue.Text, out topBottomFlangeVal);
            // A flange of 0 (overall height chosen, combo empty) is replaced by the flange
            // CommonCoilCalculation picks for that height. Coil types 1 and 2 then override it
            // with 40, as in calculate_Click.
            if (topBottomFlangeVal == 0) topBottomFlangeVal = CommonCoilCalculation.FlangeSelected(coilHeightValue1);
            if (coilTypeVal == 1 || coilTypeVal == 2) {
                topBottomFlangeVal = 40;
            }
            if (coilHeightTypeVal == 0) {
                // The finned height is divided by 30 in integer division, and the result is passed
                // to hydraulicCircuits together with the rows. For example, a 600 mm finned height
                // gives 20.
                geometryType = CommonCoilCalculation.FinnedHeight(CommonCoilCalculation.OverallHeightSelected(coilHeightValue1), topBottomFlangeVal) / 30;
            } else {
                geometryType = CommonCoilCalculation.FinnedHeight(coilHeightValue1) / 30;
            }
            int[] hydraulicCircuits = CommonCoilCalculation.hydraulicCircuits(rows, geometryType);
            // With no valid combination, the combo box becomes editable so that a count can be
            // typed. The input check then requires it not to be empty; while the height is still
            // typed, the warning is left to it.
            if (hydraulicCircuits.Length == 0) {
                CircuitsValue.ItemsSource = new int[0];
                CircuitsValue.IsEditable = true;
                if (coilHeightValue.IsKeyboardFocused) return;
                var s = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], s, MessageBoxButton.OK, MessageBoxImage.Warning);
                CircuitsValue.Focus();
            } else {
                // A non-empty list selects its first count and locks the combo to the offered
                // values.
                CircuitsValue.ItemsSource = hydraulicCircuits;
                CircuitsValue.SelectedIndex = 0;
                CircuitsValue.IsEditable = false;
            }
        }

        
        /// <summary>
        /// Lets only digits through. When the typed text contains any other character, marking the
        /// event handled stops it from reaching the box. Pasted text does not pass through this
        /// event.
        /// </summary>
        private void noOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            if (regex.IsMatch(e.Text)) e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Configures both outlet boxes for the chosen outlet mode and enables the matching circuit
        /// options. The heater and cooler boxes get identical limits and masks in each mode.
        /// </summary>
        private void outletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (airOutlTempCapacityRowsValueCooler == null) return;
            // Temperature mode: values from -40 to 60 with decimals. The by-capacity item is
            // disabled and circByCapacityMode is forced to index 0; the circuit combo and the
            // manual item are disabled.
            if (outletParameter.SelectedIndex == 0) {//outlet temperature limits
                ComboBoxItem byCapacity = (ComboBoxItem)circByCapacityMode.Items[1];
                circByCapacityMode.SelectedIndex = 0;
                byCapacity.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, -40);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 60);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Decimal);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, -40);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 60);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Decimal);
                CircuitsValue.IsEnabled = false;
                comboBoxItemManual.IsEnabled = false;
                circByCapacityMode.SelectedIndex = 0;
            } else if (outletParameter.SelectedIndex == 1) {
                ComboBoxItem byCapacity = (ComboBoxItem)circByCapacityMode.Items[1];
                // Capacity mode: values from 0 to 3000 with decimals. By-capacity and the manual
                // item are offered, but the mode is not forced, and the circuit combo stays
                // disabled.
                byCapacity.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Decimal);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Decimal);
                CircuitsValue.IsEnabled = false;
                comboBoxItemManual.IsEnabled = true;
            } else if (outletParameter.SelectedIndex == 2) {
                ComboBoxItem byCapacity = (ComboBoxItem)circByCapacityMode.Items[1];
                circByCapacityMode.SelectedIndex = 0;
                byCapacity.IsEnabled = false;
                // Rows mode: whole numbers from 1 to 12. By-capacity is withdrawn and the circuit
                // combo is enabled so that availableCircuitCalc can fill it; comboBoxItemManual
                // keeps its previous state here.
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Integer);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Integer);
                CircuitsValue.IsEnabled = true;
            }
            // Called for every mode; it returns at once unless rows mode is active.
            availableCircuitCalc();
        }

        private void OnKeyDownHandlerDecimal(object sender, KeyEventArgs e) {
        }

        // Helper to search up the VisualTree
        private TextBox FindTextBox(DependencyObject d) {
            // Walk up the dependency tree, but not past the outer edge of the current control template
            TextBox tb = d as TextBox;
            if (d != null && tb == null) {
                int lCount = VisualTreeHelper.GetChildrenCount(d);
                for (int lCounter = 0; lCounter < lCount; lCounter++) {
                    tb = FindTextBox(VisualTreeHelper.GetChild(d, lCounter));
                    if (tb != null) break;
                }
            }
            return tb;
        }

        /// <summary>
        /// Runs on each keystroke in the height box, so the circuit list follows the height as it
        /// is typed.
        /// </summary>
        private void coilHeight_ValueChanged(object sender, TextChangedEventArgs e) {
            availableCircuitCalc();
        }

        /// <summary>
        /// In rows mode, keeps the heater and cooler rows boxes equal and within the allowed
        /// counts. Negative values, 7, 9, 11 and values over 12 become 1, so typing 7 shows 1 while
        /// 8 stays 8. Unreadable or blank text gives 0, so clearing a box writes 0 into both.
        /// </summary>
        private void airOutlTempCapacityRowsValue_TextChanged(object sender, TextChangedEventArgs e) {
            if (outletParameter.SelectedIndex == 2) {
                TextBox textBox = sender as TextBox;
                int value = 0;
                int.TryParse(textBox.Text, out value);
                if (value < 0 || value == 7 || value == 9 || value == 11 || value > 12) value = 1;
                // Writing the boxes raises this handler again. The second pass sees the already
                // corrected value and writes the same text, which leaves the property unchanged,
                // so the chain stops.
                airOutlTempCapacityRowsValueCooler.Text = value.ToString();
                airOutlTempCapacityRowsValueHeater.Text = value.ToString();
            }
            availableCircuitCalc();
        }

        /// <summary>
        /// Opens manual.pdf through the shell with the program associated with PDF files. The
        /// relative name is resolved against the process's current directory, which is not
        /// necessarily the program folder.
        /// </summary>
        private void help_Click(object sender, RoutedEventArgs e) {
            System.Diagnostics.Process.Start("manual.pdf");
        }

        /// <summary>
        /// Lets the window be moved by pulling on any area that leaves the left press unhandled.
        /// DragMove throws unless the left button is down, hence the state check.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed) {
                DragMove();
            }
        }

        /// <summary>
        /// On close, the current inputs are written to last/rc.acoil under the program folder,
        /// overwriting the previous copy; File.Create needs that folder to exist.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/rc.acoil");
        }

        /// <summary>
        /// Builds the printable offer as a FlowDocument from the last calculation, the settings
        /// file and the application settings. It writes the document into an in-memory XPS document
        /// and opens the Report window on both. It assumes calculate_Click has filled coilCooler
        /// and coilHeater with results, since nothing is recalculated here.
        /// </summary>
        private void setDocument() {

            // settings.xml must exist next to the program. It is read whole with FileShare.None,
            // so opening fails while another handle holds it.
            FileStream objFilestream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            StreamReader objStreamReader = new StreamReader(objFilestream);
            string settingsFile = objStreamReader.ReadToEnd();
            objFilestream.Close();
            XmlDocument settingsXml = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            settingsXml.XmlResolver = null;
            settingsXml.LoadXml(settingsFile);
            // Each path root/report/<key>/value must be present; a missing element yields null,
            // which throws when first used.
            XmlNode _vendorNode = settingsXml["root"]["report"]["name"]["value"];
            XmlNode _notesNode = settingsXml["root"]["report"]["notes"]["value"];
            XmlNode _offerNode = settingsXml["root"]["report"]["offer"]["value"];
            XmlNode _referenceNodeNode = settingsXml["root"]["report"]["reference"]["value"];
            // A blank name falls back to the Windows user name. The change stays in this in-memory
            // XML and is not written back.
            _vendorNode.InnerText = (String.IsNullOrWhiteSpace(_vendorNode.InnerText)) ? System.Environment.UserName : _vendorNode.InnerText;
            var dict = Application.Current.Resources.MergedDictionaries[2];

            FontFamily fontFamily;
            Int32 pageFontSize = 12;
            // Calibri is used when installed, otherwise Times New Roman, and the subtitle then
            // gets size 7 or 6 respectively.
            if (System.Drawing.FontFamily.Families.Select(f => f.Name).Where(f => f == "Calibri").Count() == 1) {
                fontFamily = new FontFamily("Calibri");
            } else {
                fontFamily = new FontFamily("Times New Roman");
            }

            // The XPS copy lives in a MemoryStream package registered in PackageStore under a
            // fixed pack URI, so the XPS reader can resolve it by that URI. Any earlier
            // registration under the URI is removed first, because the same URI cannot be added
            // twice.
            System.IO.Packaging.Package miniPackage = System.IO.Packaging.Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);

            // connect to the package using a Uri
            Uri innerDocumentUri = new Uri("pack://InMemoryDocument.xps");

            // remove the package if it already exists
            try {
                System.IO.Packaging.PackageStore.RemovePackage(innerDocumentUri);
            } catch (Exception) {

                throw;
            }

            // add the package 

            System.IO.Packaging.PackageStore.AddPackage(innerDocumentUri, miniPackage);

            // setup XpsDocument with the same uri as the package. This uri must end with .xps otherwise xpsDocumentWriter.Write(flowDocument) returns null.

            System.Windows.Xps.Packaging.XpsDocument miniDocument = new System.Windows.Xps.Packaging.XpsDocument(miniPackage, System.IO.Packaging.CompressionOption.Fast, innerDocumentUri.AbsoluteUri);


            // create the XpsDocumentWriter for the FlowDocument
            System.Windows.Xps.XpsDocumentWriter xpsDocumentWriter = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(miniDocument);

            // Page size in device-independent units: 793.70 and 1122.52 equal 210 × 96 / 25.4 and
            // 297 × 96 / 25.4, which is 210 by 297 mm at 96 units per inch. ColumnWidth is set to
            // the page width so the text flows in a single column.
            flowDocument = new FlowDocument();
            flowDocument.PageWidth = 793.7007874015748;
            flowDocument.PageHeight = 1122.51968503937;
            flowDocument.ColumnWidth = flowDocument.PageWidth;
            // The padding is given in inches × 96: 72 units on the left and 28.8 on the top, right
            // and bottom.
            flowDocument.PagePadding = new Thickness(0.75 * 96, 0.3 * 96, 0.3 * 96, 0.3 * 96);
            Paragraph logoParagraph = new Paragraph();
            logoParagraph.Margin = new Thickness(0);
            logoParagraph.TextAlignment = TextAlignment.Right;
            InlineUIContainer logo = new InlineUIContainer();
            Canvas logoCanvas = new Canvas();
            // The logo canvas is loaded from the same resource folder as the sketches, replacing
            // the empty Canvas created on the line above.
            logoCanvas = (Canvas)System.Windows.Markup.XamlReader.Load(new System.Xml.XmlTextReader(System.Windows.Application.GetResourceStream(new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative)).Stream));
            logo.Child = logoCanvas;
            logoParagraph.Inlines.Add(logo);

            Paragraph subtitle =
                new Paragraph(new Run("VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            subtitle.Margin = new Thickness(0);
            subtitle.TextAlignment = TextAlignment.Center;
            subtitle.FontFamily = fontFamily;
            if (fontFamily.Source == "Calibri") {
                subtitle.FontSize = 7;
            } else {
                subtitle.FontSize = 6;
            }
            subtitle.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));

            // Header table with seven fixed-width columns, 655 units in total. Labels come from
            // the resource dictionary, and each label cell is named after its resource key.
            Table tableOffer = new Table();
            tableOffer.Margin = new Thickness(0, 7, 0, 0);
            tableOffer.FontFamily = fontFamily;
            tableOffer.FontSize = pageFontSize;
            tableOffer.CellSpacing = 5;
            for (int i = 0; i < 7; i++) {
                tableOffer.Columns.Add(new TableColumn());
            }
            tableOffer.Columns[0].Width = new GridLength(105);
            tableOffer.Columns[1].Width = new GridLength(135);
            tableOffer.Columns[2].Width = new GridLength(115);
            tableOffer.Columns[3].Width = new GridLength(75);
            tableOffer.Columns[4].Width = new GridLength(120);
            tableOffer.Columns[5].Width = new GridLength(55);
            tableOffer.Columns[6].Width = new GridLength(50);

            tableOffer.RowGroups.Add(new TableRowGroup());
            tableOffer.RowGroups[0].Rows.Add(new TableRow());
            TableRow currentRow = tableOffer.RowGroups[0].Rows[0];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOffer"].ToString()))));
            currentRow.Cells[0].Name = "repOffer";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            currentRow.Cells[0].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(_offerNode.InnerText))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repReference"].ToString()))));
            currentRow.Cells[2].Name = "repReference";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells[2].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.FreonResults.CoilCode))));
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPrice"].ToString()))));
            currentRow.Cells[4].Name = "repPrice";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;
            // List price = stored prime cost × koefW × priceFactor, rounded to 2 decimals away
            // from zero; with 100, 1.2 and 1.5 it shows 180.
            Double priceWithDiscount = Properties.Settings.Default.primeCost * Properties.Settings.Default.koefW * Properties.Settings.Default.priceFactor;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(priceWithDiscount, 2, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEuro"].ToString()))));
            currentRow.Cells[6].Name = "repEuro";


            tableOffer.RowGroups[0].Rows.Add(new TableRow());
            currentRow = tableOffer.RowGroups[0].Rows[1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repNotes"].ToString()))));
            currentRow.Cells[0].Name = "repNotes";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            // Line breaks in the notes become spaces. The notes cell spans three columns and two
            // rows, so in row 2 the cells after the first empty one are laid out from column 4
            // onward, under the price of row 0.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(_notesNode.InnerText.Replace("\r", " ").Replace("\n", " ")))));
            currentRow.Cells[1].ColumnSpan = 3;
            currentRow.Cells[1].RowSpan = 2;
            // Coil types tiesinis and varinis add an extra note paragraph below the notes text.
            if (coilHeater.FreonCoilDimensions.CoilType == CoilType.tiesinis || coilHeater.FreonCoilDimensions.CoilType == CoilType.varinis) {
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(dict["repNoteInsulationCW"].ToString())));
            }

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repDiscount"].ToString()))));
            currentRow.Cells[2].Name = "repDiscount";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells[2].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.discount.ToString()))));
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            currentRow.Cells[4].FontWeight = FontWeights.DemiBold;



            tableOffer.RowGroups[0].Rows.Add(new TableRow());
            currentRow = tableOffer.RowGroups[0].Rows[2];
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPrice"].ToString()))));
            currentRow.Cells[1].Name = "repPrice";
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            // The discount percentage is applied to the list price: 180 with a discount of 10
            // becomes 180 × 0.01 × 90 = 162.
            priceWithDiscount *= 0.01 * (100 - Properties.Settings.Default.discount);
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(priceWithDiscount, 2, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEuro"].ToString()))));
            currentRow.Cells[3].Name = "repEuro";
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            // Unless showPrice is yes in any letter case, the three value cells (list price,
            // discount and net price) are emptied. The cells themselves stay, so the table layout
            // does not shift. The showPrice element must exist, or this line throws.
            if (settingsXml["root"]["report"]["showPrice"].InnerText.ToLower() != "yes") {
                tableOffer.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                tableOffer.RowGroups[0].Rows[1].Cells[3].Blocks.Clear();
                tableOffer.RowGroups[0].Rows[2].Cells[2].Blocks.Clear();
            }


            tableOffer.RowGroups[0].Rows.Add(new TableRow());
            currentRow = tableOffer.RowGroups[0].Rows[3];
            tableOffer.RowGroups[0].Rows[3].FontWeight = FontWeights.Normal;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWorkOut"].ToString()))));
            currentRow.Cells[0].Name = "repWorkOut";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(_vendorNode.InnerText))));
            // The reference number is padded to five digits, so 42 becomes 00042. The date uses
            // the current culture's short format, and the version is that of the executing
            // assembly.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.referenceNo.ToString("00000")))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repRelease"].ToString()))));
            currentRow.Cells[4].Name = "repRelease";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()))));
            currentRow.Cells[5].ColumnSpan = 2;

            // Results table
            Table table496L = new Table();
            table496L.Margin = new Thickness(0);
            table496L.FontFamily = fontFamily;
            table496L.FontSize = pageFontSize;
            table496L.CellSpacing = 5;

            for (int i = 0; i < 5; i++) {
                table496L.Columns.Add(new TableColumn());
            }
            // Results table with five columns; the heating column comes before the cooling column
            // in every data row.
            table496L.Columns[0].Width = new GridLength(110);
            table496L.Columns[1].Width = new GridLength(245);
            table496L.Columns[2].Width = new GridLength(100);
            table496L.Columns[3].Width = new GridLength(90);
            table496L.Columns[4].Width = new GridLength(110);

            table496L.RowGroups.Add(new TableRowGroup());
            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row1_R1 = table496L.RowGroups[0].Rows[0];
            row1_R1.FontWeight = FontWeights.DemiBold;

            row1_R1.Cells.Add(new TableCell());
            row1_R1.Cells[0].ColumnSpan = 2;
            row1_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repHeating"].ToString()))));
            row1_R1.Cells[1].Name = "repHeating";
            row1_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row1_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCooling"].ToString()))));
            row1_R1.Cells[2].Name = "repCooling";
            row1_R1.Cells[2].TextAlignment = TextAlignment.Right;

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row2_R1 = table496L.RowGroups[0].Rows[1];
            row2_R1.FontWeight = FontWeights.DemiBold;

            row2_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repAir"].ToString()))));
            row2_R1.Cells[0].Name = "repAir";
            row2_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActCapacity"].ToString()))));
            row2_R1.Cells[1].Name = "repActCapacity";
            row2_R1.Cells.Add(new TableCell());
            // Capacities are shown in thousands of the calculated value with one decimal, as in
            // setResults.
            row2_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * coilHeater.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row2_R1.Cells[2].TextAlignment = TextAlignment.Right;

            row2_R1.Cells.Add(new TableCell());

            row2_R1.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * coilCooler.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row2_R1.Cells[3].TextAlignment = TextAlignment.Right;
            row2_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repkW"].ToString()))));
            row2_R1.Cells[4].Name = "repkW";

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row3_R1 = table496L.RowGroups[0].Rows[2];

            row3_R1.Cells.Add(new TableCell());
            // This empty first cell spans ten rows, so the rows from row4_R1 to row12_R1 start in
            // column 1: their label goes to the second column, followed by their two values and
            // unit. The refrigerant row after them starts in column 0 again.
            row3_R1.Cells[0].RowSpan = 10;
            row3_R1.Cells.Add(new TableCell());
            String safetySurfacePercentage = dict["repSafetySurfCapacity"].ToString();
            row3_R1.Cells[1].Blocks.Add(new Paragraph(new Run(safetySurfacePercentage)));
            row3_R1.Cells[1].Name = "repSafetySurfCapacity";
            row3_R1.Cells.Add(new TableCell());
            // The reserve is shown as surface / capacity, each rounded to one decimal, for example
            // 12.3 / 8.9.
            row3_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(coilHeater.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row3_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row3_R1.Cells.Add(new TableCell());
            row3_R1.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(coilCooler.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row3_R1.Cells[3].TextAlignment = TextAlignment.Right;
            row3_R1.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row4_R1 = table496L.RowGroups[0].Rows[3];

            row4_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repShr"].ToString()))));
            row4_R1.Cells[0].Name = "repShr";
            row4_R1.Cells.Add(new TableCell());
            row4_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            row4_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row4_R1.Cells.Add(new TableCell());
            row4_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            row4_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row4_R1.Cells.Add(new TableCell(new Paragraph(new Run(""))));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row5_R1 = table496L.RowGroups[0].Rows[4];
            row5_R1.FontWeight = FontWeights.DemiBold;

            row5_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repAirFlowRate"].ToString()))));
            row5_R1.Cells[0].Name = "repAirFlowRate";
            row5_R1.Cells.Add(new TableCell());
            // Air flow is rounded to a whole number, unlike the one-decimal display in setResults.
            row5_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            row5_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row5_R1.Cells.Add(new TableCell());
            row5_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            row5_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row5_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repAirFlowDimens"].ToString()))));
            row5_R1.Cells[3].Name = "repAirFlowDimens";

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row6_R1 = table496L.RowGroups[0].Rows[5];
            row6_R1.FontWeight = FontWeights.DemiBold;

            row6_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInletTemp"].ToString()))));
            row6_R1.Cells[0].Name = "repInletTemp";
            row6_R1.Cells.Add(new TableCell());
            row6_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((double)coilHeater.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row6_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row6_R1.Cells.Add(new TableCell());
            row6_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((double)coilCooler.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row6_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row6_R1.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row7_R1 = table496L.RowGroups[0].Rows[6];

            row7_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInletRh"].ToString()))));
            row7_R1.Cells[0].Name = "repInletRh";
            row7_R1.Cells.Add(new TableCell());
            row7_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((double)coilHeater.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row7_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row7_R1.Cells.Add(new TableCell());
            row7_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((double)coilCooler.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row7_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row7_R1.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row8_R1 = table496L.RowGroups[0].Rows[7];
            row8_R1.FontWeight = FontWeights.DemiBold;
            row8_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutletTemp"].ToString()))));
            row8_R1.Cells[0].Name = "repOutletTemp";
            row8_R1.Cells.Add(new TableCell());
            row8_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((double)coilHeater.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row8_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row8_R1.Cells.Add(new TableCell());
            row8_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((double)coilCooler.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row8_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row8_R1.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row9_R1 = table496L.RowGroups[0].Rows[8];

            row9_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutletRh"].ToString()))));
            row9_R1.Cells[0].Name = "repOutletRh";
            row9_R1.Cells.Add(new TableCell());
            row9_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((double)coilHeater.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row9_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row9_R1.Cells.Add(new TableCell());
            row9_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((double)coilCooler.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row9_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row9_R1.Cells.Add(new TableCell(new Paragraph(new Run("%"))));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row10_R1 = table496L.RowGroups[0].Rows[9];

            row10_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActAirVel"].ToString()))));
            row10_R1.Cells[0].Name = "repActAirVel";
            row10_R1.Cells.Add(new TableCell());
            row10_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row10_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row10_R1.Cells.Add(new TableCell());
            row10_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row10_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row10_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repVelDimens"].ToString()))));
            row10_R1.Cells[3].Name = "repVelDimens";

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row11_R1 = table496L.RowGroups[0].Rows[10];

            row11_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPresDropWetDry"].ToString()))));
            row11_R1.Cells[0].Name = "repPresDropWetDry";
            row11_R1.Cells.Add(new TableCell());
            row11_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            row11_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row11_R1.Cells.Add(new TableCell());
            // Heating shows only the dry pressure drop, while cooling shows wet / dry; both are
            // rounded to whole units.
            row11_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.CalculatedAirWetPressureDrop, 0, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(coilCooler.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            row11_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row11_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPascal"].ToString()))));
            row11_R1.Cells[3].Name = "repPascal";

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row12_R1 = table496L.RowGroups[0].Rows[11];

            row12_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondWater"].ToString()))));
            row12_R1.Cells[0].Name = "repCondWater";
            row12_R1.Cells.Add(new TableCell());
            // The heating condensate is a fixed 0; only the cooler's condensate flow comes from
            // the calculation.
            row12_R1.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            row12_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row12_R1.Cells.Add(new TableCell());
            row12_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
            row12_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row12_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondDimens"].ToString()))));
            row12_R1.Cells[3].Name = "repCondDimens";

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row13_R1 = table496L.RowGroups[0].Rows[12];

            row13_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repRefrigerant"].ToString()))));
            row13_R1.Cells[0].Name = "repRefrigerant";
            row13_R1.Cells[0].FontWeight = FontWeights.DemiBold;
            row13_R1.Cells.Add(new TableCell());
            row13_R1.Cells[1].Blocks.Add(new Paragraph(new Run(coilCooler.UsageDataFreon.RefrigerantType.ToString())));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row14_R1 = table496L.RowGroups[0].Rows[13];
            row14_R1.FontWeight = FontWeights.DemiBold;

            row14_R1.Cells.Add(new TableCell());
            // A second spanning cell, six rows tall, makes the rows after it in this block start
            // in column 1 in the same way.
            row14_R1.Cells[0].RowSpan = 6;
            row14_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondEvapPres"].ToString()))));
            row14_R1.Cells[1].Name = "repCondEvapPres";
            row14_R1.Cells.Add(new TableCell());
            // The pressures come from different cycle points: point 3ss for the heater and point
            // 6ss for the cooler.
            row14_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.RefrCycle.Point3ss.Pressure, 1, MidpointRounding.AwayFromZero).ToString())));
            row14_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row14_R1.Cells.Add(new TableCell());
            row14_R1.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.RefrCycle.Point6ss.Pressure, 1, MidpointRounding.AwayFromZero).ToString())));
            row14_R1.Cells[3].TextAlignment = TextAlignment.Right;
            row14_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEvapPresDim"].ToString()))));
            row14_R1.Cells[4].Name = "repEvapPresDim";

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row15_R1 = table496L.RowGroups[0].Rows[14];
            row15_R1.FontWeight = FontWeights.DemiBold;

            row15_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondTemp"].ToString()))));
            row15_R1.Cells[0].Name = "repCondTemp";
            row15_R1.Cells.Add(new TableCell());
            // Subcooling is not taken from the coil objects but parsed again from the input boxes
            // and shown with at most one decimal, so 5 shows as 5 and 3.14 as 3.1. A blank box
            // makes double.Parse throw. The cooling column shows the cooler's point 3ss
            // temperature here.
            row15_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.RefrCycle.Point3ss.Temperature, 1, MidpointRounding.AwayFromZero).ToString() + " / " + double.Parse(subCoolValueHeater.Text).ToString("0.#"))));
            row15_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row15_R1.Cells.Add(new TableCell());
            row15_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.RefrCycle.Point3ss.Temperature, 1, MidpointRounding.AwayFromZero).ToString() + " / " + double.Parse(subCoolValueCooler.Text).ToString("0.#"))));
            row15_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row15_R1.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row16_R1 = table496L.RowGroups[0].Rows[15];
            row16_R1.FontWeight = FontWeights.DemiBold;

            row16_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEvapTemp"].ToString()))));
            row16_R1.Cells[0].Name = "repEvapTemp";
            row16_R1.Cells.Add(new TableCell());
            // The heating cell of the evaporation row stays empty. The cooling cell shows the
            // point 6ss temperature / the superheat read from its box.
            row16_R1.Cells.Add(new TableCell());
            row16_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.RefrCycle.Point6ss.Temperature, 1, MidpointRounding.AwayFromZero).ToString() + " / " + double.Parse(superHeatValueCooler.Text).ToString("0.#"))));
            row16_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row16_R1.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row17_R1 = table496L.RowGroups[0].Rows[16];

            row17_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repRefrFlowRate"].ToString()))));
            row17_R1.Cells[0].Name = "repRefrFlowRate";
            row17_R1.Cells.Add(new TableCell());
            row17_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero).ToString())));
            row17_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row17_R1.Cells.Add(new TableCell());
            row17_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero).ToString())));
            row17_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row17_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repRefrFlowDim"].ToString()))));
            row17_R1.Cells[3].Name = "repRefrFlowDim";

            table496L.RowGroups[0].Rows.Add(new TableRow());
            TableRow row18_R1 = table496L.RowGroups[0].Rows[17];

            row18_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActFluidVel"].ToString()))));
            row18_R1.Cells[0].Name = "repActFluidVel";
            row18_R1.Cells.Add(new TableCell());
            row18_R1.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.FreonResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row18_R1.Cells[1].TextAlignment = TextAlignment.Right;
            row18_R1.Cells.Add(new TableCell());
            row18_R1.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row18_R1.Cells[2].TextAlignment = TextAlignment.Right;
            row18_R1.Cells.Add(new TableCell(new Paragraph(new Run(dict["repVelDimens"].ToString()))));
            row18_R1.Cells[3].Name = "repVelDimens";

            // Three-column block holding the coil nomenclature and the distributor code from the
            // cooler's results.
            Table tableToolbox = new Table();
            tableToolbox.Margin = new Thickness(0, 0, 0, 5);
            tableToolbox.FontFamily = fontFamily;
            tableToolbox.FontSize = pageFontSize;
            tableToolbox.CellSpacing = 5;
            for (int i = 0; i < 3; i++) {
                tableToolbox.Columns.Add(new TableColumn());
            }
            tableToolbox.Columns[0].Width = new GridLength(110);
            tableToolbox.Columns[1].Width = new GridLength(115);
            tableToolbox.Columns[2].Width = new GridLength(450);

            tableToolbox.RowGroups.Add(new TableRowGroup());
            tableToolbox.RowGroups[0].Rows.Add(new TableRow());
            currentRow = tableToolbox.RowGroups[0].Rows[0];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repSketch"].ToString()))));
            currentRow.Cells[0].Name = "repSketch";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCoilCode"].ToString()))));
            currentRow.Cells[1].Name = "repCoilCode";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.FreonResults.CoilNomenclature))));
            currentRow.Cells[2].FontWeight = FontWeights.Normal;
            tableToolbox.RowGroups[0].Rows.Add(new TableRow());
            currentRow = tableToolbox.RowGroups[0].Rows[1];
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repDistributor"].ToString()))));
            currentRow.Cells[1].Name = "repDistributor";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.FreonResults.DistributorCode))));


            Paragraph logoDimensParagraph = new Paragraph();
            logoDimensParagraph.Margin = new Thickness(0);
            logoDimensParagraph.TextAlignment = TextAlignment.Center;
            InlineUIContainer imageDimens = new InlineUIContainer();
            // Same 24-slot layout as resultTable in calculate_Click, rebuilt from the cooler's
            // dimensions. Slot 0 stays 0 because koiloKodasOutside does not read it.
            int[] dimensArray = new int[24];
            dimensArray[1] = coilCooler.FreonCoilDimensions.OverallLength;
            dimensArray[2] = coilCooler.FreonCoilDimensions.TopBottomFlange;
            dimensArray[3] = coilCooler.FreonCoilDimensions.OverallHeight;
            dimensArray[4] = coilCooler.FreonCoilDimensions.FinnedHeight;
            dimensArray[5] = coilCooler.FreonCoilDimensions.FinnedLength;
            dimensArray[6] = coilCooler.FreonCoilDimensions.FlansasKolektorius;
            dimensArray[7] = coilCooler.FreonCoilDimensions.LeftRightFlange;
            dimensArray[8] = coilCooler.FreonCoilDimensions.CasingDepthTotal;
            dimensArray[9] = coilCooler.FreonCoilDimensions.ConnectionLength;
            dimensArray[10] = coilCooler.FreonCoilDimensions.CasingDepthA;
            dimensArray[11] = coilCooler.FreonCoilDimensions.CasingDepthB;
            dimensArray[12] = coilCooler.FreonCoilDimensions.CasingDepthC;
            dimensArray[13] = coilCooler.FreonCoilDimensions.CasingDepthD;
            dimensArray[14] = coilCooler.FreonCoilDimensions.CasingDepthE;
            dimensArray[15] = coilCooler.FreonCoilDimensions.CasingDepthF;
            dimensArray[16] = coilCooler.FreonCoilDimensions.CasingDepthG;
            dimensArray[17] = coilCooler.FreonCoilDimensions.D17;
            dimensArray[18] = coilCooler.FreonCoilDimensions.D18;
            dimensArray[19] = coilCooler.FreonCoilDimensions.D19;
            dimensArray[20] = coilCooler.FreonCoilDimensions.D20;
            dimensArray[21] = coilCooler.FreonCoilDimensions.D21;
            dimensArray[22] = coilCooler.FreonCoilDimensions.D22;
            dimensArray[23] = coilCooler.FreonCoilDimensions.D23;
            // A separate sketch instance is created for the report, because a visual element can
            // have only one parent and the on-screen sketch already sits in the sketch border.
            Viewbox plateView = this.koiloKodasOutside(coilCooler.FreonCoilDimensions.SketchCode, dimensArray);
            // The sketch is scaled to fit within 675 by 380 units.
            plateView.MaxWidth = 675;
            plateView.MaxHeight = 380;
            imageDimens.Child = plateView;
            logoDimensParagraph.Inlines.Add(imageDimens);

            Table table502L = new Table();
            table502L.Margin = new Thickness(0);
            table502L.FontFamily = fontFamily;
            table502L.FontSize = pageFontSize;
            table502L.CellSpacing = 5;
            for (int i = 0; i < 8; i++) {
                table502L.Columns.Add(new TableColumn());
            }
            table502L.Columns[0].Width = new GridLength(150);
            table502L.Columns[1].Width = new GridLength(45);
            table502L.Columns[2].Width = new GridLength(75);
            table502L.Columns[3].Width = new GridLength(40);
            table502L.Columns[4].Width = new GridLength(175);
            table502L.Columns[5].Width = new GridLength(45);
            table502L.Columns[6].Width = new GridLength(40);
            table502L.Columns[7].Width = new GridLength(70);

            table502L.RowGroups.Add(new TableRowGroup());
            table502L.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table502L.RowGroups[0].Rows[0];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repConnections"].ToString()))));
            currentRow.Cells[0].Name = "repConnections";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].ColumnSpan = 3;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWeight"].ToString()))));
            currentRow.Cells[2].Name = "repWeight";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";
            table502L.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table502L.RowGroups[0].Rows[1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInlet"].ToString()))));
            currentRow.Cells[0].Name = "repInlet";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            // Connection sizes are cut from the nomenclature: the text between the last - and the
            // last / is the inlet, and the text after the last / is the outlet. For a nomenclature
            // AB-12_3/45 the inlet reads plain end 12″_3″ and the outlet reads plain end 45. A
            // nomenclature without a / after its last - makes Substring throw.
            int coilNomenclatureType = coilCooler.FreonResults.CoilNomenclature.LastIndexOf("-");
            int coilNomenclatureType2 = coilCooler.FreonResults.CoilNomenclature.LastIndexOf("/");
            String in1 = "plain end " + coilCooler.FreonResults.CoilNomenclature.Substring(coilNomenclatureType + 1, coilNomenclatureType2 - coilNomenclatureType - 1);
            in1 = in1.Replace("_", "″_");
            in1 = in1 + "″";
            String out1 = "plain end " + coilCooler.FreonResults.CoilNomenclature.Substring(coilNomenclatureType2 + 1);
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(in1))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells[1].ColumnSpan = 3;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFreonMass"].ToString()))));
            currentRow.Cells[2].Name = "repFreonMass";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.FreonMass, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";
            table502L.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table502L.RowGroups[0].Rows[2];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutlet"].ToString()))));
            currentRow.Cells[0].Name = "repOutlet";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(out1))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells[1].ColumnSpan = 3;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repIntVolume"].ToString()))));
            currentRow.Cells[2].Name = "repIntVolume";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            // The internal volume is the sum of all entries of CoilInternalVolume.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.CoilInternalVolume.Sum(), 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repIntVolumeDimens"].ToString()))));
            currentRow.Cells[4].Name = "repIntVolumeDimens";
            table502L.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table502L.RowGroups[0].Rows[3];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repTechnFeatures"].ToString()))));
            currentRow.Cells[0].Name = "repTechnFeatures";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repExchSurface"].ToString()))));
            currentRow.Cells[4].Name = "repExchSurface";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.FreonCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[5].TextAlignment = TextAlignment.Right;
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repExchSurfaceDimens"].ToString()))));
            currentRow.Cells[6].Name = "repExchSurfaceDimens";
            table502L.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table502L.RowGroups[0].Rows[4];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repTubesManifold"].ToString()))));
            currentRow.Cells[0].Name = "repTubesManifold";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            // The materials, maximum pressure, standard and temperature range in this table are
            // fixed strings, the same for every coil.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFines"].ToString()))));
            currentRow.Cells[2].Name = "repFines";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMaxAllPress"].ToString()))));
            currentRow.Cells[4].Name = "repMaxAllPress";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("42"))));
            currentRow.Cells[5].TextAlignment = TextAlignment.Right;
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMaxAllPressDimens"].ToString()))));
            currentRow.Cells[6].Name = "repMaxAllPressDimens";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("PED 97/23/CE"))));
            table502L.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table502L.RowGroups[0].Rows[5];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFrame"].ToString()))));
            currentRow.Cells[0].Name = "repFrame";
            currentRow.Cells[0].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMinMaxTemp"].ToString()))));
            currentRow.Cells[4].Name = "repMinMaxTemp";
            currentRow.Cells[4].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("-20 / 80"))));
            currentRow.Cells[5].TextAlignment = TextAlignment.Right;
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            // put it all in the flow document
            flowDocument.Blocks.Add(logoParagraph);
            flowDocument.Blocks.Add(subtitle);
            flowDocument.Blocks.Add(tableOffer);
            // Each empty paragraph with a 1-unit bottom border and font size 1 draws a thin
            // horizontal rule between sections; the small font keeps the empty line from adding
            // height.
            Paragraph lineParagraph1 = new Paragraph();
            lineParagraph1.Margin = new Thickness(0, 5, 0, 5);
            lineParagraph1.Padding = new Thickness(0);
            lineParagraph1.BorderThickness = new Thickness(0, 0, 0, 1);
            lineParagraph1.BorderBrush = Brushes.Black;
            lineParagraph1.FontSize = 1;
            flowDocument.Blocks.Add(lineParagraph1);

            flowDocument.Blocks.Add(table496L);

            Paragraph lineParagraph2 = new Paragraph();
            lineParagraph2.Margin = new Thickness(0, 5, 0, 5);
            lineParagraph2.Padding = new Thickness(0);
            lineParagraph2.BorderThickness = new Thickness(0, 0, 0, 1);
            lineParagraph2.BorderBrush = Brushes.Black;
            lineParagraph2.FontSize = 1;
            flowDocument.Blocks.Add(lineParagraph2);

            flowDocument.Blocks.Add(tableToolbox);
            flowDocument.Blocks.Add(logoDimensParagraph);
            Paragraph lineParagraph3 = new Paragraph();
            lineParagraph3.Margin = new Thickness(0, 5, 0, 5);
            lineParagraph3.Padding = new Thickness(0);
            lineParagraph3.BorderThickness = new Thickness(0, 0, 0, 1);
            lineParagraph3.BorderBrush = Brushes.Black;
            lineParagraph3.FontSize = 1;
            flowDocument.Blocks.Add(lineParagraph3);
            flowDocument.Blocks.Add(table502L);

            // Paginates the flow document into the in-memory XPS document, which Report receives
            // next.
            xpsDocumentWriter.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);

            //open report window
            rp = new Report(miniDocument, flowDocument, this);
            rp.Show();
            // Show returns without waiting, so the XPS document is closed while the Report window
            // stays open with the objects it was given.
            miniDocument.Close();
        }


        /// <summary>
        /// Serializes the object it is given as XAML text with XamlWriter.
        /// </summary>
        public static string getDocumentAsXaml(IDocumentPaginatorSource flowDocument) {
            return System.Windows.Markup.XamlWriter.Save(flowDocument);
        }

        /// <summary>
        /// Exports the report flow document to PDF. The document is written to a fresh in-memory
        /// XPS package, which the PdfSharp XPS converter then reads from the same stream. It uses
        /// flowDocument from the last setDocument, so a report must have been built first.
        /// </summary>
        private void exportToPdf(object sender, RoutedEventArgs e) {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
            sfd.DefaultExt = "pdf";
            sfd.AddExtension = true;

            if (sfd.ShowDialog() == true) {
                MemoryStream stream = new MemoryStream();

                System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
                System.Windows.Xps.Packaging.XpsDocument xpsDoc = new System.Windows.Xps.Packaging.XpsDocument(package);
                System.Windows.Xps.XpsDocumentWriter xw = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(xpsDoc);

                xw.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
                // Closing the XPS document and the package flushes the parts into the MemoryStream
                // before PdfSharp opens it.
                xpsDoc.Close();
                package.Close();

                PdfSharp.Xps.XpsModel.XpsDocument xpsDoc1 =
                    PdfSharp.Xps.XpsModel.XpsDocument.Open(stream);

                // Any extension other than .pdf (compared case-insensitively) is replaced, so
                // offer.txt is saved as offer.pdf.
                string ext = System.IO.Path.GetExtension(sfd.FileName).ToLower();
                if (ext == ".pdf") {
                    PdfSharp.Xps.XpsConverter.Convert(xpsDoc1, sfd.FileName, 0);
                } else {
                    sfd.FileName = System.IO.Path.ChangeExtension(sfd.FileName, "pdf");
                    PdfSharp.Xps.XpsConverter.Convert(xpsDoc1, sfd.FileName, 0);
                }

                // The saved PDF is opened with the shell's default viewer.
                System.Diagnostics.Process.Start(sfd.FileName);
            }
        }

        /// <summary>
        /// Hides the toolbar's overflow part and removes the main panel border's margin by looking
        /// up template parts by name; parts missing from the template are ignored.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e) {
            ToolBar toolBar = sender as ToolBar;
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null) {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null) {
                mainPanelBorder.Margin = new Thickness();
            }
        }

        private T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject {//ieskomas recursiniu budu
            var totalhack = new string[1000];
            for (var i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++) {
                var child = VisualTreeHelper.GetChild(parent, i);
                var controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                totalhack[i] = controlName;
                if (controlName == name) { return child as T; }
                var result = FindVisualChildByName<T>(child, name);//ir toliau
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Opens the modal report details dialog for this window.
        /// </summary>
        private void projectDetails(object sender, ExecutedRoutedEventArgs e) {
            new reportDetails(this).ShowDialog();
        }
        /// <summary>
        /// Loads the inspection-side drawing into the tooltip's border each time the tooltip loads.
        /// </summary>
        private void inspSideToolTipLoaded(object sender, RoutedEventArgs e) {
            Viewbox result = (Viewbox)System.Windows.Markup.XamlReader.Load(new System.Xml.XmlTextReader(System.Windows.Application.GetResourceStream(new Uri("ZendeNia;component/schemos/inspectionsides.xaml", UriKind.Relative)).Stream));
            inspSide.Child = result;
        }

        /// <summary>
        /// Only the maximum changes with the unit: 90000 as typed, 25 for index 1 and 25000 for
        /// index 2. After the conversion in calculate_Click all three give the same upper limit,
        /// because 25 × 3600 and 25000 × 3.6 both equal 90000.
        /// </summary>
        private void flowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (flowRateValueCooler == null) return;
            if (flowRateDimensions.SelectedIndex == 0) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 90000);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 90000);
            } else if (flowRateDimensions.SelectedIndex == 1) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 25);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 25);
            } else if (flowRateDimensions.SelectedIndex == 2) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 25000);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 25000);
            }
        }

        /// <summary>
        /// Overall length allows 320 to 2600 and finned length 240 to 2429; calculate_Click sends
        /// the value to the matching length slot.
        /// </summary>
        private void coilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (coilLengthValue == null) return;
            if (coilLengthType.SelectedIndex == 0) {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 320);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2600);
            } else if (coilLengthType.SelectedIndex == 1) {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2429);
            }
        }

        /// <summary>
        /// IsLoaded keeps a selection made while the XAML is parsed from drawing before the window
        /// is up.
        /// </summary>
        private void inspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (IsLoaded) {
                string s = sketchCode();
                schema(s);
            }
        }

        /// <summary>
        /// These LostFocus handlers copy a value into the matching heater or cooler box only when
        /// that box is blank. The first entry therefore fills both sides, and an existing value is
        /// never overwritten.
        /// </summary>
        private void flowRateValueHeater_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(flowRateValueCooler.Text)) flowRateValueCooler.Text = flowRateValueHeater.Text;
        }

        private void flowRateValueCooler_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(flowRateValueHeater.Text)) flowRateValueHeater.Text = flowRateValueCooler.Text;
        }

        private void condensingTempValueHeater_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(condensingTempValueCooler.Text)) condensingTempValueCooler.Text = condensingTempValueHeater.Text;
        }

        private void condensingTempValueCooler_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(condensingTempValueHeater.Text)) condensingTempValueHeater.Text = condensingTempValueCooler.Text;
        }

        private void subCoolValueHeater_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(subCoolValueCooler.Text)) subCoolValueCooler.Text = subCoolValueHeater.Text;
        }

        private void subCoolValueCooler_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(subCoolValueHeater.Text)) subCoolValueHeater.Text = subCoolValueCooler.Text;
        }

        /// <summary>
        /// Saves the inputs to the history folder under the current reference number, then builds
        /// and shows the report. The post-increment gives i the value before the increase: with
        /// referenceNo 41 the file is CalcHistory/5_00041 and the setting becomes 42.
        /// </summary>
        private void reportGenerator_Click(object sender, RoutedEventArgs e) {
            //change number by 1 and save file
            string rp = AppDomain.CurrentDomain.BaseDirectory;
            string directory = "CalcHistory/5_";
            int i = Properties.Settings.Default.referenceNo++;
            IssaugomFaila(rp + directory + i.ToString("00000"));
            // Another window's calculation may have stored its own prime cost since.
            Properties.Settings.Default.primeCost = coilCooler.FreonResults.CalculatedPrice;
            // setDocument reads the refreshed prime cost and the reference number from settings,
            // builds the report and opens it.
            setDocument();
            this.rp.Show();
        }

        /// <summary>
        /// The results column takes the remaining width only when the results are expanded and the
        /// sketch is collapsed, and the sketch column takes it whenever the sketch is expanded.
        /// Otherwise each column sizes to its content.
        /// </summary>
        private void expanded_or_collapsed(object sender, RoutedEventArgs e) {
            if (resultsExpander == null || sketchExpander == null) return;
            if (resultsExpander.IsExpanded && !sketchExpander.IsExpanded) {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1.0, GridUnitType.Star);
            } else {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1.0, GridUnitType.Auto);
            }
            if (sketchExpander.IsExpanded) {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
            } else {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Auto);
            }
        }
        /// <summary>
        /// A new step layout changes which capacity boxes are active and which sketch is drawn. The
        /// null check covers calls made while the window is still being built.
        /// </summary>
        private void circuitsConfiguration_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (circByCapacityMode != null) enableStepsCapacities();
            schema(sketchCode());
        }
        /// <summary>
        /// Switching between the capacity modes only changes which capacity boxes and layout combo
        /// are enabled.
        /// </summary>
        private void circByCapacityMode_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (circuitsConfiguration != null) enableStepsCapacities();
        }
        /// <summary>
        /// Enables the capacity boxes a step layout needs. Mode index 0 disables all six boxes and
        /// the layout combo as well. Otherwise the layout combo is enabled, and layout indices 0 to
        /// 5 enable 1, 2, 2, 3, 4 and 6 boxes. calculate_Click parses only the enabled boxes.
        /// </summary>
        private void enableStepsCapacities() {
            // Returns until all six boxes exist, which matters while InitializeComponent is still
            // connecting them.
            if (firstStepCapacity == null || secondStepCapacity == null || thirdStepCapacity == null || fourthStepCapacity == null || fifthStepCapacity == null || sixthStepCapacity == null) return;
            if (circByCapacityMode.SelectedIndex == 0) {
                firstStepCapacity.IsEnabled = false;
                secondStepCapacity.IsEnabled = false;
                thirdStepCapacity.IsEnabled = false;
                fourthStepCapacity.IsEnabled = false;
                fifthStepCapacity.IsEnabled = false;
                sixthStepCapacity.IsEnabled = false;
                circuitsConfiguration.IsEnabled = false;
            } else {
                circuitsConfiguration.IsEnabled = true;
                switch (circuitsConfiguration.SelectedIndex) {
                    case 0:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = false;
                        thirdStepCapacity.IsEnabled = false;
                        fourthStepCapacity.IsEnabled = false;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    case 1:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = false;
                        fourthStepCapacity.IsEnabled = false;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    case 2:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = false;
                        fourthStepCapacity.IsEnabled = false;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    case 3:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = true;
                        fourthStepCapacity.IsEnabled = false;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    case 4:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = true;
                        fourthStepCapacity.IsEnabled = true;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    case 5:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = true;
                        fourthStepCapacity.IsEnabled = true;
                        fifthStepCapacity.IsEnabled = true;
                        sixthStepCapacity.IsEnabled = true;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Hands the cooler's nomenclature, step configuration and connection length to
        /// FactoryReport, converting the step configuration to CommonCoilCalculation's enum by a
        /// cast.
        /// </summary>
        private void factoryReportGenerator_Click(object sender, RoutedEventArgs e) {
            Classes_etc.FactoryReport fr = new Classes_etc.FactoryReport(
                coilCooler.FreonResults.CoilNomenclature,
                (CommonCoilCalculation.RefrigerantStepsConfiguration)coilCooler.UsageDataFreon.StepsConfiguration,
                coilCooler.FreonCoilDimensions.ConnectionLength,
                "");
            fr.MakeReport(this);
        }
        /// <summary>
        /// Opens the circuiting tool modally with the cooler's rows, tubes per height, circuit
        /// count and inspection side as an int.
        /// </summary>
        private void circuitingReportGenerator_Click(object sender, RoutedEventArgs e) {
            new CircuitingTool(
                coilCooler.UsageDataFreon.RowsNumber,
                coilCooler.FreonCoilDimensions.TubesNumberPerHeight,
                coilCooler.UsageDataFreon.CircuitsNumber,
                (int)coilCooler.UsageDataFreon.InspectionSide).ShowDialog();
        }

        #region Header Buttons
        /// <summary>
        /// Writes the project file only when the dialog is confirmed with a non-empty file name.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e) {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "ZendeNia Files|*.acoil";
            saveFileDialog.Title = "Save ZendeNia project";
            bool? ShowDialog = saveFileDialog.ShowDialog();

            if (ShowDialog == true && saveFileDialog.FileName != string.Empty) {
                IssaugomFaila(saveFileDialog.FileName);
            }
        }
        /// <summary>
        /// The serializer IssaugomFaila writes the project and history files with, and NuskaitomFaila
        /// and RetrieveCalc read them with.
        /// </summary>
        internal static System.Runtime.Serialization.DataContractSerializer saverSerializer() {
            // The arguments give no extra known types, no limit on the object count, and keep
            // extension data. Object references are preserved, so a shared object is written once
            // and referenced thereafter.
            return new System.Runtime.Serialization.DataContractSerializer(
                typeof(Classes_etc.ReversibleSaver), null, int.MaxValue, false, true, null);
        }

        /// <summary>
        /// Captures the raw text of the boxes and the selected indices of the combos, together with
        /// the user name and the current reference number. The circuit count is stored as its
        /// selected index, so a count typed into the editable combo is not kept. File.Create
        /// replaces an existing file.
        /// </summary>
        private void IssaugomFaila(string filename) {

            RalneTec.Classes_etc.ReversibleSaver s = new RalneTec.Classes_etc.ReversibleSaver(
                coilLengthType.SelectedIndex,
                coilLengthValue.Text,
                coilHeightType.SelectedIndex,
                coilHeightValue.Text,
                finPitchValue.SelectedIndex,
                (bool)holFinPitch.IsChecked,
                CircuitsValue.SelectedIndex,
                atmPressureValue.Text,
                ReserveType.SelectedIndex,
                inputtedReserve.Text,
                flowRateDimensions.SelectedIndex,
                flowRateValueHeater.Text,
                flowRateValueCooler.Text,
                airInletTempValueHeater.Text,
                airInletTempValueCooler.Text,
                airInletRelHumValueHeater.Text,
                airInletRelHumValueCooler.Text,
                outletParameter.SelectedIndex,
                airOutlTempCapacityRowsValueHeater.Text,
                airOutlTempCapacityRowsValueCooler.Text,
                evaporationTempValueCooler.Text,
                condensingTempValueHeater.Text,
                condensingTempValueCooler.Text,
                subCoolValueHeater.Text,
                subCoolValueCooler.Text,
                superHeatValueCooler.Text,
                hotGasValueHeater.Text,
                refrigerantType.SelectedIndex,
                coilTypeValue.SelectedIndex,
                geometryType.SelectedIndex,
                topbottomFlangeValue.SelectedIndex,
                connectionLength.Text,
                casingDepth.SelectedIndex,
                casingDepthValue.Text,
                flowVariant.SelectedIndex,
                inspectSide.SelectedIndex,
                foilType.SelectedIndex,
                circuitsConfiguration.SelectedIndex,
                circByCapacityMode.SelectedIndex,
                new string[] {
                    firstStepCapacity.Text,
                    secondStepCapacity.Text,
                    thirdStepCapacity.Text,
                    fourthStepCapacity.Text,
                    fifthStepCapacity.Text,
                    sixthStepCapacity.Text
                    },
                Environment.UserName,
                Properties.Settings.Default.referenceNo
                );

            using (Stream stream = System.IO.File.Create(filename)) {
                saverSerializer().WriteObject(stream, s);
            }
        }
        /// <summary>
        /// The chosen file is passed to StartWindow.ReadWindowsType before this window closes.
        /// Closing then runs Window_Closed, which saves this window's inputs to the last-file
        /// location.
        /// </summary>
        private void OpenBtn_Click(object sender, RoutedEventArgs e) {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "ZendeNia Files|*.acoil";
            openFileDialog.Title = "Open ZendeNia project";
            bool? ShowDialog = openFileDialog.ShowDialog();

            if (ShowDialog == true && openFileDialog.FileName != string.Empty) {
                StartWindow.ReadWindowsType(openFileDialog.FileName);
                Close();
            }

        }
        /// <summary>
        /// Restores the inputs from a saved project. A missing file returns at once, and any read
        /// or cast error is swallowed, leaving the fields set so far. Combos are set before their
        /// boxes, so their selection handlers have already changed masks and limits, and have
        /// cleared the box for a custom casing depth, before the saved text is written.
        /// </summary>
        public void NuskaitomFaila(string failas) {
            if (!File.Exists(failas)) return;
            try {
                Classes_etc.ReversibleSaver result;
                using (Stream stream = File.OpenRead(failas)) {
                    result = (Classes_etc.ReversibleSaver)saverSerializer().ReadObject(stream);
                }
                coilLengthType.SelectedIndex = result.LengthType;
                coilHeightType.SelectedIndex = result.HeightType;
                ReserveType.SelectedIndex = result.ReserveType;
                flowRateDimensions.SelectedIndex = result.FlowRateDim;
                // Both comma and period are turned into the current culture's decimal separator,
                // so 1.5 reads as 1,5 where the comma is the separator. The refrigerant
                // temperature texts further down are copied without this conversion.
                coilLengthValue.Text = result.LengthValue
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                coilHeightValue.Text = result.HeightValue
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                finPitchValue.SelectedIndex = result.FinPitch;
                holFinPitch.IsChecked = result.HoldFP;
                atmPressureValue.Text = result.AtmPressure
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                inputtedReserve.Text = result.ReserveValue
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                flowRateValueHeater.Text = result.AirFlowRateHeater
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                flowRateValueCooler.Text = result.AirFlowRateCooler
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                airInletTempValueHeater.Text = result.AirInletTempHeater
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                airInletTempValueCooler.Text = result.AirInletTempCooler
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                airInletRelHumValueHeater.Text = result.AirInletRHHeater
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                airInletRelHumValueCooler.Text = result.AirInletRHCooler
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                // The outlet mode is set before the outlet values, so the ranges and masks of that
                // mode apply to them.
                outletParameter.SelectedIndex = result.OutletParameter;
                airOutlTempCapacityRowsValueHeater.Text = result.OutlTempCapacityRowsValueHeater
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                airOutlTempCapacityRowsValueCooler.Text = result.OutlTempCapacityRowsValueCooler
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                // Set after the height and the outlet values, whose changes can rebuild the
                // circuit list and select its first entry; setting the saved index afterwards
                // restores the stored choice.
                CircuitsValue.SelectedIndex = result.CircuitsValue;
                condensingTempValueHeater.Text = result.CondensationTempHeater;
                condensingTempValueCooler.Text = result.CondensationTempCooler;
                evaporationTempValueCooler.Text = result.EvaporationTemp;
                subCoolValueHeater.Text = result.SubcoolingHeater;
                subCoolValueCooler.Text = result.SubcoolingCooler;
                superHeatValueCooler.Text = result.Superheating;
                hotGasValueHeater.Text = result.HotGasTemperature;
                refrigerantType.SelectedIndex = result.RefrigerantType;
                coilTypeValue.SelectedIndex = result.CoilType;
                geometryType.SelectedIndex = result.GeometryType;
                topbottomFlangeValue.SelectedIndex = result.Flange;
                connectionLength.Text = result.ConnectionLength
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                casingDepth.SelectedIndex = result.CasingDepthType;
                casingDepthValue.Text = result.CasingDepth
                    .Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                flowVariant.SelectedIndex = result.FlowVariant;
                inspectSide.SelectedIndex = result.InspectSide;
                foilType.SelectedIndex = result.FoilType;
                // The step layout is set before the capacity mode and the capacity texts. The two
                // selection handlers enable the boxes, and the texts are written into them last.
                circuitsConfiguration.SelectedIndex = result.StepsConfiguration;
                circByCapacityMode.SelectedIndex = result.CircuitingByCapacity;
                // The saved array needs six entries; a shorter one throws, and the catch skips the
                // rest.
                firstStepCapacity.Text = result.StepsCapacity[0];
                secondStepCapacity.Text = result.StepsCapacity[1];
                thirdStepCapacity.Text = result.StepsCapacity[2];
                fourthStepCapacity.Text = result.StepsCapacity[3];
                fifthStepCapacity.Text = result.StepsCapacity[4];
                sixthStepCapacity.Text = result.StepsCapacity[5];
            } catch (Exception) { }
        }
        /// <summary>
        /// Opens a new start window marked as the main window; this window stays open.
        /// </summary>
        private void NewBtn_Click(object sender, RoutedEventArgs e) {
            var newWindow = new StartWindow();
            Elysium.Controls.Window.SetIsMainWindow(newWindow, true);
            newWindow.Show();
        }

        /// <summary>
        /// Lets the user pick a saved calculation and, on confirmation, loads it from the
        /// CalcHistory folder into this window's fields.
        /// </summary>
        private void OldBtn_Click(object sender, RoutedEventArgs e) {
            RetrieveCalc rc = new RetrieveCalc(5);
            Elysium.Controls.Window.SetIsMainWindow(rc, false);
            var returnValue = rc.ShowDialog();
            if (returnValue.HasValue && returnValue.Value) {
                try {
                    NuskaitomFaila(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + rc.FileToOpen);
                } catch (Exception) { }
            }
        }
        #endregion

        /// <summary>
        /// Sets the upper limit of both condensing temperature boxes by refrigerant index: 64 for
        /// 0, 1 and 5, 70 for 2, 85 for 3 and 100 for 4. Other indices keep the previous limit.
        /// </summary>
        private void refrigerantType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            switch (refrigerantType.SelectedIndex) {
                case 0:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 64);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 64);
                    break;
                case 1:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 64);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 64);
                    break;
                case 2:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 70);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 70);
                    break;
                case 3:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 85);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 85);
                    break;
                case 4:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 100);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 100);
                    break;
                case 5:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 64);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 64);
                    break;
                default:
                    break;
            }
        }
    }
}
