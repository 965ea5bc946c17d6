using CalcCoil.States;

namespace CalcCoil.Coils.Freon
{
    /// <summary>
    /// An air state: temperature in °C and relative humidity in %, null until known.
    /// </summary>
    public class AirParameters
    {
        public double? Temperature { get; set; }
        public double? RelHumidity { get; set; }

        public AirParameters() { }

        public AirParameters(double relHumidity, double temperature)
        {
            RelHumidity = relHumidity;
            Temperature = temperature;
        }
    }

    /// <summary>
    /// The air at the coil inlet and outlet. A calculation fills the outlet.
    /// </summary>
    public class InputData
    {
        public AirParameters AirParametersIn { get; }
        public AirParameters AirParametersOut { get; }

        /// <summary>
        /// The last two objects (a fluid side) are not read by the freon coils; the reversible
        /// window passes null.
        /// </summary>
        public InputData(AirParameters airParametersIn, AirParameters airParametersOut, object unused1, object unused2)
        {
            AirParametersIn = airParametersIn;
            AirParametersOut = airParametersOut;
        }
    }

    /// <summary>
    /// The calculator's error code (0 = no error) and its message from errorlist.xml.
    /// </summary>
    public class ErrorInfo
    {
        public int ErrorCode { get; }
        public string ErrorMessage { get; }

        internal ErrorInfo(int errorCode = 0, string errorMessage = "")
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }

    /// <summary>
    /// The refrigerant cycle points shown for a freon coil, taken from RefrigerantCycleEvaporator
    /// or RefrigerantCycleCondenser (the evaporator's Point3s is Point3ss here). Pressures in bar,
    /// temperatures in °C.
    /// </summary>
    public class FreonCycle
    {
        public CyclePoint Point3ss { get; internal set; }
        public CyclePoint Point4 { get; internal set; }
        public CyclePoint Point5 { get; internal set; }
        public CyclePoint Point61 { get; internal set; }
        public CyclePoint Point6ss { get; internal set; }
    }

    /// <summary>
    /// The duty of a freon coil. Capacities in kW go in; CoilCapacity is kept in W. After the
    /// calculation the properties hold the calculated duty.
    /// </summary>
    public class UsageDataFreon
    {
        internal double EvaporatingTemperature { get; }
        internal double CondensingTemperature { get; }
        internal double SubcoolingTemperature { get; }
        internal double SuperheatingTemperature { get; }
        internal double[] StepsCapacities { get; }
        internal double? AirOutTemperature { get; }
        /// <summary>
        /// Preferred refrigerant pressure drop in kPa; null sets no limit.
        /// </summary>
        internal double? PreferredPressureDrop { get; }
        internal int AtmPressure { get; }
        internal ReserveType ReserveType { get; }
        internal double Reserve { get; }

        /// <summary>
        /// m³/h
        /// </summary>
        public double AirVolFlowrate { get; }
        public double HotGasTemperature { get; }
        public RefrigerantType RefrigerantType { get; }
        public RefrigerantStepsConfiguration StepsConfiguration { get; internal set; }
        public InspectionSide InspectionSide { get; }
        /// <summary>
        /// W
        /// </summary>
        public double CoilCapacity { get; internal set; }
        public int RowsNumber { get; internal set; }
        public int CircuitsNumber { get; internal set; }
        /// <summary>
        /// %
        /// </summary>
        public double CalculatedReserveCapacity { get; internal set; }
        public double CalculatedReserveSurface { get; internal set; }
        public double CoilSHR { get; internal set; }
        /// <summary>
        /// kg/h
        /// </summary>
        public double CondensateFlowRate { get; internal set; }
        /// <summary>
        /// kg/s
        /// </summary>
        public double FreonMassFlowRate { get; internal set; }
        public FreonCycle RefrCycle { get; internal set; }

        /// <summary>
        /// The air outlet is given by one of airOutTemperature (°C), coilCapacity (kW) or rows; the
        /// other two are null or 0. stepsCapacities (kW, manual circuiting) may be null.
        /// maxAirOutTemperature and the closing text are not read by the freon coils.
        /// </summary>
        public UsageDataFreon(double airVolFlowrate, double evaporatingTemperature, double condensingTemperature, double hotGasTemperature,
            double subcoolingTemperature, double superheatingTemperature, RefrigerantType refrigerantType, RefrigerantStepsConfiguration stepsConfiguration,
            double[] stepsCapacities, double maxAirOutTemperature, double? airOutTemperature, double coilCapacity, int rowsNumber, int circuitsNumber,
            double? preferredPressureDrop, int atmPressure, InspectionSide inspectionSide, ReserveType reserveType, double reserve, string unused)
        {
            AirVolFlowrate = airVolFlowrate;
            EvaporatingTemperature = evaporatingTemperature;
            CondensingTemperature = condensingTemperature;
            HotGasTemperature = hotGasTemperature;
            SubcoolingTemperature = subcoolingTemperature;
            SuperheatingTemperature = superheatingTemperature;
            RefrigerantType = refrigerantType;
            StepsConfiguration = stepsConfiguration;
            StepsCapacities = stepsCapacities;
            AirOutTemperature = airOutTemperature;
            CoilCapacity = 1000 * coilCapacity;
            RowsNumber = rowsNumber;
            CircuitsNumber = circuitsNumber;
            PreferredPressureDrop = preferredPressureDrop;
            AtmPressure = atmPressure;
            InspectionSide = inspectionSide;
            ReserveType = reserveType;
            Reserve = reserve;
        }
    }

    /// <summary>
    /// Results of a freon coil calculation.
    /// </summary>
    public class FreonResults
    {
        /// <summary>
        /// m/s
        /// </summary>
        public double AirVelocity { get; internal set; }
        /// <summary>
        /// Pa
        /// </summary>
        public double CalculatedAirDryPressureDrop { get; internal set; }
        public double CalculatedAirWetPressureDrop { get; internal set; }
        /// <summary>
        /// kPa
        /// </summary>
        public double CalculatedFreonPressureDrop { get; internal set; }
        public double CalculatedPrice { get; internal set; }
        /// <summary>
        /// The product code, as CoilNomenclature.
        /// </summary>
        public string CoilCode { get; internal set; }
        public string CoilNomenclature { get; internal set; }
        /// <summary>
        /// Litres per step.
        /// </summary>
        public double[] CoilInternalVolume { get; internal set; }
        /// <summary>
        /// kg
        /// </summary>
        public double CoilWeight { get; internal set; }
        public string DistributorCode { get; internal set; }
        /// <summary>
        /// m/s
        /// </summary>
        public double FluidVelocity { get; internal set; }
        /// <summary>
        /// Refrigerant charge in kg: the internal volume full of liquid.
        /// </summary>
        public double FreonMass { get; internal set; }
    }
}
