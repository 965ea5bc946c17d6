namespace CalcCoil
{
    /// <summary>
    /// Glycol entries as numbered in GlycolTypeExtended: 1 ethylene glycol by volume, 2 by mass,
    /// 3 propylene glycol by volume, 4 by mass (0 is water).
    /// </summary>
    public enum Glycol
    {
        TabulatedVolume = 1,
        TabulatedMass = 2,
        CalculatedVolume = 3,
        CalculatedMass = 4
    }

    /// <summary>
    /// What the air outlet parameter gives, as numbered in AirOutParameterType.
    /// </summary>
    public enum CalculationTypes
    {
        Temperatures = 0,
        Capacity = 1,
        Rows = 2
    }

    /// <summary>
    /// Error codes named in code; each has a message in errorlist.xml.
    /// </summary>
    public enum ErrorCodes
    {
        UnachievableParameters = 250
    }
}
