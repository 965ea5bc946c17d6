using CalcCoil;
using RalneTec;
using Xunit;

// The price calculator's path, CoilPrice.Calculate, as PriceCalculator.calculate_Click calls it:
// kind 0 water coil, 1 tube bank, 2 evaporator, 3 condenser; connection R1 for the water coils,
// inlet ⅝" distributor (evaporator) or 28 mm header (condenser) and a 35 mm outlet header.
public class PriceCalculatorTests
{
    static (int error, string message, string code, double weight, decimal primeCost) Price(int kind,
        int height = 600, int length = 1000, int rows = 4, int circuits = 8, int foil = 0) =>
        CoilPrice.Calculate(kind, height, 0, length, 0, rows, circuits, 2.4, 0, 0, foil, 1, kind == 2 ? 15.875 : 28, 35);

    [Theory]
    [InlineData(0, "HW-G10-04R-0885-0540-150-1×08C-24F-M1-C30-IS1-XX-1×R1/1×R1")]
    [InlineData(1, "HW-G1X-04R-0885-0540-150-1×08-XXF-M1-C30-IS1-XX-1×R1/1×R1")]
    [InlineData(2, "DX-G10-04R-0870-0540-150-1×8C-24F-M1-C30-IS1-XX-1×⅝/1×35")]
    [InlineData(3, "CD-G10-04R-0885-0540-150-1×8C-24F-M1-C30-IS1-XX-1×28/1×35")]
    public void CodeFollowsTheInputAndALargerCoilWeighsAndCostsMore(int kind, string code)
    {
        var small = Price(kind);
        var large = Price(kind, 900, 1500, 6, 12);

        Assert.Equal(0, small.error);
        Assert.Equal(code, small.code);
        Assert.True(small.weight > 0 && small.primeCost > 0);
        Assert.Equal(0, large.error);
        Assert.Contains("-06R-", large.code);
        Assert.True(large.weight > small.weight);
        Assert.True(large.primeCost > small.primeCost);
    }

    // Blygold fins (foil 3) add a charge per m² of surface, which the price path must compute itself.
    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    [InlineData(3)]
    public void BlygoldFinsCostMoreAndWeighTheSame(int kind)
    {
        var untreated = Price(kind);
        var blygold = Price(kind, foil: 3);

        Assert.Equal(untreated.weight, blygold.weight);
        Assert.True(blygold.primeCost > untreated.primeCost);
    }

    // A coil the thermal calculation sized is priced the same from its build data alone.
    [Fact]
    public void PricesAsTheThermalCalculationDoes()
    {
        var wc = new DorlaniaWaterCoil(600, 0, 1000, 0, 2.4, 0, 3000, 0, 80, 25, 0, 80, 60, 0, 30, 0, 1, foilType: 3);
        wc.Calculation(wc);
        var ec = new DorlaniaEvaporatorCoil(600, 0, 1000, 0, 2.4, 0, 3000, 27, 50, 15, 0, 5, 45, 3, 5, 80, 0);
        ec.Calculation(ec);
        Assert.Equal(0, wc.ErrorCode);
        Assert.Equal(0, ec.ErrorCode);

        var water = Price(0, rows: wc.RowsNumber, circuits: wc.CircuitsNumber, foil: 3);
        Assert.Equal((wc.coilNomenclature, wc.weight, wc.price), (water.code, water.weight, water.primeCost));
        // The evaporator's distributor inlet, ¾" (19.05 mm), and its 22 mm outlet header.
        var evaporator = CoilPrice.Calculate(2, 600, 0, 1000, 0, ec.RowsNumber, ec.CircuitsNumber, 2.4, 0, 0, 0, 1, 19.05, 22);
        Assert.Equal(ec.coilNomenclature, evaporator.code);
    }
}
