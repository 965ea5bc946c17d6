/*
 * Builds an evaporator and a condenser as the reversible window does, runs Reversible.Calculation
 * on the pair, and checks that the condenser ends up with the evaporator's rows, circuits and
 * finned sizes. outletParameterSel chooses which UsageDataFreon argument carries the target, and
 * the others get neutral values: 0 puts an air outlet temperature in one slot, 1 a capacity in the
 * next, and 2 a row count in the one after. The last test checks that the States enums share
 * CommonCoilCalculation's member names in order, so that casting by value lands on the same
 * member.
 */
using System;
using CalcCoil;
using CalcCoil.Coils.Freon;
using CalcCoil.Dimensions;
using CalcCoil.States;
using Xunit;

public class ReversibleTests
{
    // The pair as ReversibleCoil.calculate_Click builds it. The combo boxes stand at their
    // SelectedIndex in ReversibleWindow.xaml (overall sizes, FP1, reserve on the surface, m³/h,
    // DX-M1, untreated, G1, standard depth, IS1, 1 step RC, automatic circuiting, the first
    // refrigerant); the text boxes have no value there, so they get typical entries.
    static (Evaporator, Condenser) Calculate(int outletParameterSel, double outletCooler, double outletHeater)
    {
        // In rows mode CircuitsValue offers the circuits of availableCircuitCalc and selects the first.
        int rowsNr = outletParameterSel != 2 ? 0 : CommonCoilCalculation.hydraulicCircuits((int)outletCooler,
            CommonCoilCalculation.FinnedHeight(CommonCoilCalculation.OverallHeightSelected(600), CommonCoilCalculation.FlangeSelected(600)) / 30)[0];
        var coilCooler = new Evaporator();
        // Example: with selection 1 and outletCooler 15, the temperature slot is null, the
        // capacity slot gets 15 and the row slots get 0. The test then expects the cooler's
        // CoilCapacity to come out at 15000.
        coilCooler.SetInputData(
            new InputData(new AirParameters(50, 27), new AirParameters(), null, null),
            new UsageDataFreon(3000, 5, 45, 0, 3, 5, (RefrigerantType)0, (RefrigerantStepsConfiguration)0, null,
                outletParameterSel == 2 ? 0 : 80,
                outletParameterSel == 0 ? outletCooler : (double?)null,
                outletParameterSel == 1 ? outletCooler : 0,
                outletParameterSel == 2 ? (int)outletCooler : 0,
                rowsNr, null, 101325, (InspectionSide)0, (CalcCoil.States.ReserveType)0, 0, ""),
            new FreonCoilDimensions((GeometryType)0, 0, 0, 600, 1000, Constants.FinPitches[0, 1], 0, 0, 150,
                null, null, null, null, (CoilType)0, 0));
        // The condenser is given 500, 500 where the evaporator has 0, 0, 600, 1000. The assertions
        // below expect Calculation to leave both with the same finned and overall sizes.
        var coilHeater = new Condenser();
        coilHeater.SetInputData(
            new InputData(new AirParameters(50, 15), new AirParameters(), null, null),
            new UsageDataFreon(3000, 0, 45, 70, 3, 0, (RefrigerantType)0, (RefrigerantStepsConfiguration)0, null,
                outletParameterSel == 2 ? 0 : 80,
                outletParameterSel == 0 ? outletHeater : (double?)null,
                outletParameterSel == 1 ? outletHeater : 0,
                outletParameterSel == 2 ? (int)outletHeater : 0,
                rowsNr, null, 101325, (InspectionSide)0, (CalcCoil.States.ReserveType)0, 0, ""),
            new FreonCoilDimensions((GeometryType)0, 500, 500, 0, 0, Constants.FinPitches[0, 1], 0, 0, 150,
                null, null, null, null, (CoilType)0, 0));
        // Calculation works on the two objects passed in, so the results are read from those same
        // instances.
        new Reversible(coilCooler, coilHeater).Calculation();
        return (coilCooler, coilHeater);
    }

    [Theory]
    [InlineData(0, 15, 30)] // air outlet temperatures, °C
    [InlineData(1, 15, 15)] // capacities, kW
    public void Reversible_CondenserRunsOnTheEvaporatorsCoil(int outletParameterSel, double outletCooler, double outletHeater)
    {
        var (cooler, heater) = Calculate(outletParameterSel, outletCooler, outletHeater);

        Assert.Equal(0, cooler.ErrorInfo.ErrorCode);
        Assert.Equal(0, heater.ErrorInfo.ErrorCode);
        Assert.Equal(cooler.UsageDataFreon.RowsNumber, heater.UsageDataFreon.RowsNumber);
        Assert.Equal(cooler.UsageDataFreon.CircuitsNumber, heater.UsageDataFreon.CircuitsNumber);
        Assert.Equal(cooler.FreonCoilDimensions.FinnedHeight, heater.FreonCoilDimensions.FinnedHeight);
        Assert.Equal(cooler.FreonCoilDimensions.FinnedLength, heater.FreonCoilDimensions.FinnedLength);
        Assert.Equal(cooler.FreonCoilDimensions.OverallHeight, heater.FreonCoilDimensions.OverallHeight);
        // Cooling takes the air down and heating up; the capacities are shown as 0.001 × W in kW.
        Assert.InRange(cooler.InputData.AirParametersOut.Temperature.Value, 5, 27);
        Assert.InRange(heater.InputData.AirParametersOut.Temperature.Value, 15, 45);
        Assert.True(cooler.UsageDataFreon.CoilCapacity > 1000 && heater.UsageDataFreon.CoilCapacity > 1000);
        // In capacity mode the requested 15 kW is stored in watts, so the result is compared with
        // 15000.
        if (outletParameterSel == 1) Assert.Equal(15000, cooler.UsageDataFreon.CoilCapacity, 1);
        Assert.StartsWith("DX-", cooler.FreonResults.CoilNomenclature);
        Assert.True(cooler.FreonResults.FreonMass > 0);
    }

    [Fact]
    public void States_CastOntoTheCalculatorsEnums()
    {
        // Both name arrays are in declaration order. If they are equal, an integer cast from one
        // enum lands on the same-named member of the other.
        Assert.Equal(Enum.GetNames(typeof(CommonCoilCalculation.RefrigerantType)), Enum.GetNames(typeof(RefrigerantType)));
        Assert.Equal(Enum.GetNames(typeof(CommonCoilCalculation.RefrigerantStepsConfiguration)), Enum.GetNames(typeof(RefrigerantStepsConfiguration)));
        // One fin pitch entry from each table is compared, as a spot check that the two tables
        // agree.
        Assert.Equal(CommonCoilCalculation.FinPitches[12, 1], Constants.FinPitches[12, 1]);
    }
}
