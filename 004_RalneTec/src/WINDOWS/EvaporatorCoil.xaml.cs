/*
 * Runs the evaporator coil window. SelectionChanged handlers chain into each other to keep input
 * ranges, masks and the circuit list in step with the selections. calculate_Click parses the
 * inputs into a DorlaniaEvaporatorCoil, runs its Calculation, and shows the results and the
 * dimensioned sketch. Any later input change hides those results again through input_Changed. A
 * successful coil is kept in aec, and setDocument turns it into a FlowDocument report with a price
 * header from settings.xml and the application settings, writes it to an in-memory XPS package and
 * builds a Report window from both. Project files carry the inputs through EvaporatorSaver, and
 * restoring them sets the type selectors before the values because their handlers reset ranges and
 * lists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using CalcCoil;
using RalneTec.Classes_etc;

namespace RalneTec
{
    /// <summary>
    /// Evaporator coil: the inputs of DorlaniaEvaporatorCoil, its results and dimensioned sketch,
    /// the report, and the project file EvaporatorSaver (wt ec).
    /// </summary>
    public partial class EvaporatorCoil : Elysium.Controls.Window
    {
        // The sketch name parts of CommonCoilCalculation.RefrigerantStepsConfiguration, in its order.
        private static readonly string[] stepCodes = { "1step-rc", "2steps-il", "2steps-fc", "3steps-il", "4steps-mc", "6steps-mc" };
        /// <summary>
        /// Step counts of the same six configurations, index for index with stepCodes;
        /// circuitsConfiguration_SelectionChanged enables that many capacity boxes, e.g. index 4
        /// ("4steps-mc") enables four.
        /// </summary>
        private static readonly int[] stepCounts = { 1, 2, 2, 3, 4, 6 };

        /// <summary>
        /// The Report window that setDocument builds; each report replaces it.
        /// </summary>
        private Report rp;
        /// <summary>
        /// The last coil whose calculation ended with ErrorCode 0; the report button builds on it,
        /// and a failed calculation leaves it as it was.
        /// </summary>
        private DorlaniaEvaporatorCoil aec;

        /// <summary>
        /// The report's document; each setDocument replaces it, and the Report window receives it
        /// too.
        /// </summary>
        public FlowDocument flowDocument;

        public EvaporatorCoil()
        {
            // InitializeComponent builds the controls and marks the window initialized, so the
            // three handlers called next pass their IsInitialized check, while the selection
            // events raised during loading returned early.
            InitializeComponent();
            // The handlers skip their work while the XAML loads; this sets the masks and lists.
            coilLengthType_SelectionChanged(null, null);
            coilHeight_SelectionChanged(null, null);
            outletParameter_SelectionChanged(null, null);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The blank sketch is named from the selections the constructor has settled; focus
            // then goes to the first dimension box.
            schema(sketchCode());
            coilLengthValue.Focus();
        }

        /// <summary>
        /// Any input change hides the results of the last calculation; a changed selection may
        /// also change the blank sketch.
        /// </summary>
        private void input_Changed(object sender, RoutedEventArgs e)
        {
            // The results are enabled only while they and the sketch belong to the inputs.
            if (!IsLoaded || (!resultsExpander.IsEnabled && e.RoutedEvent != Selector.SelectionChangedEvent)) return;
            // Collapsing and disabling the results marks them stale until setResults enables them
            // again. After that, a text edit returns early above, while a selection change still
            // reloads the blank sketch because it may change the sketch name.
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
            schema(sketchCode());
        }

        private void calculate_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers parsing and calculation; finally clears it even when a parse
            // throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Empty boxes stop the calculation before any parsing, after being marked red, so
                // the parses below meet filled text in the boxes they read.
                if (!ivestuDuomenuTikrinimas())
                {
                    // MergedDictionaries[2] is the dictionary from which this window takes all its
                    // texts.
                    showError((string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"]);
                    return;
                }

                // The air flow goes in as m³/h: m³/s × 3600, l/s × 3.6.
                double airFlowRate = double.Parse(flowRateValue.Text) * new[] { 1, 3600, 3.6 }[flowRateDimensions.SelectedIndex];
                // noOfCircuitsPD decides which one is read: index 0 reads a pressure drop and
                // index 1 a circuit count, and the other value stays 0.
                double pdValue = 0;
                int circuitValue = 0;
                if (noOfCircuitsPD.SelectedIndex == 0) pdValue = double.Parse(PDValue.Text);
                else circuitValue = int.Parse(CircuitsValue.Text);
                // No flange chosen (overall height) and the standard casing depth both pass 0.
                int flange, casingDepthInt, connLength;
                // The flange list is empty (SelectedIndex −1) whenever flangeChoice disables it,
                // and the standard casing box holds a word, so TryParse yields 0 instead of
                // throwing.
                int.TryParse(topbottomFlangeValue.Text, out flange);
                int.TryParse(casingDepthValue.Text, out casingDepthInt);
                int.TryParse(connectionLength.Text, out connLength);

                // The fin pitch comes from column 1 of the chosen row of
                // CommonCoilCalculation.FinPitches; the steps configuration is cast from the list
                // index, so the list order must match the enum.
                var koilas = new DorlaniaEvaporatorCoil(int.Parse(coilHeightValue.Text), coilHeightType.SelectedIndex,
                    int.Parse(coilLengthValue.Text), coilLengthType.SelectedIndex,
                    CommonCoilCalculation.FinPitches[finPitchValue.SelectedIndex, 1], Convert.ToInt32(holFinPitch.IsChecked),
                    airFlowRate, double.Parse(airInletTempValue.Text), double.Parse(airInletRelHumValue.Text),
                    double.Parse(airOutlTempCapacityRowsValue.Text), outletParameter.SelectedIndex,
                    double.Parse(evaporationTempValue.Text), double.Parse(condensingTempValue.Text), double.Parse(subCoolValue.Text),
                    double.Parse(superHeatValue.Text),
                    pdValue, circuitValue, (CommonCoilCalculation.RefrigerantStepsConfiguration)circuitsConfiguration.SelectedIndex,
                    stepsCapacities(), geometryType.SelectedIndex, coilTypeValue.SelectedIndex, flange, connLength,
                    casingDepthInt, flowVariant.SelectedIndex, refrigerantType.SelectedIndex, 0, 0, 0,
                    int.Parse(inputtedReserve.Text), ReserveType.SelectedIndex, int.Parse(atmPressureValue.Text),
                    inspectSide.SelectedIndex, foilType.SelectedIndex);

                // The constructor's input errors stop here with their own code.
                if (koilas.ErrorCode == 0)
                    koilas.Calculation(koilas);

                // Checked again because Calculation can set its own error; the blank sketch then
                // replaces any dimensioned one, and aec keeps the previous successful coil.
                if (koilas.ErrorCode != 0)
                {
                    showError(koilas.ErrorMessage);
                    schema(sketchCode());
                    return;
                }

                aec = koilas;
                // The dimensioned sketch takes its name from the coil's own SketchCode, not from
                // sketchCode().
                schema(koilas.SketchCode, dimensions(koilas));
                setResults(koilas);
                // The report's price is built on it.
                Properties.Settings.Default.primeCost = (double)koilas.price;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Opens a modal message placed by this window's position, size and state. The cursor is
        /// forced to an arrow while the message is open because calculate_Click has set the wait
        /// cursor, and it is cleared afterwards.
        /// </summary>
        private void showError(string description)
        {
            string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
            var errorWindow = new MessageDialog(title, description, Left, Top, ActualWidth, ActualHeight, WindowState);
            errorWindow.Owner = this;
            Mouse.OverrideCursor = Cursors.Arrow;
            errorWindow.ShowDialog();
            Mouse.OverrideCursor = null;
        }

        private TextBox[] stepBoxes()
        {
            // The six step capacity boxes in step order; stepsCapacities,
            // circuitsConfiguration_SelectionChanged and the project file all rely on this order.
            return new[] { firstStepCapacity, secondStepCapacity, thirdStepCapacity, fourthStepCapacity, fifthStepCapacity, sixthStepCapacity };
        }

        /// <summary>
        /// Null in automatic circuiting; in manual mode the steps of the configuration, the rest 0.
        /// </summary>
        private double[] stepsCapacities()
        {
            if (circByCapacityMode.SelectedIndex == 0) return null;
            // Disabled boxes give 0 without parsing and enabled ones are parsed, e.g. two enabled
            // steps holding 30 and 20 give {30, 20, 0, 0, 0, 0}.
            return stepBoxes().Select(tb => tb.IsEnabled ? double.Parse(tb.Text) : 0).ToArray();
        }

        private void setResults(DorlaniaEvaporatorCoil koilas)
        {
            // Numbers are written with fixed decimals in the current culture's format.
            actCapacityResult.Text = koilas.totalCapacity.ToString("0.0");
            safetyCapacityResult.Text = koilas.ReserveOnCapacity.ToString("0.0");
            airVolFlowRateResult.Text = koilas.AirVolumeFlowRate.ToString("0.0");
            airInTempResult.Text = koilas.AirInT.ToString("0.0");
            airInRhResult.Text = koilas.AirInRh.ToString("0.0");
            airOutTempResult.Text = koilas.AirOutT.ToString("0.0");
            airOutRhResult.Text = koilas.AirOutRh.ToString("0.0");
            airVelocityResult.Text = koilas.AirVelocity.ToString("0.0");
            airPdResult.Text = koilas.WetAirPressureDrop.ToString("0.0");
            shrResult.Text = koilas.shr.ToString("0.00");
            airCondensResult.Text = koilas.CondensateFlowRate.ToString("0.0");
            fluidResult.Text = koilas.RefrigerantType.ToString();
            fluidPressureResult.Text = koilas.RefrCycle.Point6ss.Pressure.ToString("0.0");
            // The refrigerant enters after the expansion (cycle point 5) and leaves superheated (61).
            fluidInTempResult.Text = koilas.RefrCycle.Point5.Temperature.ToString("0.0");
            fluidOutTempResult.Text = koilas.RefrCycle.Point61.Temperature.ToString("0.0");
            fluidFlowRateResult.Text = koilas.RefrigerantFlowRate.ToString("0.000");
            fluidPdResult.Text = koilas.TotalCoilPd.ToString("0.0");
            fluidVelocityResult.Text = koilas.FluidVelocity.ToString("0.00");
            // Sizes read as length × height, e.g. "1200 × 640"; rows and circuits below read as
            // "rows / circuits".
            overallSizeResult.Text = koilas.OverallLength + " × " + koilas.OverallHeight;
            finnedSizeResult.Text = koilas.FinnedLength + " × " + koilas.FinnedHeight;
            casingDepthResult.Text = koilas.CasingDepthTotal.ToString();
            rowsCircuitsResult.Text = koilas.RowsNumber + " / " + koilas.CircuitsNumber;
            weightResult.Text = koilas.weight.ToString("0.0");
            distributorResult.Text = koilas.DistributorCode;
            coilNomenclature.Text = koilas.coilNomenclature;

            // Enabling the results here is what lets input_Changed hide them on the next edit.
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;
        }

        /// <summary>
        /// Marks every empty enabled and visible input box red; hidden or disabled ones may stay empty.
        /// </summary>
        private bool ivestuDuomenuTikrinimas()
        {
            // Starts true and turns false at the first empty box, but the loops run on so that
            // every empty box is marked in one pass.
            bool neraTusciu = true;
            // Only TextBox children placed directly in each group's Grid are checked; combo boxes
            // and boxes nested deeper are not.
            foreach (GroupBox container in new[] { coilSketchGroupBox, capacitiesGroupBox, availableCorrectioGroupBox })
            {
                foreach (TextBox tb in ((Grid)container.Content).Children.OfType<TextBox>())
                {
                    if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
                    {
                        tb.Background = Brushes.Red;
                        neraTusciu = false;
                    }
                    else
                    {
                        // A filled, hidden or disabled box loses the red from an earlier check.
                        tb.ClearValue(TextBox.BackgroundProperty);
                    }
                }
            }
            // In rows mode a circuit count must be chosen.
            if (CircuitsValue.IsVisible && string.IsNullOrEmpty(CircuitsValue.Text))
            {
                CircuitsValue.Background = Brushes.Red;
                neraTusciu = false;
            }
            else
            {
                // ComboBox.BackgroundProperty and TextBox.BackgroundProperty are the same
                // Control.Background property.
                CircuitsValue.ClearValue(ComboBox.BackgroundProperty);
            }
            return neraTusciu;
        }

        #region Sketch
        /// <summary>
        /// The sketch's d1…d23 in the order of the reversible coil's dx/cd sketches; index 0 unused.
        /// </summary>
        private static int[] dimensions(DorlaniaEvaporatorCoil k)
        {
            // 24 entries, so that loadSketch can index 1…23 directly with the label number.
            return new[] { 0, k.OverallLength, k.TopBottomFlange, k.OverallHeight, k.FinnedHeight, k.FinnedLength, k.FlansasKolektorius,
                k.LeftRightFlange, k.CasingDepthTotal, k.ConnectionLength, k.CasingDepthA, k.CasingDepthB, k.CasingDepthC, k.CasingDepthD,
                k.CasingDepthE, k.CasingDepthF, k.CasingDepthG, k.D17, k.D18, k.D19, k.D20, k.D21, k.D22, k.D23 };
        }

        /// <summary>
        /// The sketch code of the current selections, as DorlaniaEvaporatorCoil builds SketchCode:
        /// e.g. DX-M1-CWT, 2 steps IL, IS1 gives "dx-m1-cwt-2steps-il-is1"; IS5 adds nothing after the
        /// last dash.
        /// </summary>
        private string sketchCode()
        {
            int type = coilTypeValue.SelectedIndex;
            // Types 0…2 give "m1", type 3 gives "m2" and type 4 gives "m3"; the suffix is "cwt"
            // for 1, "cde" for 2 and "cxx" otherwise. E.g. type 3, configuration 0 and IS1 give
            // "dx-m2-cxx-1step-rc-is1".
            return "dx-m" + (type < 3 ? 1 : type - 1) + "-" + (type == 1 ? "cwt" : type == 2 ? "cde" : "cxx") + "-" + stepCodes[circuitsConfiguration.SelectedIndex] + "-" + new[] { "is1", "is2", "" }[inspectSide.SelectedIndex];
        }

        /// <summary>
        /// Loads a sketch and writes the dimensions a[1]…a[23] into its labels d1…d23 (blank when a
        /// is null). A label that the sketch does not have is skipped.
        /// </summary>
        private static Viewbox loadSketch(string uri, int[] a)
        {
            // The sketch is a XAML resource parsed at run time; a missing resource throws, which
            // the blank schema overload catches.
            var streamInfo = Application.GetResourceStream(new Uri(uri, UriKind.Relative));
            var koilasSviesui = (Viewbox)System.Windows.Markup.XamlReader.Load(new XmlTextReader(streamInfo.Stream));
            for (int i = 1; i <= 23; i++)
                dimensionTyping(koilasSviesui, "d" + i, a == null ? string.Empty : a[i].ToString());
            // d2_2 repeats a[2], the top and bottom flange, and id is emptied in both cases.
            dimensionTyping(koilasSviesui, "d2_2", a == null ? string.Empty : a[2].ToString());
            dimensionTyping(koilasSviesui, "id", string.Empty);
            return koilasSviesui;
        }

        private static void dimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            // FindName searches the names registered by XamlReader.Load in the loaded sketch; a
            // missing name gives null, and the sketch is left unchanged.
            var textBlock1 = result.FindName(textBlockName) as TextBlock;
            if (textBlock1 != null)
            {
                // Clearing the inlines removes the sketch's own text before the value goes in.
                textBlock1.Inlines.Clear();
                textBlock1.Inlines.Add(new Run(newText));
            }
        }

        /// <summary>
        /// The dimensioned sketch of a calculated coil.
        /// </summary>
        private void schema(string s, int[] a)
        {
            sketch.Child = loadSketch("ZendeNia;component/../schemos/" + s + ".xaml", a);
        }

        /// <summary>
        /// The blank sketch of the current selections. With no sketch of that name the previous one stays.
        /// </summary>
        private void schema(string s)
        {
            // The coil code belongs to a calculated coil, so it is cleared together with the
            // dimensioned sketch.
            coilNomenclature.Text = string.Empty;
            try
            {
                // Null dimensions leave every label blank.
                sketch.Child = loadSketch("ZendeNia;component/schemos/" + s + ".xaml", null);
            }
            catch (Exception)
            {
            }
        }

        private void inspSideToolTipLoaded(object sender, RoutedEventArgs e)
        {
            // The inspection sides picture is parsed again each time the tooltip loads.
            var streamInfo = Application.GetResourceStream(new Uri("ZendeNia;component/schemos/inspectionsides.xaml", UriKind.Relative));
            inspSide.Child = (Viewbox)System.Windows.Markup.XamlReader.Load(new XmlTextReader(streamInfo.Stream));
        }
        #endregion

        #region Input handlers
        private void coilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The constructor also calls this with null arguments, which are not used.
            if (!IsInitialized) return;
            bool overall = coilLengthType.SelectedIndex == 0;
            // An overall length takes 320…2600 and a finned length 240…2429.
            numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, overall ? 320 : 240);
            numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, overall ? 2600 : 2429);
        }

        private void coilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            bool overall = coilHeightType.SelectedIndex == 0;
            // An overall height takes 220…1640 and a finned height 180…1600; the flange choice
            // depends on the height type, so flangeChoice follows.
            numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, overall ? 220 : 180);
            numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, overall ? 1640 : 1600);
            flangeChoice();
        }

        /// <summary>
        /// The flange is chosen only with the finned height (40 mm first); CWT and CDE coils always
        /// have 40 mm.
        /// </summary>
        private void flangeChoice()
        {
            // E.g. a finned height with type 0 enables the flange list at index 2, while an
            // overall height or type 1 or 2 disables it and clears the selection, so
            // calculate_Click passes flange 0.
            bool choice = coilHeightType.SelectedIndex == 1 && coilTypeValue.SelectedIndex != 1 && coilTypeValue.SelectedIndex != 2;
            topbottomFlangeValue.IsEnabled = choice;
            topbottomFlangeValue.SelectedIndex = choice ? 2 : -1;
            // The finned height that availableCircuitCalc derives depends on the flange, so the
            // circuit list is rebuilt.
            availableCircuitCalc();
        }

        /// <summary>
        /// IS2 is offered for the M1 types and IS5 for DX-M1 only; an unavailable side falls back to IS1.
        /// </summary>
        private void coilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            ((ComboBoxItem)inspectSide.Items[1]).IsEnabled = coilTypeValue.SelectedIndex < 3;
            ((ComboBoxItem)inspectSide.Items[2]).IsEnabled = coilTypeValue.SelectedIndex == 0;
            // The fallback comes after the items are toggled, so a side that has just been
            // disabled does not stay selected.
            if (!((ComboBoxItem)inspectSide.SelectedItem).IsEnabled) inspectSide.SelectedIndex = 0;
            // CWT and CDE fix the flange, so a type change revisits the flange choice.
            flangeChoice();
        }

        private void flowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            // Each unit's ceiling comes to the same 90000 m³/h: 25 m³/s × 3600 and 25000 l/s ×
            // 3.6.
            numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, new[] { 90000, 25, 25000 }[flowRateDimensions.SelectedIndex]);
        }

        /// <summary>
        /// Outlet temperature −40…60 °C, capacity 0…3000 kW, rows 1…12. Rows go with a circuit count,
        /// the other two with a pressure drop; only a capacity can be split by hand over the steps.
        /// </summary>
        private void outletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            int mode = outletParameter.SelectedIndex;
            numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, new[] { -40, 0, 1 }[mode]);
            numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, new[] { 60, 3000, 12 }[mode]);
            // Rows take integers only, while temperature and capacity take decimals.
            numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, mode == 2 ? numericTextBox.MaskType.Integer : numericTextBox.MaskType.Decimal);
            comboBoxItemManual.IsEnabled = mode == 1;
            // Leaving capacity mode resets circuiting to automatic, since the manual item is
            // disabled then.
            if (mode != 1) circByCapacityMode.SelectedIndex = 0;
            // Setting this raises noOfCircuitsPD_SelectionChanged. Its write back to
            // outletParameter either repeats 2 or finds a mode other than 2 and leaves it, so the
            // two handlers do not loop.
            noOfCircuitsPD.SelectedIndex = mode == 2 ? 1 : 0;
            availableCircuitCalc();
        }

        private void noOfCircuitsPD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            bool circuits = noOfCircuitsPD.SelectedIndex == 1;
            CircuitsValue.Visibility = circuits ? Visibility.Visible : Visibility.Hidden;
            PDValue.Visibility = circuits ? Visibility.Hidden : Visibility.Visible;
            // Choosing circuits forces rows mode; choosing a pressure drop moves rows mode back to
            // the outlet temperature, index 0.
            if (circuits) outletParameter.SelectedIndex = 2;
            else if (outletParameter.SelectedIndex == 2) outletParameter.SelectedIndex = 0;
            availableCircuitCalc();
        }

        // A typed circuit count takes digits only.
        private void noOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects a typed input unless every character is a digit.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void circuits_Changed(object sender, TextChangedEventArgs e)
        {
            // Every text change wired to this handler rebuilds the circuit list from the current
            // values.
            availableCircuitCalc();
        }

        /// <summary>
        /// In rows mode, the circuit counts possible for the rows and the tubes in the height (finned
        /// height / 30), as in WaterCoil. With none the box takes a typed count.
        /// </summary>
        private void availableCircuitCalc()
        {
            // Only rows mode offers a list; in the other modes the list is left as it is.
            if (!IsInitialized || outletParameter.SelectedIndex != 2) return;
            int rows, height, flange;
            if (!int.TryParse(airOutlTempCapacityRowsValue.Text, out rows) || !int.TryParse(coilHeightValue.Text, out height))
            {
                // Without a parseable row count and height the list is emptied rather than left
                // stale.
                CircuitsValue.ItemsSource = new int[0];
                return;
            }
            int.TryParse(topbottomFlangeValue.Text, out flange);
            // With no flange chosen, FlangeSelected picks one from the height; CWT and CDE then
            // override it with 40.
            if (flange == 0) flange = CommonCoilCalculation.FlangeSelected(height);
            if (coilTypeValue.SelectedIndex == 1 || coilTypeValue.SelectedIndex == 2) flange = 40;
            // An overall height is first mapped by OverallHeightSelected and reduced by the
            // flange; a finned height goes through FinnedHeight alone.
            int finned = coilHeightType.SelectedIndex == 0
                ? CommonCoilCalculation.FinnedHeight(CommonCoilCalculation.OverallHeightSelected(height), flange)
                : CommonCoilCalculation.FinnedHeight(height);
            // Tubes in the height use integer division, e.g. a finned height of 620 gives 620 / 30
            // = 20.
            int[] a = CommonCoilCalculation.hydraulicCircuits(rows, finned / 30);
            CircuitsValue.ItemsSource = a;
            // With no count offered the box becomes editable with nothing selected, so
            // ivestuDuomenuTikrinimas marks it until a count is typed.
            CircuitsValue.IsEditable = a.Length == 0;
            CircuitsValue.SelectedIndex = a.Length > 0 ? 0 : -1;
        }

        /// <summary>
        /// In manual circuiting the steps of the chosen configuration take a capacity each.
        /// </summary>
        private void circuitsConfiguration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without the −1 check, indexing stepCounts with −1 would throw while the list has no
            // selection.
            if (!IsInitialized || circuitsConfiguration.SelectedIndex < 0) return;
            var boxes = stepBoxes();
            // Boxes are enabled only in manual mode (index 1), e.g. three steps enable boxes 1–3
            // and disable 4–6; disabled boxes count as 0 in stepsCapacities.
            for (int i = 0; i < boxes.Length; i++)
                boxes[i].IsEnabled = circByCapacityMode.SelectedIndex == 1 && i < stepCounts[circuitsConfiguration.SelectedIndex];
        }

        private void casingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            if (casingDepth.SelectedIndex == 0)
            {
                // The standard depth shows a word, which TryParse in calculate_Click turns into 0.
                casingDepthValue.Text = (string)Application.Current.Resources.MergedDictionaries[2]["standard"];
                // Disabled, so ivestuDuomenuTikrinimas ignores the box.
                casingDepthValue.IsEnabled = false;
            }
            else
            {
                // A custom depth starts empty and takes integers only; since the box is enabled,
                // it must be filled before calculating.
                numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValue, numericTextBox.MaskType.Integer);
                casingDepthValue.Text = string.Empty;
                casingDepthValue.IsEnabled = true;
            }
        }

        /// <summary>
        /// The highest condensing temperature of each refrigerant (as in the reversible coil).
        /// </summary>
        private void refrigerantType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            // Indexed by refrigerantType, e.g. index 4 allows a condensing temperature up to 100.
            numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, new[] { 64, 64, 70, 85, 100, 64 }[refrigerantType.SelectedIndex]);
        }

        private void help_Click(object sender, RoutedEventArgs e)
        {
            // The relative file name is resolved against the working directory and opened with the
            // program the system associates with it.
            Process.Start("manual.pdf");
        }
        #endregion

        #region Project file
        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            var openFile = new Microsoft.Win32.OpenFileDialog();
            openFile.Filter = "ZendeNia FIles|*.acoil";
            openFile.Title = "Open ZendeNia project";
            // A cancelled dialog returns false, and nothing is read.
            if (openFile.ShowDialog() == true && openFile.FileName != string.Empty)
                NuskaitomFaila(openFile.FileName);
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            var saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.Filter = "ZendeNia FIles|*.acoil";
            saveFile.Title = "Save ZendeNia project";
            if (saveFile.ShowDialog() == true && saveFile.FileName != string.Empty)
                IssaugomFaila(saveFile.FileName);
        }

        /// <summary>
        /// Writes the inputs to a project file (DataContractSerializer XML of EvaporatorSaver):
        /// choices as indices, numbers as the typed text.
        /// </summary>
        private void IssaugomFaila(string failas)
        {
            // The argument order must match EvaporatorSaver's constructor. CircuitsValue is saved
            // as a list index, so it only means the same count once the same list is rebuilt.
            var saveas = new EvaporatorSaver(coilLengthType.SelectedIndex, coilLengthValue.Text, coilHeightType.SelectedIndex, coilHeightValue.Text,
                finPitchValue.SelectedIndex, holFinPitch.IsChecked.Value, noOfCircuitsPD.SelectedIndex, CircuitsValue.SelectedIndex, PDValue.Text,
                atmPressureValue.Text, ReserveType.SelectedIndex, inputtedReserve.Text, flowRateDimensions.SelectedIndex, flowRateValue.Text,
                airInletTempValue.Text, airInletRelHumValue.Text, outletParameter.SelectedIndex, airOutlTempCapacityRowsValue.Text,
                evaporationTempValue.Text, condensingTempValue.Text, subCoolValue.Text, superHeatValue.Text, refrigerantType.SelectedIndex, coilTypeValue.SelectedIndex,
                geometryType.SelectedIndex, topbottomFlangeValue.SelectedIndex, connectionLength.Text, casingDepth.SelectedIndex,
                casingDepthValue.Text, flowVariant.SelectedIndex, inspectSide.SelectedIndex, foilType.SelectedIndex,
                circuitsConfiguration.SelectedIndex, circByCapacityMode.SelectedIndex, stepBoxes().Select(tb => tb.Text).ToArray());

            var serializer = new DataContractSerializer(saveas.GetType());
            // File.Create overwrites an existing file, and the using block closes it even if
            // writing throws.
            using (Stream stream = File.Create(failas))
            {
                serializer.WriteObject(stream, saveas);
            }
        }

        /// <summary>
        /// Restores a saved project (StartWindow.ReadWindowsType opens ec files here). Returns
        /// silently when the file does not exist.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            // A missing file leaves every input untouched.
            if (File.Exists(failas) == false) return;

            var serializer = new DataContractSerializer(typeof(EvaporatorSaver));
            EvaporatorSaver saved;
            using (Stream stream = File.OpenRead(failas))
            {
                // A file that holds no serialized EvaporatorSaver makes ReadObject throw to the
                // caller.
                saved = (EvaporatorSaver)serializer.ReadObject(stream);
            }

            // Type selectors go before their values, since their handlers reset ranges, texts and
            // lists; the circuit list is ready once the height, the rows and the outlet mode are in.
            coilLengthType.SelectedIndex = saved.LengthType;
            // The height type and coil type come before the flange because both handlers run
            // flangeChoice, which resets the flange to its default.
            coilHeightType.SelectedIndex = saved.HeightType;
            coilTypeValue.SelectedIndex = saved.CoilType;
            topbottomFlangeValue.SelectedIndex = saved.Flange;
            ReserveType.SelectedIndex = saved.ReserveType;
            // The unit is set before the flow value because its handler changes the flow maximum.
            flowRateDimensions.SelectedIndex = saved.FlowRateDim;
            coilLengthValue.Text = number(saved.LengthValue);
            coilHeightValue.Text = number(saved.HeightValue);
            finPitchValue.SelectedIndex = saved.FinPitch;
            holFinPitch.IsChecked = saved.HoldFP;
            PDValue.Text = number(saved.PDValue);
            atmPressureValue.Text = number(saved.AtmPressure);
            inputtedReserve.Text = number(saved.ReserveValue);
            flowRateValue.Text = number(saved.AirFlowRate);
            airInletTempValue.Text = number(saved.AirInletTemp);
            airInletRelHumValue.Text = number(saved.AirInletRH);
            airOutlTempCapacityRowsValue.Text = number(saved.OutlTempCapacityRowsValue);
            // These two come after the rows value and the height, so the list built by
            // availableCircuitCalc exists when the saved circuit index is selected.
            noOfCircuitsPD.SelectedIndex = saved.NoOfCircuitsPD;
            outletParameter.SelectedIndex = saved.OutletParameter;
            CircuitsValue.SelectedIndex = saved.CircuitsValue;
            evaporationTempValue.Text = number(saved.EvaporationTemp);
            condensingTempValue.Text = number(saved.CondensationTemp);
            subCoolValue.Text = number(saved.Subcooling);
            superHeatValue.Text = number(saved.Superheating);
            refrigerantType.SelectedIndex = saved.RefrigerantType;
            foilType.SelectedIndex = saved.FoilType;
            geometryType.SelectedIndex = saved.GeometryType;
            connectionLength.Text = number(saved.ConnectionLength);
            casingDepth.SelectedIndex = saved.CasingDepthType;
            // The casing handler writes the standard word or empties the box, so a saved custom
            // depth is written after it, and only in custom mode.
            if (saved.CasingDepthType == 1) casingDepthValue.Text = number(saved.CasingDepth);
            flowVariant.SelectedIndex = saved.FlowVariant;
            inspectSide.SelectedIndex = saved.InspectSide;
            circuitsConfiguration.SelectedIndex = saved.StepsConfiguration;
            circByCapacityMode.SelectedIndex = saved.CircuitingByCapacity;
            var boxes = stepBoxes();
            // Stops at the shorter of the six boxes and the saved array, and a file without
            // capacities skips the loop; saved texts go into disabled boxes as well.
            for (int i = 0; i < boxes.Length && saved.StepsCapacity != null && i < saved.StepsCapacity.Length; i++)
                boxes[i].Text = number(saved.StepsCapacity[i]);
        }

        /// <summary>
        /// ProjectSaver.LocalNumber, with a field missing from the file read as empty.
        /// </summary>
        private static string number(string text)
        {
            // A null field becomes empty text before conversion.
            return ProjectSaver.LocalNumber(text ?? string.Empty);
        }
        #endregion

        #region Report
        private void reportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Another window's calculation may have stored its own prime cost since.
            Properties.Settings.Default.primeCost = (double)aec.price;
            // setDocument reads that prime cost for the header price.
            setDocument(aec);
            // rp is the window that setDocument has just created.
            rp.Show();
        }

        private static TableCell cell(string text, string key = null)
        {
            // Every cell holds one paragraph with one run.
            var tc = new TableCell(new Paragraph(new Run(text)));
            // Unnamed cells keep an empty Name, which setDocument uses to tell values from labels.
            if (key != null) tc.Name = key;
            return tc;
        }

        /// <summary>
        /// A named label cell from the language dictionary (its Name lets the Report re-translate it).
        /// </summary>
        private static TableCell label(ResourceDictionary s1, string key)
        {
            return cell(s1[key].ToString(), key);
        }

        /// <summary>
        /// One result line: label, value, unit (a dictionary key or plain text such as "%").
        /// </summary>
        private static void addRow(TableRowGroup rows, ResourceDictionary s1, string key, string value, string unit)
        {
            var tr = new TableRow();
            tr.Cells.Add(label(s1, key));
            tr.Cells.Add(cell(value));
            tr.Cells[1].TextAlignment = TextAlignment.Right;
            tr.Cells[1].FontWeight = FontWeights.DemiBold;
            // A unit that is a dictionary key becomes a named, translatable label; other text such
            // as "°C" or "%" is written as it is, and an empty unit gives an empty cell.
            tr.Cells.Add(s1.Contains(unit) ? label(s1, unit) : cell(unit));
            rows.Rows.Add(tr);
        }

        private static void addTitle(TableRowGroup rows, ResourceDictionary s1, string key)
        {
            var tr = new TableRow();
            tr.FontWeight = FontWeights.DemiBold;
            tr.Cells.Add(label(s1, key));
            // The title spans all three result columns.
            tr.Cells[0].ColumnSpan = 3;
            rows.Rows.Add(tr);
        }

        /// <summary>
        /// Adds one column per width, in device-independent pixels, and one empty row group for the
        /// callers to fill.
        /// </summary>
        private static Table table(FontFamily font, params double[] widths)
        {
            var tb = new Table();
            tb.Margin = new Thickness(0);
            tb.FontFamily = font;
            tb.FontSize = 12;
            tb.CellSpacing = 5;
            foreach (double w in widths)
                tb.Columns.Add(new TableColumn { Width = new GridLength(w) });
            tb.RowGroups.Add(new TableRowGroup());
            return tb;
        }

        private static Paragraph line()
        {
            // Font size 1 keeps the empty paragraph's line minimal, so it draws as a thin rule
            // from its bottom border, with 5 above and below.
            return new Paragraph { Margin = new Thickness(0, 5, 0, 5), BorderThickness = new Thickness(0, 0, 0, 1), BorderBrush = Brushes.Black, FontSize = 1 };
        }

        private static string sizes(double[] connectionSizes)
        {
            // Zero sizes are dropped and each other size gets an inch mark, e.g. {1, 0, 2} gives
            // "1″ / 2″".
            return string.Join(" / ", connectionSizes.Where(x => x != 0).Select(x => x + "″"));
        }

        /// <summary>
        /// Builds the A4 report (header as in WaterCoil, which reportDetails edits; then the results,
        /// the coil code and the sketch), writes it into an in-memory XPS package and creates the
        /// Report window from it.
        /// </summary>
        private void setDocument(DorlaniaEvaporatorCoil koilas)
        {
            var xmlDoc2 = new XmlDocument();
            // settings.xml in the application folder supplies root/report with name, offer,
            // reference and notes (each under value) and showPrice; a missing node throws on the
            // lookups below.
            xmlDoc2.Load(AppDomain.CurrentDomain.BaseDirectory + "settings.xml");
            XmlNode report = xmlDoc2["root"]["report"];
            string userName = report["name"]["value"].InnerText;
            // An empty name falls back to the logged-on user's name.
            if (string.IsNullOrWhiteSpace(userName)) userName = Environment.UserName;

            ResourceDictionary s1 = Application.Current.Resources.MergedDictionaries[2];
            var font = new FontFamily("Calibri, Times New Roman");

            // The XPS package lives in memory under a fixed pack URI.
            var package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            var documentUriF = new Uri("pack://InMemoryDocument.xps");
            // Removing first lets a later report register the same URI, because
            // PackageStore.AddPackage refuses a URI that is already present.
            PackageStore.RemovePackage(documentUriF);
            PackageStore.AddPackage(documentUriF, package);
            var doc = new XpsDocument(package, CompressionOption.Fast, documentUriF.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);

            flowDocument = new FlowDocument();
            // A4 at 96 DIP per inch.
            flowDocument.PageWidth = 793.7007874015748;
            flowDocument.PageHeight = 1122.51968503937;
            // One column as wide as the page, so the text is not split into columns.
            flowDocument.ColumnWidth = flowDocument.PageWidth;
            // 72 DIP (0.75 in) on the left and 28.8 DIP (0.3 in) on the other sides.
            flowDocument.PagePadding = new Thickness(72, 28.8, 28.8, 28.8);

            var logo = new Paragraph { Margin = new Thickness(0), TextAlignment = TextAlignment.Right };
            var logoStream = Application.GetResourceStream(new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative)).Stream;
            // The logo is a Canvas from a XAML resource, placed right-aligned as an inline UI
            // element.
            logo.Inlines.Add(new InlineUIContainer((Canvas)System.Windows.Markup.XamlReader.Load(new XmlTextReader(logoStream))));

            var line1 = new Paragraph(new Run("VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            line1.Margin = new Thickness(0);
            line1.TextAlignment = TextAlignment.Center;
            line1.FontFamily = font;
            line1.FontSize = 6;
            line1.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));

            // The header: reportDetails reads and rewrites its cells by position, so rows and cells
            // stand as in WaterCoil.
            Table header1 = table(font, 110, 150, 130, 90, 60, 55, 50);
            header1.Margin = new Thickness(0, 7, 0, 0);
            TableRowGroup rows = header1.RowGroups[0];
            // Header price = prime cost × koefW × priceFactor, e.g. 1000 × 1.2 × 1.5 = 1800,
            // rounded to two decimals away from zero.
            double kaina1 = Properties.Settings.Default.primeCost * Properties.Settings.Default.koefW * Properties.Settings.Default.priceFactor;
            var tr = new TableRow { FontWeight = FontWeights.DemiBold };
            tr.Cells.Add(label(s1, "repOffer"));
            tr.Cells.Add(cell(report["offer"]["value"].InnerText));
            tr.Cells.Add(label(s1, "repReference"));
            tr.Cells.Add(cell(report["reference"]["value"].InnerText));
            tr.Cells.Add(label(s1, "repPrice"));
            tr.Cells.Add(cell(Math.Round(kaina1, 2, MidpointRounding.AwayFromZero).ToString()));
            tr.Cells.Add(label(s1, "repEuro"));
            rows.Rows.Add(tr);
            tr = new TableRow();
            tr.Cells.Add(label(s1, "repNotes"));
            // Line breaks in the notes become spaces; the notes cell spans columns 1–3 over this
            // row and the next.
            tr.Cells.Add(cell(report["notes"]["value"].InnerText.Replace("\r", " ").Replace("\n", " ")));
            tr.Cells[1].ColumnSpan = 3;
            tr.Cells[1].RowSpan = 2;
            tr.Cells.Add(label(s1, "repDiscount"));
            tr.Cells.Add(cell(Properties.Settings.Default.discount.ToString()));
            tr.Cells.Add(cell("%"));
            rows.Rows.Add(tr);
            // The discount is in percent, e.g. 1800 with a 10 % discount gives 1800 × 0.9 = 1620.
            kaina1 *= 0.01 * (100 - Properties.Settings.Default.discount);
            tr = new TableRow { FontWeight = FontWeights.DemiBold };
            // The empty cell fills column 0 while the notes still take columns 1–3, so the
            // discounted price lands in columns 4–6 under the header price.
            tr.Cells.Add(new TableCell());
            tr.Cells.Add(label(s1, "repPrice"));
            tr.Cells.Add(cell(Math.Round(kaina1, 2, MidpointRounding.AwayFromZero).ToString()));
            tr.Cells.Add(label(s1, "repEuro"));
            rows.Rows.Add(tr);
            // Unless showPrice is "yes" in any case, the three amounts are emptied but their
            // labels stay: row 0 cell 5 is the price, row 1 cell 3 the discount and row 2 cell 2
            // the discounted price.
            if (report["showPrice"].InnerText.ToLower() != "yes")
            {
                rows.Rows[0].Cells[5].Blocks.Clear();
                rows.Rows[1].Cells[3].Blocks.Clear();
                rows.Rows[2].Cells[2].Blocks.Clear();
            }
            tr = new TableRow();
            tr.Cells.Add(label(s1, "repWorkOut"));
            tr.Cells.Add(cell(userName));
            tr.Cells.Add(cell("00001"));
            tr.Cells.Add(cell(DateTime.Today.ToShortDateString()));
            tr.Cells.Add(label(s1, "repRelease"));
            // The release shown is the executing assembly's version; cell 5 spans the last two
            // columns.
            tr.Cells.Add(cell(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()));
            tr.Cells[5].ColumnSpan = 2;
            rows.Rows.Add(tr);
            // Named cells are the dictionary labels, and all of them in the header are
            // right-aligned.
            foreach (TableRow headerRow in rows.Rows)
                foreach (TableCell headerCell in headerRow.Cells.Where(c => c.Name != string.Empty))
                    headerCell.TextAlignment = TextAlignment.Right;

            // Results in three columns: label, value and unit.
            Table tb = table(font, 300, 120, 90);
            rows = tb.RowGroups[0];
            addTitle(rows, s1, "repAir");
            addRow(rows, s1, "repActCapacity", koilas.totalCapacity.ToString("0.0"), "repkW");
            addRow(rows, s1, "repSurfCap", koilas.ReserveOnCapacity.ToString("0.0"), "%");
            addRow(rows, s1, "repAirFlowRate", koilas.AirVolumeFlowRate.ToString("0"), "repAirFlowDimens");
            addRow(rows, s1, "repInletTemp", koilas.AirInT.ToString("0.0"), "°C");
            addRow(rows, s1, "repInletRh", koilas.AirInRh.ToString("0.0"), "%");
            addRow(rows, s1, "repOutletTemp", koilas.AirOutT.ToString("0.0"), "°C");
            addRow(rows, s1, "repOutletRh", koilas.AirOutRh.ToString("0.0"), "%");
            addRow(rows, s1, "repActAirVel", koilas.AirVelocity.ToString("0.0"), "repVelDimens");
            // Dry and wet air pressure drops share one row as "dry / wet".
            addRow(rows, s1, "repPresDropWetDry", koilas.DryAirPressureDrop.ToString("0") + " / " + koilas.WetAirPressureDrop.ToString("0"), "repPascal");
            addRow(rows, s1, "repShr", koilas.shr.ToString("0.00"), string.Empty);
            addRow(rows, s1, "repCondWater", koilas.CondensateFlowRate.ToString("0.0"), "repCondDimens");
            addTitle(rows, s1, "repRefrigerant");
            addRow(rows, s1, "repRefrigerant", koilas.RefrigerantType.ToString(), string.Empty);
            addRow(rows, s1, "repCondEvapPres", koilas.RefrCycle.Point6ss.Pressure.ToString("0.0"), "repEvapPresDim");
            addRow(rows, s1, "repEvapTemp", koilas.EvaporatingTemperature.ToString("0.0") + " / " + koilas.SuperHeatingTemperature.ToString("0.0"), "°C");
            addRow(rows, s1, "repCondTemp", koilas.CondensingTemperature.ToString("0.0") + " / " + koilas.SubcoolingTemperature.ToString("0.0"), "°C");
            addRow(rows, s1, "repInletTemp", koilas.RefrCycle.Point5.Temperature.ToString("0.0"), "°C");
            addRow(rows, s1, "repOutletTemp", koilas.RefrCycle.Point61.Temperature.ToString("0.0"), "°C");
            addRow(rows, s1, "repRefrFlowRate", koilas.RefrigerantFlowRate.ToString("0.000"), "repRefrFlowDim");
            addRow(rows, s1, "repPresDrop", koilas.TotalCoilPd.ToString("0.0"), "repLiqPDDimens");
            addRow(rows, s1, "repActFluidVel", koilas.FluidVelocity.ToString("0.00"), "repVelDimens");
            addTitle(rows, s1, "repTechnFeatures");
            addRow(rows, s1, "repExchSurface", koilas.TotalSurfaceArea.ToString("0.0"), "repExchSurfaceDimens");
            // The internal volume is the sum of its parts.
            addRow(rows, s1, "repIntVolume", koilas.internalVolume.Sum().ToString("0.0"), "repIntVolumeDimens");
            addRow(rows, s1, "repWeight", koilas.weight.ToString("0.0"), "repWeightDimens");
            addRow(rows, s1, "repInlet", sizes(koilas.InletConnectionSize), string.Empty);
            addRow(rows, s1, "repOutlet", sizes(koilas.OutletConnectionSize), string.Empty);

            Table header3 = table(font, 110, 150, 365);
            tr = new TableRow { FontWeight = FontWeights.DemiBold };
            tr.Cells.Add(label(s1, "repSketch"));
            tr.Cells.Add(label(s1, "repCoilCode"));
            tr.Cells.Add(cell(koilas.coilNomenclature));
            // Only the code text is normal weight in the bold row.
            tr.Cells[2].FontWeight = FontWeights.Normal;
            header3.RowGroups[0].Rows.Add(tr);
            tr = new TableRow();
            // The empty first cell keeps the distributor under the coil code.
            tr.Cells.Add(new TableCell());
            tr.Cells.Add(label(s1, "repDistributor"));
            tr.Cells.Add(cell(koilas.DistributorCode));
            header3.RowGroups[0].Rows.Add(tr);

            // The report copy of the sketch prints black on white.
            Viewbox schematic = loadSketch("ZendeNia;component/schemos/" + koilas.SketchCode + ".xaml", dimensions(koilas));
            // The sketch must contain a Canvas named Clip; only Path elements placed directly in
            // it are recoloured.
            foreach (System.Windows.Shapes.Path path in ((Canvas)schematic.FindName("Clip")).Children.OfType<System.Windows.Shapes.Path>())
                path.Stroke = Brushes.Black;
            // These bounds make the Viewbox scale the sketch down to fit below the tables.
            schematic.MaxWidth = 675;
            schematic.MaxHeight = 380;
            var sketchParagraph = new Paragraph(new InlineUIContainer(schematic)) { Margin = new Thickness(0), TextAlignment = TextAlignment.Center };

            // The block order is the page order, and line() puts rules between the header, the
            // results and the coil code.
            flowDocument.Blocks.Add(logo);
            flowDocument.Blocks.Add(line1);
            flowDocument.Blocks.Add(header1);
            flowDocument.Blocks.Add(line());
            flowDocument.Blocks.Add(tb);
            flowDocument.Blocks.Add(line());
            flowDocument.Blocks.Add(header3);
            flowDocument.Blocks.Add(sketchParagraph);

            // Paginates the flow document into the XPS package at the page size set above.
            writer.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
            rp = new Report(doc, flowDocument, this);
            // The document is closed only after the Report window has been built from it.
            doc.Close();
        }
        #endregion
    }
}
