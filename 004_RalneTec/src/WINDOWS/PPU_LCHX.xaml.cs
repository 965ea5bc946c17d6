/*
 * A WPF window that sizes a pump unit from a flow rate, two hydraulic pressure drops, an operation
 * type, an inspection side and a casing option, using DorlaniaPPULCHX, and shows the results
 * beside a labelled piping sketch loaded from embedded XAML. The _paskaiciuota flag links the
 * app-wide class handlers to the results: after a successful Calculate, any edit to an input
 * clears and locks the results panel until the next calculation. The report, the valve documents
 * and the PDF export depend on that order, since they read apump and flowDocument, which only a
 * successful Calculate and a report build fill in. Inputs are saved to and restored from .acoil
 * files with NetDataContractSerializer, and they are saved automatically when the window closes.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Runtime.Serialization;
using RalneTec.Classes_etc;
using CalcCoil;
using RalneTec.Properties;
using Microsoft.Win32;
using Window = Elysium.Controls.Window;
using MessageBox = System.Windows.MessageBox;

namespace RalneTec
{
    /// <summary>
    /// Логика взаимодействия для PPU_LCHX.xaml
    /// </summary>
    public partial class PPU_LCHX : Window
    {
        /// <summary>
        /// True only between a successful setResults and the next input edit. While true, the class
        /// handlers call anyChanges. While false, edits are ignored and sketch_Loaded may redraw
        /// the sketch.
        /// </summary>
        bool _paskaiciuota;
        /// <summary>
        /// Report window built by setDocument, replaced with a new instance each time a report is
        /// generated.
        /// </summary>
        private Report rp;
        /// <summary>
        /// Last calculation that returned ErrorCode 0. It stays null until then, and a failed
        /// calculation does not replace it, so the valve buttons and the report keep using the
        /// previous good result.
        /// </summary>
        internal DorlaniaPPULCHX apump;
        /// <summary>
        /// Runs once per application domain before the first PPU_LCHX is created, so each handler
        /// is registered only once however many windows are opened.
        /// </summary>
        static PPU_LCHX()
        {
            // Class handlers fire for every TextBox, CheckBox and ComboBox of their type in the
            // whole application, not just this window. They are registered once and passed on to
            // the PPU_LCHX window that owns the sender.
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.TextBox), System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as PPU_LCHX)?.AnyTextBox_OnTextChanged(s, e)));
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.CheckBox), System.Windows.Controls.Primitives.ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as PPU_LCHX)?.AnyCheckBox_OnChecked(s, e)));
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.ComboBox), System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) => (GetParentWindow((DependencyObject)s) as PPU_LCHX)?.AnyComboBox_OnSelectionChanged(s, e)));
            // Unlike the three handlers above, this one is not routed through a window, so every
            // TextBox in the application selects all of its text when it gets focus.
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.TextBox), System.Windows.Controls.Control.GotFocusEvent, new RoutedEventHandler(AnyTextBox_OnGotFocus));
        }

        /// <summary>
        /// Only builds the XAML tree. The sketch is drawn later by sketch_Loaded, and results stay
        /// empty until Calculate.
        /// </summary>
        public PPU_LCHX()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reached through the class handler for any ComboBox inside a PPU_LCHX. A selection change
        /// after a calculation invalidates the shown results.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Before the first successful calculation, or after anyChanges has already run,
            // selection changes are ignored here.
            if (_paskaiciuota)
            {
                var tb = sender as System.Windows.Controls.ComboBox;
                System.Windows.Window parentWindow = GetParentWindow(tb);

                // The window type is checked by its name string, so a subclass of PPU_LCHX would
                // not match.
                if (parentWindow != null && parentWindow.GetType().Name == "PPU_LCHX")
                {
                    anyChanges();
                }
            }
        }

        /// <summary>
        /// Handles only the Checked event, so unticking a CheckBox such as withCasingCheck does not
        /// invalidate the results.
        /// </summary>
        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                var tb = sender as System.Windows.Controls.CheckBox;
                System.Windows.Window parentWindow = GetParentWindow(tb);

                if (parentWindow != null && parentWindow.GetType().Name == "PPU_LCHX")
                {
                    anyChanges();
                }
            }
        }

        /// <summary>
        /// Same pattern as the other handlers, but read-only TextBoxes are skipped, so result boxes
        /// written by code never invalidate the results.
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                var tb = sender as System.Windows.Controls.TextBox;

                // Throws if the sender is not a TextBox, but the class handler is registered only
                // for the TextBox type.
                if (!tb.IsReadOnly)
                {
                    System.Windows.Window parentWindow = GetParentWindow(tb);

                    if (parentWindow != null && parentWindow.GetType().Name == "PPU_LCHX")
                    {
                        anyChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time until it meets a Window. It returns null
        /// when the root is reached without finding one. The starting element itself is never
        /// returned, even if it is a Window.
        /// </summary>
        public static System.Windows.Window GetParentWindow(DependencyObject child)
        {
            // VisualTreeHelper.GetParent works only on visual elements, so callers pass controls
            // that are in a visual tree.
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent == null) {
                return null;
            }

            var window = parent as System.Windows.Window;
            if (window != null)
            {
                return window;
            }

            // Recursion depth equals the element's depth in the visual tree.
            return GetParentWindow(parent);
        }

        /// <summary>
        /// Invalidates a finished calculation. It redraws the sketch for the current operation type
        /// and hides the results so stale values cannot be read or reported.
        /// </summary>
        private void anyChanges()
        {
            // The flag is cleared first, so further edits, including any raised while redrawing
            // the sketch, return early in the handlers instead of running this again.
            _paskaiciuota = false;

            var ss = sketchCode();
            schema(ss);

            // Disabling the expander also disables the Report button inside it, so the report
            // cannot be built from outdated inputs until Calculate succeeds again.
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        /// <summary>
        /// Static because it is registered directly as a class handler and needs no window
        /// instance.
        /// </summary>
        private static void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Controls.TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Sizes the two expander columns. A column takes the remaining space (Star) only when its
        /// content should grow: the sketch column whenever the sketch is open, and the results
        /// column only when results are open and the sketch is closed. With both open, column 0 is
        /// Star and column 1 is Auto.
        /// </summary>
        private void expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            // The handler can be raised before both expander fields are assigned, so it waits
            // until both exist.
            if (resultsExpander == null || sketchExpander == null)
            {
                return;
            }
            if (resultsExpander.IsExpanded && !sketchExpander.IsExpanded)
            {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
            }
            if (sketchExpander.IsExpanded)
            {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// Draws the initial sketch once the sketch host is loaded, unless a calculation is already
        /// shown.
        /// </summary>
        private void sketch_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_paskaiciuota)
            {
                string sketchFile = sketchCode();
                schema(sketchFile);
            }
        }

        /// <summary>
        /// Loads the sketch named by the code s from the ZendeNia assembly's schemos folder, for
        /// example "LCHX3" gives schemos/LCHX3.xaml, and fills its legend text blocks. Any
        /// exception is swallowed, so a missing or broken resource leaves the sketch area as it was
        /// before the call.
        /// </summary>
        private void schema(string s)
        {
            // Relative pack URI of the form "assembly;component/path". The assembly name is part
            // of the string, so the sketches must stay in that assembly.
            Uri uri = new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative);
            try
            {
                var xmlTextReader = new XmlTextReader(Application.GetResourceStream(uri).Stream);

                var koilo = (Viewbox)XamlReader.Load(xmlTextReader);

                // The loaded Viewbox becomes the only child of the sketch border, replacing any
                // previous sketch.
                sketch.Child = koilo;
                // The legend order depends on the operation type. The three-way valve variant has
                // eleven labels (d0 to d10), with the valve as item 1 and a balancing valve as
                // item 6. Every other type gets ten labels (d0 to d9), with a frequency converter
                // as item 2. Labels come from the third merged resource dictionary, and each is
                // prefixed with its item number.
                if (operationType.SelectedItem == ThreeWayValve)
                {
                    dimensionTyping(koilo, "d0", (string)Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                    dimensionTyping(koilo, "d1", "1." + (string)Application.Current.Resources.MergedDictionaries[2]["ppu3wayValve"]);
                    dimensionTyping(koilo, "d2", "2." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuCircPump"]);
                    dimensionTyping(koilo, "d3", "3." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuThermometer"]);
                    dimensionTyping(koilo, "d4", "4." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBallValve"]);
                    dimensionTyping(koilo, "d5", "5." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                    dimensionTyping(koilo, "d6", "6." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBalancValve"]);
                    dimensionTyping(koilo, "d7", "7." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuAirValve"]);
                    dimensionTyping(koilo, "d8", "8." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuExpansion"]);
                    dimensionTyping(koilo, "d9", "9." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuSafety"]);
                    dimensionTyping(koilo, "d10", "10." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuDrain"]);
                }
                else
                {
                    // This branch covers every selection that is not ThreeWayValve, including the
                    // type that sketchCode maps to the plain "LCHX" sketch.
                    dimensionTyping(koilo, "d0", (string)Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                    dimensionTyping(koilo, "d1", "1." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuCircPump"]);
                    dimensionTyping(koilo, "d2", "2." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuFreqConv"]);
                    dimensionTyping(koilo, "d3", "3." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuThermometer"]);
                    dimensionTyping(koilo, "d4", "4." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBallValve"]);
                    dimensionTyping(koilo, "d5", "5." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                    dimensionTyping(koilo, "d6", "6." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuExpansion"]);
                    dimensionTyping(koilo, "d7", "7." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuAirValve"]);
                    dimensionTyping(koilo, "d8", "8." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuSafety"]);
                    dimensionTyping(koilo, "d9", "9." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuDrain"]);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the content of the TextBlock named textBlockName inside result with a single
        /// Run holding newText. A sketch without that name is left unchanged, which lets the
        /// ten-item legend skip d10.
        /// </summary>
        internal static void dimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            // FindName searches the name scope created when the XAML was loaded. An element with
            // that name that is not a TextBlock makes this cast throw.
            var registerName = (TextBlock)result.FindName(textBlockName);
            if (registerName != null)
            {
                var txt = new Run(newText);
                // Clearing first drops any placeholder text from the XAML, so the label shows only
                // newText.
                registerName.Inlines.Clear();
                registerName.Inlines.Add(txt);
            }
        }

        /// <summary>
        /// Builds a separate copy of the sketch for the printed report, with the same legend as
        /// schema but without catching exceptions. A missing resource therefore stops report
        /// generation. A fresh Viewbox is needed because the on-screen one already has a parent,
        /// and a visual element can have only one.
        /// </summary>
        public Viewbox koiloKodasOutside(string s)
        {
            Uri uri = new Uri("ZendeNia;component/schemos/" + s + ".xaml", UriKind.Relative);

            var xmlTextReader = new XmlTextReader(Application.GetResourceStream(uri).Stream);

            var koilo = (Viewbox)XamlReader.Load(xmlTextReader);
            // Same legend rules as in schema, chosen by the same operationType selection.
            if (operationType.SelectedItem == ThreeWayValve)
            {
                dimensionTyping(koilo, "d0", (string)Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                dimensionTyping(koilo, "d1", "1." + (string)Application.Current.Resources.MergedDictionaries[2]["ppu3wayValve"]);
                dimensionTyping(koilo, "d2", "2." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuCircPump"]);
                dimensionTyping(koilo, "d3", "3." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuThermometer"]);
                dimensionTyping(koilo, "d4", "4." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBallValve"]);
                dimensionTyping(koilo, "d5", "5." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                dimensionTyping(koilo, "d6", "6." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBalancValve"]);
                dimensionTyping(koilo, "d7", "7." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuAirValve"]);
                dimensionTyping(koilo, "d8", "8." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuExpansion"]);
                dimensionTyping(koilo, "d9", "9." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuSafety"]);
                dimensionTyping(koilo, "d10", "10." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuDrain"]);
            }
            else
            {
                dimensionTyping(koilo, "d0", (string)Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                dimensionTyping(koilo, "d1", "1." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuCircPump"]);
                dimensionTyping(koilo, "d2", "2." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuFreqConv"]);
                dimensionTyping(koilo, "d3", "3." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuThermometer"]);
                dimensionTyping(koilo, "d4", "4." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBallValve"]);
                dimensionTyping(koilo, "d5", "5." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                dimensionTyping(koilo, "d6", "6." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuExpansion"]);
                dimensionTyping(koilo, "d7", "7." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuAirValve"]);
                dimensionTyping(koilo, "d8", "8." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuSafety"]);
                dimensionTyping(koilo, "d9", "9." + (string)Application.Current.Resources.MergedDictionaries[2]["ppuDrain"]);
            }
            // Requires a Canvas named "Clip" in the sketch. Every Path directly inside it is drawn
            // in black for the printed page, while nested paths and other shapes keep their
            // colours from the XAML.
            foreach (var va in ((Canvas)koilo.FindName("Clip")).Children.OfType<System.Windows.Shapes.Path>())
            {
                va.Stroke = Brushes.Black;
            }

            return koilo;
        }

        /// <summary>
        /// Builds the sketch resource name from the operation type by comparing the selected item
        /// with the named items. ThreeWayValve gives "LCHX3", FreqInverter gives "LCHXF", and
        /// anything else gives "LCHX".
        /// </summary>
        private string sketchCode()
        {
            StringBuilder sketchString = new StringBuilder();
            sketchString.Append("LCHX");
            // Compares by reference with the ComboBoxItems named in XAML, so the result depends on
            // which item object is selected, not on its text or index.
            if (operationType.SelectedItem == ThreeWayValve)
            {
                sketchString.Append("3");
            }
            else if (operationType.SelectedItem == FreqInverter)
            {
                sketchString.Append("F");
            }
            return sketchString.ToString();
        }

        /// <summary>
        /// Redraws the sketch on every type change. This runs whether or not results are shown; the
        /// class handler separately invalidates results when a calculation exists.
        /// </summary>
        private void operationType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string input = sketchCode();
            schema(input);
        }

        /// <summary>
        /// Validates, parses and runs the calculation, then either shows the results or shows the
        /// calculator's error message and redraws the sketch. The wait cursor is switched to an
        /// arrow before each dialog so the dialog is usable. The finally block resets the cursor on
        /// every path, including the early returns inside try.
        /// </summary>
        private void calculate_Click(object sender, RoutedEventArgs e)
        {
            // OverrideCursor applies to the whole application until it is reset to null.
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // Highlights every empty input in red before returning, so the user sees all
                // missing fields at once.
                var neraTusciuTextBoxu = ivestuDuomenuTikrinimas();
                if (!neraTusciuTextBoxu)
                {
                    var mb = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"],
                        (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"], Left, Top, ActualWidth, ActualHeight, WindowState);
                    mb.Owner = this;
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                    mb.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // Parsing uses the current culture, so the decimal separator must match the system
                // settings. Non-numeric text throws here and is shown as an error below; empty
                // fields are caught by the check above.
                double qq = double.Parse(flowRateCapacityValue.Text);
                double hH1 = double.Parse(hydrPD1Value.Text);
                double hH2 = double.Parse(hydrPD2Value.Text);
                // The selected index is passed as the operation type, so the order of items in
                // operationType must match what DorlaniaPPULCHX expects.
                int operType = operationType.SelectedIndex;
                // Casing is passed as 1 or 0. An unset (null) checkbox counts as no casing.
                int korpusas = withCasingCheck.IsChecked == true ? 1 : 0;

                // Only FormatException is caught below; other exceptions from parsing or from this
                // constructor propagate to the caller.
                var ppu = new DorlaniaPPULCHX(qq, hH1, hH2, korpusas, operType, inspectSide.SelectedIndex);

                // ErrorCode 0 means success. Any other value shows ErrorMessage and leaves apump
                // and the displayed results unchanged.
                if (ppu.ErrorCode == 0)
                {
                    // The report and valve catalogue use this window's last successful calculation.
                    apump = ppu;
                    setResults(ppu);
                    Settings.Default.primeCost = ppu.PrimeCost;
                }
                else
                {
                    var mb = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"],
                        ppu.ErrorMessage, Left, Top, ActualWidth, ActualHeight, WindowState);
                    mb.Owner = this;
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                    mb.ShowDialog();
                    Mouse.OverrideCursor = null;
                    // The sketch is redrawn after an error so it matches the current operation
                    // type.
                    string input = sketchCode();
                    schema(input);
                }

                return;
            }
            catch (FormatException ex)
            {
                // Reached when a field contains text that double.Parse cannot read in the current
                // culture, for example "1.5" on a system that uses a comma as the decimal
                // separator.
                var mb = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"],
                    ex.Message, Left, Top, ActualWidth, ActualHeight, WindowState);
                mb.Owner = this;
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                mb.ShowDialog();
            }
            finally
            {
                // Runs after every path through the try, so the cursor never stays as the wait
                // cursor.
                Mouse.OverrideCursor = null;
            }

        }
        
        /// <summary>
        /// Checks the TextBoxes of both input group boxes. The non-short-circuit &amp; makes sure
        /// the second box is checked, and its empty fields are highlighted, even when the first
        /// already has an empty field.
        /// </summary>
        private bool ivestuDuomenuTikrinimas()
        {
            var neraTusciuTextBoxu = ivestuDuomenuTikrinimas(coilSketchGroupBox);
            var neraTusciuTextBoxuAK = ivestuDuomenuTikrinimas(capacitiesGroupBox);

            return neraTusciuTextBoxu & neraTusciuTextBoxuAK;
        }

        /// <summary>
        /// Expects container.Content to be a Grid. Only TextBoxes that are direct children of that
        /// Grid are checked, so boxes nested in inner panels are skipped.
        /// </summary>
        private bool ivestuDuomenuTikrinimas(System.Windows.Controls.GroupBox container)
        {
            bool neraTusciu = true;

            // Each TextBox is visited even after one is found empty, so every empty box gets its
            // red background.
            foreach (var tb in ((Grid)container.Content).Children.OfType<System.Windows.Controls.TextBox>())
            {
                neraTusciu = tusciuTextBoxuPaieska(neraTusciu, tb);
            }

            return neraTusciu;
        }

        /// <summary>
        /// Marks one TextBox and updates the running result. Once neraTusciu becomes false it can
        /// only stay false. A box that is blank or whitespace but disabled or not visible is not
        /// counted as empty.
        /// </summary>
        private static bool tusciuTextBoxuPaieska(bool neraTusciu, System.Windows.Controls.TextBox tb)
        {
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
            {
                tb.Background = Brushes.Red;
                // Both branches of the conditional yield false, so an empty visible box always
                // makes the result false.
                neraTusciu = (neraTusciu ? false : false);
            }
            else
            {
                // Clearing the local value restores the background from the style instead of
                // fixing a colour, so a corrected box loses its red marking.
                tb.ClearValue(System.Windows.Controls.Control.BackgroundProperty);
            }
            return neraTusciu;
        }

        /// <summary>
        /// Writes the calculation results to the result boxes, opens the results expander and marks
        /// the window as calculated. Values are formatted in the current culture, for example
        /// Authority 0.456 appears as "0.46" with the "0.00" format.
        /// </summary>
        private void setResults(DorlaniaPPULCHX appu)
        {
            PPUCodeResult.Text = appu.PPUCode;
            fluidFlowRate.Text = appu.LiquidVolFlowRate.ToString("0.0");
            secCircPDResult.Text = appu.SecCircuitPD.ToString("0.0");
            safetyOnPDResult.Text = appu.SafetyOnPressure.ToString("0");
            KvsResult.Text = appu.Kvs.ToString("0.0");
            valvePDResult.Text = appu.FinalValvePD.ToString("0.0");
            valveDNvalue.Text = appu.ValveDN.ToString("0");
            authorityResult.Text = appu.Authority.ToString("0.00");
            waterPumpResult.Text = "WILO-" + appu.PumpCodeName;
            pumpTypeResult.Text = appu.PumpType;
            pumpDN.Text = "DN " + appu.PumpDN.ToString("0");
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;
            // OperationType 0 is the only case that shows valve data. For any other type, the
            // valve fields written above are overwritten with "-".
            if (appu.OperationType == 0)
            {
                valveTypeResult.Text = (string)Application.Current.Resources.MergedDictionaries[2]["ppu3wayValve"];
            }
            else
            {
                KvsResult.Text = "-";
                valveTypeResult.Text = "-";
                valvePDResult.Text = "-";
                authorityResult.Text = "-";
                valveDNvalue.Text = "-";
            }
            // The flag is set last, so writing the result boxes above cannot call anyChanges and
            // immediately hide the results that were just shown.
            _paskaiciuota = true;
        }

        /// <summary>
        /// Puts the cursor in the first input field when the window opens.
        /// </summary>
        private void PPULangas_Loaded(object sender, RoutedEventArgs e)
        {
            flowRateCapacityValue.Focus();
        }

        private void reportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Relies on apump from a successful Calculate. The Report button sits inside the
            // results expander, which is only enabled after one. Another window's calculation may
            // have stored its own prime cost since.
            Settings.Default.primeCost = apump.PrimeCost;
            setDocument(apump);

            rp.Show();
        }

        /// <summary>
        /// Each of the three buttons passes a pair of documents, and valveDocument picks one of
        /// them from apump.Kvs, so a calculation must have succeeded before these buttons are used.
        /// </summary>
        private void passportView_Click(object sender, RoutedEventArgs e)
        {
            valveDocument(@"Resources\VVP47_passport.pdf", @"Resources\VVP45_passport.pdf");
        }

        private void actuatorView_Click(object sender, RoutedEventArgs e)
        {
            valveDocument(@"Resources\VVP47_actuator.pdf", @"Resources\VVP45_actuator.pdf");
        }

        private void valveView_Click(object sender, RoutedEventArgs e)
        {
            valveDocument(@"Resources\VVP47_0.25_2.5.pdf", @"Resources\VVP45_4.0_10.pdf");
        }

        /// <summary>
        /// Kvs below 4 opens the small valve's document, anything from 4 up the larger one's. The
        /// PDFs are expected under Resources next to the executable, and the viewer is started by
        /// executable name. They ship as placeholders, remade from 004_RalneTec with
        /// for n in VVP47_0.25_2.5 VVP45_4.0_10 VVP47_passport VVP45_passport VVP47_actuator VVP45_actuator;
        /// do python3 tools/make_placeholder_pdf.py src/Resources/$n.pdf "$n — placeholder"; done
        /// </summary>
        private void valveDocument(string smallValve, string largeValve)
        {
            // Start throws if the viewer executable cannot be found. That exception is not caught
            // here.
            Process prc = new Process();
            prc.StartInfo.FileName = "AcroRd32.exe";
            // The full path is wrapped in quotes so a base directory containing spaces reaches the
            // viewer as one argument. Example: Kvs 2.5 opens the first file of the pair, Kvs 4.0
            // the second.
            prc.StartInfo.Arguments = "\"" + System.AppDomain.CurrentDomain.BaseDirectory + (apump.Kvs < 4 ? smallValve : largeValve) + "\"";
            prc.Start();
        }

        /// <summary>
        /// Report built by the latest setDocument call. exportToPdf writes this document again, so
        /// a report must be generated before exporting.
        /// </summary>
        public FlowDocument flowDocument;
        
        /// <summary>
        /// Builds the printable report: it reads names and notes from settings.xml, lays out a
        /// logo, a price table, a result table, the sketch and a features table on an A4
        /// FlowDocument, writes it to an in-memory XPS package, and creates the Report window over
        /// it. The caller shows rp afterwards.
        /// </summary>
        private void setDocument(DorlaniaPPULCHX pompa)
        {
            // settings.xml must sit next to the executable. FileShare.None blocks other opens of
            // the file while it is being read.
            FileStream fs = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read,
                    FileShare.None);

            var xmlData = new StreamReader(fs).ReadToEnd();
            fs.Close();

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(
                xmlData);
            // Each lookup expects the element path root/report/<key>/value. If an element is
            // missing, the indexer returns null and the later InnerText access throws.
            var reportsName = xmlDoc["root"]["report"]["name"]["value"];
            var notes = xmlDoc["root"]["report"]["notes"]["value"];
            var offer = xmlDoc["root"]["report"]["offer"]["value"];
            var reference = xmlDoc["root"]["report"]["reference"]["value"];
            // A blank author name falls back to the Windows user name. This changes only the
            // loaded XmlDocument, not the file.
            if (string.IsNullOrWhiteSpace(reportsName.InnerText)) reportsName.InnerText = Environment.UserName;

            // The same merged dictionary that supplies the window's labels supplies the report's
            // text, so the report follows the current UI language.
            ResourceDictionary res = Application.Current.Resources.MergedDictionaries[2];
            var threeWay = pompa.OperationType == 0;


            FontFamily fontFamily;
            // Base font size for all three tables. Result row 1 uses this value plus 2.
            int fs14 = 12;
            // Counts the installed font families with the preferred name. A count of exactly 1
            // selects it; otherwise the serif fallback is used.
            var fonts =
                System.Drawing.FontFamily.Families.Select(f => f.Name).Where(f => f == "Calibri")
                    .Count();
            if (fonts == 1)
            {
                fontFamily = new FontFamily("Calibri");
            }
            else
            {
                fontFamily = new FontFamily("Times New Roman");
            }

            // The XPS package lives in memory only and is registered under a fixed pack URI so
            // XpsDocument can resolve its parts.
            var memoryStream = new MemoryStream();
            Package package = Package.Open(memoryStream, FileMode.Create, FileAccess.ReadWrite);
            var packUri = new Uri("pack://InMemoryDocument.xps");

            // Remove any previous content at that URI
            try
            {
                // PackageStore.AddPackage fails if the URI is already registered, so the package
                // from a previous report is removed first. This lets the report be generated more
                // than once in one session.
                PackageStore.RemovePackage(packUri);
            }
            catch (Exception)
            {
                throw;
            }

            PackageStore.AddPackage(packUri, package);
            XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Fast, packUri.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDoc);

            flowDocument = new FlowDocument();
            // A4 size in device-independent units at 96 per inch: 210 mm / 25.4 × 96 ≈ 793.70 and
            // 297 mm / 25.4 × 96 ≈ 1122.52.
            flowDocument.PageWidth = 793.7007874015748;
            flowDocument.PageHeight = 1122.51968503937;
            // Setting the column width to the full page width keeps the document in a single
            // column instead of letting FlowDocument split the text into several columns.
            flowDocument.ColumnWidth = flowDocument.PageWidth;
            // Padding is 72 units (0.75 in) on the left and 28.8 units (0.3 in) on the other
            // sides, leaving 793.70 − 72 − 28.8 ≈ 692.9 units of usable width.
            flowDocument.PagePadding = new Thickness(72, 28.799999999999997, 28.799999999999997, 28.799999999999997);
            var logotipas = new Paragraph();
            logotipas.Margin = new Thickness(0);
            logotipas.TextAlignment = TextAlignment.Right;

            var logo = new InlineUIContainer();
            Canvas koilo = new Canvas();
            Uri uri = new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative);

            var xmlTextReader = new XmlTextReader(Application.GetResourceStream(uri).Stream);


            koilo = (Canvas)XamlReader.Load(xmlTextReader);
            logo.Child = koilo;
            logotipas.Inlines.Add(logo);

            var subtitulas = new Paragraph(new Run(
                    "VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            subtitulas.Margin = new Thickness(0);
            subtitulas.TextAlignment = TextAlignment.Center;
            subtitulas.FontFamily = fontFamily;
            // The fallback font gets a smaller size so the long single-line subtitle still fits
            // the page width.
            if (fontFamily.Source == "Calibri")
            {
                subtitulas.FontSize = 7;
            }
            else
            {
                subtitulas.FontSize = 6;
            }
            subtitulas.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));

            //lentele1
            var lentele1 = new Table();
            lentele1.Margin = new Thickness(0, 7, 0, 0);
            lentele1.FontFamily = fontFamily;
            lentele1.FontSize = fs14;
            lentele1.CellSpacing = 5;
            // Seven fixed columns totalling 655 units, which fits inside the usable width of about
            // 692.9.
            for (var i = 0; i < 7; i++)
            {
                lentele1.Columns.Add(new TableColumn());
            }
            lentele1.Columns[0].Width = new GridLength(105);
            lentele1.Columns[1].Width = new GridLength(135);
            lentele1.Columns[2].Width = new GridLength(115);
            lentele1.Columns[3].Width = new GridLength(75);
            lentele1.Columns[4].Width = new GridLength(120);
            lentele1.Columns[5].Width = new GridLength(55);
            lentele1.Columns[6].Width = new GridLength(50);

            lentele1.RowGroups.Add(new TableRowGroup());
            lentele1.RowGroups[0].Rows.Add(new TableRow());
            var row1 = lentele1.RowGroups[0].Rows[lentele1.RowGroups[0].Rows.Count - 1];
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repOffer"].ToString()))));
            // Cells carry their resource key as Name. Setting Name in code does not register it in
            // a name scope, so the same key can appear on more than one cell, as repPrice and
            // repEuro do below.
            row1.Cells[0].Name = "repOffer";
            row1.Cells[0].TextAlignment = TextAlignment.Right;
            row1.Cells[0].FontWeight = FontWeights.DemiBold;
            row1.Cells.Add(new TableCell(new Paragraph(new Run(offer.InnerText))));
            row1.Cells[1].FontWeight = FontWeights.DemiBold;
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repReference"].ToString()))));
            row1.Cells[2].Name = "repReference";
            row1.Cells[2].TextAlignment = TextAlignment.Right;
            row1.Cells[2].FontWeight = FontWeights.DemiBold;
            row1.Cells.Add(new TableCell(new Paragraph(new Run(reference.InnerText))));
            row1.Cells[3].FontWeight = FontWeights.DemiBold;
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repPrice"].ToString()))));
            row1.Cells[4].Name = "repPrice";
            row1.Cells[4].TextAlignment = TextAlignment.Right;
            // List price is prime cost × koefW × price factor, e.g. 1000 × 1 × 1.2 = 1200; koefW is
            // the licence's factor, 0 while the program is not registered.
            var rr = Settings.Default.primeCost*Settings.Default.koefW*Settings.Default.priceFactor;
            row1.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(rr, 2, MidpointRounding.AwayFromZero).ToString()))));
            row1.Cells.Add(new TableCell(new Paragraph(new Run(res["repEuro"].ToString()))));
            row1.Cells[6].Name = "repEuro";

            // Row 1 layout: notes label, notes text, discount label, discount value, "%". The
            // price-hiding step below refers to these positions.
            lentele1.RowGroups[0].Rows.Add(new TableRow());
            row1 = lentele1.RowGroups[0].Rows[lentele1.RowGroups[0].Rows.Count - 1];
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repNotes"].ToString()))));
            row1.Cells[0].Name = "repNotes";
            row1.Cells[0].TextAlignment = TextAlignment.Right;
            // Line breaks in the notes become spaces, so multi-line notes print as one paragraph.
            var noteStreamline = notes.InnerText.Replace("\r", " ").Replace("\n", " ");
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(noteStreamline))));
            // The notes span three columns and two rows, leaving room for long text beside the
            // discount and final price.
            row1.Cells[1].ColumnSpan = 3;
            row1.Cells[1].RowSpan = 2;
            row1.Cells.Add(new TableCell(new Paragraph(new Run(res["repDiscount"].ToString()))));
            row1.Cells[2].Name = "repDiscount";
            row1.Cells[2].TextAlignment = TextAlignment.Right;
            row1.Cells[2].FontWeight = FontWeights.DemiBold;
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(Settings.Default.discount.ToString()))));
            row1.Cells[3].FontWeight = FontWeights.DemiBold;
            row1.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            row1.Cells[4].FontWeight = FontWeights.DemiBold;

            lentele1.RowGroups[0].Rows.Add(new TableRow());
            row1 = lentele1.RowGroups[0].Rows[lentele1.RowGroups[0].Rows.Count - 1];
            row1.Cells.Add(new TableCell());
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repPrice"].ToString()))));
            row1.Cells[1].Name = "repPrice";
            row1.Cells[1].TextAlignment = TextAlignment.Right;
            row1.Cells[1].FontWeight = FontWeights.DemiBold;
            // Applies the discount percentage to the list price. Example: 1200 with a 10 %
            // discount gives 1200 × 0.01 × 90 = 1080, rounded to two decimals away from zero.
            rr *= 0.01*(100 - Settings.Default.discount);
            row1.Cells.Add(
                new TableCell(new Paragraph(new Run(Math.Round(rr, 2, MidpointRounding.AwayFromZero).ToString()))));
            row1.Cells[2].FontWeight = FontWeights.DemiBold;
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repEuro"].ToString()))));
            row1.Cells[3].Name = "repEuro";
            row1.Cells[3].FontWeight = FontWeights.DemiBold;
            // Unless showPrice is "yes" (case-insensitive), the list price (row 0, cell 5), the
            // discount value (row 1, cell 3) and the final price (row 2, cell 2) are emptied. The
            // labels and currency cells stay. These indexes must change if cells are added or
            // removed in rows 0 to 2.
            if (xmlDoc["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
            {
                lentele1.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                lentele1.RowGroups[0].Rows[1].Cells[3].Blocks.Clear();
                lentele1.RowGroups[0].Rows[2].Cells[2].Blocks.Clear();
            }
            
            // Row 3 is added after the price check so the fixed indexes above still point to the
            // price rows.
            lentele1.RowGroups[0].Rows.Add(new TableRow());
            row1 = lentele1.RowGroups[0].Rows[lentele1.RowGroups[0].Rows.Count - 1];
            lentele1.RowGroups[0].Rows[3].FontWeight = FontWeights.Normal;
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repWorkOut"].ToString()))));
            row1.Cells[0].Name = "repWorkOut";
            row1.Cells[0].TextAlignment = TextAlignment.Right;
            row1.Cells.Add(new TableCell(new Paragraph(new Run(reportsName.InnerText))));
            // A fixed document number followed by today's date in the current culture's short
            // format.
            row1.Cells.Add(new TableCell(new Paragraph(new Run("00001"))));
            row1.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            row1.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repRelease"].ToString()))));
            row1.Cells[4].Name = "repRelease";
            row1.Cells[4].TextAlignment = TextAlignment.Right;
            // The release cell shows the running assembly's version and spans the last two
            // columns.
            row1.Cells.Add(
                new TableCell(
                    new Paragraph(
                        new Run(
                            System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()))));
            row1.Cells[5].ColumnSpan = 2;

            // Result table with four columns totalling 670 units. It lists the unit code, the
            // working mode, any warning, the hydraulic values, and the valve rows for the
            // three-way case.
            var lentele2 = new Table();
            lentele2.Margin = new Thickness(0);
            lentele2.FontFamily = fontFamily;
            lentele2.FontSize = fs14;
            lentele2.CellSpacing = 5;
            for (var i = 0; i < 4; i++)
            {
                lentele2.Columns.Add(new TableColumn());
            }
            lentele2.Columns[0].Width = new GridLength(270);
            lentele2.Columns[1].Width = new GridLength(200);
            lentele2.Columns[2].Width = new GridLength(50);
            lentele2.Columns[3].Width = new GridLength(150);

            lentele2.RowGroups.Add(new TableRowGroup());
            lentele2.RowGroups[0].Rows.Add(new TableRow());
            var row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.FontWeight = FontWeights.DemiBold;
            // The unit code row is bold and two points larger than the rest, and is centred across
            // the first three columns.
            row2.FontSize = fs14 + 2;
            row2.Cells.Add(new TableCell(new Paragraph(new Run(pompa.PPUCode))));
            row2.Cells[0].ColumnSpan = 3;
            row2.Cells[0].TextAlignment = TextAlignment.Center;

            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell(new Paragraph(new Run(res["repRegime"].ToString()))));
            row2.Cells[0].Name = "repRegime";
            row2.Cells[0].TextAlignment = TextAlignment.Right;
            row2.Cells.Add(new TableCell());
            row2.Cells[1].Blocks.Add(new Paragraph(
                new Run(res["repHeatRecovery"].ToString())));
            row2.Cells[1].Name = "repHeatRecovery";
            row2.Cells[1].TextAlignment = TextAlignment.Left;

            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell());
            row2.Cells[0].ColumnSpan = 4;
            // This row is always added, empty when there is no warning, so the following rows keep
            // their positions.
            if (pompa.WarningMessage != null)
            {
                row2.Cells[0].Blocks.Add(new Paragraph(new Run(pompa.WarningMessage)));
                row2.Cells[0].Foreground = Brushes.Red;
            }

            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repLiqFlowRate"].ToString()))));
            row2.Cells[0].Name = "repLiqFlowRate";
            row2.Cells.Add(new TableCell());
            // The report rounds differently from the screen, and always away from zero: flow rate
            // to whole numbers here, authority to one decimal below. For example, Authority 0.456
            // shows as 0.46 on screen but 0.5 in the report, and 2.5 rounds to 3.
            row2.Cells[1].Blocks.Add(new Paragraph(
                new Run(
                    Math.Round(pompa.LiquidVolFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            row2.Cells[1].TextAlignment = TextAlignment.Right;
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repLiqFlowDimens"].ToString()))));
            row2.Cells[2].Name = "repLiqFlowDimens";

            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repLoopPressLoss"].ToString()))));
            row2.Cells[0].Name = "repLoopPressLoss";
            row2.Cells.Add(new TableCell());
            row2.Cells[1].Blocks.Add(new Paragraph(
                new Run(Math.Round(pompa.SecCircuitPD, 1, MidpointRounding.AwayFromZero).ToString())));
            row2.Cells[1].TextAlignment = TextAlignment.Right;
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repLiqPDDimens"].ToString()))));
            row2.Cells[2].Name = "repLiqPDDimens";

            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repSafetyOnPD"].ToString()))));
            row2.Cells[0].Name = "repSafetyOnPD";
            row2.Cells.Add(new TableCell());
            row2.Cells[1].Blocks.Add(new Paragraph(
                new Run(Math.Round(pompa.SafetyOnPressure, 1, MidpointRounding.AwayFromZero).ToString())));
            row2.Cells[1].TextAlignment = TextAlignment.Right;
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repLiqPDDimens"].ToString()))));
            row2.Cells[2].Name = "repLiqPDDimens";

            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["pumpDN"].ToString()))));
            row2.Cells[0].Name = "pumpDN";
            row2.Cells.Add(new TableCell());
            row2.Cells[1].Blocks.Add(new Paragraph(
                new Run("DN " + pompa.PumpDN.ToString("0"))));
            row2.Cells[1].TextAlignment = TextAlignment.Right;

            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["inspSide"].ToString()))));
            row2.Cells[0].Name = "inspSide";
            row2.Cells.Add(new TableCell());
            row2.Cells[1].Blocks.Add(new Paragraph(
                new Run(pompa.InspSide)));
            row2.Cells[1].TextAlignment = TextAlignment.Right;

            // The Kvs, valve type, valve pressure drop and authority rows appear only for
            // OperationType 0, which matches the "-" placeholders that setResults shows for other
            // types.
            if (threeWay)
            {
                lentele2.RowGroups[0].Rows.Add(new TableRow());
                row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
                row2.Cells.Add(new TableCell(
                    new Paragraph(new Run("Kvs"))));
                row2.Cells.Add(new TableCell());
                row2.Cells[1].Blocks.Add(new Paragraph(
                    new Run(Math.Round(pompa.Kvs, 2, MidpointRounding.AwayFromZero).ToString())));
                row2.Cells[1].TextAlignment = TextAlignment.Right;
                row2.Cells.Add(new TableCell(
                    new Paragraph(new Run(res["repAirFlowDimens"].ToString()))));
                row2.Cells[2].Name = "repAirFlowDimens";

                lentele2.RowGroups[0].Rows.Add(new TableRow());
                row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
                row2.Cells.Add(new TableCell(
                    new Paragraph(new Run(res["valveType"].ToString()))));
                row2.Cells[0].Name = "valveType";
                row2.Cells.Add(new TableCell());
                row2.Cells[1].Blocks.Add(new Paragraph(
                    new Run(res["ppu3wayValve"].ToString())));
                row2.Cells[1].TextAlignment = TextAlignment.Right;
                row2.Cells[1].Name = "ppu3wayValve";

                lentele2.RowGroups[0].Rows.Add(new TableRow());
                row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
                row2.Cells.Add(new TableCell(
                    new Paragraph(new Run(res["repValvePD"].ToString()))));
                row2.Cells[0].Name = "repValvePD";
                row2.Cells.Add(new TableCell());
                row2.Cells[1].Blocks.Add(new Paragraph(
                    new Run(Math.Round(pompa.FinalValvePD, 0, MidpointRounding.AwayFromZero).ToString())));
                row2.Cells[1].TextAlignment = TextAlignment.Right;
                row2.Cells.Add(new TableCell(
                    new Paragraph(new Run(res["repLiqPDDimens"].ToString()))));
                row2.Cells[2].Name = "repLiqPDDimens";

                lentele2.RowGroups[0].Rows.Add(new TableRow());
                row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
                row2.Cells.Add(new TableCell(
                    new Paragraph(new Run(res["valveAuthority"].ToString()))));
                row2.Cells[0].Name = "valveAuthority";
                row2.Cells.Add(new TableCell());
                row2.Cells[1].Blocks.Add(new Paragraph(
                    new Run(Math.Round(pompa.Authority, 1, MidpointRounding.AwayFromZero).ToString())));
                row2.Cells[1].TextAlignment = TextAlignment.Right;
            }
            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["waterPumpName"].ToString()))));
            row2.Cells[0].Name = "waterPumpName";
            row2.Cells.Add(new TableCell());
            row2.Cells[1].Blocks.Add(new Paragraph(
                new Run(pompa.PumpCodeName)));
            row2.Cells[1].TextAlignment = TextAlignment.Right;

            lentele2.RowGroups[0].Rows.Add(new TableRow());
            row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
            row2.Cells.Add(new TableCell(
                new Paragraph(new Run(res["waterPumpType"].ToString()))));
            row2.Cells[0].Name = "waterPumpType";
            row2.Cells.Add(new TableCell());
            row2.Cells[1].Blocks.Add(new Paragraph(
                new Run(pompa.PumpType)));
            row2.Cells[1].TextAlignment = TextAlignment.Right;

            // The valve DN row follows the same three-way rule as the valve rows above, and comes
            // after the pump rows.
            if (threeWay)
            {
                lentele2.RowGroups[0].Rows.Add(new TableRow());
                row2 = lentele2.RowGroups[0].Rows[lentele2.RowGroups[0].Rows.Count - 1];
                row2.Cells.Add(new TableCell(
                    new Paragraph(new Run(res["valveDN"].ToString()))));
                row2.Cells[0].Name = "valveDN";
                row2.Cells.Add(new TableCell());
                row2.Cells[1].Blocks.Add(new Paragraph(
                    new Run(pompa.ValveDN.ToString("0"))));
                row2.Cells[1].TextAlignment = TextAlignment.Right;
            }
            //skechas

            var sketchBlock = new Paragraph();
            // The paragraph's Name is set like the cell names, to the key
            // "PPULCHXsketchToTranslate".
            sketchBlock.Name = "PPULCHXsketchToTranslate";
            sketchBlock.Margin = new Thickness(0);
            sketchBlock.TextAlignment = TextAlignment.Center;
            var sketchUI = new InlineUIContainer();
            // Uses the current operation type's sketch. Any exception from koiloKodasOutside, such
            // as a missing resource or no Clip canvas, stops the report before the Report window
            // is created.
            var skecth = koiloKodasOutside(sketchCode());
            // The 675 × 450 limit keeps the sketch inside the usable width of about 692.9 units
            // while preserving its aspect ratio through the Viewbox.
            skecth.MaxWidth = 675;
            skecth.MaxHeight = 450;
            sketchUI.Child = skecth;
            sketchBlock.Inlines.Add(sketchUI);

            //lentele3
            var lentele3 = new Table();
            // Features table with six columns totalling 650 units: a label and value on the left,
            // then a label, value, unit and optional note on the right.
            lentele3.Margin = new Thickness(0);
            lentele3.FontFamily = fontFamily;
            lentele3.FontSize = fs14;
            lentele3.CellSpacing = 5;
            for (var i = 0; i < 6; i++)
            {
                lentele3.Columns.Add(new TableColumn());
            }
            lentele3.Columns[0].Width = new GridLength(110);
            lentele3.Columns[1].Width = new GridLength(175);
            lentele3.Columns[2].Width = new GridLength(170);
            lentele3.Columns[3].Width = new GridLength(45);
            lentele3.Columns[4].Width = new GridLength(40);
            lentele3.Columns[5].Width = new GridLength(110);

            lentele3.RowGroups.Add(new TableRowGroup());
            lentele3.RowGroups[0].Rows.Add(new TableRow());
            var row3 = lentele3.RowGroups[0].Rows[lentele3.RowGroups[0].Rows.Count - 1];
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repConnections"].ToString()))));
            row3.Cells[0].Name = "repConnections";
            row3.Cells[0].TextAlignment = TextAlignment.Right;
            row3.Cells.Add(new TableCell());
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repTechnFeatures"].ToString()))));
            row3.Cells[2].Name = "repTechnFeatures";
            row3.Cells[2].TextAlignment = TextAlignment.Right;

            lentele3.RowGroups[0].Rows.Add(new TableRow());
            row3 = lentele3.RowGroups[0].Rows[lentele3.RowGroups[0].Rows.Count - 1];
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repInlet"].ToString()))));
            row3.Cells[0].Name = "repInlet";
            row3.Cells[0].TextAlignment = TextAlignment.Right;
            // Inlet and outlet show the same thread designation with the calculator's
            // ConnectionSize.
            var repInlet = "thread EN10226 " + pompa.ConnectionSize;
            var repOutlet = "thread EN10226 " + pompa.ConnectionSize;
            row3.Cells.Add(new TableCell(new Paragraph(new Run(repInlet))));
            row3.Cells[1].FontWeight = FontWeights.DemiBold;
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repWeight"].ToString()))));
            row3.Cells[2].Name = "repWeight";
            row3.Cells[2].TextAlignment = TextAlignment.Right;
            // The weight and internal volume values are empty strings, so only their labels and
            // units print.
            row3.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            row3.Cells[3].TextAlignment = TextAlignment.Right;
            row3.Cells[3].FontWeight = FontWeights.DemiBold;
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repWeightDimens"].ToString()))));
            row3.Cells[4].Name = "repWeightDimens";

            lentele3.RowGroups[0].Rows.Add(new TableRow());
            row3 = lentele3.RowGroups[0].Rows[lentele3.RowGroups[0].Rows.Count - 1];
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repOutlet"].ToString()))));
            row3.Cells[0].Name = "repOutlet";
            row3.Cells[0].TextAlignment = TextAlignment.Right;
            row3.Cells.Add(new TableCell(new Paragraph(new Run(repOutlet))));
            row3.Cells[1].FontWeight = FontWeights.DemiBold;
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repIntVolume"].ToString()))));
            row3.Cells[2].Name = "repIntVolume";
            row3.Cells[2].TextAlignment = TextAlignment.Right;
            row3.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            row3.Cells[3].TextAlignment = TextAlignment.Right;
            row3.Cells[3].FontWeight = FontWeights.DemiBold;
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repIntVolumeDimens"].ToString()))));
            row3.Cells[4].Name = "repIntVolumeDimens";

            lentele3.RowGroups[0].Rows.Add(new TableRow());
            row3 = lentele3.RowGroups[0].Rows[lentele3.RowGroups[0].Rows.Count - 1];
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repMaterials"].ToString()))));
            row3.Cells[0].Name = "repMaterials";
            row3.Cells[0].TextAlignment = TextAlignment.Right;
            row3.Cells.Add(new TableCell());

            lentele3.RowGroups[0].Rows.Add(new TableRow());
            row3 = lentele3.RowGroups[0].Rows[lentele3.RowGroups[0].Rows.Count - 1];
            row3.Cells.Add(new TableCell());
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repSteelPipe"].ToString()))));
            row3.Cells[1].Name = "repSteelPipe";
            row3.Cells.Add(new TableCell(new Paragraph(new Run(res["repMaxAllPress"].ToString()))));
            row3.Cells[2].Name = "repMaxAllPress";
            row3.Cells[2].TextAlignment = TextAlignment.Right;
            row3.Cells.Add(new TableCell(new Paragraph(new Run("21"))));
            row3.Cells[3].TextAlignment = TextAlignment.Right;
            row3.Cells[3].FontWeight = FontWeights.DemiBold;
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repMaxAllPressDimens"].ToString()))));
            row3.Cells[4].Name = "repMaxAllPressDimens";
            row3.Cells.Add(new TableCell(new Paragraph(new Run("PED 97/23/CE"))));

            lentele3.RowGroups[0].Rows.Add(new TableRow());
            row3 = lentele3.RowGroups[0].Rows[lentele3.RowGroups[0].Rows.Count - 1];
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repCasingYesNo"].ToString()))));
            row3.Cells[0].Name = "repCasingYesNo";
            row3.Cells[0].TextAlignment = TextAlignment.Right;
            // Casing text is picked from the calculation result, not from the checkbox, so it
            // matches the values used for the rest of the report.
            if (pompa.WithCasing)
            {
                row3.Cells.Add(new TableCell(
                    new Paragraph(new Run(res["repCasingYes"].ToString()))));
                row3.Cells[1].Name = "repCasingYes";
            }
            else
            {
                row3.Cells.Add(new TableCell(
                    new Paragraph(new Run(res["repCasingNo"].ToString()))));
                row3.Cells[1].Name = "repCasingNo";
            }
            row3.Cells.Add(new TableCell(new Paragraph(new Run(res["repMinMaxTemp"].ToString()))));
            row3.Cells[2].Name = "repMinMaxTemp";
            row3.Cells[2].TextAlignment = TextAlignment.Right;
            row3.Cells.Add(new TableCell(new Paragraph(new Run("-21 / 130"))));
            row3.Cells[3].TextAlignment = TextAlignment.Right;
            row3.Cells[3].FontWeight = FontWeights.DemiBold;
            row3.Cells.Add(new TableCell(new Paragraph(new Run("°C"))));

            lentele3.RowGroups[0].Rows.Add(new TableRow());
            row3 = lentele3.RowGroups[0].Rows[lentele3.RowGroups[0].Rows.Count - 1];
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run(res["repPowerSupply"].ToString()))));
            row3.Cells[0].Name = "repPowerSupply";
            row3.Cells[0].TextAlignment = TextAlignment.Right;
            row3.Cells.Add(new TableCell(
                new Paragraph(new Run("3~ 400 V (pump 0.55 kW)"))));

            //skyrelis
            Paragraph line1 = new Paragraph();
            // Each separator is an empty paragraph with only a 1-unit bottom border. Font size 1
            // keeps its line height near zero, so only the rule is visible. Three separate objects
            // are needed because a Block can belong to only one collection.
            line1.Margin = new Thickness(0, 5, 0, 5);
            line1.Padding = new Thickness(0);
            line1.BorderThickness = new Thickness(0, 0, 0, 1);
            line1.BorderBrush = System.Windows.Media.Brushes.Black;
            line1.FontSize = 1;

            Paragraph line2 = new Paragraph();
            line2.Margin = new Thickness(0, 5, 0, 5);
            line2.Padding = new Thickness(0);
            line2.BorderThickness = new Thickness(0, 0, 0, 1);
            line2.BorderBrush = System.Windows.Media.Brushes.Black;
            line2.FontSize = 1;

            Paragraph line3 = new Paragraph();
            line3.Margin = new Thickness(0, 5, 0, 5);
            line3.Padding = new Thickness(0);
            line3.BorderThickness = new Thickness(0, 0, 0, 1);
            line3.BorderBrush = System.Windows.Media.Brushes.Black;
            line3.FontSize = 1;

            // Blocks are added in page order: logo, subtitle, price table, rule, results, rule,
            // sketch, rule, features.
            flowDocument.Blocks.Add(logotipas);
            flowDocument.Blocks.Add(subtitulas);
            flowDocument.Blocks.Add(lentele1);
            flowDocument.Blocks.Add(line1);
            flowDocument.Blocks.Add(lentele2);
            flowDocument.Blocks.Add(line2);
            flowDocument.Blocks.Add(sketchBlock);
            flowDocument.Blocks.Add(line3);
            flowDocument.Blocks.Add(lentele3);

            // Write the XPS document
            writer.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
            // Report receives the XPS document before it is closed, along with the FlowDocument
            // and this window as owner. The previous rp is replaced.
            rp = new Report(xpsDoc, flowDocument, this);
            // Closing the XpsDocument finishes writing the package. The package stays registered
            // in PackageStore until the next report removes it.
            xpsDoc.Close();                
        }

        /// <summary>
        /// Serializes the given document object to a XAML string with XamlWriter.
        /// </summary>
        public static string getDocumentAsXaml(IDocumentPaginatorSource flowDocument)
        {
            string _XAML = XamlWriter.Save(flowDocument);
            return _XAML;
        }

        /// <summary>
        /// Saves the current flowDocument as a PDF chosen by the user, then opens the file with its
        /// associated program. A cancelled dialog does nothing.
        /// </summary>
        private void exportToPdf(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
            dlg.DefaultExt = "pdf";
            dlg.AddExtension = true;
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                // A second, unregistered in-memory XPS package is written from the same
                // FlowDocument because the converter reads an XPS stream, not a FlowDocument.
                MemoryStream ms1 = new MemoryStream();
                Package package1 = Package.Open(ms1, FileMode.Create, FileAccess.ReadWrite);
                XpsDocument xpsDoc1 = new XpsDocument(package1);
                XpsDocumentWriter writer1 = XpsDocument.CreateXpsDocumentWriter(xpsDoc1);
                writer1.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
                // Both the document and the package are closed before conversion so the stream
                // holds a complete XPS package.
                xpsDoc1.Close();
                package1.Close();

                // PdfSharp.Xps reads the XPS package from the stream and converts it to a PDF at
                // the chosen path.
                PdfSharp.Xps.XpsModel.XpsDocument xpsDoc = PdfSharp.Xps.XpsModel.XpsDocument.Open(ms1);
                // Both branches convert the document. The second one first forces a .pdf
                // extension, for example "offer.txt" saved under "All Files" becomes "offer.pdf".
                if (Path.GetExtension(dlg.FileName).ToLower() == ".pdf")
                {
                    PdfSharp.Xps.XpsConverter.Convert(xpsDoc, dlg.FileName, 0);
                }
                else
                {
                    dlg.FileName = Path.ChangeExtension(dlg.FileName, "pdf");
                    PdfSharp.Xps.XpsConverter.Convert(xpsDoc, dlg.FileName, 0);
                }
                // Opens the saved PDF with whatever program the shell associates with it.
                Process.Start(dlg.FileName);
            }
        }

        /// <summary>
        /// Hides the toolbar's overflow area and removes the margin around its main panel by
        /// looking up named parts of the applied template. Templates without these parts are left
        /// as they are. Running on Loaded ensures the template has been applied.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            var toolBar = sender as ToolBar;
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// Depth-first search for a visual descendant whose Name equals name. Each child is checked
        /// before its own subtree and before its later siblings, so a match deep under child 0 wins
        /// over child 1 with the same name. Returns null when nothing matches.
        /// </summary>
        T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        { 
            var strings = new string[1000]; 
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                strings[i] = controlName;
                // A name match that is not of type T makes this call return null, and the caller
                // then continues with its next child.
                if (controlName == name)
                {
                    return child as T;
                }
                T result = FindVisualChildByName<T>(child, name);

                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Opens a saved .acoil project and hands its path to StartWindow.ReadWindowsType, then
        /// closes this window. The close triggers PPULCHXLangas_Closed, which saves this window's
        /// inputs.
        /// </summary>
        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            var openfileDialog = new OpenFileDialog() { Filter = "ZendeNia Files|*.acoil"};
            openfileDialog.Title = "Open ZendeNia project";
            // The empty-name check guards against a dialog result of true with no selected file.
            if (openfileDialog.ShowDialog() == true && openfileDialog.FileName != string.Empty)
            {
                StartWindow.ReadWindowsType(openfileDialog.FileName);
                Close();
            }
        }

        /// <summary>
        /// Saves the current inputs to a user-chosen .acoil file, overwriting it if it exists.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog() { Filter = "ZendeNia Files|*.acoil"};
            saveFileDialog.Title = "Save ZendeNia project";
            if (saveFileDialog.ShowDialog() == true && saveFileDialog.FileName != string.Empty)
            {
                IssaugomFaila(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Stores the three input texts exactly as typed, the two combo box indexes and the casing
        /// flag. Results are not saved; they are recalculated after loading.
        /// </summary>
        private void IssaugomFaila(string filename)
        {
            // The texts are saved with the current culture's decimal separator. NuskaitomFaila
            // converts either separator back when loading.
            var failoTurinys = new PPULCHXToolSaver(flowRateCapacityValue.Text, hydrPD1Value.Text,
                hydrPD2Value.Text, operationType.SelectedIndex, inspectSide.SelectedIndex, withCasingCheck.IsChecked == true);

            // NetDataContractSerializer writes .NET type names into the file. NuskaitomFaila's
            // binder relies on them to accept only PPULCHXToolSaver.
            var serializer = new NetDataContractSerializer();
            // File.Create replaces an existing file and fails if the folder does not exist.
            using (var stts = File.Create(filename))
            {
                serializer.WriteObject(stts, failoTurinys);
            }
        }
        
        /// <summary>
        /// Loads inputs from an .acoil file into the controls. A missing file does nothing. Any
        /// exception while reading or applying the values is swallowed, leaving controls set up to
        /// the failing step unchanged afterwards.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            if (File.Exists(failas))
            {
                try
                {
                    var serializer = new NetDataContractSerializer();
                    // The binder restricts deserialization to PPULCHXToolSaver. Any other type
                    // name in the stream throws, and the catch below swallows it.
                    serializer.Binder = new ToolSaverBinder();
                    PPULCHXToolSaver itemsSource;
                    using (var stts = File.OpenRead(failas))
                    {
                        itemsSource = (PPULCHXToolSaver)serializer.ReadObject(stts);
                    }

                    // Both comma and dot become the current decimal separator, so "1,5" saved on
                    // one system loads as "1.5" on a system that uses a dot.
                    flowRateCapacityValue.Text = itemsSource.FlowRateValue.Replace(",",
                        NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".",
                            NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    hydrPD1Value.Text = itemsSource.HydrPD1.Replace(",",
                        NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".",
                            NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    hydrPD2Value.Text = itemsSource.HydrPD2.Replace(",",
                        NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".",
                            NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    // Setting the index raises SelectionChanged, which redraws the sketch and, if
                    // results are shown, invalidates them through the class handler. Changing the
                    // texts above does the same for results.
                    operationType.SelectedIndex = itemsSource.OperType;
                    inspectSide.SelectedIndex = itemsSource.InspectionSide;
                    withCasingCheck.IsChecked = itemsSource.WithCasing;
                }
                catch (Exception)
                {
                }
                
            }
        }

        /// <summary>
        /// Binder that maps only the full name of PPULCHXToolSaver to its type. The assembly name
        /// is ignored, so files written by another build of the assembly still load.
        /// </summary>
        private sealed class ToolSaverBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(PPULCHXToolSaver).FullName)
                {
                    return typeof(PPULCHXToolSaver);
                }
                // The exception message is the rejected type name.
                throw new SerializationException(typeName);
            }
        }

        private void help_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens a new start window and marks it as main. This window stays open.
        /// </summary>
        private void NewBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Window sw = new StartWindow();
            SetIsMainWindow(sw, true);
            sw.Show();
        }

        /// <summary>
        /// Saves the inputs on every close to last/pl.acoil under the executable's folder.
        /// File.Create does not create that folder, so it must already exist.
        /// </summary>
        private void PPULCHXLangas_Closed(object sender, EventArgs e)
        {
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/pl.acoil");
        }
    }
}
