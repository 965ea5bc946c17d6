using System;
using System.Windows;
using System.Windows.Controls;
using CalcCoil;

namespace RalneTec
{
    /// <summary>
    /// Prices a coil from its build data alone, through the PriceCalculation of its calculator.
    /// </summary>
    public partial class PriceCalculator : Elysium.Controls.Window
    {
        // Header outside diameters in mm, and the evaporator's distributor inlets in mm (½" to 1⅛").
        static readonly double[] headers = { 22, 28, 35, 42, 54, 64, 76.1, 88.9 };
        static readonly double[] distributors = { 12.7, 15.875, 19.05, 22.225, 28.575 };

        public PriceCalculator()
        {
            InitializeComponent();
            var s1 = Application.Current.Resources.MergedDictionaries[2];
            coilCodeLabel.Text = (string)s1["coilCode"];
            weightLabel.Text = s1["repWeight"] + ", " + s1["repWeightDimens"];
            priceLabel.Text = s1["repPrice"] + ", " + s1["repEuro"];
            outletValue.ItemsSource = headers;
            outletValue.SelectedIndex = 1;
            coilKind.SelectedIndex = 0;
        }

        /// <summary>
        /// The tube bank has no fins; the water coils take one connection, the refrigerant coils an
        /// inlet (the evaporator's distributor) and an outlet header.
        /// </summary>
        private void coilKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool refrigerant = coilKind.SelectedIndex >= 2;
            finPitchValue.IsEnabled = foilType.IsEnabled = coilKind.SelectedIndex != 1;
            coilConnection.IsEnabled = !refrigerant;
            inletValue.IsEnabled = outletValue.IsEnabled = refrigerant;
            inletValue.ItemsSource = coilKind.SelectedIndex == 2 ? distributors : headers;
            inletValue.SelectedIndex = 1;
            coilCodeResult.Text = weightResult.Text = priceResult.Text = string.Empty;
        }

        private void calculate_Click(object sender, RoutedEventArgs e)
        {
            var s1 = Application.Current.Resources.MergedDictionaries[2];
            int length, height, rows, circuits;
            if (!int.TryParse(coilLengthValue.Text, out length) || !int.TryParse(coilHeightValue.Text, out height) ||
                !int.TryParse(rowsValue.Text, out rows) || !int.TryParse(circuitsValue.Text, out circuits))
            {
                showError((string)s1["error"], (string)s1["emptyFields"]);
                return;
            }

            var coil = CoilPrice.Calculate(coilKind.SelectedIndex, height, coilHeightType.SelectedIndex, length, coilLengthType.SelectedIndex,
                rows, circuits, CommonCoilCalculation.FinPitches[finPitchValue.SelectedIndex, 1], coilTypeValue.SelectedIndex,
                geometryType.SelectedIndex, foilType.SelectedIndex, CommonCoilCalculation.ConnectionSizes[coilConnection.SelectedIndex, 1],
                (double)inletValue.SelectedItem, (double)outletValue.SelectedItem);
            if (coil.error != 0)
            {
                coilCodeResult.Text = weightResult.Text = priceResult.Text = string.Empty;
                showError((string)s1["error"], coil.message);
                return;
            }

            coilCodeResult.Text = coil.code;
            weightResult.Text = coil.weight.ToString("0.0");
            // As the reports price it: prime cost × koefW × priceFactor, less the discount in
            // percent. koefW is the licence's factor, 0 while the program is not registered.
            double kaina = (double)coil.primeCost * Properties.Settings.Default.koefW * Properties.Settings.Default.priceFactor;
            kaina *= 0.01 * (100 - Properties.Settings.Default.discount);
            priceResult.Text = Math.Round(kaina, 2, MidpointRounding.AwayFromZero).ToString();
        }

        private void showError(string title, string message)
        {
            var errorWindow = new MessageDialog(title, message, Left, Top, ActualWidth, ActualHeight, WindowState);
            errorWindow.Owner = this;
            errorWindow.ShowDialog();
        }
    }

    /// <summary>
    /// The window's price path, apart from WPF: makes the coil of the kind from its build data and
    /// prices it through its PriceCalculation. The constructors' thermal inputs stay at their
    /// defaults, but the water coils' constructors refuse a fluid at or below freezing, so they get
    /// 80 °C water, which the price does not read.
    /// </summary>
    public static class CoilPrice
    {
        /// <param name="kind">0 water coil, 1 tube bank, 2 evaporator, 3 condenser</param>
        /// <param name="connection">Connection size in inches (water coil, tube bank)</param>
        /// <param name="inlet">Inlet header, for the evaporator its distributor, outside diameter in mm</param>
        /// <param name="outlet">Outlet header outside diameter in mm</param>
        public static (int error, string message, string code, double weight, decimal primeCost) Calculate(int kind,
            int height, int heightType, int length, int lengthType, int rows, int circuits, double finPitch,
            int coilType, int geometry, int foil, double connection, double inlet, double outlet)
        {
            switch (kind)
            {
                case 0:
                    var wc = new DorlaniaWaterCoil(height, heightType, length, lengthType, finPitch, 0, outParameterValue: rows,
                        outParameterType: 2, waterIn: 80, fluidOutParameterType: 1, circuitsNumber: circuits,
                        connectSize: connection, geomType: geometry, coilType: coilType, foilType: foil);
                    if (wc.ErrorCode == 0) wc.PriceCalculation(wc);
                    return (wc.ErrorCode, wc.ErrorMessage, wc.coilNomenclature, wc.weight, wc.price);
                case 1:
                    var tb = new DorlaniaTubeBankCoil(height, heightType, length, lengthType, outParameterValue: rows,
                        outParameterType: 2, waterIn: 80, fluidOutParameterType: 1, circuitsNumber: circuits,
                        connectSize: connection, geomType: geometry, coilType: coilType);
                    if (tb.ErrorCode == 0) tb.PriceCalculation(tb);
                    return (tb.ErrorCode, tb.ErrorMessage, tb.coilNomenclature, tb.weight, tb.price);
                case 2:
                    var ec = new DorlaniaEvaporatorCoil(height, heightType, length, lengthType, finPitch, 0, outParameterValue: rows,
                        outParameterType: 2, circuitsNumber: circuits, geomType: geometry, coilType: coilType, foilType: foil);
                    if (ec.ErrorCode == 0) ec.PriceCalculation(ec, new[] { inlet }, new[] { outlet });
                    return (ec.ErrorCode, ec.ErrorMessage, ec.coilNomenclature, ec.weight, ec.price);
                default:
                    var cc = new DorlaniaCondenserCoil(height, heightType, length, lengthType, finPitch, 0, outParameterValue: rows,
                        outParameterType: 2, circuitsNumber: circuits, geomType: geometry, coilType: coilType, foilType: foil);
                    if (cc.ErrorCode == 0) cc.PriceCalculation(cc, new[] { inlet }, new[] { outlet });
                    return (cc.ErrorCode, cc.ErrorMessage, cc.coilNomenclature, cc.weight, cc.price);
            }
        }
    }
}
