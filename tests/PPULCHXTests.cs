using System;
using CalcCoil;
using Xunit;

public class PPULCHXTests
{
    // 2000 l/h is 2 m³/h. The valve is sized on the supply coil (pd1 = 10 kPa): Kv = 2/√0.1 ≈ 6.32,
    // nearest 6.3 (DN 25), whose drop (2/6.3)²·100 ≈ 10.08 kPa gives the authority
    // 10.08/(10.08 + 10) ≈ 0.50. The frequency converter has the same size but no valve in the loop.
    [Theory]
    [InlineData(0, "PPU-LCHX-3R-25-6.3-W3", 616)]
    [InlineData(1, "PPU-LCHX-FR-25-W2", 510)]
    public void SizesTheUnitFromFlowAndPressureDrops(int operationType, string code, double price)
    {
        var ppu = new DorlaniaPPULCHX(2000, 10, 12, 0, operationType, 0);
        double dp = Math.Pow(2 / 6.3, 2) * 100;

        Assert.Equal(0, ppu.ErrorCode);
        Assert.Equal(6.3, ppu.Kvs);
        Assert.Equal(dp, ppu.FinalValvePD, 9);
        Assert.Equal(dp / (dp + 10), ppu.Authority, 9);
        Assert.Equal(25, ppu.ValveDN);
        // The pump drives both coils, the unit's 3 kPa and the valve, if there is one.
        Assert.Equal(10 + 12 + 3 + (operationType == 0 ? dp : 0), ppu.SecCircuitPD, 9);
        Assert.True(ppu.SafetyOnPressure > 0);
        Assert.Equal(code, ppu.PPUCode);
        Assert.Equal(price, ppu.PrimeCost);
    }

    [Fact]
    public void RejectsNoFlowAndNegativePressureDrops()
    {
        foreach (var ppu in new[] { new DorlaniaPPULCHX(0, 10, 10, 0, 0, 0), new DorlaniaPPULCHX(2000, -1, 10, 0, 0, 0) })
        {
            Assert.Equal(246, ppu.ErrorCode);
            Assert.False(string.IsNullOrEmpty(ppu.ErrorMessage));
        }
    }
}
