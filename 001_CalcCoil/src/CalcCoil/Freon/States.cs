namespace CalcCoil.States
{
    /// <summary>
    /// Refrigerants of the freon coils: the members and order of CommonCoilCalculation.RefrigerantType,
    /// which the coils cast this to.
    /// </summary>
    public enum RefrigerantType
    {
        R410A,
        R32,
        R407C,
        R22,
        R134a,
        R404A
    }

    /// <summary>
    /// Refrigerant distribution: the members and order of CommonCoilCalculation.RefrigerantStepsConfiguration.
    /// </summary>
    public enum RefrigerantStepsConfiguration
    {
        OneStep,
        TwoStepsIL,
        TwoStepsFC,
        ThreeStepsIL,
        FourStepsMC,
        SixStepsMC
    }

    /// <summary>
    /// What the typed reserve is on, numbered as the calculators' ReserveType: 0 the surface, 1 the capacity.
    /// </summary>
    public enum ReserveType
    {
        Surface,
        Capacity
    }

    /// <summary>
    /// Inspection side, numbered as CommonCoilCalculation.CoilSideRight, CoilSideLeft and CoilSideBack.
    /// </summary>
    public enum InspectionSide
    {
        IS1,
        IS2,
        IS5
    }

    /// <summary>
    /// Tube geometry, numbered as CommonCoilCalculation.GeometryType19mm (G1) and GeometryType16mm (G2).
    /// </summary>
    public enum GeometryType
    {
        G1,
        G2
    }

    /// <summary>
    /// Casing type, numbered as the CoilType constants of CommonCoilCalculation: DX-M1, DX-M1-CWT
    /// (tiesinis), DX-M1-CDE (varinis), DX-M2 … DX-M5.
    /// </summary>
    public enum CoilType
    {
        M1,
        tiesinis,
        varinis,
        M2,
        M3,
        M4,
        M5
    }
}

namespace CalcCoil
{
    /// <summary>
    /// The tables of CommonCoilCalculation that the freon window reads.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Column 0: index, column 1: fin pitch in mm.
        /// </summary>
        public static double[,] FinPitches => CommonCoilCalculation.FinPitches;
    }
}
