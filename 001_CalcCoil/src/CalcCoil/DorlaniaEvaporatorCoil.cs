/*
 * Sizes an evaporator coil from air and refrigerant conditions, then derives its dimensions,
 * headers, distributors, pressure drops, product and sketch codes, weight, price and labour time.
 * The constructor checks and stores the inputs, stopping with an ErrorCode at the first bad one.
 * Calculation runs the thermal sizing and, only if ErrorCode is still 0, geometry, distributor
 * pressure drop, naming, costing and air pressure drop, in that order. Every method reads and
 * writes fields of the coil object it is given, so each stage depends on arrays and counts that
 * earlier stages filled. PriceCalculation costs a coil from typed rows, circuits and header sizes
 * without the thermal sizing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalcCoil
{
    public partial class DorlaniaEvaporatorCoil
    {
        /// <summary>
        /// Zero means no error. A nonzero value makes Calculation stop after the thermal sizing,
        /// and most stages return as soon as they see one. The message text for each code comes
        /// from the embedded error list through the ErrorCode setter.
        /// </summary>
        int _errorCode = 0;                         // Klaidos kodas

        /// <summary>
        /// Per-step loops run from 0 up to this count. HeaderInCalc and HeaderOutCalc clear the
        /// six-slot array entries at or above it. The constructor takes it from StepsConfiguration,
        /// and circuitsStepsCalculation may change it to fit the circuit count.
        /// </summary>
        int _stepsCount;
        /// <summary>
        /// Working circuit and row counts found during sizing. Zero means none chosen yet:
        /// finDimCalcCirc then seeds the circuits from the refrigerant volume flow, and
        /// CoolerRowsCalculator seeds the rows as one or two. PagalTemperatura and the final run
        /// reset both to zero before each sizing.
        /// </summary>
        int _calculatedCircuitsNumber, _calculatedRowNumber;
        /// <summary>
        /// Set when the constructor receives a per-step capacity split. In that state
        /// circuitsStepsCalculation keeps the given step count. When the circuits need more steps
        /// than were given, it reports error 236 instead of switching configuration.
        /// </summary>
        bool manualRezimas = false;

        #region Calculation background variables

        double _inTubeDiameter; // Vamzdžio vidaus skersmuo
        double _outTubeDiameter; // Vamzdžio išorinis skersmuo


        double _oneRowInternalSurfaceArea;
        double _extintAreaRatio;

        /// <summary>
        /// Ten vapour qualities that pasiruosimasHiSkaiciavimui fills in equal steps, from the
        /// cycle's actual quality (not below 0) up to 0.99. totalPD and HiSkaiciavimas average
        /// their two-phase terms over all ten.
        /// </summary>
        double[] xQualities = new double[10];
        /// <summary>
        /// Row-by-row air states of the first pass in CoolerRowsCalculator. Slot 0 is the coil
        /// inlet and slot i the state after row i, up to 12 rows. x1 holds the humidity ratio,
        /// xMax1 its saturation value at ta1, and tsmiActual1 the surface temperature of each row.
        /// </summary>
        double[] x1 = new double[13];
        double[] xMax1 = new double[13];
        double[] tsmiActual1 = new double[13];
        double[] ta1 = new double[13];
        /// <summary>
        /// One wet fin efficiency in percent per row, with slot i for row i+1. WetSurfaceEfficiency
        /// fills it from the first-pass states, and the second pass in CoolerRowsCalculator reads
        /// it.
        /// </summary>
        double[] wetSurfEf1 = new double[12];
        /// <summary>
        /// Second-pass air temperatures and humidity ratios, laid out like ta1 and x1. The outlet
        /// air temperature is read from ta2 after CoolerRowsCalculator.
        /// </summary>
        double[] ta2 = new double[13];
        double[] x2 = new double[13];
        /// <summary>
        /// Cache for PagalTemperatura. The key is the total capacity rounded to five decimals and
        /// the value is the outlet temperature difference that capacity produced, so a trial
        /// capacity the secant search revisits is not sized again.
        /// </summary>
        System.Collections.Hashtable iterations = new System.Collections.Hashtable();

        /// <summary>
        /// In-tube heat transfer coefficient. Zero is a flag: CoolerRowsCalculator then uses 3000
        /// as a first guess, and on later calls it recomputes the value with HiSkaiciavimas from
        /// the current step flows.
        /// </summary>
        double _insHeatTransCoef;
        /// <summary>
        /// Air-side coefficient from GetHoCoeficient. CoolerRowsCalculator divides it by the dry
        /// fin efficiency in percent, so after a rows pass it holds the value scaled by
        /// 100/finEfficiency.
        /// </summary>
        double _hoHeatTransCoef;
        double _tubeWallHeatResistance;

        /// <summary>
        /// Overall coefficient that getCoilHeatTransferCoef combines from the air-side, in-tube,
        /// wall and fouling terms at the end of BendruParametruSkaiciavimas.
        /// </summary>
        double _coilHeatTransferCoef;

        #endregion

        #region Props

        /// <summary>
        /// Ambient pressure passed to every psychrometric call; the constructor's default is
        /// 101325.
        /// </summary>
        public int AtmPressure { get; set; }
        public int TypedHeight { get; set; }
        public int HeightType { get; set; }
        public int TypedLength { get; set; }
        public int LengthType { get; set; }
        public double FinPitch { get; set; }
        public int FinPitchType { get; set; }
        public double AirVolumeFlowRate { get; set; }

        public double AirInT { get; set; }
        public double AirInRh { get; set; }
        double airVelocity;
        /// <summary>
        /// Any value above 5 is still stored, but it sets ErrorCode 217, which replaces any earlier
        /// code.
        /// </summary>
        public double AirVelocity
        {
            get { return airVelocity; }
            private set
            {
                airVelocity = value;
                if (airVelocity > 5) ErrorCode = 217;
            }
        }
        /// <summary>
        /// The number given for the outlet, read by AirOutParameterType: 0 means an outlet air
        /// temperature, 1 a total capacity, 2 a row count.
        /// </summary>
        public double AirOutParameterValue { get; set; }
        public int AirOutParameterType { get; set; }

        public double EvaporatingTemperature { get; set; }
        public double CondensingTemperature { get; set; }
        public double SubcoolingTemperature { get; set; }
        public double SuperHeatingTemperature { get; set; }
        public double PreferredHydraulicPd { get; set; }
        public int CircuitsNumber { get; set; }

        public int GeometryType { get; set; }

        /// <summary>
        /// Reserves, in the units getReserve returns. The constructor stores the typed reserve in
        /// one of them according to ReserveType. Sizing raises ReserveOnCapacity for a while to
        /// force more rows, and KoilasBeOptimizavimo finally overwrites it with the reserve of the
        /// computed maximum capacity over the load.
        /// </summary>
        public double ReserveOnSurface { get; private set; }
        public double ReserveOnCapacity { get; private set; }

        public int CoilType { get; set; }
        public int TopBottomFlange { get; set; }
        public int ConnectionLength { get; set; }
        public bool FreezingSensor { get; set; }

        public int PreferredCasingDepth { get; set; }
        public int FlowMode { get; set; }

        public double RFo { get; set; }
        public double RFin { get; set; }
        public double RFi { get; set; }

        public double TypedReserve { get; set; }
        public int ReserveType { get; set; }

        public double RefrigerantFlowRate { get; set; }
        /// <summary>
        /// Capacity per step, in six slots. All zero means no split was given, and
        /// BendriParametraiGalia then divides the load evenly; otherwise the refrigerant flow is
        /// split in the same ratio.
        /// </summary>
        public double[] StepsCapacities { get; set; }
        public CommonCoilCalculation.RefrigerantStepsConfiguration StepsConfiguration { get; set; }
        public CommonCoilCalculation.RefrigerantType RefrigerantType { get; set; }

        public int FinnedHeight { get; private set; }
        public int OverallHeight { get; private set; }
        public int FinnedLength { get; private set; }
        public int OverallLength { get; private set; }
        public int LeftRightFlange { get; private set; }
        public int FlansasKolektorius { get; private set; }
        public double CuTubesThickness { get; private set; }
        public int TubesNumberPerHeight { get; private set; }
        public int TubesNumberPerCoil { get; private set; }
        public double AlFinsThickness { get; private set; }
        public int FinsNumberPerCoil { get; private set; }
        public double DC { get; private set; }
        public double minFreeCrossSectionalArea { get; private set; }
        public int CasingDepthTotal { get; private set; }
        public int CasingDepthA { get; private set; }
        public int CasingDepthB { get; private set; }
        public int CasingDepthC { get; private set; }
        public int CasingDepthD { get; private set; }
        public int CasingDepthE { get; private set; }
        public int CasingDepthF { get; private set; }
        public int CasingDepthG { get; private set; }
        public int D17 { get; private set; }
        public int D18 { get; private set; }
        public int D19 { get; private set; }
        public int D20 { get; private set; }
        public int D21 { get; private set; }
        public int D22 { get; private set; }
        public int D23 { get; private set; }

        public string SketchCode { get; private set; }

        public double FluidVelocity { get; private set; }
        public double MaxCapacityBySurface { get; private set; }
        /// <summary>
        /// Capacity the chosen rows reach before rescaling. CoolerRowsCalculator sets it as the sum
        /// of the second-pass row heats, and the reserves compare it with totalCapacity.
        /// </summary>
        public double MaxCapacityByTemperatures { get; private set; }

        public double CalculatedReserve { get; private set; }
        public double AirMassFlowRate { get; private set; }

        double airOutT;
        /// <summary>
        /// Values below EvaporatingTemperature are rejected with error 228 and the previous value
        /// is kept. Internal resets write airOutT directly, so that 0 can be stored as 'not
        /// computed yet'.
        /// </summary>
        public double AirOutT
        {
            get { return airOutT; }
            private set
            {
                if (value < EvaporatingTemperature)
                {
                    ErrorCode = 228;
                    return;
                }
                airOutT = value;
            }
        }
        public double AirOutRh { get; private set; }
        /// <summary>
        /// Typed rows in rows mode, or zero. When it is nonzero, the second pass in
        /// CoolerRowsCalculator stops at exactly this row. geometryCalc fills it with the computed
        /// rows when it was zero.
        /// </summary>
        public int RowsNumber { get; set; }

        public double WaterMassFlowRate { get; private set; }

        int _inspectionSide;
        public int InspectionSide { get { return _inspectionSide; } private set { _inspectionSide = value; } }
        /// <summary>
        /// Every assignment, 0 included, reloads the message text, so each code the class sets
        /// needs an element named 'code' plus the number in the embedded list.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return _errorCode;
            }
            set
            {
                _errorCode = value;
                SetErrorMessage(this, _errorCode);
            }
        }
        public string ErrorMessage { get; private set; }
        public double HumRatioIn { get; private set; }
        public double HumRatioOut { get; private set; }
        public double AirInEnth { get; private set; }
        public double AirOutEnth { get; private set; }
        /// <summary>
        /// Set at the end of BendruParametruSkaiciavimas from the final air states. shr is the
        /// sensible capacity over the total, so 6 over 10 gives 0.6.
        /// </summary>
        public double sensibleCapacity { get; private set; }
        public double latentCapacity { get; private set; }
        public double totalCapacity { get; private set; }
        public double shr { get; private set; }
        public double CondensateFlowRate { get; private set; }
        public double TotalCoilPd { get; private set; }

        public double averWaterDensity { get; private set; }
        public string coilNomenclature { get; private set; }
        public decimal price { get; private set; }
        public double weight { get; private set; }
        public int FoilType { get; private set; }
        public double productionTime { get; private set; }
        public double TotalSurfaceArea { get; private set; }

        #region Matmenys ir darbo laikas

        /// <summary>
        /// Refrigerant-side volume per step, in the scale left by the ×1000 in
        /// priceAndWeightAndVolume.
        /// </summary>
        public double[] internalVolume { get; private set; }

        #endregion

        public int headerCount { get; private set; }
        public double DryAirPressureDrop { get; private set; }
        public double WetAirPressureDrop { get; private set; }

        public CommonCoilCalculation.KoiloRezimas koiloRezimas { get; private set; }

        /// <summary>
        /// Refrigerant mass flow per step, in six slots: RefrigerantFlowRate split by
        /// StepsCapacities, or split evenly. Circuit counts, header sizes, pressure drops and the
        /// in-tube coefficient all read it per step.
        /// </summary>
        public double[] FreonoPaskirstymas { get; private set; }
        /// <summary>
        /// Refrigerant cycle states built in BendruParametruSkaiciavimas from this coil's inputs.
        /// Many methods read their densities, viscosities, enthalpies, pressures and CapacityPart
        /// weights.
        /// </summary>
        public RefrigerantCycleEvaporator RefrCycle { get; private set; }

        /// <summary>
        /// Connection size per step in inches (HeaderDidinamMazinam multiplies it by 25.4 for mm):
        /// 0.5, 0.625, 0.75, 0.875 or 1.125 on the inlet side. Zero marks unused steps.
        /// </summary>
        public double[] InletConnectionSize { get; private set; }
        public double[] OutletConnectionSize { get; private set; }
        /// <summary>
        /// Circuits per step. circuitsStepsCalculation rebuilds it, with zero in unused slots,
        /// which the product code and distributor code skip.
        /// </summary>
        public int[] circuitsPerSteps { get; private set; }
        public string DistributorCode { get; private set; }

        #endregion

        /// <summary>
        /// Defaults of -999 mean 'not given'. The checks run in this order: height type (201),
        /// length type (202), fin pitch (203), fin pitch type (204), outlet parameter type (205)
        /// and capacity split (237). The first failure sets ErrorCode and returns, so every later
        /// property, including the six-slot arrays, stays unset.
        /// </summary>
        public DorlaniaEvaporatorCoil(
            int typedHeight = -999,
            int heightType = -999,
            int typedLength = -999,
            int lengthType = -999,
            double finPitch = -999,
            int finPitchType = -999,
            double airVolumeFlowRate = -999,
            double airInT = -999,
            double rhAirIn = -999,
            double outParameterValue = -999,
            int outParameterType = -999,
            double evaporatingTemp = -999,
            double condensingTemp = -999,
            double subcoolTemp = -999,
            double superheatTemp = -999,
            double prefHydrPD = -999,
            int circuitsNumber = -999,
            CommonCoilCalculation.RefrigerantStepsConfiguration stepConf = CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep,
            double[] galiosPaskirstymas = null,
            int geomType = 0,
            int coilType = 0,
            int topbottomFlange = 40,
            int connectLength = 150,
            int prefCasingDept = 0,
            int flowMode = 0,
            int refrType = 0,
            double rFo = 0,
            double rFin = 0,
            double rFi = 0,
            double typedReserve = 0,
            int reserveType = 0,
            int atmPressure = 101325,
            int inspectionSide = 0,
            int foilType = 0)
        {
            AtmPressure = atmPressure;
            TypedHeight = typedHeight;
            HeightType = heightType;
            // Only height and length types 0 and 1 are accepted. All other settings are nested
            // inside both checks, so a bad type returns before the fin pitch and later inputs are
            // stored.
            switch (heightType)
            {
                case 0:
                case 1:
                    {
                        TypedLength = typedLength;
                        LengthType = lengthType;
                        switch (lengthType)
                        {
                            case 0:
                            case 1:
                                {
                                    // The pitch must equal one of the available pitches exactly,
                                    // as a double comparison; a value that differs only in its
                                    // last digit is rejected with 203.
                                    if (CommonCoilCalculation._availableFinPitches.Contains(finPitch)) FinPitch = finPitch;
                                    else { ErrorCode = 203; return; }

                                    if (finPitchType == 0 || finPitchType == 1) FinPitchType = finPitchType;
                                    else { ErrorCode = 204; return; }

                                    AirVolumeFlowRate = airVolumeFlowRate;
                                    // Converts the volume flow per hour to a mass flow per second
                                    // with one fixed factor that does not depend on AirInT or
                                    // AirInRh; an input of 3600 gives 1.19935904521594.
                                    AirMassFlowRate = airVolumeFlowRate * 1.19935904521594 / 3600;

                                    AirInT = airInT;
                                    AirInRh = rhAirIn;
                                    AirOutParameterType = outParameterType;
                                    AirOutParameterValue = outParameterValue;
                                    // Set first: the AirOutT setter compares the outlet with it.
                                    EvaporatingTemperature = evaporatingTemp;

                                    switch (outParameterType)
                                    {
                                        // Only one of AirOutT, totalCapacity and RowsNumber is
                                        // set, chosen by the outlet type. The other two stay 0,
                                        // which later code reads as 'to be computed'. Type 2
                                        // truncates, so 4.9 becomes 4 rows.
                                        case 0: { AirOutT = outParameterValue; break; }
                                        case 1: { totalCapacity = outParameterValue; break; }
                                        case 2: { RowsNumber = (int)outParameterValue; break; }
                                        default: { ErrorCode = 205; return; }
                                    }

                                    CondensingTemperature = condensingTemp;
                                    SubcoolingTemperature = subcoolTemp;
                                    SuperHeatingTemperature = superheatTemp;
                                    // Stored 15 % above the typed value. circuitsCalculator
                                    // accepts a circuit count whose TotalCoilPd does not exceed
                                    // it, so a typed 20 allows up to 23.
                                    PreferredHydraulicPd = 1.15 * prefHydrPD;
                                    CircuitsNumber = circuitsNumber;

                                    StepsConfiguration = stepConf;
                                    // Maps the configuration to its step count: one, two (IL or
                                    // FC), three, four or six. A value not listed leaves
                                    // _stepsCount at 0.
                                    switch (StepsConfiguration)
                                    {
                                        case (CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep):
                                            {
                                                _stepsCount = 1;
                                                break;
                                            }
                                        case (CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL):
                                            {
                                                _stepsCount = 2;
                                                break;
                                            }
                                        case (CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsFC):
                                            {
                                                _stepsCount = 2;
                                                break;
                                            }
                                        case (CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL):
                                            {
                                                _stepsCount = 3;
                                                break;
                                            }
                                        case (CommonCoilCalculation.RefrigerantStepsConfiguration.FourStepsMC):
                                            {
                                                _stepsCount = 4;
                                                break;
                                            }
                                        case (CommonCoilCalculation.RefrigerantStepsConfiguration.SixStepsMC):
                                            {
                                                _stepsCount = 6;
                                                break;
                                            }
                                    }

                                    if (galiosPaskirstymas != null)
                                    {
                                        // The split must sum to totalCapacity within 0.0001. Only
                                        // outlet type 1 sets totalCapacity, so with types 0 and 2
                                        // any split with a nonzero sum fails with 237. Example:
                                        // {10, 15} against a load of 25 passes.
                                        if (Math.Abs(totalCapacity - galiosPaskirstymas.Sum()) > 0.0001)
                                        {
                                            ErrorCode = 237;
                                            return;
                                        }
                                        StepsCapacities = galiosPaskirstymas;
                                        manualRezimas = true;
                                    }
                                    else StepsCapacities = new double[6];

                                    GeometryType = geomType;
                                    _outTubeDiameter = CommonCoilCalculation.GetOutsideTubeDiameter(GeometryType);
                                    _inTubeDiameter = CommonCoilCalculation.GetInsideTubeDiameter(GeometryType);

                                    CoilType = coilType;

                                    TopBottomFlange = topbottomFlange;
                                    // Casing types 1 and 2 always use a top and bottom flange of
                                    // 40, whatever was typed; finDimCalcCirc enforces the same.
                                    if (CoilType == 1 || CoilType == 2) TopBottomFlange = 40;
                                    ConnectionLength = connectLength;

                                    // Per-step arrays have six slots, matching the largest step
                                    // count, SixStepsMC.
                                    FreonoPaskirstymas = new double[6];
                                    volFlowInletHeader = new double[6];
                                    calculatedInletHeaderMaxVelocity = new double[6];
                                    calculatedInletHeaderInsdiameter = new double[6];
                                    actualInletHeaderVelocity = new double[6];
                                    inletHeaderReynoldsNumber = new double[6];
                                    inletHeaderSize = new double[6];
                                    volFlowOutletHeader = new double[6];
                                    calculatedOutletHeaderMaxVelocity = new double[6];
                                    calculatedOutletHeaderInsdiameter = new double[6];
                                    actualOutletHeaderVelocity = new double[6];
                                    outletHeaderReynoldsNumber = new double[6];
                                    outletHeaderSize = new double[6];
                                    InletConnectionSize = new double[6];
                                    OutletConnectionSize = new double[6];
                                    circuitsPerSteps = new int[6];

                                    distribInDiameter = new int[6];
                                    feedInDiameter = new double[6];
                                    capLength = new double[6];

                                    feedAndDistribPD = new double[6];

                                    distributorDiam = new double[6];
                                    distributorAndCapilDiam = new double[6];
                                    distributorLength = new double[6];

                                    internalVolume = new double[6];

                                    PreferredCasingDepth = prefCasingDept; // Numatytos dangovo matmenys
                                    FlowMode = flowMode;

                                    RefrigerantType = (CommonCoilCalculation.RefrigerantType)refrType;
                                    RFo = rFo;
                                    RFin = rFin;
                                    RFi = rFi;

                                    ReserveType = reserveType;
                                    // Type 0 stores the typed reserve as a surface reserve and
                                    // type 1 as a capacity reserve. Any other type stores neither,
                                    // and both stay 0.
                                    switch (ReserveType)
                                    {
                                        case 0: { ReserveOnSurface = typedReserve; break; }
                                        case 1: { ReserveOnCapacity = typedReserve; break; }
                                    }

                                    InspectionSide = inspectionSide;

                                    FoilType = foilType;

                                    return;
                                }
                            default: { ErrorCode = 202; return; }
                        }
                    }
                default: { ErrorCode = 201; return; }
            }
        }
        /// <summary>
        /// Runs the thermal sizing, then, only if ErrorCode is still 0, the remaining stages. It
        /// returns the same object it was given, and the caller must check that object's ErrorCode.
        /// </summary>
        public DorlaniaEvaporatorCoil Calculation(DorlaniaEvaporatorCoil koilas)
        {
            BendruParametruSkaiciavimas(koilas);
            if (koilas._errorCode != 0) return koilas;
            KoilasBeOptimizavimo(koilas);

            return koilas;
        }

        /// <summary>
        /// The stages run in a fixed order. geometryCalc sets the dimensions and casing depths that
        /// naming and costing read, and AirPdCalc uses the rows, total surface and condensate flow
        /// left by sizing. The last line replaces ReserveOnCapacity with the reserve of the
        /// computed maximum capacity over the load.
        /// </summary>
        void KoilasBeOptimizavimo(DorlaniaEvaporatorCoil koilas)
        {
            geometryCalc(koilas);
            if (koilas._errorCode != 0) return;
            // pdCapcDist may widen the capillaries, which the distributor code names.
            pdCapcDist(koilas, false);
            nomenclature(koilas);
            priceAndWeightAndVolume(koilas);
            AirPdCalc(koilas); 

            koilas.ReserveOnCapacity = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
        }
        /// <summary>
        /// Inlet header sizing per step, which HeaderInCalc fills from the refrigerant volume flow
        /// at Point5. pdCapcDist reads the bore and velocity.
        /// </summary>
        double[] volFlowInletHeader;
        double[] calculatedInletHeaderMaxVelocity;
        double[] calculatedInletHeaderInsdiameter;
        double[] actualInletHeaderVelocity;
        double[] inletHeaderReynoldsNumber;
        double[] inletHeaderSize;
        /// <summary>
        /// Outlet header sizing per step, which HeaderOutCalc fills at Point61. The header
        /// frictional pressure drop reads the bore, Reynolds number and velocity from here.
        /// </summary>
        double[] volFlowOutletHeader;
        double[] calculatedOutletHeaderMaxVelocity;
        double[] calculatedOutletHeaderInsdiameter;
        double[] actualOutletHeaderVelocity;
        double[] outletHeaderReynoldsNumber;
        double[] outletHeaderSize;

        /// <summary>
        /// Per step: the distributor body diameter, that diameter with capillaries rounded up to
        /// tens (used for finned length, overall length and casing depth), and the body length.
        /// </summary>
        double[] distributorDiam;
        double[] distributorAndCapilDiam;
        double[] distributorLength;


        /// <summary>
        /// Per step: the distributor passage bore from distribTubeDiameter, the feed tube bore in
        /// mm and the feed tube length in m. pdCapcDist reads all three.
        /// </summary>
        int[] distribInDiameter;
        double[] feedInDiameter;
        /// <summary>
        /// Feed tube and distributor pressure drops of the step with the largest combined drop.
        /// They are set only when pdCapcDist reruns after widening a bore.
        /// </summary>
        double distribPD;
        double feedPD;
        double[] feedAndDistribPD;
        double[] capLength;

        /// <summary>
        /// Header length in m, friction factor, head loss and the frictional pressure drop summed
        /// over all steps, all computed in BendriParametraiGalia; totalPD adds headerFrictionalPD
        /// to every step.
        /// </summary>
        double headerLength;
        double headerFrictionFactor;
        double headerFrictionalHeadLoss;
        double headerFrictionalPD;

        /// <summary>
        /// For each step, adds the feed tube two-phase friction drop (gradient times capLength) to
        /// the distributor loss from two area changes, giving feedAndDistribPD. If any step exceeds
        /// 80 on the first call, that step's feed bore becomes 4.35, and the method runs once more
        /// with perskaiciavimas true, which cannot widen again. Only that second run records feedPD
        /// and distribPD.
        /// </summary>
        void pdCapcDist(DorlaniaEvaporatorCoil koilas, bool perskaiciavimas)
        {
            bool iBuferi = false;
            double[] capilPd = new double[6];
            double[] distribPD = new double[6];
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                // Capillary tubes pressure drop
                double circuitMassFlowRate = koilas.FreonoPaskirstymas[i] / koilas.circuitsPerSteps[i];
                // Mass flow per unit bore area of one feed tube, 4·ṁ/(π·d²), with the bore
                // converted from mm to m. Both Reynolds numbers and both friction gradients build
                // on it.
                double capilVelocity = 4 * circuitMassFlowRate / (Math.PI * koilas.feedInDiameter[i] * 0.001 * koilas.feedInDiameter[i] * 0.001);

                double capilReNumPhaseFive = capilVelocity * koilas.feedInDiameter[i] * 0.001 / koilas.RefrCycle.Point5s.DynamicViscosity;
                double capilFrictionFactorPhaseFive;
                // Friction factor: 64/Re up to 2000, an explicit turbulent formula from 3000, and
                // a straight line in between. The line meets the laminar value at 2000 (both give
                // 0.032); at 2500 it gives (1.1525·2500 + 895)·0.00001 = 0.0377625.
                if (capilReNumPhaseFive <= 2000) capilFrictionFactorPhaseFive = 64 / capilReNumPhaseFive;
                else if (capilReNumPhaseFive >= 3000) capilFrictionFactorPhaseFive = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(capilReNumPhaseFive, 0.98865) - 152.66 / capilReNumPhaseFive), -2);
                else capilFrictionFactorPhaseFive = (1.1525 * capilReNumPhaseFive + 895) * 0.00001;
                double capilReNumPhaseSix = capilVelocity * koilas.feedInDiameter[i] * 0.001 / koilas.RefrCycle.Point6ss.DynamicViscosity;
                double capilFrictionFactorPhaseSix;
                if (capilReNumPhaseSix <= 2000) capilFrictionFactorPhaseSix = 64 / capilReNumPhaseSix;
                else if (capilReNumPhaseSix >= 3000) capilFrictionFactorPhaseSix = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(capilReNumPhaseSix, 0.98865) - 152.66 / capilReNumPhaseSix), -2);
                else capilFrictionFactorPhaseSix = (1.1525 * capilReNumPhaseSix + 895) * 0.00001;

                double friPdPhaseFive, friPdPhaseSix;
                // Friction gradients G²·f/(2·d·ρ), one with Point5s properties and one with
                // Point6ss properties.
                friPdPhaseFive = capilVelocity * capilVelocity / (2 * koilas.feedInDiameter[i] * 0.001 * koilas.RefrCycle.Point5s.Density) * capilFrictionFactorPhaseFive;
                friPdPhaseSix = capilVelocity * capilVelocity / (2 * koilas.feedInDiameter[i] * 0.001 * koilas.RefrCycle.Point6ss.Density) * capilFrictionFactorPhaseSix;

                // Square root of the ratio of the two gradients; the two-phase multiplier squares
                // it again.
                double bubblePointCapilStable = Math.Sqrt(friPdPhaseSix / friPdPhaseFive);

                // Surface tension blended harmonically by the cycle's actual quality x:
                // 1/((1−x)/σ5s + x/σ6ss).
                double surTensAver = 1 / ((1 - koilas.RefrCycle.xActualQuality) / koilas.RefrCycle.Point5s.SurfTension + koilas.RefrCycle.xActualQuality / koilas.RefrCycle.Point6ss.SurfTension);
                // Dimensionless ratio sqrt(σ/(g·Δρ)) divided by the bore in m; it raises the
                // multiplier through the power 1.47.
                double capilLaplace = Math.Sqrt(surTensAver / (9.80665 * (koilas.RefrCycle.Point5s.Density - koilas.RefrCycle.Point6ss.Density))) / (koilas.feedInDiameter[i] * 0.001);

                // The two-phase multiplier is taken at the single actual quality, not averaged
                // over xQualities as in totalPD.
                double multiplierCapil = (bubblePointCapilStable * bubblePointCapilStable
                    * Math.Pow(koilas.RefrCycle.xActualQuality, 3)
                    + Math.Pow(1 - koilas.RefrCycle.xActualQuality, 1.0 / 3.0)
                    * (1 + 2 * koilas.RefrCycle.xActualQuality
                    * (bubblePointCapilStable * bubblePointCapilStable - 1)))
                    * (1 + 1.54 * Math.Pow(1 - koilas.RefrCycle.xActualQuality, 0.5)
                    * Math.Pow(capilLaplace, 1.47));

                double capilMiddlePressureDrop = friPdPhaseFive * multiplierCapil;

                // The gradient is scaled by 0.001 and then multiplied by the feed tube length in
                // m, giving the drop over one tube.
                capilPd[i] = capilMiddlePressureDrop * 0.001;

                capilPd[i] = (double)capilPd[i] * koilas.capLength[i];

                // Distributor pressure drop

                double highSection = (0.25 * Math.PI * Math.Pow(0.001 * koilas.calculatedInletHeaderInsdiameter[i], 2));
                // Flow areas in m² of the inlet header bore, the distributor passage and one feed
                // tube, from their diameters in mm.
                double distribSection = (0.25 * Math.PI * Math.Pow(0.001 * koilas.distribInDiameter[i], 2));
                double capilSection = (0.25 * Math.PI * Math.Pow(0.001 * koilas.feedInDiameter[i], 2));

                // Area ratios of passage to header and of feed tube to passage. Each loss
                // coefficient is 0.5·(1−r²)², so a ratio of 0.5 gives 0.5·0.75² = 0.28125.
                double sUP2S = distribSection / highSection;
                double sUP3 = capilSection / distribSection;
                double CS = 0.5 * Math.Pow(1 - sUP2S * sUP2S, 2);
                double CP = 0.5 * Math.Pow(1 - sUP3 * sUP3, 2);
                // The header velocity is carried into the passage and then into one feed tube,
                // divided by each area ratio and by the circuit count of the step.
                double wEntry = koilas.actualInletHeaderVelocity[i];
                double wOneCircuitK = wEntry / sUP2S;
                double wGlobal = wOneCircuitK / sUP3 / koilas.circuitsPerSteps[i];
                // Mixture density 1/((1−x)/ρ5s + x/ρ6ss) at the actual quality; each loss is
                // ρ·ζ·w²/2.
                double MassFlowRateCalc = 1 / ((1 - koilas.RefrCycle.xActualQuality) / koilas.RefrCycle.Point5s.Density + koilas.RefrCycle.xActualQuality / koilas.RefrCycle.Point6ss.Density);
                double deltaPs = (MassFlowRateCalc * 0.5 * CS * wOneCircuitK * wOneCircuitK);
                double deltaPp = (MassFlowRateCalc * 0.5 * CP * wGlobal * wGlobal);

                // Both losses are summed and scaled by 0.001, the same scale as the feed tube drop
                // they are added to.
                distribPD[i] = 0.001 * (deltaPs + deltaPp);

                // The limit of 80 applies to the combined drop, in the units of feedAndDistribPD.
                // Widening is tried only on the first call.
                if (capilPd[i] + distribPD[i] > 80 && perskaiciavimas == false)
                {
                    koilas.feedInDiameter[i] = 4.35;
                    iBuferi = true;
                }

                koilas.feedAndDistribPD[i] = capilPd[i] + distribPD[i];
            }

            // At most one rerun: the second call passes true, so no step can be widened again and
            // the recursion stops there.
            if (iBuferi)
            {
                pdCapcDist(koilas, true);
                return;
            }

            if (perskaiciavimas)
            {
                // Picks the step with the largest combined drop and stores its two parts. IndexOf
                // returns the first step when several share the maximum.
                int minindex = Array.IndexOf(koilas.feedAndDistribPD, koilas.feedAndDistribPD.Max());
                koilas.feedPD = capilPd[minindex];
                koilas.distribPD = distribPD[minindex];
            }
        }
        /// <summary>
        /// Air-side pressure drop, dry and wet. Both use the mean of inlet and outlet viscosity and
        /// density, the narrowest free flow area between fins and tubes, and a Reynolds number on
        /// the tube diameter plus twice the fin thickness. The wet result adds a condensate term
        /// and is never reported below the dry one.
        /// </summary>
        void AirPdCalc(DorlaniaEvaporatorCoil koilas)
        {
            double p1 = CommonCoilCalculation.GetAirDynamicViscosity(koilas.AirInT, koilas.AirInRh, koilas.AtmPressure);
            double p2 = CommonCoilCalculation.GetAirDynamicViscosity(koilas.AirOutT, koilas.AirOutRh, koilas.AtmPressure);
            double p = 0.5 * (p1 + p2);

            double r1 = CommonCoilCalculation.GetAirDensity(koilas.AtmPressure, koilas.AirInT, koilas.AirInRh);
            double r2 = CommonCoilCalculation.GetAirDensity(koilas.AtmPressure, koilas.AirOutT, koilas.AirOutRh);

            double avgDensity = 0.5 * (r1 + r2);

            // Face area in m², from finned height and finned length in mm.
            double airFluesArea = 0.000001 * koilas.FinnedHeight * koilas.FinnedLength; // m^2
            double CU = koilas._outTubeDiameter + 2 * koilas.AlFinsThickness;
            // Free flow area: finned length less all fin thicknesses, times finned height less CU
            // for every tube in one row, in mm² scaled to m².
            double dA1 = (0.000001) * (koilas.FinnedLength - koilas.AlFinsThickness * koilas.FinsNumberPerCoil)
                * (koilas.FinnedHeight - koilas.TubesNumberPerHeight * CU);
            double Re = CommonCoilCalculation.GetReynoldsNumber(CU, AirMassFlowRate / (avgDensity * dA1), avgDensity, p);

            double massFlow = koilas.AirMassFlowRate / dA1;
            // Drag coefficient with a break at Re 1000, where the two branches give about 0.080
            // and 0.077.
            double Cd = Re < 1000 ? 94.3451 * Math.Pow(Re, -1.02404) : 0.26103 * Math.Pow(Re, -0.17624);

            // Dry drop G²/(2ρ_in)·[Cd·A·ρ_in/(A_free·ρ_mean) + (1 + σ²)(ρ_in/ρ_out − 1)], where σ
            // is the free flow area over the face area. The second term grows with the density
            // change between inlet and outlet.
            koilas.DryAirPressureDrop = (massFlow * massFlow) / (2 * r1) * (Cd * (koilas.TotalSurfaceArea * r1 / (dA1 * avgDensity)) + (1 + dA1 / airFluesArea * (dA1 / airFluesArea)) * (r1 / r2 - 1));

            // Exponents of the wet fin factor, each a function of ln Re, the rows and the fin
            // spacing. Rows enter as _calculatedRowNumber, so AirPdCalc must run after the rows
            // are fixed.
            double Fincoeff1 = -0.067 + ((2 / (koilas.FinPitch - koilas.AlFinsThickness)) * (1.35 / Math.Log(Re))) - (0.15 * (koilas._calculatedRowNumber / (Math.Log(Re)))) + (0.0153 * ((koilas.FinPitch - koilas.AlFinsThickness) / CU));
            double Fincoeff2 = 2.981 - (0.082 * Math.Log(Re)) + ((0.127 * koilas._calculatedRowNumber) / (4.605 - Math.Log(Re)));
            double Fincoeff3 = 0.53 - (0.0491 * Math.Log(Re));
            double Fincoeff4 = 11.91 * Math.Pow((koilas._calculatedRowNumber / (Math.Log(Re))), 0.7);
            double Fincoeff5 = -1.32 + (0.287 * Math.Log(Re));
            double Cw;
            // Condensate per second divided by 0.0259 × rows. No condensate makes it zero, which
            // sends the result to the dry value below.
            Cw = koilas.CondensateFlowRate / 3600 / (0.0259 * koilas._calculatedRowNumber);
            double v = CommonCoilCalculation.GetWaterDynamicViscosity(0, 0, 0, 200000);
            // Wet fin factor: a product of powers of Re, the rows, fin pitch over CU, and the
            // condensate loading 2·Cw/ν, using the exponents above.
            double FinFactor = 0.149001 * Math.Pow(Re, Fincoeff1) * Math.Pow(1.1547344110854503, Fincoeff2) * Math.Pow(koilas._calculatedRowNumber, Fincoeff3) * Math.Pow(Math.Log(2.721928166351607), Fincoeff4) * Math.Pow(koilas.FinPitch / CU, Fincoeff5) * Math.Pow(2 * Cw / v, 0.0769);

            koilas.WetAirPressureDrop = (massFlow * massFlow) / (2 * r1) * (FinFactor * (koilas.TotalSurfaceArea * r1 / (dA1 * avgDensity)) + (1 + dA1 / airFluesArea * (dA1 / airFluesArea)) * (r1 / r2 - 1));

            // A dry coil, or a wet figure below the dry one, reports the dry drop as the wet one.
            if (Cw == 0 || koilas.WetAirPressureDrop < koilas.DryAirPressureDrop)
            {
                koilas.WetAirPressureDrop = koilas.DryAirPressureDrop;
            }
        }
        /// <summary>
        /// Loads the embedded XML error list on every call. It puts the text of root, then the
        /// element named 'code' plus the number, then its 'message' child, into ErrorMessage.
        /// </summary>
        void SetErrorMessage(DorlaniaEvaporatorCoil koilas, int errorCode)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string name = "CalcCoil.errorlist.xml";

            System.IO.Stream stream = assembly.GetManifestResourceStream(name);
            System.IO.StreamReader sr = new System.IO.StreamReader(stream);
            string str = sr.ReadToEnd();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, no external resources named in the document are fetched while it
            // loads.
            doc.XmlResolver = null;
            doc.LoadXml(str);
            koilas.ErrorMessage = doc["root"][string.Concat("code", _errorCode)]["message"].InnerText;
        }

        /// <summary>
        /// Costs the coil in four parts: material quantities and weights from the dimensions,
        /// circuits and per-step header and distributor sizes; material prices from fixed list
        /// prices; labour times per operation, priced at one fixed cost per time unit; then the
        /// internal volume per step. weight and productionTime are plain sums, and price is
        /// materials plus labour, times 1.13.
        /// </summary>
        void priceAndWeightAndVolume(DorlaniaEvaporatorCoil koilas)
        {

            #region price
            // Fin quantity grows with finned height, rows and fin count; further down it becomes a
            // foil weight through the fin thickness and the density 2720.
            double finsWeight = +(double)koilas.FinnedHeight * 27.56833333333333 *
                (double)koilas._calculatedRowNumber * (double)koilas.FinsNumberPerCoil * 0.000001;
            // TubesNumberPerCoil is set here from the tubes per height and the rows, and every
            // tube-count term below reads this value.
            koilas.TubesNumberPerCoil = CommonCoilCalculation.TubesQuantPCoil(koilas.TubesNumberPerHeight, koilas._calculatedRowNumber);
            // Tube length in mm is (25 + finned length + 10 + 26)·1.015 rounded up, then times
            // 0.001, per tube. For 1000 mm: 1061·1.015 = 1076.915, rounded up to 1077, giving
            // 1.077 per tube.
            double copperTubesWeight = Math.Ceiling((25.0 + koilas.FinnedLength + 10.0 + 26) * 1.015) * 0.001 * koilas.TubesNumberPerCoil; //Pagal patirtį
            double cuU230Weight = (double)koilas._calculatedCircuitsNumber * 55 * 0.001;

            // Tubes minus circuits. It is used as a piece count by a weight, a price, a cutting
            // time and the internal volume below.
            int fasonadas4_8_lenght = koilas.TubesNumberPerCoil - koilas._calculatedCircuitsNumber;
            int uzleidimas = koilas.TubesNumberPerCoil * 2;
            double casingWeight = 0;
            // Only casing types 1 and 2 get a sheet-steel casing weight, and only type 2 gets
            // mainsSpaceWeight. The areas are in mm² scaled to m².
            if (koilas.CoilType == 1 || koilas.CoilType == 2) casingWeight = (koilas.CasingDepthTotal * koilas.FinnedLength + 40 * (koilas.FinnedLength + koilas.CasingDepthTotal) * 2) * 0.000001;
            double mainsSpaceWeight = 0;
            if (koilas.CoilType == 2) mainsSpaceWeight = (double)koilas.FinnedHeight * koilas.FinnedLength * 0.000001;
            // Length in m of the connecting pieces: 150 mm plus ConnectionLength, so the default
            // of 150 gives 0.3.
            double connectingEyePrice = (150 + koilas.ConnectionLength) * 0.001;

            double alFoilWeigth = finsWeight * koilas.AlFinsThickness * 0.001 * 2720.0; //2720 – aliuminio tankis kg/m3

            double cuTubesWeight = copperTubesWeight * 0.007037167544041136 *
                (Math.Pow(koilas._outTubeDiameter, 2) - Math.Pow(koilas._inTubeDiameter, 2));

            // Flange sheet area from finned height, flanges, casing depth and finned length, times
            // a fixed factor. Casing depth comes from geometryCalc, so costing must run after it.
            double cuFlangeWeigth = 0.00002358 * ((koilas.FinnedHeight + 2.0 * koilas.TopBottomFlange) * (40 + koilas.CasingDepthTotal + 40) + koilas.FinnedLength * (koilas.CasingDepthTotal + 2.0 * koilas.TopBottomFlange));

            // Rows are matched on the first column, the outlet header size in mm, by exact
            // equality. Only the second column is read, and it is multiplied by the header length
            // in m.
            double[,] cuHeaderTopic = {
            { 22, 0.590, 0.152, 2.240 },
            { 28, 1.116, 0.202, 2.540 },
            { 35, 1.411, 0.263, 3.470 },
            { 42, 1.706, 0.341, 3.670 },
            { 54, 2.921, 0.393, 4.280 },
            { 64, 3.482, 0.500, 4.390 },
            {76.1,4.162, 0.642, 5.590 },
            { 88.9, 4.881, 0.756, 7.820 }
            };

            // Rows are matched on the first column against the inlet header size. Columns 1 and 2
            // enter the distributor volume, and column 3 is multiplied by the connecting length.
            double[,] cuDistTopic = {
            { 12.7, 10.7, 7, 0.3293394410611250 },
            { 15.875, 13.8, 9.2, 0.4187114688704480 },
            { 19.05, 16.8, 11.7, 0.5080834966797710 },
            { 22.225, 19.8, 13.5, 0.5974555244890930 },
            { 28.575, 25.0, 17.2, 0.7761995801077380 }
            };

            // Feed tube bores of 4.35 and 2.9625, each with a per-metre value that is multiplied
            // by the feed tube length and the circuit count.
            double[,] threadAdaptors = { { 4.35, 0.15059538544248 }, { 2.9625, 0.097851814699892 } };

            double cuOutHeaderWeight = 0;
            double cuInHeaderWeigth = 0;
            double distributorWeight = 0;
            double pitweijonasWeigth = 0;

            for (int i = 0; i < koilas._stepsCount; i++)
            {
                // Exact double match. A step whose size is not in a table adds no distributor,
                // connector or feed tube weight.
                for (int j = 0; j < 5; j++) if (cuDistTopic[j, 0] == koilas.inletHeaderSize[i])
                    {
                        // Distributor volume in mm³, from the table's bore and height and from the
                        // distributor's own diameter and length; mainDist turns it into a weight
                        // with the factor 8700.
                        distributorWeight += 0.2617993877991494 * (cuDistTopic[j, 1] * cuDistTopic[j, 1] * cuDistTopic[j, 2] * 3 + (koilas.distributorLength[i] - cuDistTopic[j, 2] - 5.6) * (cuDistTopic[j, 1] * cuDistTopic[j, 1] + cuDistTopic[j, 1] * koilas.distributorDiam[i] + koilas.distributorDiam[i] * koilas.distributorDiam[i]) + 5.6 * (koilas.distributorDiam[i] * koilas.distributorDiam[i] + koilas.distributorDiam[i] * (koilas.distributorDiam[i] - 16) + (koilas.distributorDiam[i] - 16) * (koilas.distributorDiam[i] - 16)));
                        pitweijonasWeigth += connectingEyePrice * cuDistTopic[j, 3];
                        break;
                    }
                for (int j = 0; j < 8; j++) if (cuHeaderTopic[j, 0] == koilas.outletHeaderSize[i])
                    {
                        cuOutHeaderWeight += cuHeaderTopic[j, 1];
                        break;
                    }
                for (int j = 0; j < 2; j++) if (threadAdaptors[j, 0] == koilas.feedInDiameter[i])
                    {
                        cuInHeaderWeigth += koilas.capLength[i] * (double)koilas.circuitsPerSteps[i] * threadAdaptors[j, 1];
                        break;
                    }
            }
            // The distributor volume in mm³ is scaled by 1e-9 and multiplied by 8700.
            double mainDist = distributorWeight * 8700d / 1000000000;
            double cuThermoStrWeight = koilas.headerLength * cuOutHeaderWeight;
            double cuDiskWeight = 7.853981633974482E-07 * (Math.Pow(CommonCoilCalculation.GetOutsideCopperTubeDiameter(koilas.GeometryType), 2) - Math.Pow(CommonCoilCalculation.GetInsideCopperTubeDiameter(koilas.GeometryType), 2));
            double cuDistInWeigth = 8960 * cuU230Weight * cuDiskWeight;
            double cuDistInEnds = fasonadas4_8_lenght * 0.00985;
            double cuDistInJoints = uzleidimas * 0.001;
            double sheetSteel = casingWeight * 0.001 * 1.5 * 8030;
            double alumMainSPace = mainsSpaceWeight * 10.500;

            double fsWeight = 0;
            if (koilas.FreezingSensor) fsWeight = 0.0728;

            double foilPrice = alFoilWeigth * 1.05;
            double cuTubesPrice = cuTubesWeight * 1.12;
            double cuFlangePrice = cuFlangeWeigth * 1.30;
            double casingPrice = 0;
            double distributorPrice = 0;
            // casingPrice is reused here for the distributor diameter rounded up to 5 mm, so 53.9
            // becomes 55. Each step adds a solid of that diameter and the distributor length,
            // scaled like mainDist.
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                casingPrice = Math.Ceiling((double)koilas.distributorDiam[i] / 5.0) * 5.0;
                distributorPrice += 0.7853981633974483 * casingPrice * casingPrice * koilas.distributorLength[i] * 8700d / 1000000000;
            }
            double pitweijonasMaterialPrice = pitweijonasWeigth * 1.10;
            double cuHeaderInPrice = cuInHeaderWeigth * 1.05;
            double cuThermoStrPrice = cuThermoStrWeight * 1.12;
            double cuDistInPrice = cuDistInWeigth * 1.10;
            double sheetSteelPrice = sheetSteel * 1.30;

            #region Looks up prices from price list

            // Foil list price is 3.95 for foil types 1 and 2 and 2.68 for all others. Type 3 adds
            // 1.7 per unit of total surface on top, so TotalSurfaceArea must be set before
            // costing.
            decimal foilPriceList = (decimal)2.68;
            if (koilas.FoilType == 1 || koilas.FoilType == 2) foilPriceList = (decimal)3.95;
            decimal priceFoils = (decimal)foilPrice * foilPriceList;
            if (koilas.FoilType == 3) priceFoils += (decimal)koilas.TotalSurfaceArea * (decimal)1.7;

            decimal cuTubesPriceList = (decimal)7.75;
            decimal cuFlangePriceList = (decimal)0.7;
            decimal distributerPriceList = (decimal)8.3;
            decimal inThreadEndPriceList = (decimal)2.68;
            decimal outThreadEndPriceList = (decimal)1.5;
            decimal diskPriceList = (decimal)7.75;
            decimal capilPriceList = (decimal)0.2;
            decimal distInEndsPriceList = (decimal)7.75;
            decimal casePriceList = (decimal)0;
            // Only geometry types 0 and 1 have a joint price; any other type leaves it at 0.
            switch (koilas.GeometryType)
            {
                case 0: { casePriceList = (decimal)0.0608; break; }
                case 1: { casePriceList = (decimal)0.0898; break; }
            }
            decimal skarduPriceList = (decimal)2.49;
            decimal mainSpacePriceList = (decimal)42;
            decimal fsPriceList = (decimal)8.0;

            #endregion

            decimal priceTubes = (decimal)cuTubesPrice * cuTubesPriceList;
            decimal priceFlange = (decimal)cuFlangePrice * cuFlangePriceList;
            decimal priceDistributor = (decimal)distributorPrice * distributerPriceList;
            decimal priceInThreadEnds = (decimal)pitweijonasMaterialPrice * inThreadEndPriceList;
            decimal priceOutThreadEnds = (decimal)cuHeaderInPrice * outThreadEndPriceList;
            decimal priceDisk = (decimal)cuThermoStrPrice * diskPriceList;
            decimal priceDistInEnds = (decimal)cuDistInPrice * distInEndsPriceList;
            decimal priceCapil = (decimal)fasonadas4_8_lenght * capilPriceList;
            decimal priceInJoints = (decimal)uzleidimas * casePriceList;
            decimal priceSheetSteel = (decimal)sheetSteelPrice * skarduPriceList;
            decimal priceMainSpace = (decimal)mainsSpaceWeight * mainSpacePriceList;
            decimal priceSS = 0;
            if (koilas.FreezingSensor) priceSS = fsPriceList;

            #region Labour time

            // Labour times are fixed setup values plus terms in fin count, tube count, tube
            // length, steps and circuits. They are summed into productionTime, and each is priced
            // with minutesCost.
            double foilCuttingTime = 360 + (double)koilas.FinsNumberPerCoil * (double)koilas.TubesNumberPerCoil / 12;
            double tubesCuttingTime = 270 + (double)copperTubesWeight * 5;
            double flangeCuttingTime = 132 + 0.00012 * (double)koilas.FinnedHeight * (double)koilas.FinnedLength + 10 * (double)koilas.TubesNumberPerCoil;
            double diskCuttingTime = 195 + 3 * (double)koilas.TubesNumberPerCoil + 5 * (double)copperTubesWeight;
            double collectorCuttingTime = 1264 * (double)koilas._stepsCount + 12 * (double)koilas._calculatedCircuitsNumber;
            double distributorCuttingTime = 388 * (double)koilas._stepsCount + 50 * (double)koilas._calculatedCircuitsNumber;
            double cuCapilCut = 82 * fasonadas4_8_lenght;
            double distInEndsTime = 0;
            if (koilas.CoilType == 1 || koilas.CoilType == 2) distInEndsTime = 180;
            double flangesDiskLockTime = 180;
            double cuthermoStrTime = 900;
            double diskAssemblyTime = 180;
            double fsTime = 0;
            if (koilas.FreezingSensor == true) fsTime = 180;
            double mainSpaceTime = 0;
            if (koilas.CoilType == 2) mainSpaceTime = 180;
            double connectingTubesTime = (koilas._calculatedCircuitsNumber + 4 * koilas._stepsCount) * 60;

            double bendingTime = 0;
            // Bending time per step is 40 + n below 10 circuits, 45 + 1.5n below 20, and 50 + 2n
            // otherwise, then scaled by an inlet-size factor from 1.10 for ½ to 2 for any size not
            // listed. One step of 12 circuits on ⅝ gives (45 + 18)·1.40 = 88.2, and after ×60,
            // 5292.
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                if (koilas.circuitsPerSteps[i] < 10) bendingTime += 40 + (double)koilas.circuitsPerSteps[i];
                else if (koilas.circuitsPerSteps[i] < 20) bendingTime += 45 + (double)koilas.circuitsPerSteps[i] * 1.5;
                else bendingTime += 50 + (double)koilas.circuitsPerSteps[i] * 2;

                if (koilas.InletConnectionSize[i] == 0.5) bendingTime *= 1.10;
                else if (koilas.InletConnectionSize[i] == 0.625) bendingTime *= 1.40;
                else if (koilas.InletConnectionSize[i] == 0.75) bendingTime *= 1.55;
                else if (koilas.InletConnectionSize[i] == 0.875) bendingTime *= 1.65;
                else bendingTime *= 2;
            }
            bendingTime *= 60.0;

            // Cost per labour time unit, a decimal built directly from its integer parts and
            // scale. Every labour time below is multiplied by it.
            decimal minutesCost = new decimal(-969742219, 1393615423, 1294841, false, 28);

            decimal foilLabourPrice = (decimal)foilCuttingTime * minutesCost;
            decimal coppTubesLabourPrice = (decimal)tubesCuttingTime * minutesCost;
            decimal flangeLabourPrice = (decimal)flangeCuttingTime * minutesCost;
            decimal diskLabourPrice = (decimal)diskCuttingTime * minutesCost;
            decimal collectorLabourPrice = (decimal)collectorCuttingTime * minutesCost;
            decimal distributorLabourPrice = (decimal)distributorCuttingTime * minutesCost;
            decimal cuCapilLabPrice = (decimal)cuCapilCut * minutesCost;
            decimal distInEndsLabPrice = (decimal)distInEndsTime * minutesCost;
            decimal flangeDiskLockLabPrice = (decimal)flangesDiskLockTime * minutesCost;
            decimal cuthermStrLabPrice = (decimal)cuthermoStrTime * minutesCost;
            decimal diskAssemblyLabPrice = (decimal)diskAssemblyTime * minutesCost;
            decimal fsLabPrice = (decimal)fsTime * minutesCost;
            decimal alMainSpaceLabPic = (decimal)mainSpaceTime * minutesCost;
            decimal pitweijonasPrice = (decimal)connectingTubesTime * minutesCost;
            decimal bendingPrice = (decimal)bendingTime * minutesCost;

            #endregion

            // Total weight is the sum of the material weights; casingWeight and mainsSpaceWeight
            // enter through sheetSteel and alumMainSPace.
            koilas.weight = (alFoilWeigth + cuTubesWeight + cuFlangeWeigth + mainDist + pitweijonasWeigth + cuInHeaderWeigth + cuThermoStrWeight + cuDistInWeigth + cuDistInEnds + cuDistInJoints + sheetSteel + alumMainSPace + fsWeight);
            koilas.price = (priceFoils + priceTubes + priceFlange + priceDistributor + priceInThreadEnds + priceOutThreadEnds + priceDisk + priceDistInEnds + priceCapil + priceInJoints + priceSheetSteel + priceMainSpace + priceSS);
            koilas.price = koilas.price + foilLabourPrice + coppTubesLabourPrice + flangeLabourPrice + diskLabourPrice + collectorLabourPrice + distributorLabourPrice + cuCapilLabPrice + distInEndsLabPrice + flangeDiskLockLabPrice + cuthermStrLabPrice + diskAssemblyLabPrice + fsLabPrice + alMainSpaceLabPic + pitweijonasPrice + bendingPrice;
            // Materials plus labour, with 13 % added to the whole, so 1000 becomes 1130.
            koilas.price = koilas.price * (decimal)1.13;

            koilas.productionTime = foilCuttingTime + tubesCuttingTime + flangeCuttingTime + diskCuttingTime + collectorCuttingTime + distributorCuttingTime + cuCapilCut + distInEndsTime + flangesDiskLockTime + cuthermoStrTime + diskAssemblyTime + fsTime + mainSpaceTime + connectingTubesTime + bendingTime;
            #endregion

            #region Matmenys ir darbo laikas
            // Internal refrigerant volume per step from three terms. The first two are scaled by
            // the step's share of all circuits, and the third covers both headers. Diameters and
            // lengths are in mm, so 1e-9 gives m³ and ×1000 gives litres.
            double[] pirmasTuretutis = new double[6];
            double[] katilas = new double[6];
            double[] kolektorius = new double[6];
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                pirmasTuretutis[i] = 0.25 * Math.PI * Math.Pow(koilas._inTubeDiameter, 2) * koilas.TubesNumberPerCoil * koilas.circuitsPerSteps[i] / (double)koilas._calculatedCircuitsNumber * ((double)koilas.FinnedLength + 55 + 25) * 0.000000001;
                katilas[i] = Math.PI / 2.0 * koilas._inTubeDiameter * fasonadas4_8_lenght * koilas.circuitsPerSteps[i] / (double)koilas._calculatedCircuitsNumber * (0.25 * Math.PI * Math.Pow(koilas._inTubeDiameter, 2)) * 0.000000001;
                kolektorius[i] = (double)(koilas.FinnedHeight + koilas.ConnectionLength) * Math.PI * 0.25 * 0.000000001 * (Math.Pow(calculatedInletHeaderInsdiameter[i], 2) + Math.Pow(calculatedOutletHeaderInsdiameter[i], 2));
                koilas.internalVolume[i] = ((double)pirmasTuretutis[i] + (double)katilas[i] + (double)kolektorius[i]) * 1000.0;
            }
            #endregion
        }

        /// <summary>
        /// Builds the product code from the sized coil, with blocks joined by '-': mode; G1 or G2
        /// with the foil type digit; rows as '04R'; finned length and height in four digits; casing
        /// depth in three; circuit groups; fin pitch ×10 as '25F' for 2.5; coil type; casing;
        /// inspection side; 'FS' or 'XX'; then the inlet/outlet connections. It also builds
        /// DistributorCode.
        /// </summary>
        void nomenclature(DorlaniaEvaporatorCoil koilas)
        {
            var str = new System.Text.StringBuilder();
            str.Append(koilas.koiloRezimas.ToString());
            str.Append("-");

            if (koilas.GeometryType == 0) str.Append("G1");
            else if (koilas.GeometryType == 1) str.Append("G2");
            str.Append(koilas.FoilType);

            str.Append("-");
            str.Append(koilas._calculatedRowNumber.ToString("00") + "R");

            str.Append("-");
            str.Append(koilas.FinnedLength.ToString("0000"));

            str.Append("-");
            str.Append(koilas.FinnedHeight.ToString("0000"));
            str.Append("-");
            str.Append(koilas.CasingDepthTotal.ToString("000"));

            str.Append("-");
            // Circuit groups: each distinct nonzero circuits-per-step value with its count, in
            // first-seen order. {12, 12, 8, 0, 0, 0} gives '2×12C_1×8C'.
            int[] skirtingiKonturai = koilas.circuitsPerSteps.Where(x => x != 0).Distinct().ToArray();
            for (int i = 0; i < skirtingiKonturai.Length; i++)
            {
                if (i > 0) str.Append("_");
                str.Append(koilas.circuitsPerSteps.Where(x => x == skirtingiKonturai[i]).Count().ToString());
                str.Append("×");
                str.Append(skirtingiKonturai[i]);
                str.Append("C");
            }

            str.Append("-");
            str.Append((10 * koilas.FinPitch).ToString("00") + "F");
            str.Append("-");
            // Types 0 to 2 share M1. A type outside 0 to 6 appends nothing, which leaves two
            // separators side by side.
            switch (koilas.CoilType)
            {
                case 0:
                case 1:
                case 2:
                    {
                        str.Append("M1");
                    }
                    break;
                case 3:
                    {
                        str.Append("M2");
                    }
                    break;
                case 4:
                    {
                        str.Append("M3");
                    }
                    break;
                case 5:
                    {
                        str.Append("M4");
                    }
                    break;
                case 6:
                    {
                        str.Append("M5");
                    }
                    break;
            }
            str.Append("-");

            // Types 1 and 2 name their casing; all others print 'C' followed by the flange, for
            // example 'C40'.
            switch (koilas.CoilType)
            {
                case 1: { str.Append("CWT"); break; }
                case 2: { str.Append("CDE"); break; }
                default: { str.Append("C" + koilas.TopBottomFlange.ToString()); break; }
            }
            str.Append("-");

            // Sides 0, 1 and 2 print IS1, IS2 and IS5; any other value prints nothing.
            switch (koilas.InspectionSide)
            {
                case 0:
                    {
                        str.Append("IS1");
                        break;
                    }
                case 1:
                    {
                        str.Append("IS2");
                        break;
                    }
                case 2:
                    {
                        str.Append("IS5");
                        break;
                    }
            }
            str.Append("-");
            str.Append(koilas.FreezingSensor == false ? "XX" : "FS");
            str.Append("-");

            object[,] threadTitle = new object[5, 2];
            threadTitle[0, 0] = 0.5;
            threadTitle[0, 1] = "½";
            threadTitle[1, 0] = 0.625;
            threadTitle[1, 1] = "⅝";
            threadTitle[2, 0] = 0.75;
            threadTitle[2, 1] = "¾";
            threadTitle[3, 0] = 0.875;
            threadTitle[3, 1] = "⅞";
            threadTitle[4, 0] = 1.125;
            threadTitle[4, 1] = "1 ⅛";

            // Inlet groups by distinct nonzero connection size, printed with its fraction title. A
            // size missing from the title table prints the count and '×' with nothing after.
            double[] skirtingiInletai = koilas.InletConnectionSize.Where(x => x != 0).Distinct().ToArray();
            string thread;
            for (int i = 0; i < skirtingiInletai.Length; i++)
            {
                thread = string.Empty;
                if (i > 0) str.Append("_");
                str.Append(koilas.InletConnectionSize.Where(x => x == skirtingiInletai[i]).Count().ToString());
                str.Append("×");
                for (int threadTitleRow = 0; threadTitleRow < 5; threadTitleRow++)
                {
                    if ((double)threadTitle[threadTitleRow, 0] == skirtingiInletai[i])
                    {
                        thread = (string)threadTitle[threadTitleRow, 1];
                        break;
                    }
                }
                str.Append(thread);
            }

            str.Append("/");
            // Outlet groups print the header size in mm as a plain number, for example '2×28'.
            double[] skirtingiOutletai = koilas.outletHeaderSize.Where(x => x != 0).Distinct().ToArray();
            for (int i = 0; i < skirtingiOutletai.Length; i++)
            {
                if (i > 0) str.Append("_");
                str.Append(koilas.outletHeaderSize.Where(x => x == skirtingiOutletai[i]).Count().ToString());
                str.Append("×");
                str.Append(skirtingiOutletai[i]);
            }
            koilas.coilNomenclature = str.ToString();

            // Distributor code as FactoryReport and PajungimasIn parse it: one block per kind,
            // "count×D<inlet inch>-<passage mm>-<circuits>-<capillary inch>" joined by "_", e.g.
            // "2×D58-11-12-316_1×D12-8-6-14" (316 = 3/16" capillary of 2.9625 mm bore, 14 = 1/4").
            string[] dist = Enumerable.Range(0, koilas._stepsCount).Select(i => "D" + new[] { "12", "58", "34", "78", "118" }[Array.IndexOf(new[] { 0.5, 0.625, 0.75, 0.875, 1.125 }, koilas.InletConnectionSize[i])]
                + "-" + koilas.distribInDiameter[i] + "-" + koilas.circuitsPerSteps[i] + "-" + (koilas.feedInDiameter[i] > 3 ? "14" : "316")).ToArray();
            // Distinct keeps the order of first appearance, so identical step codes collapse into
            // one count×code block, with step 0's kind first.
            koilas.DistributorCode = string.Join("_", dist.Distinct().Select(d => dist.Count(x => x == d) + "×" + d));
        }
        /// <summary>
        /// Final dimensions: the fin block and circuits through finDimCalcCirc, the collector-side
        /// flange, the casing depths and positions for one-step coils, fixed D22 and D23, and the
        /// sketch code. It then copies the computed rows and circuits into RowsNumber and
        /// CircuitsNumber when those were 0.
        /// </summary>
        void geometryCalc(DorlaniaEvaporatorCoil koilas)
        {
            #region Fin dimension calculation, circuits calculation if needed
            finDimCalcCirc(koilas);
            #endregion

            #region Dimensions
            koilas.LeftRightFlange = 40;
            // Overall length less the side flange of 40 and the finned length.
            koilas.FlansasKolektorius = koilas.OverallLength - koilas.LeftRightFlange - koilas.FinnedLength;

            // Casing depths and D17, D19 and D21 are computed only for one-step coils; with more
            // steps they keep their previous values.
            if (koilas._stepsCount == 1)
            {
                int[] casingDepthArray = CommonCoilCalculation.EvaporatorManifoldDimensions(
                        koilas.PreferredCasingDepth,
                        koilas.distributorAndCapilDiam,
                        koilas.outletHeaderSize,
                        koilas.StepsConfiguration,
                        koilas._calculatedRowNumber,
                        koilas.CoilType,
                        15);
                // Element 0 is an error code, 0 on success; elements 1 to 8 are depths A to G and
                // the total.
                if (casingDepthArray[0] != 0) { koilas.ErrorCode = casingDepthArray[0]; return; }
                koilas.CasingDepthA = casingDepthArray[1];
                koilas.CasingDepthB = casingDepthArray[2];
                koilas.CasingDepthC = casingDepthArray[3];
                koilas.CasingDepthD = casingDepthArray[4];
                koilas.CasingDepthE = casingDepthArray[5];
                koilas.CasingDepthF = casingDepthArray[6];
                koilas.CasingDepthG = casingDepthArray[7];
                koilas.CasingDepthTotal = casingDepthArray[8];

                // D17 = floor(flange − 2 + largest outlet header/2), so 40 and 28 give 52. D21 =
                // floor(flange + finned height/2 − 70), so 40 and 1000 give 470. D19 takes what is
                // left of the overall height.
                koilas.D17 = (int)(Math.Floor(koilas.TopBottomFlange - 2 + (double)koilas.outletHeaderSize.Max() / 2));
                koilas.D21 = (int)(Math.Floor(koilas.TopBottomFlange + koilas.FinnedHeight * 0.5 - 70.0));
                koilas.D19 = koilas.OverallHeight - koilas.D17 - koilas.D21;
            }

            koilas.D23 = 70;
            koilas.D22 = 15;

            #endregion

            #region Sketch assigning

            // Lowercase sketch code: 'dx', coil type group, casing group, step configuration and
            // inspection side. Side 2 and any other value add nothing here, although the product
            // code prints IS5 for side 2. One step, type 0 and side 0 give
            // 'dx-m1-cxx-1step-rc-is1'.
            var str = new System.Text.StringBuilder();
            str.Append("dx");
            str.Append("-");
            switch (koilas.CoilType)
            {
                case 0:
                case 1:
                case 2:
                    {
                        str.Append("m1");
                    }
                    break;
                case 3:
                    {
                        str.Append("m2");
                    }
                    break;
                case 4:
                    {
                        str.Append("m3");
                    }
                    break;
                case 5:
                    {
                        str.Append("m4");
                    }
                    break;
                case 6:
                    {
                        str.Append("m5");
                    }
                    break;
            }
            str.Append("-");
            switch (koilas.CoilType)
            {
                case 1: { str.Append("cwt"); break; }
                case 2: { str.Append("cde"); break; }
                default: { str.Append("cxx"); break; }
            }
            str.Append("-");
            switch (koilas.StepsConfiguration)
            {
                case CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep: { str.Append("1step-rc-"); break; }
                case CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL: { str.Append("2steps-il-"); break; }
                case CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsFC: { str.Append("2steps-fc-"); break; }
                case CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL: { str.Append("3steps-il-"); break; }
                case CommonCoilCalculation.RefrigerantStepsConfiguration.FourStepsMC: { str.Append("4steps-mc-"); break; }
                case CommonCoilCalculation.RefrigerantStepsConfiguration.SixStepsMC: { str.Append("6steps-mc-"); break; }
            }

            switch (koilas.InspectionSide)
            {
                case 0:
                    {
                        str.Append("is1");
                        break;
                    }
                case 1:
                    {
                        str.Append("is2");
                        break;
                    }
            }
            koilas.SketchCode = str.ToString();
            #endregion

            // Zero means not typed, so the computed values are copied and callers see the final
            // rows and circuits.
            if (koilas.RowsNumber == 0) koilas.RowsNumber = koilas._calculatedRowNumber;

            if (koilas.CircuitsNumber == 0) koilas.CircuitsNumber = koilas._calculatedCircuitsNumber;
        }
        /// <summary>
        /// Chooses the circuit count for the current rows. Otherwise it walks up the counts
        /// hydraulicCircuits allows, starting at the larger of the refrigerant-flow minimum and two
        /// per step, and stops at the first count whose pressure drop is within
        /// PreferredHydraulicPd. If none fits, it raises the reserve and the rows and returns, so
        /// the outer loop resizes.
        /// </summary>
        void circuitsCalculator(DorlaniaEvaporatorCoil koilas)
        {
            // Typed circuits are kept.
            if (koilas.CircuitsNumber != 0) { koilas.TotalCoilPd = totalPD(koilas, koilas.CircuitsNumber); return; }
            koilas.availableCircuits = CommonCoilCalculation.hydraulicCircuits(koilas._calculatedRowNumber, koilas.TubesNumberPerHeight);
            int availableCircuitsCount = koilas.availableCircuits.Length;
            // No valid count for these rows and tubes gives error 225.
            if (availableCircuitsCount == 0)
            {
                koilas.ErrorCode = 225;
                return;
            }
            int mincircnumber = Math.Max(CommonCoilCalculation.GetEvaporatorMinCircNumber(koilas.RefrigerantFlowRate / koilas.RefrCycle.Point5s.Density, koilas._inTubeDiameter), koilas._stepsCount * 2);
            do
            {
                // After a count is taken, the minimum moves one past it, so a failed pressure
                // check tries the next larger allowed count.
                if (koilas.availableCircuits.Where(x => x >= mincircnumber).Count() > 0)
                {
                    koilas._calculatedCircuitsNumber = koilas.availableCircuits.Where(x => x >= mincircnumber).Min(); // Naudojamas artimiausias iš viršaus esantis kontūrų skaičius.
                    mincircnumber = koilas._calculatedCircuitsNumber + 1;
                }
                else
                {
                    // No count is left. The capacity reserve is set 0.2 above the current one so
                    // the next rows pass asks for more, and the rows move on, with error 240 once
                    // they are already 12.
                    double bufReserve = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
                    koilas.ReserveOnCapacity = bufReserve + 0.2;
                    if (koilas._calculatedRowNumber == 12)
                    {
                        koilas.ErrorCode = 240;
                        return;
                    }
                    koilas._calculatedRowNumber = CommonCoilCalculation.getCalculatedRowNumber(koilas._calculatedRowNumber + 1);
                    return;
                }
                // totalPD also runs circuitsStepsCalculation for this count, which can change the
                // step count; any error ends the search.
                koilas.TotalCoilPd = totalPD(koilas, koilas._calculatedCircuitsNumber); if (koilas._errorCode != 0) return;
            }
            while (koilas.TotalCoilPd > koilas.PreferredHydraulicPd);
        }

        /// <summary>
        /// Refrigerant-side pressure drop for a circuit count. Per step it adds straight tubes and
        /// bends, each weighting a single-phase and a quality-averaged two-phase part by the
        /// cycle's CapacityPart shares, plus the summed header friction drop. It returns the
        /// largest step value. It first sets _calculatedCircuitsNumber and reruns
        /// circuitsStepsCalculation, so the steps and circuits per step follow the count.
        /// </summary>
        private double totalPD(DorlaniaEvaporatorCoil koilas, int circNumber)
        {
            double[] dPSOHardW = new double[6];

            double R = 0.015;
            double[] multiplierCoefs = { 0.0065, 0.54, 0.21, 0.34, -0.67 };

            double reducedCircuitMassFlowRate;

            koilas._calculatedCircuitsNumber = circNumber;

            double friPdPhaseFive;
            double friPdPhaseSix;
            double abuPd;
            double lMiddlePressureDropPhaseFive;
            double lMiddlePressureDrop;

            double[] dPOCnt = new double[6];

            double dPMultiplierw;
            double dPFrictionMultiplier;

            double[] dPOMultiplier1 = new double[6];
            double dPMultiplier1Max;

            double dPMultiplierVmax;

            double[] dPOHardW = new double[6];
            double dPOMax;

            double[] dPhlCircuit = new double[6];

            circuitsStepsCalculation(koilas);

            for (int index = 0; index < koilas._stepsCount; index++)
            {
                reducedCircuitMassFlowRate = koilas.FreonoPaskirstymas[index] / koilas.circuitsPerSteps[index];

                // Mass flow per unit bore area of one circuit; the next two lines turn it into
                // Reynolds numbers with the Point6ss and Point5s viscosities.
                double reInitial = 4 * reducedCircuitMassFlowRate / (Math.PI * koilas.inTubeDiamM * koilas.inTubeDiamM);

                double friFacPhaseSix = reInitial * koilas.inTubeDiamM / koilas.RefrCycle.Point6ss.DynamicViscosity;
                double friFacPhaseFive = reInitial * koilas.inTubeDiamM / koilas.RefrCycle.Point5s.DynamicViscosity;

                double frictionFactorPhaseFive, frictionFactorPhaseSix;

                // The same three-band friction factor as for the feed tubes: laminar up to 2000,
                // linear up to 3000, explicit turbulent formula above that.
                if (friFacPhaseFive <= 2000)
                {
                    frictionFactorPhaseFive = 64 / friFacPhaseFive;
                }
                else if (friFacPhaseFive >= 3000)
                {
                    frictionFactorPhaseFive = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(friFacPhaseFive, 0.98865) - 152.66 / friFacPhaseFive), -2);
                }
                else
                {
                    frictionFactorPhaseFive = (1.1525 * friFacPhaseFive + 895) * 0.00001;
                }
                friPdPhaseFive = reInitial * reInitial / (2 * koilas.inTubeDiamM * koilas.RefrCycle.Point5s.Density) * frictionFactorPhaseFive;

                if (friFacPhaseSix <= 2000)
                {
                    frictionFactorPhaseSix = 64 / friFacPhaseSix;
                }
                else if (friFacPhaseSix >= 3000)
                {
                    frictionFactorPhaseSix = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(friFacPhaseSix, 0.98865) - 152.66 / friFacPhaseSix), -2);
                }
                else
                {
                    frictionFactorPhaseSix = (1.1525 * friFacPhaseSix + 895) * 0.00001;
                }
                friPdPhaseSix = reInitial * reInitial / (2 * koilas.inTubeDiamM * koilas.RefrCycle.Point6ss.Density) * frictionFactorPhaseSix;

                // Burbulo taško daugiklis (stabili Burbulo taško sąlygos pasiekimo atveju)
                double bubblePointStable = Math.Sqrt(friPdPhaseSix / friPdPhaseFive);

                // Burbulo taško daugiklis (nestabili Burbulo taško sąlygos pasiekimo atveju)

                abuPd = 0;

                // The two-phase multiplier is evaluated at each of the ten qualities and averaged.
                // Only the Point5s gradient is multiplied; the Point6ss gradient enters through
                // bubblePointStable.
                foreach (double qqq in xQualities)
                {
                    double x = (double)qqq;
                    double surTension = 1 / ((1 - x) / koilas.RefrCycle.Point5s.SurfTension + x / koilas.RefrCycle.Point6ss.SurfTension);
                    double surTensionM = Math.Sqrt(surTension / (9.80665 * (koilas.RefrCycle.Point5s.Density - koilas.RefrCycle.Point6ss.Density))) / koilas.inTubeDiamM;
                    double abublePointUnstable = (bubblePointStable * bubblePointStable * Math.Pow(x, 3) + Math.Pow(1 - x, 1.0 / 3.0) * (1 + 2 * x * (bubblePointStable * bubblePointStable - 1))) * (1 + 1.54 * Math.Pow(1 - x, 0.5) * Math.Pow(surTensionM, 1.47));

                    abuPd += (friPdPhaseFive * abublePointUnstable);
                }
                lMiddlePressureDrop = abuPd / xQualities.Length;
                dPOCnt[index] = 0.001 * (lMiddlePressureDrop);

                double friFacLiquid;

                // A third gradient with Point61 properties, averaged with the Point6ss gradient
                // into dPlinear.
                double reLiquid = reInitial * koilas.inTubeDiamM / koilas.RefrCycle.Point61.DynamicViscosity;
                double frictionFactorLiquid;
                if (reLiquid <= 2000)
                {
                    frictionFactorLiquid = 64 / reLiquid;
                }
                else if (reLiquid >= 3000)
                {
                    frictionFactorLiquid = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(reLiquid, 0.98865) - 152.66 / reLiquid), -2);
                }
                else
                {
                    frictionFactorLiquid = (1.1525 * reLiquid + 895) * 0.00001;
                }
                friFacLiquid = reInitial * reInitial / (2 * koilas.inTubeDiamM * koilas.RefrCycle.Point61.Density) * frictionFactorLiquid;

                double dPlinear = 0.5 * (friFacLiquid + friPdPhaseSix);

                dPOMax = 0.001 * dPlinear;

                // Straight-tube drop per circuit: the CapacityPart shares of Point6ss and Point5
                // weight the single-phase and two-phase values, times the tube length per circuit
                // = rows × finned length in m × tubes per height / circuits. 4 rows, 1000 mm, 20
                // tubes and 16 circuits give 5 m.
                dPhlCircuit[index] = (koilas.RefrCycle.Point6ss.CapacityPart * dPOMax + koilas.RefrCycle.Point5.CapacityPart * dPOCnt[index])
                    * koilas._calculatedRowNumber * koilas.FinnedLength * 0.001 * koilas.TubesNumberPerHeight / koilas._calculatedCircuitsNumber;


                dPMultiplierw = 0;

                foreach (double qqq in xQualities)
                {
                    double x = (double)qqq;

                    dPMultiplierVmax = (friPdPhaseFive + 2 * x * (friPdPhaseSix - friPdPhaseFive)) * Math.Pow(1 - x, 1.0 / 3.0) + friPdPhaseSix * Math.Pow(x, 3);

                    // Bend multiplier from a Reynolds number with Point6ss viscosity at quality x,
                    // (1/x − 1), the density ratio and 2d/R, raised to the fixed exponents in
                    // multiplierCoefs.
                    double multiplier1Max = multiplierCoefs[0] * Math.Pow(reInitial * x * koilas.inTubeDiamM / koilas.RefrCycle.Point6ss.DynamicViscosity, multiplierCoefs[1]) * Math.Pow(1 / x - 1, multiplierCoefs[2]) * Math.Pow(koilas.RefrCycle.Point5s.Density / koilas.RefrCycle.Point6ss.Density, multiplierCoefs[3]) * Math.Pow(2 * koilas.inTubeDiamM / R, multiplierCoefs[4]);

                    dPMultiplierw += multiplier1Max * dPMultiplierVmax;
                }
                dPMultiplier1Max = dPMultiplierw / xQualities.Length;

                // The multiplier averaged over the qualities, times 2R; below it is multiplied by
                // the bend count from BendsNumber.
                dPFrictionMultiplier = 2 * R * dPMultiplier1Max;

                double quantityOfCurves = CommonCoilCalculation.BendsNumber(koilas.TubesNumberPerHeight, koilas._calculatedRowNumber, koilas._calculatedCircuitsNumber);

                abuPd = dPFrictionMultiplier * quantityOfCurves;

                lMiddlePressureDropPhaseFive = 0.001 * abuPd;

                // The single-phase bend loss uses the same 2R times bends, with the mean gradient
                // dPlinear.
                double dPcResistanceLin = 2 * R * quantityOfCurves * dPlinear;

                lMiddlePressureDrop = 0.001 * dPcResistanceLin;

                dPOMultiplier1[index] = koilas.RefrCycle.Point6ss.CapacityPart * lMiddlePressureDrop + koilas.RefrCycle.Point5.CapacityPart * lMiddlePressureDropPhaseFive;

                dPOHardW[index] = 0;

                // Step total: straight tubes, bends and headerFrictionalPD, which
                // BendriParametraiGalia summed over all steps.
                dPSOHardW[index] = dPhlCircuit[index] + dPOMultiplier1[index] + dPOHardW[index] + koilas.headerFrictionalPD;
            }

            // Unused slots are 0, so the maximum is the step with the largest drop.
            return dPSOHardW.Max();
        }

        /// <summary>
        /// Objective for the outlet-temperature search. It sizes the whole coil for a trial total
        /// capacity and returns the achieved outlet temperature minus the target. The working state
        /// of earlier trials is cleared first, and results are cached per rounded capacity. Errors
        /// are not returned; callers read ErrorCode after the call.
        /// </summary>
        internal double PagalTemperatura(DorlaniaEvaporatorCoil koilas, double totalCapacity, double tikraAirOutT, int tikrasStepuSkaicius)
        {
            // Five decimals: 12.3456789 and 12.345681 both become 12.34568 and share one result.
            double raktas = Math.Round(totalCapacity, 5, MidpointRounding.AwayFromZero);
            if (iterations.ContainsKey(raktas)) return (double)iterations[raktas];

            koilas.totalCapacity = totalCapacity;
            StepsCapacities = new double[6];
            FreonoPaskirstymas = new double[6];


            // Written to the field so the setter's check is bypassed; 0 tells AirCalcCoilCapacity
            // to seed the outlet again.
            koilas.airOutT = 0;
            koilas.ReserveOnCapacity = 0;

            ta2 = new double[13];
            koilas._insHeatTransCoef = 0;

            koilas.StepsCapacities = new double[6];
            koilas.FreonoPaskirstymas = new double[6];

            koilas.distributorAndCapilDiam = new double[6];
            koilas.outletHeaderSize = new double[6];

            koilas._calculatedCircuitsNumber = 0;
            koilas._calculatedRowNumber = 0;
            // Restores the step count from the inputs, since an earlier trial may have changed it.
            koilas._stepsCount = tikrasStepuSkaicius;

            // Clears a 228 or 240 left by the last trial; this also reloads the message.
            koilas.ErrorCode = 0;

            BendriParametraiGalia(koilas);

            // A positive value means the air leaves warmer than wanted, so more capacity is
            // needed.
            double diff = koilas.AirOutT - tikraAirOutT;

            iterations.Add(raktas, diff);
            return diff;
        }
        /// <summary>
        /// Thermal sizing. It sets the wall resistance, inlet humidity and enthalpy, fin thickness
        /// and refrigerant cycle, then acts by outlet type. For a target temperature it brackets
        /// the load between two humidity-based bounds and solves for the capacity that gives that
        /// temperature. For a load it sizes once. For typed rows it adjusts the load until the rows
        /// just meet it. Last, it derives velocity, surface, coefficients and air outlet
        /// properties.
        /// </summary>
        void BendruParametruSkaiciavimas(DorlaniaEvaporatorCoil koilas)
        {
           
            koilas._tubeWallHeatResistance = CommonCoilCalculation.getTubeWallheatResistance(koilas._inTubeDiameter, koilas._outTubeDiameter);
            koilas.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(koilas.AirInT, koilas.AirInRh, koilas.AtmPressure);
            koilas.AirInEnth = CommonCoilCalculation.GetEnthalpy(koilas.AirInT, koilas.HumRatioIn, koilas.AtmPressure);
            koilas.AlFinsThickness = CommonCoilCalculation.FinsAlThickness(koilas.GeometryType, koilas.FinPitch, koilas.FoilType);

            // Cycle states are built from this coil's temperatures and refrigerant; every later
            // method reads them.
            koilas.RefrCycle = new RefrigerantCycleEvaporator(koilas);

            if (koilas.AirOutParameterType == 0)
            {
                #region 1 : optimizacija siekiant iš pradžių rasti paties mažiausio galingumo
                // The trials run in capacity mode; the mode is set back to 0 after the final run.
                koilas.AirOutParameterType = 1;

                double a = CommonCoilCalculation.GetHumidityRatio(koilas.EvaporatingTemperature, 100, koilas.AtmPressure);
                // The lower humidity bound lies on the line from saturation at the evaporating
                // temperature to the inlet, in proportion to the outlet temperature. With the
                // outlet halfway between the evaporating and inlet temperatures, it lies halfway
                // between a and HumRatioIn.
                double humRatioMin = a + (koilas.HumRatioIn - a) * (koilas.AirOutT - koilas.EvaporatingTemperature) / (koilas.AirInT - koilas.EvaporatingTemperature);
                // Upper bound: the lesser of the inlet humidity ratio and saturation at the outlet
                // temperature.
                double humRatioMax = Math.Min(koilas.HumRatioIn, CommonCoilCalculation.GetHumidityRatio(koilas.AirOutT, 100, koilas.AtmPressure));

                // Load with the lower humidity bound, the most moisture removed; capaMin below
                // uses the upper bound. The two are swapped if they come out reversed.
                double capaMax =
                    CommonCoilCalculation.SensibleAirCapacity(
                        koilas.AirMassFlowRate, koilas.AirInT, koilas.AirOutT, koilas.HumRatioIn, humRatioMin, koilas.AtmPressure) +
                    CommonCoilCalculation.LatentAirCapacity(
                        koilas.AirMassFlowRate, koilas.HumRatioIn, humRatioMin, koilas.AirInT, koilas.AirOutT, koilas.AtmPressure);

                double capaMin =
                    CommonCoilCalculation.SensibleAirCapacity(
                        koilas.AirMassFlowRate, koilas.AirInT, koilas.AirOutT, koilas.HumRatioIn, humRatioMax, koilas.AtmPressure) +
                    CommonCoilCalculation.LatentAirCapacity(
                        koilas.AirMassFlowRate, koilas.HumRatioIn, humRatioMax, koilas.AirInT, koilas.AirOutT, koilas.AtmPressure);

                // The target is kept aside because every trial overwrites AirOutT.
                double tikrasAirOutT = koilas.AirOutT;

                int tikrasStepsCount = koilas._stepsCount;
                var configStore = koilas.StepsConfiguration;

                if (capaMin == capaMax)
                {
                    koilas.totalCapacity = capaMin;
                }
                else
                {
                    if (capaMin > capaMax)
                    {
                        double tempbuf = capaMin;
                        capaMin = capaMax;
                        capaMax = tempbuf;
                    }

                    PagalTemperatura(koilas, capaMin, tikrasAirOutT, tikrasStepsCount);
                    // If even the lower load fails with 228 or 240, the search is abandoned with
                    // that error.
                    if (koilas.ErrorCode == 228 || koilas.ErrorCode == 240) return;
                    PagalTemperatura(koilas, capaMax, tikrasAirOutT, tikrasStepsCount);
                    if (koilas.ErrorCode == 228 || koilas.ErrorCode == 240)
                    {
                        // The upper bound is pulled 20 % toward the lower bound until it becomes
                        // feasible. For example, with min 10 and max 30, the tries are 26, then
                        // 22.8, and so on. Once it is within the cache's 0.00001 of capaMin no
                        // point above capaMin is feasible, and the 228 or 240 stands.
                        do
                        {
                            capaMax = 0.8 * capaMax + 0.2 * capaMin;
                            PagalTemperatura(koilas, capaMax, tikrasAirOutT, tikrasStepsCount);
                        } while ((koilas.ErrorCode == 228 || koilas.ErrorCode == 240) && capaMax - capaMin > 0.00001);
                        if (koilas.ErrorCode == 228 || koilas.ErrorCode == 240) return;
                    }

                    // Secant search on PagalTemperatura between the two bounds, with 0.001 passed
                    // as the tolerance; revisited capacities come from the cache.
                    koilas.totalCapacity = NumMethods.SecantMethod(x => PagalTemperatura(koilas, x, tikrasAirOutT, tikrasStepsCount), capaMin, capaMax, 0.001);
                }
                #endregion

                #region 2 : Nustatomos freono vyksmo tikrosios vertės (įsk. koilai taikomos papildomos sąlygos)

                // The same reset as in PagalTemperatura, plus the step configuration, so the final
                // run starts from the inputs with the solved capacity.
                StepsCapacities = new double[6];
                FreonoPaskirstymas = new double[6];

                koilas.airOutT = 0;
                koilas.ReserveOnCapacity = 0;

                ta2 = new double[13];
                koilas._insHeatTransCoef = 0;

                koilas.StepsCapacities = new double[6];
                koilas.FreonoPaskirstymas = new double[6];

                koilas.distributorAndCapilDiam = new double[6];
                koilas.outletHeaderSize = new double[6];

                koilas._calculatedCircuitsNumber = 0;
                koilas._calculatedRowNumber = 0;
                koilas._stepsCount = tikrasStepsCount;
                koilas.StepsConfiguration = configStore;

                koilas.ErrorCode = 0;

                // Final sizing at the solved capacity; the fields it leaves are the results.
                BendriParametraiGalia(koilas);
                if (koilas._errorCode != 0) return;

                #endregion
                // Back to outlet-temperature mode, so the object reports the outlet type the
                // caller gave.
                koilas.AirOutParameterType = 0;
            }
            else if (koilas.AirOutParameterType == 1)
            {
                BendriParametraiGalia(koilas);
            }
            else
            {
                // Rows mode: the typed rows are kept, and the load is moved halfway to what they
                // give until the two agree within 0.1 %, so the reserve ends near zero.
                AirCalcRowsNo(koilas);
                while (true)
                {
                    BendriParametraiGalia(koilas);
                    // The loop ends once getReserve of MaxCapacityByTemperatures over the load is
                    // within ±0.1, or on any error.
                    if (koilas._errorCode != 0 || Math.Abs(CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity)) <= 0.1) break;
                    // The next load is the mean of the current load and what the rows give: a load
                    // of 20 with 24 available tries 22.
                    koilas.totalCapacity = 0.5 * (koilas.totalCapacity + koilas.MaxCapacityByTemperatures);
                }
            }

            #region Paskutiniai skaičiavimai
            if (koilas._errorCode != 0) return;

            // The velocity setter may set 217 here, after the error check above.
            koilas.AirVelocity = CommonCoilCalculation.GetAirVelocity(koilas.AirMassFlowRate, koilas.AirInT, koilas.AirInRh, koilas.AtmPressure, koilas.FinnedLength, koilas.FinnedHeight);
            koilas._extintAreaRatio = CommonCoilCalculation.GetExtIntArearatio(koilas._oneRowExternalSurfaceArea, koilas._oneRowInternalSurfaceArea);
            koilas._coilHeatTransferCoef = CommonCoilCalculation.getCoilHeatTransferCoef(koilas._hoHeatTransCoef, koilas.RFo, koilas.RFin, koilas._tubeWallHeatResistance, koilas.RFi, koilas._extintAreaRatio, koilas._insHeatTransCoef);
            koilas.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(koilas._calculatedRowNumber, koilas._oneRowExternalSurfaceArea);
            // Refrigerant velocity from the volume flow at Point5s density, the bore and the
            // circuits.
            koilas.FluidVelocity = CommonCoilCalculation.getFluidVelocity(koilas.RefrigerantFlowRate / koilas.RefrCycle.Point5s.Density, koilas._inTubeDiameter, koilas._calculatedCircuitsNumber);
            koilas.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(koilas.AirMassFlowRate, koilas.AirInT, koilas.AirOutT, koilas.HumRatioIn, koilas.HumRatioOut, koilas.AtmPressure);
            koilas.latentCapacity = CommonCoilCalculation.LatentAirCapacity(koilas.AirMassFlowRate, koilas.HumRatioIn, koilas.HumRatioOut, koilas.AirInT, koilas.AirOutT, koilas.AtmPressure);
            koilas.shr = koilas.sensibleCapacity / koilas.totalCapacity;
            // Condensate is the humidity ratio drop times the air mass flow times 3.6; a drop of 2
            // at a mass flow of 1 gives 7.2.
            koilas.CondensateFlowRate = Math.Abs(koilas.HumRatioOut - koilas.HumRatioIn) * koilas.AirMassFlowRate * 3.6;
            #endregion
        }

        /// <summary>
        /// Sizes the coil for the current totalCapacity. It derives the refrigerant flow, splits it
        /// over the steps, and settles circuits, headers, dimensions, header friction and surface
        /// areas. It then repeats rows, circuits, step split and inlet headers until rows,
        /// circuits, step count and distributor bores stop changing. ReserveOnCapacity is restored
        /// at the end, because the loop raises it to force more rows.
        /// </summary>
        void BendriParametraiGalia(DorlaniaEvaporatorCoil koilas)
        {
           
            // Refrigerant flow = load / enthalpy rise from Point4 to Point61, so 20 over 200 gives
            // 0.1.
            koilas.RefrigerantFlowRate = koilas.totalCapacity / (koilas.RefrCycle.Point61.Enthalpy - koilas.RefrCycle.Point4.Enthalpy);

            // With no split, each step gets an equal share, so 0.1 over two steps gives 0.05 each.
            // With a split of {10, 30}, the shares are 25 % and 75 %. An even capacity split is
            // then stored, so later passes see a nonzero sum.
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                if (koilas.StepsCapacities.Sum() == 0)
                    koilas.FreonoPaskirstymas[i] = koilas.RefrigerantFlowRate / koilas._stepsCount;
                else koilas.FreonoPaskirstymas[i] = koilas.RefrigerantFlowRate * koilas.StepsCapacities[i] / koilas.StepsCapacities.Sum();
            }
            if (koilas.StepsCapacities.Sum() == 0)
            {
                for (int i = 0; i < koilas._stepsCount; i++)
                    koilas.StepsCapacities[i] = koilas.totalCapacity / koilas._stepsCount;
            }

            finDimCalcCirc(koilas);
            // At least two circuits per step.
            koilas._calculatedCircuitsNumber = Math.Max(koilas._calculatedCircuitsNumber, koilas._stepsCount * 2);

            // Galių paskirstymai tarp pakopų

            circuitsStepsCalculation(koilas);
            if (koilas._errorCode != 0) return;

            // Galių tarp pakopų paskirstymai atlikti

            // Kolektorių parinkimas
            // Įeinantis
            HeaderInCalc(koilas);
            //Išeinantis

            HeaderOutCalc(koilas);

            finDimCalcCirc(koilas); // paskutini kart, kad tinka galingumui
            #region kolektorių slėgių krituliai
            // Header length in m: 0.002 per mm of finned height plus connection length for
            // one-step and IL configurations, 0.001 otherwise. 1000 + 150 gives 2.3 or 1.15.
            if (koilas.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep ||
                    koilas.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL ||
                    koilas.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL)
            {
                koilas.headerLength = 0.002 * (koilas.FinnedHeight + koilas.ConnectionLength);
            }
            else
            {
                koilas.headerLength = 0.001 * (koilas.FinnedHeight + koilas.ConnectionLength);
            }

            // Frictional drop of every step's outlet header, summed, with 0.0025 passed as the
            // roughness and Point61 density.
            koilas.headerFrictionalPD = 0;
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                koilas.headerFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas.calculatedOutletHeaderInsdiameter[i], koilas.outletHeaderReynoldsNumber[i], 0.0025);
                koilas.headerFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(koilas.headerLength * koilas.headerFrictionFactor / (0.001 * koilas.calculatedOutletHeaderInsdiameter[i]), koilas.actualOutletHeaderVelocity[i]);
                koilas.headerFrictionalPD += CommonCoilCalculation.frictionalPressureDrop(koilas.RefrCycle.Point61.Density, koilas.headerFrictionalHeadLoss);
            }
            #endregion

            #region Laisvo pjūvio tarpfinių tarpų plotas

            // Geometry type 0 scales the inner area per row by 1.8; other types keep the plain
            // value.
            koilas._oneRowInternalSurfaceArea = CommonCoilCalculation.GetOneRowInternalSurfaceArea(koilas._inTubeDiameter, koilas.FinnedLength, koilas.TubesNumberPerHeight);
            if (koilas.GeometryType == 0) koilas._oneRowInternalSurfaceArea *= 1.8;//sujungimo vamzdžio plotas
            koilas.FinsNumberPerCoil = CommonCoilCalculation.getNoOfFins(koilas.FinnedLength, koilas.FinPitch);
            koilas.DC = koilas._outTubeDiameter + 2 * koilas.AlFinsThickness;
            // Narrowest free flow area in m², built like the one in AirPdCalc with DC = outer tube
            // diameter plus twice the fin thickness; GetHoCoeficient divides by it.
            koilas.minFreeCrossSectionalArea = 0.000001 * (koilas.FinnedLength - koilas.AlFinsThickness * koilas.FinsNumberPerCoil) * (koilas.FinnedHeight - koilas.TubesNumberPerHeight * koilas.DC);

            // ORyziu kakliukai
            koilas._finTransferArea = CommonCoilCalculation.getFinnTransferArea(koilas.FinnedHeight, koilas._outTubeDiameter, koilas.TubesNumberPerHeight);
            // getAreaPerOneRow then combines the fin transfer area, the fin count and
            // visuKakliukuPlotas into the external area per row, which TotalSurfaceArea later
            // multiplies by the rows.
            koilas.visuKakliukuPlotas = CommonCoilCalculation.getKakliukuPlotas(koilas.TubesNumberPerHeight, koilas.FinsNumberPerCoil, koilas._outTubeDiameter, koilas.FinPitch);

            koilas._oneRowExternalSurfaceArea = CommonCoilCalculation.getAreaPerOneRow(koilas._finTransferArea, koilas.FinsNumberPerCoil, koilas.visuKakliukuPlotas);

            #endregion

            // The pressures, qualities and bore that HiSkaiciavimas needs must be ready before
            // AirCalc runs it.
            pasiruosimasHiSkaiciavimui(koilas);

            // The caller's reserve, restored after the loop.
            double reserve = koilas.ReserveOnCapacity;
            double bufReserve;
            double calcZ;

            int[] buferine = new int[6];
            int buferinis;
            int buferinisStepsCount;
            // Each pass saves rows, circuits, steps and distributor bores, reruns the air side and
            // the circuit choice, and repeats while any of them has changed.
            do
            {
                calcZ = koilas._calculatedRowNumber;
                buferinis = koilas._calculatedCircuitsNumber;
                buferinisStepsCount = koilas._stepsCount;
                Array.Copy(koilas.distribInDiameter, buferine, 6);
                AirCalc(koilas);
                if (koilas._errorCode != 0) return;

                bufReserve = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
                // When the rows dropped, the reserve is set 0.2 above the current one so the next
                // pass asks for more capacity.
                if (calcZ > koilas._calculatedRowNumber && calcZ != 0)
                {
                    koilas.ReserveOnCapacity = bufReserve + 0.2;
                }

                circuitsCalculator(koilas);
                circuitsStepsCalculation(koilas);
                if (koilas._errorCode != 0) return;
                // Inlet headers depend on circuits per step, so they are resized only when the
                // circuit count changed.
                if (buferinis != koilas._calculatedCircuitsNumber) HeaderInCalc(koilas);
            }
            while (buferinisStepsCount != koilas._stepsCount || calcZ != koilas._calculatedRowNumber || buferinis != koilas._calculatedCircuitsNumber || (!koilas.distribInDiameter.SequenceEqual(buferine)));

            koilas.ReserveOnCapacity = reserve;
        }

        /// <summary>
        /// In-tube coefficient. A boiling term from reduced pressure, molar mass and heat flux is
        /// combined per step and quality with a convective term and averaged over xQualities. A
        /// single-phase term comes from Point6ss and Point61. The two are weighted by the cycle's
        /// CapacityPart shares, and the steps are weighted by their refrigerant flow.
        /// </summary>
        internal void HiSkaiciavimas(DorlaniaEvaporatorCoil koilas)
        {
            // Heat flux over the inner area of all rows, with the load multiplied by 1000.
            double massFlowFlux = koilas.totalCapacity * 1000 / (koilas._oneRowInternalSurfaceArea * koilas._calculatedRowNumber);

            double TempCoef = 55 * Math.Pow(koilas.reducedPressure, 0.12) * Math.Pow(-0.4343 * Math.Log(koilas.reducedPressure, Math.E), -0.55) * Math.Pow(koilas.refrMoleMass, -0.5) * Math.Pow(massFlowFlux, 0.67);

            double circuitMassFlowRate;
            double inTubeMassFlux;
            double boilingNumber;
            double NUfullEvapor;
            double koefE;
            double koefEevapor;
            double Re;
            double coefTempMultiplierAver = 0;
            double insCoefTemp;
            double[] insCoefTempStep = new double[6];

            koilas._insHeatTransCoef = 0;

            for (int i = 0; i < koilas._stepsCount; i++)
            {

                // Cirkuliacijos skysčio masės greitis vamzdyje
                circuitMassFlowRate = koilas.FreonoPaskirstymas[i] / koilas.circuitsPerSteps[i];
                inTubeMassFlux = 4 * circuitMassFlowRate / (Math.PI * koilas.inTubeDiamM * koilas.inTubeDiamM);
                boilingNumber = massFlowFlux / (inTubeMassFlux * koilas.phaseChangeEnthalpy);
                // A mass-flux group G²/(ρ²·g·d). Below 0.05, both the enhancement factor and the
                // convective factor are multiplied by extra factors.
                double phaseChangecoefficientM = inTubeMassFlux * inTubeMassFlux / (Math.Pow(koilas.RefrCycle.Point5s.Density, 2) * 9.80665 * koilas.inTubeDiamM);
                double zeroTempMultiplier = Math.Pow(phaseChangecoefficientM, 0.1 - 2 * phaseChangecoefficientM);
                double phaseChangecoefficientRoot = Math.Sqrt(phaseChangecoefficientM);
                coefTempMultiplierAver = 0;
                double x;
                foreach (double qqq in xQualities)
                {
                    x = (double)qqq;
                    double pro = Math.Pow(koilas.RefrCycle.Point6ss.Density / koilas.RefrCycle.Point5s.Density, 0.5) * Math.Pow(koilas.RefrCycle.Point5s.DynamicViscosity / koilas.RefrCycle.Point6ss.DynamicViscosity, 0.1) * Math.Pow((1 - x) / x, 0.9);
                    double isiArray = phaseChangecoefficientM < 0.05 ? zeroTempMultiplier * (1 + 24000 * Math.Pow(boilingNumber, 1.16) + 1.37 * Math.Pow(1 / pro, 0.86)) : 1 + 24000 * Math.Pow(boilingNumber, 1.16) + 1.37 * Math.Pow(1 / pro, 0.86);
                    double Revl = inTubeMassFlux * (1 - x) * koilas.inTubeDiamM / koilas.RefrCycle.Point5s.DynamicViscosity;
                    double gEva = phaseChangecoefficientM < 0.05 ? phaseChangecoefficientRoot * (1 / (1 + 0.00000115 * isiArray * isiArray * Math.Pow(Revl, 1.17))) : (1 / (1 + 0.00000115 * isiArray * isiArray * Math.Pow(Revl, 1.17)));
                    double nuDEevapor = 0.023 * Math.Pow(Revl, 0.8) * Math.Pow(koilas.RefrCycle.Point5s.PrandtlNumber, 0.4) * koilas.RefrCycle.Point5s.ThermalConductivity / koilas.inTubeDiamM;
                    coefTempMultiplierAver = coefTempMultiplierAver + gEva * TempCoef + isiArray * nuDEevapor;
                }
                insCoefTemp = coefTempMultiplierAver / xQualities.Length;
                // Perkaitimo zonos šilumos perdavimo daugiklio nustatymas
                Re = inTubeMassFlux * koilas.inTubeDiamM / koilas.RefrCycle.Point6ss.DynamicViscosity;
                NUfullEvapor = 0.023 * Math.Pow(Re, 0.8) * Math.Pow(koilas.RefrCycle.Point6ss.PrandtlNumber, 0.4) * koilas.RefrCycle.Point6ss.ThermalConductivity / koilas.inTubeDiamM;
                Re = inTubeMassFlux * koilas.inTubeDiamM / koilas.RefrCycle.Point61.DynamicViscosity;
                koefE = 0.023 * Math.Pow(Re, 0.8) * Math.Pow(koilas.RefrCycle.Point61.PrandtlNumber, 0.4) * koilas.RefrCycle.Point61.ThermalConductivity / koilas.inTubeDiamM;
                // Vidurkis dujų ir skysčio pavidalams
                koefEevapor = 0.5 * (NUfullEvapor + koefE);
                // Step coefficient: the CapacityPart of Point6ss weights the single-phase mean,
                // and that of Point5 weights the two-phase mean.
                insCoefTempStep[i] = koilas.RefrCycle.Point6ss.CapacityPart * koefEevapor + koilas.RefrCycle.Point5.CapacityPart * insCoefTemp;

                // Steps are weighted by their flow share, so two equal steps each count 0.5.
                koilas._insHeatTransCoef += (insCoefTempStep[i] * (koilas.FreonoPaskirstymas[i] / koilas.RefrigerantFlowRate));
            }
        }
        internal void pasiruosimasHiSkaiciavimui(DorlaniaEvaporatorCoil koilas)
        {
            koilas.averagePressure = 0.5 * (koilas.RefrCycle.Point5.Pressure + koilas.RefrCycle.Point61.Pressure);
            // CoolProp critical pressure and molar mass for the refrigerant's enum name. The
            // factor 100000 brings the cycle pressures to pascals, the unit Props1SI returns, and
            // molar mass goes from kg/mol to g/mol.
            koilas.reducedPressure = 100000 * koilas.averagePressure / CoolPropNameSpace.CoolProp.Props1SI(koilas.RefrigerantType.ToString(), "pcrit");
            koilas.refrMoleMass = 1000 * CoolPropNameSpace.CoolProp.Props1SI(koilas.RefrigerantType.ToString(), "molemass");
            koilas.inTubeDiamM = koilas._inTubeDiameter * 0.001;
            koilas.phaseChangeEnthalpy = (koilas.RefrCycle.Point6ss.Enthalpy - koilas.RefrCycle.Point5.Enthalpy) * 1000;

            // Ten qualities, evenly spaced from the actual quality to 0.99. An actual quality of
            // 0.18 gives a step of 0.09: 0.18, 0.27, up to 0.90 and 0.99.
            koilas.xQualities[0] = Math.Max(koilas.RefrCycle.xActualQuality, 0.0);
            koilas.xQualities[9] = 0.99;
            double bufder = (koilas.xQualities[9] - koilas.xQualities[0]) / 9.0;
            for (int i = 1; i < 9; i++) koilas.xQualities[i] = koilas.xQualities[i - 1] + bufder;

        }

        /// <summary>
        /// Moves a step's inlet connection one size up (operacija 0) or down (−1) through ½, ⅝, ¾,
        /// ⅞ and 1⅛ and asks distribTubeDiameter again. When it returns a bore other than 0 or −1,
        /// the header, velocity and distributor dimensions are recomputed for the new size;
        /// otherwise the method recurses in the same direction.
        /// </summary>
        static void HeaderDidinamMazinam(DorlaniaEvaporatorCoil koilas, int stepas, int operacija)
        {
            double[] steps = new double[] { 0.5, 0.625, 0.75, 0.875, 1.125 };
            // Exact match. A size not in the list gives −1, which moves to ½ when going up and
            // leaves the size unchanged when going down.
            int index = Array.IndexOf(steps, koilas.InletConnectionSize[stepas]);
            if (operacija == 0)
            {
                if (index < steps.Length - 1) koilas.InletConnectionSize[stepas] = steps[index + 1];
            }
            else if (operacija == (-1) && index > 0)
            {
                koilas.InletConnectionSize[stepas] = steps[index - 1];
            }
            koilas.distribInDiameter[stepas] = CommonCoilCalculation.distribTubeDiameter(koilas.circuitsPerSteps[stepas], koilas.InletConnectionSize[stepas]);
            if (koilas.distribInDiameter[stepas] != 0 && koilas.distribInDiameter[stepas] != (-1))
            {
                // Inch size to header outer diameter in mm, with a bore 2 mm smaller: ⅝ gives
                // 15.875 and 13.875.
                koilas.inletHeaderSize[stepas] = koilas.InletConnectionSize[stepas] * 25.4;
                koilas.calculatedInletHeaderInsdiameter[stepas] = koilas.inletHeaderSize[stepas] - 2;
                koilas.actualInletHeaderVelocity[stepas] = CommonCoilCalculation.actualHeaderVelocity(koilas.volFlowInletHeader[stepas], koilas.calculatedInletHeaderInsdiameter[stepas]);
                // Up to 7 circuits of the step use a fixed 30 mm distributor. Above that, the diameter
                // grows with them, for example 16 circuits give 16*9/3.14 + 8 ≈ 53.9 mm.
                koilas.distributorDiam[stepas] = koilas.circuitsPerSteps[stepas] <= 7 ? 30 : koilas.circuitsPerSteps[stepas] * 9 / 3.14 + 8;
                // Diameter with capillaries is 1.5 times the distributor diameter, rounded up to
                // tens: 30 gives 45 and then 50, and 53.9 gives 80.85 and then 90.
                koilas.distributorAndCapilDiam[stepas] = Math.Ceiling(koilas.distributorDiam[stepas] * 1.5 / 10.0) * 10;
                // Length is half the diameter plus 4, divided by the tangent of a fixed angle.
                koilas.distributorLength[stepas] = (0.5 * koilas.distributorDiam[stepas] + 4) / Math.Tan(0.6108652381980153);
            }
            else HeaderDidinamMazinam(koilas, stepas, operacija);
        }
        /// <summary>
        /// Inlet side, per step: volume flow at Point5, bore for the velocity limit 5, actual
        /// velocity, Reynolds number, outer size, connection size, distributor dimensions and feed
        /// tubes. Unused slots are zeroed. The distributor passage is then chosen. If none suits
        /// the connection, HeaderDidinamMazinam steps the size, and a computed finned length is
        /// refreshed.
        /// </summary>
        void HeaderInCalc(DorlaniaEvaporatorCoil koilas)
        {
            // Įeinantis kolektorius

            for (int i = 0; i < koilas._stepsCount; i++)
            {
                // Volume flow = mass flow × Point5 specific volume; the actual velocity is
                // recomputed for the bore chosen from it.
                koilas.volFlowInletHeader[i] = koilas.FreonoPaskirstymas[i] * koilas.RefrCycle.Point5.Volume;
                koilas.calculatedInletHeaderMaxVelocity[i] = CommonCoilCalculation.maxHeaderSize(koilas.volFlowInletHeader[i], 5.0);
                koilas.calculatedInletHeaderInsdiameter[i] = CommonCoilCalculation.distribInDiameter(koilas.calculatedInletHeaderMaxVelocity[i]);
                koilas.actualInletHeaderVelocity[i] = CommonCoilCalculation.actualHeaderVelocity(koilas.volFlowInletHeader[i], koilas.calculatedInletHeaderInsdiameter[i]);
                koilas.inletHeaderReynoldsNumber[i] = CommonCoilCalculation.GetReynoldsNumber(koilas.calculatedInletHeaderInsdiameter[i], koilas.actualInletHeaderVelocity[i], koilas.RefrCycle.Point5.Density, koilas.RefrCycle.Point5.DynamicViscosity);
                koilas.inletHeaderSize[i] = CommonCoilCalculation.distribOutDiameter(koilas.calculatedInletHeaderInsdiameter[i]);
                koilas.InletConnectionSize[i] = CommonCoilCalculation.DistribSizeCalculated(koilas.inletHeaderSize[i]);
                koilas.distributorDiam[i] = koilas.circuitsPerSteps[i] <= 7 ? 30 : koilas.circuitsPerSteps[i] * 9 / 3.14 + 8;
                koilas.distributorAndCapilDiam[i] = Math.Ceiling(koilas.distributorDiam[i] * 1.5 / 10.0) * 10;
                koilas.distributorLength[i] = (0.5 * koilas.distributorDiam[i] + 4) / Math.Tan(0.6108652381980153);
                // The feed tubes start as the 2.9625 mm capillary of the thread-adaptor table;
                // pdCapcDist may widen them to 4.35 mm. Their length in m is a standard value:
                // 0.3 m plus half the finned height, from the distributor to the circuit inlets.
                koilas.feedInDiameter[i] = 2.9625;
                koilas.capLength[i] = 0.3 + 0.0005 * koilas.FinnedHeight;
            }

            // Slots past the step count are cleared, so the Max() calls in finDimCalcCirc and
            // geometryCalc, and the product code, ignore steps no longer in use.
            for (int i = koilas._stepsCount; i < 6; i++)
            {
                koilas.volFlowInletHeader[i] = 0;
                koilas.calculatedInletHeaderMaxVelocity[i] = 0;
                koilas.calculatedInletHeaderInsdiameter[i] = 0;
                koilas.actualInletHeaderVelocity[i] = 0;
                koilas.inletHeaderReynoldsNumber[i] = 0;
                koilas.inletHeaderSize[i] = 0;
                koilas.InletConnectionSize[i] = 0;
                koilas.distributorDiam[i] = 0;
                koilas.distributorAndCapilDiam[i] = 0;
                koilas.distributorLength[i] = 0;
                koilas.distribInDiameter[i] = 0;
            }

            // Paskirstymo vamzdžio parinkimas

            for (int i = 0; i < koilas._stepsCount; i++)
            {
                koilas.distribInDiameter[i] = CommonCoilCalculation.distribTubeDiameter(koilas.circuitsPerSteps[i], koilas.InletConnectionSize[i]);

                // Both 0 and −1 mean no passage fits. The value itself is passed on as the
                // direction: 0 asks for a larger connection and −1 for a smaller one.
                if (koilas.distribInDiameter[i] == 0 || koilas.distribInDiameter[i] == (-1))
                {
                    HeaderDidinamMazinam(koilas, i, koilas.distribInDiameter[i]);
                    // A computed finned length depends on the largest header, so it is worked out
                    // again.
                    if (koilas.LengthType == 0) finDimCalcCirc(koilas); // Finlength kinta priklausomai nuo kolektoriaus dydžio
                }
            }
        }
        /// <summary>
        /// Outlet side, per step, at Point61 with a velocity limit of 15; unused slots are zeroed.
        /// These sizes feed casing depth, length, header friction, price and the product code.
        /// </summary>
        static void HeaderOutCalc(DorlaniaEvaporatorCoil koilas)
        {
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                koilas.volFlowOutletHeader[i] = koilas.FreonoPaskirstymas[i] * koilas.RefrCycle.Point61.Volume;
                koilas.calculatedOutletHeaderMaxVelocity[i] = CommonCoilCalculation.maxHeaderSize(koilas.volFlowOutletHeader[i], 15.0);
                koilas.calculatedOutletHeaderInsdiameter[i] = CommonCoilCalculation.headerInDiameter(koilas.calculatedOutletHeaderMaxVelocity[i]);
                koilas.actualOutletHeaderVelocity[i] = CommonCoilCalculation.actualHeaderVelocity(koilas.volFlowOutletHeader[i], koilas.calculatedOutletHeaderInsdiameter[i]);
                koilas.outletHeaderReynoldsNumber[i] = CommonCoilCalculation.GetReynoldsNumber(koilas.calculatedOutletHeaderInsdiameter[i], koilas.actualOutletHeaderVelocity[i], koilas.RefrCycle.Point61.Density, koilas.RefrCycle.Point61.DynamicViscosity);
                koilas.outletHeaderSize[i] = CommonCoilCalculation.headerOutDiameter(koilas.calculatedOutletHeaderInsdiameter[i]);
                koilas.OutletConnectionSize[i] = CommonCoilCalculation.ConnectSizeCalculated(koilas.outletHeaderSize[i]);
            }

            for (int i = koilas._stepsCount; i < 6; i++)
            {
                koilas.volFlowOutletHeader[i] = 0;
                koilas.calculatedOutletHeaderMaxVelocity[i] = 0;
                koilas.calculatedOutletHeaderInsdiameter[i] = 0;
                koilas.actualOutletHeaderVelocity[i] = 0;
                koilas.outletHeaderReynoldsNumber[i] = 0;
                koilas.outletHeaderSize[i] = 0;
                koilas.OutletConnectionSize[i] = 0;
            }
        }
        #region Variables for pasruosimas

        double _finTransferArea;
        double visuKakliukuPlotas;
        double _oneRowExternalSurfaceArea;        
        double surfaceTemp = 0;
        double _airSurfaceEnth;
        int[] availableCircuits;
        double averagePressure;
        double reducedPressure;
        double refrMoleMass;
        double inTubeDiamM;
        double phaseChangeEnthalpy;
        #endregion

        /// <summary>
        /// Sets the step count from the circuits and splits the circuits over the steps. Bands: up
        /// to 32 gives one step, 33–64 TwoStepsFC, 65–96 ThreeStepsIL, 97–128 FourStepsMC and
        /// 129–192 SixStepsMC; above 192 nothing changes. In manual mode the given steps stay, and
        /// too few steps give 236. After a switch the flows are split evenly and the headers
        /// resized. Any step above 32 circuits gives 236.
        /// </summary>
        internal void circuitsStepsCalculation(DorlaniaEvaporatorCoil koilas)
        {
            #region pakopų režimo nustatymas
            bool inLoopConfigChange = false;

            if (koilas._calculatedCircuitsNumber <= 32 && koilas._stepsCount != 1)
            {
                if (!koilas.manualRezimas)
                {
                    koilas._stepsCount = 1;
                    koilas.StepsConfiguration = CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep;
                    DidinamStepusFreonoPaskirstymas(koilas);
                    inLoopConfigChange = true;
                }
            }
            else if (koilas._calculatedCircuitsNumber > 32 && koilas._calculatedCircuitsNumber <= 64 && koilas._stepsCount != 2)
            {
                if (koilas.manualRezimas && koilas._stepsCount == 1)
                {
                    koilas.ErrorCode = 236;
                    return;
                }

                if (!koilas.manualRezimas)
                {
                    koilas._stepsCount = 2;
                    koilas.StepsConfiguration = CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsFC;
                    DidinamStepusFreonoPaskirstymas(koilas);
                    inLoopConfigChange = true;
                }
            }
            else if (koilas._calculatedCircuitsNumber > 64 && koilas._calculatedCircuitsNumber <= 96 && koilas._stepsCount != 3)
            {
                if (koilas.manualRezimas && koilas._stepsCount < 3)
                {
                    koilas.ErrorCode = 236;
                    return;
                }
                if (!koilas.manualRezimas)
                {
                    koilas._stepsCount = 3;
                    koilas.StepsConfiguration = CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL;
                    DidinamStepusFreonoPaskirstymas(koilas);
                    inLoopConfigChange = true;
                }
            }
            else if (koilas._calculatedCircuitsNumber > 96 && koilas._calculatedCircuitsNumber <= 128 && koilas._stepsCount != 4)
            {
                if (koilas.manualRezimas && koilas._stepsCount < 4)
                {
                    koilas.ErrorCode = 236;
                    return;
                }
                if (!koilas.manualRezimas)
                {
                    koilas._stepsCount = 4;
                    koilas.StepsConfiguration = CommonCoilCalculation.RefrigerantStepsConfiguration.FourStepsMC;
                    DidinamStepusFreonoPaskirstymas(koilas);
                    inLoopConfigChange = true;
                }
            }
            else if (koilas._calculatedCircuitsNumber > 128 && koilas._calculatedCircuitsNumber <= 192 && koilas._stepsCount != 6)
            {
                if (koilas.manualRezimas && koilas._stepsCount < 6)
                {
                    koilas.ErrorCode = 236;
                    return;
                }
                if (!koilas.manualRezimas)
                {
                    koilas._stepsCount = 6;
                    koilas.StepsConfiguration = CommonCoilCalculation.RefrigerantStepsConfiguration.SixStepsMC;
                    DidinamStepusFreonoPaskirstymas(koilas);
                    inLoopConfigChange = true;
                }
            }
            #endregion

            #region pakopų kontūrų skaičiaus nustatymas

            koilas.circuitsPerSteps = new int[6];
            // Circuits per step are ceil(total × flow share), at least 2. Any excess is then taken
            // one at a time from the largest count with the smallest flow. 41 circuits over two
            // equal steps give 21 + 21 = 42, so step 0 drops to 20.
            for (int i = 0; i < koilas._stepsCount; i++) koilas.circuitsPerSteps[i] = (int)(Math.Max(Math.Ceiling(koilas._calculatedCircuitsNumber * koilas.FreonoPaskirstymas[i] / koilas.RefrigerantFlowRate), 2.0));
            while (koilas.circuitsPerSteps.Sum() > koilas._calculatedCircuitsNumber)
            {
                List<int> indexesOfMax = koilas.circuitsPerSteps.Select((s, i) => new { i, s })
                .Where(t => (t.s == koilas.circuitsPerSteps.Max()))
                .Select(t => t.i).ToList();

                for (int i = 0; i < koilas._stepsCount; i++)
                {
                    if (indexesOfMax.Contains(i))
                    {
                        var m = koilas.FreonoPaskirstymas[i];
                        if (m == koilas.FreonoPaskirstymas.Where((x, index) => indexesOfMax.Contains(index)).Min())
                        {
                            koilas.circuitsPerSteps[i]--;
                            break;
                        }
                    }
                }
            }

            #region kolektorių parinkimas - reikia perskaičiuot nes naujas galingumo paskirstymas
            // A step change split the flow again, so both headers are recomputed.
            if (inLoopConfigChange)
            {
                HeaderInCalc(koilas);
                HeaderOutCalc(koilas);
            }
            #endregion

            // More than 32 circuits on any one step is error 236.
            if (koilas.circuitsPerSteps.Max() > 32) koilas.ErrorCode = 236;
            #endregion
        }
        /// <summary>
        /// Even split for a new step count: each step gets flow/steps and capacity/steps, and any
        /// earlier split is discarded.
        /// </summary>
        void DidinamStepusFreonoPaskirstymas(DorlaniaEvaporatorCoil koilas)
        {
            koilas.FreonoPaskirstymas = new double[6];
            koilas.StepsCapacities = new double[6];
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                koilas.FreonoPaskirstymas[i] = koilas.RefrigerantFlowRate / koilas._stepsCount;
                koilas.StepsCapacities[i] = koilas.totalCapacity * koilas.FreonoPaskirstymas[i] / koilas.RefrigerantFlowRate;
            }
        }
        /// <summary>
        /// Sets the circuits if none are chosen, the finned and overall height by HeightType (0
        /// works from the typed overall height, 1 from the typed finned height), and the finned and
        /// overall length by LengthType (0 computes it from circuits and the largest distributor or
        /// outlet header, 1 takes it as typed). It also sets the tubes per height. It reads the
        /// header arrays, so it is rerun after header sizes change.
        /// </summary>
        internal void finDimCalcCirc(DorlaniaEvaporatorCoil koilas)
        {
            // A typed count always wins; otherwise a count already found is kept.
            if (koilas.CircuitsNumber == 0 && koilas._calculatedCircuitsNumber == 0) koilas._calculatedCircuitsNumber = CommonCoilCalculation.GetEvaporatorMinCircNumber(
                koilas.RefrigerantFlowRate / koilas.RefrCycle.Point5s.Density, koilas._inTubeDiameter);
            else if (koilas.CircuitsNumber != 0) koilas._calculatedCircuitsNumber = koilas.CircuitsNumber;

            if (koilas.HeightType == 0)
            {
                koilas.TopBottomFlange = CommonCoilCalculation.FlangeSelected(koilas.TypedHeight);

                if (koilas.CoilType == 1 || koilas.CoilType == 2)
                {
                    koilas.TopBottomFlange = 40;
                    koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.TypedHeight - 2 * koilas.TopBottomFlange);
                    koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.FinnedHeight, koilas.TopBottomFlange);
                }
                else
                {
                    koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.TypedHeight);
                    koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.OverallHeight, koilas.TopBottomFlange);
                }

            }
            else if (koilas.HeightType == 1)
            {
                koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.TypedHeight);
                koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.FinnedHeight, koilas.TopBottomFlange);
            }


            if (koilas.LengthType == 0)
            {
                koilas.FinnedLength = CommonCoilCalculation.FinnedLength(koilas._calculatedCircuitsNumber, koilas.TypedLength, Math.Max(koilas.distributorAndCapilDiam.Max(), koilas.outletHeaderSize.Max()), koilas.CoilType);
            }
            else if (koilas.LengthType == 1)
            {
                // The typed length is clamped to 240–2429 and written back, so 200 becomes 240.
                if (koilas.TypedLength < 240) koilas.TypedLength = 240;
                if (koilas.TypedLength > 2429) koilas.TypedLength = 2429;
                koilas.FinnedLength = koilas.TypedLength;
            }

            koilas.OverallLength = CommonCoilCalculation.OverallCoilLength(koilas.FinnedLength, Math.Max(koilas.distributorAndCapilDiam.Max(), koilas.outletHeaderSize.Max()), koilas._calculatedCircuitsNumber, koilas.CoilType);
            if (koilas.CoilType == 1 || koilas.CoilType == 2)
            {
                // Casing types 1 and 2 add 2 for a single circuit and 5 otherwise.
                if (koilas._calculatedCircuitsNumber == 1) koilas.OverallLength = koilas.OverallLength + 2;
                else koilas.OverallLength = koilas.OverallLength + 5;
            }
            koilas.TubesNumberPerHeight = CommonCoilCalculation.TubesQuantPerHeight(koilas.FinnedHeight);
        }
        void AirCalc(DorlaniaEvaporatorCoil koilas)
        {
            // The air must enter warmer than the evaporating temperature, otherwise the result is
            // error 234.
            if (koilas.AirInT > koilas.EvaporatingTemperature) koilas.koiloRezimas = CommonCoilCalculation.KoiloRezimas.DX;
            else { koilas.ErrorCode = 234; return; }


            switch (koilas.AirOutParameterType)
            {
                case 0: AirCalcAirOutTemp(koilas); return;
                case 1: AirCalcCoilCapacity(koilas); return;
                case 2: AirCalcRowsNo(koilas); return;
            }
        }

        /// <summary>
        /// Starting surface temperature is 0.15·Point4 + 0.85·Point6ss, so 5 and 10 give 9.25, with
        /// saturated air enthalpy at that temperature. If the humidity ratio there is above the
        /// inlet's, it retries with the Point6ss temperature alone, and sets 245 if the ratio is
        /// still above.
        /// </summary>
        static void SetInParams(DorlaniaEvaporatorCoil userCoil)
        {
            userCoil.surfaceTemp = 0.15 * userCoil.RefrCycle.Point4.Temperature + 0.85 * userCoil.RefrCycle.Point6ss.Temperature;
            
            userCoil._airSurfaceEnth = CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp,
                CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure), userCoil.AtmPressure);
            double x1 = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.surfaceTemp, userCoil._airSurfaceEnth, userCoil.AtmPressure);

            #region reikalinga patikra - jei išėjo neigiamas kondensatas

            if (x1 > userCoil.HumRatioIn)
            {
                userCoil.surfaceTemp = userCoil.RefrCycle.Point6ss.Temperature;

                userCoil._airSurfaceEnth = CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp,
                CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure), userCoil.AtmPressure);
                x1 = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.surfaceTemp, userCoil._airSurfaceEnth, userCoil.AtmPressure);
            }

            if (x1 > userCoil.HumRatioIn) userCoil.ErrorCode = 245;
            #endregion
        }
        /// <summary>
        /// Outlet enthalpy = inlet enthalpy − load/mass flow, so 50 − 12/1.2 = 40. The outlet
        /// humidity ratio and RH at AirOutT follow from it.
        /// </summary>
        void SetOutParams(DorlaniaEvaporatorCoil userCoil)
        {
            userCoil.AirOutEnth = userCoil.AirInEnth - userCoil.totalCapacity / userCoil.AirMassFlowRate;
            userCoil.HumRatioOut = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.AirOutT, userCoil.AirOutEnth, userCoil.AtmPressure);
            userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
        }
        void AirCalcRowsNo(DorlaniaEvaporatorCoil userCoil)
        {
            // Seed when nothing is computed yet: the outlet is taken as the inlet minus RowsNumber
            // degrees (27 with 4 rows gives 23), and the capacity comes from the surface
            // temperature.
            if (userCoil.AirOutT == 0 && userCoil.totalCapacity == 0)
            {
                SetInParams(userCoil);

                userCoil.AirOutT = userCoil.AirInT - userCoil.RowsNumber;
                userCoil.totalCapacity = CommonCoilCalculation.GetCoolerCapacityFromSurfaceTemp(userCoil.AirMassFlowRate, userCoil.AirInT,
                    userCoil.AirOutT, userCoil.surfaceTemp, userCoil.HumRatioIn, 100, userCoil.AtmPressure);

                SetOutParams(userCoil);
                return; // the seed only: the rows are worked out once the geometry is sized
            }
            // The typed rows give MaxCapacityByTemperatures at this load; the air leaves the last row.
            GetHoCoeficient(userCoil);
            CoolerRowsCalculator(userCoil);
            if (userCoil.ErrorCode != 0) return;
            // The outlet is the second-pass temperature after the last computed row.
            userCoil.AirOutT = userCoil.ta2[userCoil._calculatedRowNumber];
            userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
        }
        /// <summary>
        /// Capacity mode. On the first call, with AirOutT 0, it estimates the outlet from the load
        /// and the surface state, runs one rows pass and recurses. The loop then takes the outlet
        /// from the rows, updates the surface temperature and outlet humidity, and reruns the rows
        /// until the surface temperature settles.
        /// </summary>
        void AirCalcCoilCapacity(DorlaniaEvaporatorCoil userCoil)
        {
            if (userCoil.AirOutT == 0)
            {
                SetInParams(userCoil);

                userCoil.AirOutT = CommonCoilCalculation.GetCoolerAirOutTempFromTotalCapacity(userCoil.AirInEnth, userCoil._airSurfaceEnth,
                    userCoil.totalCapacity, userCoil.AirMassFlowRate, userCoil.surfaceTemp, userCoil.AirInT, 1.0, userCoil.AtmPressure);

                if (userCoil.ErrorCode != 0) return;

                SetOutParams(userCoil);
                GetHoCoeficient(userCoil);
                CoolerRowsCalculator(userCoil);
                if (userCoil.ErrorCode != 0) return;
                // AirOutT is now nonzero, so the recursive call goes straight to the loop.
                AirCalcCoilCapacity(userCoil);
                return;
            }

            int passes = 0;
            while (true)
            {
                double aa = userCoil.surfaceTemp;

                // The outlet is the lowest row temperature. Unused ta2 slots are zero and are
                // excluded; below 0 °C the air is cooled further, so those rows count.
                userCoil.AirOutT = userCoil.ta2.Where(x => (x != 0)).Min();

                userCoil.surfaceTemp = CommonCoilCalculation.GetCoolerSurfTempFromTotalCapacity(userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, 1.0, userCoil.AtmPressure);

                double xmax = CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure);
                // Outlet humidity lies on the straight line from saturation at the surface to the
                // inlet, measured by enthalpy at humidity ratio 0. An outlet halfway along that
                // enthalpy scale gets the humidity ratio halfway between xmax and HumRatioIn.
                userCoil.HumRatioOut = xmax + ((CommonCoilCalculation.GetEnthalpy(userCoil.AirOutT, 0, userCoil.AtmPressure) - CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, 0, userCoil.AtmPressure)) *
                    (userCoil.HumRatioIn - xmax) / (CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, 0, userCoil.AtmPressure) - CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, 0, userCoil.AtmPressure)));

                userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);

                // The outlet is never more humid than the inlet.
                if (userCoil.HumRatioOut > userCoil.HumRatioIn)
                    userCoil.HumRatioOut = userCoil.HumRatioIn;

                GetHoCoeficient(userCoil);
                CoolerRowsCalculator(userCoil);
                if (userCoil.ErrorCode != 0) return;

                // Stops once the surface temperature changes by no more than 0.01 K between
                // passes, or after 100 passes, where the row count can flip between two
                // neighbours for good (seen below 0 °C).
                if (Math.Abs(aa - userCoil.surfaceTemp) <= 0.01 || ++passes == 100) break;
            }
        }
        /// <summary>
        /// Outlet-temperature mode with AirOutT fixed. It seeds the load from the surface
        /// temperature, runs one rows pass and recurses into the loop. The loop updates the surface
        /// temperature, outlet humidity and load until the surface temperature moves by 0.01 or
        /// less.
        /// </summary>
        void AirCalcAirOutTemp(DorlaniaEvaporatorCoil userCoil)
        {

            if (userCoil.totalCapacity == 0)
            {
                SetInParams(userCoil);

                userCoil.totalCapacity = CommonCoilCalculation.GetCoolerCapacityFromSurfaceTemp(userCoil.AirMassFlowRate, userCoil.AirInT,
                    userCoil.AirOutT, userCoil.surfaceTemp, userCoil.HumRatioIn, 100, userCoil.AtmPressure);

                SetOutParams(userCoil);
                GetHoCoeficient(userCoil);
                CoolerRowsCalculator(userCoil);
                // totalCapacity is now nonzero, so the recursive call goes straight to the loop.
                AirCalcAirOutTemp(userCoil);
                return;
            }

            while (true)
            {
                double a = userCoil.surfaceTemp;
                userCoil.surfaceTemp = CommonCoilCalculation.GetCoolerSurfTempFromTotalCapacity(userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, 1.0, userCoil.AtmPressure);
                double xmax = CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure);
                userCoil.HumRatioOut = xmax + ((CommonCoilCalculation.GetEnthalpy(userCoil.AirOutT, 0, userCoil.AtmPressure) - CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, 0, userCoil.AtmPressure)) *
                             (userCoil.HumRatioIn - xmax) / (CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, 0, userCoil.AtmPressure) - CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, 0, userCoil.AtmPressure)));

                userCoil.totalCapacity = CommonCoilCalculation.GetCoolerCapacityFromSurfaceTemp(userCoil.AirMassFlowRate, userCoil.AirInT,
                    userCoil.AirOutT, userCoil.surfaceTemp, userCoil.HumRatioIn, 100, userCoil.AtmPressure);
                userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);

                if (userCoil.HumRatioOut > userCoil.HumRatioIn)
                    userCoil.HumRatioOut = userCoil.HumRatioIn;

                GetHoCoeficient(userCoil);
                CoolerRowsCalculator(userCoil);
                if (Math.Abs(a - userCoil.surfaceTemp) <= 0.01) break;
            }
        }

        /// <summary>
        /// Row-by-row air cooling over up to 12 rows. A first pass with the in-tube coefficient
        /// finds each row's dry or wet state, and wet fin efficiencies are derived from it. A
        /// second pass with those efficiencies picks the row count, or stops at the typed rows.
        /// Finally both passes are rescaled so their row heats add up exactly to the load, and the
        /// air states are recomputed.
        /// </summary>
        void CoolerRowsCalculator(DorlaniaEvaporatorCoil userCoil)
        {
            // The first call uses 3000; later calls compute the value from the current step flows.
            if (userCoil._insHeatTransCoef == 0)
                userCoil._insHeatTransCoef = 3000;
            else HiSkaiciavimas(userCoil);

            double specAirHeatCap = CommonCoilCalculation.GetSpecAirHeatCapacity(
                0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh), userCoil.AtmPressure);
            // Ratio of in-tube to air-side conductance per row, times the specific heat; it enters
            // the surface temperature root.
            double multiplier = userCoil._insHeatTransCoef * specAirHeatCap * userCoil._oneRowInternalSurfaceArea
                / (userCoil._oneRowExternalSurfaceArea * userCoil._hoHeatTransCoef * 1);

            int[] ovd = new int[13];
            double[] tvs = new double[13];
            double[] dQci1 = new double[13];

            double[] mea = new double[13];
            double[] kv = new double[13];
            double[] ent1 = new double[13];

            // Row 0 is the coil inlet: temperature, humidity ratio, its saturation value, RH and
            // dew point.
            ent1[0] = CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, userCoil.HumRatioIn, userCoil.AtmPressure);

            userCoil.ta1[0] = userCoil.AirInT;
            userCoil.x1[0] = userCoil.HumRatioIn;
            userCoil.xMax1[0] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta1[0], 100, userCoil.AtmPressure);
            kv[0] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta1[0], userCoil.x1[0], userCoil.AtmPressure);
            mea[0] = CommonCoilCalculation.GetDewTemp(userCoil.ta1[0], kv[0], userCoil.AtmPressure);

            tvs[0] = userCoil.EvaporatingTemperature;
            // Surface temperature as the positive root of a quadratic with fixed coefficients in
            // the row's inlet enthalpy and the evaporating temperature.
            userCoil.tsmiActual1[0] = (-multiplier - 1.4 + Math.Sqrt(Math.Pow(multiplier + 1.4, 2) + 0.184 * (ent1[0] + multiplier * tvs[0] - 10.76))) / 0.092;

            for (int i = 1; i < 13; i++)
            {
                tvs[i] = (-multiplier - 1.4 + Math.Sqrt(Math.Pow(multiplier + 1.4, 2) + 0.184 * (ent1[i - 1] + multiplier * tvs[i - 1] - 10.76))) / 0.092;
                // A row is dry when its surface stays above the incoming air's dew point; then the
                // humidity ratio is carried over unchanged.
                ovd[i] = tvs[i] > mea[i - 1] ? 0 : 1;
                userCoil.tsmiActual1[i] = ovd[i] == 0 ? (userCoil.ta1[i - 1] + tvs[i - 1] * multiplier) / (multiplier + 1) : tvs[i];

                // Row heat = in-tube coefficient × inner area × (surface − evaporating
                // temperature) / 1000. tvs[i−1] holds the evaporating temperature here, because
                // each slot is reset to it right after use.
                dQci1[i] = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea * (userCoil.tsmiActual1[i] - tvs[i - 1]) * 0.001;

                tvs[i] = userCoil.EvaporatingTemperature;
                // The enthalpy drops by row heat / air mass flow, so 3 at 1.5 gives 2.
                ent1[i] = ent1[i - 1] - dQci1[i] / userCoil.AirMassFlowRate;

                if (ovd[i] == 0)
                {
                    userCoil.x1[i] = userCoil.x1[i - 1];
                    userCoil.ta1[i] = CommonCoilCalculation.GetTempFromHumRatio(ent1[i], userCoil.x1[i], userCoil.AtmPressure);
                }
                else
                {
                    userCoil.ta1[i] = CommonCoilCalculation.GetCoolerAirOutTempFromEnthOut(userCoil.ta1[i - 1], ent1[i - 1], ent1[i], userCoil.tsmiActual1[i], 1.0, userCoil.AtmPressure);
                    userCoil.x1[i] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta1[i], ent1[i], userCoil.AtmPressure);
                }

                userCoil.xMax1[i] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta1[i], 100, userCoil.AtmPressure);

                kv[i] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta1[i], userCoil.x1[i], userCoil.AtmPressure);
                mea[i] = CommonCoilCalculation.GetDewTemp(userCoil.ta1[i], kv[i], userCoil.AtmPressure);
            }

            // Only when no rows are set yet: one row if the first row alone gives more than (1.1 +
            // reserve/100) × load, else two. The else belongs to the inner if.
            if (userCoil._calculatedRowNumber == 0)
                if (dQci1[1] > userCoil.totalCapacity * (1.1 + 0.01 * userCoil.ReserveOnCapacity)) userCoil._calculatedRowNumber = 1;
                else userCoil._calculatedRowNumber = 2;

            WetSurfaceEfficiency(userCoil);
            // The air-side coefficient is divided by the dry fin efficiency in percent, so 80
            // scales it by 1.25.
            userCoil._hoHeatTransCoef = 100 * userCoil._hoHeatTransCoef / userCoil.finEfficiency;



            #region Additional for storing output
            int[] iswqp = new int[13];
            double[] ej = new double[13];
            double[] dQci2 = new double[13];

            double[] tva = new double[13];
            double[] v = new double[13];
            double[] m = new double[13];
            #endregion

            double[] khwe = new double[13];
            double[] vijak = new double[13];
            double[] insCoefWet = new double[13];
            double[] khapx = new double[13];

            #region Pradžios reikšmės antros eilės
            tva[0] = tvs[0];
            v[0] = ent1[0];
            userCoil.ta2[0] = userCoil.ta1[0];
            userCoil.x2[0] = userCoil.x1[0];
            m[0] = mea[0];
            #endregion

            int row;
            // Second pass, row by row, with each row's wet efficiency entering the conductance
            // ratio vijak.
            for (row = 1; row <= 12; row++)
            {
                #region Dinaminio šilumos perdavimo daugiklio skaičiavimas
                // This row's wet efficiency as a fraction.
                insCoefWet[row] = 0.01 * userCoil.wetSurfEf1[row - 1];
                #endregion

                #region Šilumos srauto skaičiavimas
                vijak[row] = userCoil._insHeatTransCoef * 0.001 * specAirHeatCap * userCoil._oneRowInternalSurfaceArea / (userCoil._oneRowExternalSurfaceArea * userCoil._hoHeatTransCoef * 0.001 * insCoefWet[row]);
                ej[row] = (-vijak[row] - 1.4 + Math.Sqrt(Math.Pow(vijak[row] + 1.4, 2) + (0.184 * (v[row - 1] + vijak[row] * tva[row - 1] - 10.76))));
                ej[row] = ej[row] / 0.092;
                iswqp[row] = ej[row] > m[row - 1] ? 0 : 1;

                // The surface temperature follows the first pass's dry or wet verdict for this row
                // (ovd), while iswqp decides how the air state is updated below.
                tvs[row] = ovd[row] == 0 ? userCoil.tsmiActual1[row] : ej[row];

                dQci2[row] = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea * (tvs[row] - tva[row - 1]) * 0.001;
                tva[row] = userCoil.EvaporatingTemperature;
                #endregion

                v[row] = v[row - 1] - dQci2[row] / userCoil.AirMassFlowRate;

                if (iswqp[row] == 0)
                {
                    userCoil.x2[row] = userCoil.x2[row - 1];
                    userCoil.ta2[row] = CommonCoilCalculation.GetTempFromHumRatio(v[row], userCoil.x2[row], userCoil.AtmPressure);
                }
                else
                {
                    userCoil.ta2[row] = CommonCoilCalculation.GetCoolerAirOutTempFromEnthOut(userCoil.ta2[row - 1], v[row - 1], v[row], tvs[row], 1.0, userCoil.AtmPressure);
                    userCoil.x2[row] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta2[row], v[row], userCoil.AtmPressure);
                }

                khwe[row] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta2[row], 100, userCoil.AtmPressure);
                khapx[row] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta2[row], userCoil.x2[row], userCoil.AtmPressure);
                m[row] = CommonCoilCalculation.GetDewTemp(userCoil.ta2[row], khapx[row], userCoil.AtmPressure);

                // && binds tighter than ||. The loop stops at the typed rows or, with none typed,
                // at an allowed row count (getCalculatedRowNumber maps it to itself) whose
                // cumulative heat exceeds the load with reserve. Without a stop, row ends at 13.
                if (row == userCoil.RowsNumber || row == CommonCoilCalculation.getCalculatedRowNumber(row) && userCoil.RowsNumber == 0 && dQci2.Sum() > userCoil.totalCapacity * (1.0 + 0.01 * userCoil.ReserveOnCapacity)) break;
            }

            // Row count used from here on: the stop row, or 12.
            int sel = Math.Min(row, 12);

            // A 228 from an earlier pass is cleared; other codes are kept.
            userCoil.ErrorCode = userCoil.ErrorCode == 228 ? 0 : userCoil.ErrorCode;

            // Rows mode accepts any capacity; in other modes, falling short of load plus reserve
            // is error 228.
            if (userCoil.AirOutParameterType != 2 && dQci2.Sum() < userCoil.totalCapacity * (1.0 + 0.01 * userCoil.ReserveOnCapacity))
            {
                userCoil.ErrorCode = 228;
                return;
            }

            // Sums over the chosen rows; slot 0 stays 0.
            double sumdQci1 = dQci1.Where(x => Array.IndexOf(dQci1, x) <= sel).Sum();
            double sumdQci2 = dQci2.Where(x => Array.IndexOf(dQci2, x) <= sel).Sum();

            userCoil._calculatedRowNumber = sel;

            // Unscaled second-pass capacity of the chosen rows, taken before the rescale below.
            userCoil.MaxCapacityByTemperatures = sumdQci2;

            #region Skaiciavimas atgal
            for (int i = 1; i <= sel; i++)
            {
                tvs[i] = (-multiplier - 1.4 + Math.Sqrt(Math.Pow(multiplier + 1.4, 2) + 0.184 * (ent1[i - 1] + multiplier * tvs[i - 1] - 10.76))) / 0.092;
                ovd[i] = tvs[i] > mea[i - 1] ? 0 : 1;
                // Each row's heat is scaled so the rows sum to the load: rows of 4, 3 and 3 with a
                // load of 8 become 3.2, 2.4 and 2.4.
                dQci1[i] = userCoil.totalCapacity * dQci1[i] / sumdQci1;
                // A wet row's surface temperature is recovered from the scaled heat:
                // q·1000/(coefficient·area) + evaporating temperature.
                userCoil.tsmiActual1[i] = ovd[i] == 0 ? (userCoil.ta1[i - 1] + tvs[i - 1] * multiplier) / (multiplier + 1) : dQci1[i] * 1000 / (userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea) + tvs[i - 1];

                tvs[i] = userCoil.EvaporatingTemperature;
                ent1[i] = ent1[i - 1] - dQci1[i] / userCoil.AirMassFlowRate;

                if (ovd[i] == 0)
                {
                    userCoil.x1[i] = userCoil.x1[i - 1];
                    userCoil.ta1[i] = CommonCoilCalculation.GetTempFromHumRatio(ent1[i], userCoil.x1[i], userCoil.AtmPressure);
                }
                else
                {
                    userCoil.ta1[i] = CommonCoilCalculation.GetCoolerAirOutTempFromEnthOut(userCoil.ta1[i - 1], ent1[i - 1], ent1[i], userCoil.tsmiActual1[i], 1.0, userCoil.AtmPressure);
                    userCoil.x1[i] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta1[i], ent1[i], userCoil.AtmPressure);
                }

                userCoil.xMax1[i] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta1[i], 100, userCoil.AtmPressure);

                kv[i] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta1[i], userCoil.x1[i], userCoil.AtmPressure);
                mea[i] = CommonCoilCalculation.GetDewTemp(userCoil.ta1[i], kv[i], userCoil.AtmPressure);
            }

            for (int i = 1; i <= sel; i++)
            {
                // The second pass is rescaled the same way and its air states recomputed; the
                // outlet is read from ta2.
                dQci2[i] = userCoil.totalCapacity * dQci2[i] / sumdQci2;
                ej[i] = dQci2[i] * 1000 / (userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea) + tva[i - 1];
                iswqp[i] = ej[i] > m[i - 1] ? 0 : 1;
                tvs[i] = iswqp[i] == 0 ? userCoil.tsmiActual1[i] : ej[i];


                tva[i] = userCoil.EvaporatingTemperature;
                v[i] = v[i - 1] - dQci2[i] / userCoil.AirMassFlowRate;

                if (iswqp[i] == 0)
                {
                    userCoil.x2[i] = userCoil.x2[i - 1];
                    userCoil.ta2[i] = CommonCoilCalculation.GetTempFromHumRatio(v[i], userCoil.x2[i], userCoil.AtmPressure);
                }
                else
                {
                    userCoil.ta2[i] = CommonCoilCalculation.GetCoolerAirOutTempFromEnthOut(userCoil.ta2[i - 1], v[i - 1], v[i], tvs[i], 1.0, userCoil.AtmPressure);
                    userCoil.x2[i] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta2[i], v[i], userCoil.AtmPressure);
                }

                khwe[i] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta2[i], 100, userCoil.AtmPressure);
                khapx[i] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta2[i], userCoil.x2[i], userCoil.AtmPressure);
                m[i] = CommonCoilCalculation.GetDewTemp(userCoil.ta2[i], khapx[i], userCoil.AtmPressure);
            }
            #endregion

            // The outlet humidity ratio is capped at saturation at the outlet temperature.
            userCoil.HumRatioOut = Math.Min(userCoil.x2[sel], khwe[sel]);
        }

        /// <summary>
        /// Wet fin efficiency per row. The dry parameter m is raised by the moisture gradient
        /// (saturation minus actual humidity ratio, over air minus surface temperature), averaged
        /// across each row. The efficiency is 100·tanh(z)/z, with z from fi and the tube radius; z
        /// = 1 gives about 76.2.
        /// </summary>
        void WetSurfaceEfficiency(DorlaniaEvaporatorCoil koilas)
        {
            // Sets m and fi, which the loop below reads.
            staggeredTubeFinEfficiencyCalc(koilas);

            #region wetArr
            double latHeatEvaPerM = 2257;
            double outDia = koilas._outTubeDiameter / 2.0;

            double[] specAirHeatCapacity = new double[13];
            double[] specAirHeatCap = new double[12];
            double[] actualCircuitMassFlowRate = new double[12];
            double[] xt = new double[12];
            double[] humChangeGrad = new double[13];


            for (int i = 0; i < 13; i++)
            {
                specAirHeatCapacity[i] = CommonCoilCalculation.GetSpecAirHeatCapacityFromHumRatio(koilas.ta1[i], koilas.x1[i], koilas.AtmPressure);
                humChangeGrad[i] = 0.001 * (koilas.xMax1[i] - koilas.x1[i]) / (koilas.ta1[i] - koilas.tsmiActual1[i]);

                if (i > 0)
                {
                    specAirHeatCap[i - 1] = 0.5 * (specAirHeatCapacity[i] + specAirHeatCapacity[i - 1]);
                    actualCircuitMassFlowRate[i - 1] = Math.Abs(0.5 * (humChangeGrad[i] + humChangeGrad[i - 1]));

                    xt[i - 1] = koilas.m * Math.Sqrt(1 + actualCircuitMassFlowRate[i - 1] * latHeatEvaPerM / specAirHeatCap[i - 1]);


                    koilas.wetSurfEf1[i - 1] = 100 * Math.Tanh(xt[i - 1] * koilas.fi * 0.001 * outDia) / (xt[i - 1] * koilas.fi * 0.001 * outDia);
                }
            }
            #endregion

        }

        /// <summary>
        /// Set by staggeredTubeFinEfficiencyCalc: fi from fixed dimensions and the tube radius, m
        /// from the air-side coefficient and fin thickness, and finEfficiency as the dry efficiency
        /// in percent.
        /// </summary>
        double fi;
        double m;
        double finEfficiency;
        /// <summary>
        /// Dry fin efficiency: z from fixed dimensions over the tube radius, with different
        /// constants for one row; fi = (z−1)(1 + 0.35·ln z); efficiency 100·tanh(u)/u, with u =
        /// m·fi·radius in m.
        /// </summary>
        void staggeredTubeFinEfficiencyCalc(DorlaniaEvaporatorCoil koilas)
        {
            double p1 = 15.00;
            double outDia = koilas._outTubeDiameter / 2.0;
            double p4 = 0.5 * Math.Sqrt(p1 * p1 + 674.9604);

            // m = sqrt(2·ho/(205·fin thickness in m)).
            koilas.m = Math.Sqrt((2 * koilas._hoHeatTransCoef) / (205 * koilas.AlFinsThickness * 0.001));

            double z;
            if (koilas._calculatedRowNumber == 1) z = 1.28 * p1 / outDia * Math.Sqrt(p4 / p1 - 0.2);
            else z = 1.27 * p1 / outDia * Math.Sqrt(p4 / p1 - 0.3);

            koilas.fi = (z - 1) * (1 + 0.35 * Math.Log(z));

            koilas.finEfficiency = (100 * Math.Tanh(koilas.m * koilas.fi * 0.001 * outDia) / (koilas.m * koilas.fi * 0.001 * outDia));
        }

        /// <summary>
        /// Prices a coil without the thermal path, from typed rows and circuits and per-step inlet
        /// and outlet header sizes. It fills per-step distributor and feed tube data, dimensions
        /// and fin data, runs geometryCalc and nomenclature, sets the surface and header length,
        /// then runs the costing. RowsNumber, CircuitsNumber and the step count must already be
        /// set, and both arrays need at least one entry per step.
        /// </summary>
        public void PriceCalculation(DorlaniaEvaporatorCoil userCoil, double[] pajungimaiIn, double[] pajungimaiOut)
        {
            userCoil.koiloRezimas = CommonCoilCalculation.KoiloRezimas.DX;
            // The typed rows stand in for computed ones everywhere below.
            userCoil._calculatedRowNumber = userCoil.RowsNumber;

            for (int i = 0; i < userCoil._stepsCount; i++)
            {
                userCoil.inletHeaderSize[i] = pajungimaiIn[i];
                userCoil.outletHeaderSize[i] = pajungimaiOut[i];
                // The circuits shared evenly over the steps, and each step's distributor and feed
                // tubes as HeaderInCalc sizes them; the product code, sizes and price read them.
                userCoil.circuitsPerSteps[i] = userCoil.CircuitsNumber / userCoil._stepsCount + (i < userCoil.CircuitsNumber % userCoil._stepsCount ? 1 : 0);
                // 25 circuits over two steps give 13 and 12; the connection size is derived from
                // the given inlet header.
                userCoil.InletConnectionSize[i] = CommonCoilCalculation.DistribSizeCalculated(pajungimaiIn[i]);
                userCoil.distributorDiam[i] = userCoil.circuitsPerSteps[i] <= 7 ? 30 : userCoil.circuitsPerSteps[i] * 9 / 3.14 + 8;
                userCoil.distributorAndCapilDiam[i] = Math.Ceiling(userCoil.distributorDiam[i] * 1.5 / 10.0) * 10;
                userCoil.distributorLength[i] = (0.5 * userCoil.distributorDiam[i] + 4) / Math.Tan(0.6108652381980153);
                userCoil.feedInDiameter[i] = 2.9625;
                // The distributor passage, for the distributor code (0 when the given inlet does not suit it).
                userCoil.distribInDiameter[i] = Math.Max(0, CommonCoilCalculation.distribTubeDiameter(userCoil.circuitsPerSteps[i], userCoil.InletConnectionSize[i]));
            }
            // With CircuitsNumber set, finDimCalcCirc takes it as the circuit count.
            finDimCalcCirc(userCoil);
            // Feed tube length needs FinnedHeight, so it comes after finDimCalcCirc.
            for (int i = 0; i < userCoil._stepsCount; i++) userCoil.capLength[i] = 0.3 + 0.0005 * userCoil.FinnedHeight;
            userCoil.FinsNumberPerCoil = CommonCoilCalculation.getNoOfFins(userCoil.FinnedLength, userCoil.FinPitch);
            // Set here because BendruParametruSkaiciavimas, which normally sets these, does not
            // run on this path.
            userCoil._outTubeDiameter = CommonCoilCalculation.GetOutsideTubeDiameter(userCoil.GeometryType);
            userCoil.AlFinsThickness = CommonCoilCalculation.FinsAlThickness(userCoil.GeometryType, userCoil.FinPitch, userCoil.FoilType);

            geometryCalc(userCoil);
            nomenclature(userCoil);
            // Blygold fins (foil 3) are priced on the total surface, which only the thermal path sets.
            userCoil.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(userCoil._calculatedRowNumber, CommonCoilCalculation.getOneRowExternalArea(
                userCoil.FinnedHeight, userCoil._outTubeDiameter, userCoil.TubesNumberPerHeight, userCoil.FinsNumberPerCoil, userCoil.FinPitch));
            // The same header length rule as in BendriParametraiGalia.
            if (userCoil.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep ||
                    userCoil.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL ||
                    userCoil.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL)
            {
                userCoil.headerLength = 0.002 * (userCoil.FinnedHeight + userCoil.ConnectionLength);
            }
            else
            {
                userCoil.headerLength = 0.001 * (userCoil.FinnedHeight + userCoil.ConnectionLength);
            }
            priceAndWeightAndVolume(userCoil);
        }

        /// <summary>
        /// Air-side coefficient from mean inlet and outlet air properties. A Reynolds number on DC
        /// through the narrowest free area feeds a factor 0.196·Re^−0.318·((pitch − fin
        /// thickness)/DC)^0.309·const^0.163, divided by Pr^(2/3). The factor times mass flux times
        /// specific heat gives the coefficient.
        /// </summary>
        void GetHoCoeficient(DorlaniaEvaporatorCoil userCoil)
        {

            double airTempAver = 0.5 * (userCoil.AirInT + userCoil.AirOutT);
            double airRhAver = 0.5 * (userCoil.AirInRh + userCoil.AirOutRh);
            double humRatioAver = 0.5 * (userCoil.HumRatioIn + userCoil.HumRatioOut);

            double avgDynVisc = CommonCoilCalculation.GetAirDynamicViscosity(airTempAver, airRhAver, userCoil.AtmPressure);
            double avgConductivity = CommonCoilCalculation.GetAirThermalConductivity(airTempAver, airRhAver, userCoil.AtmPressure);
            double avgSpecCap = CommonCoilCalculation.GetSpecAirHeatCapacityFromHumRatio(airTempAver, humRatioAver, userCoil.AtmPressure);

            // Reynolds number G·DC/μ, with DC in mm scaled by 0.001 and the mass flow taken
            // through minFreeCrossSectionalArea.
            double inTubeMassFlux = userCoil.AirMassFlowRate * 0.001 * userCoil.DC / (avgDynVisc * userCoil.minFreeCrossSectionalArea);
            double prandtlNumber = CommonCoilCalculation.GetPrandtlNumber(avgDynVisc, avgSpecCap, avgConductivity);

            double multiplier = 0.196 * Math.Pow(inTubeMassFlux, -0.318) * (Math.Pow((userCoil.FinPitch - userCoil.AlFinsThickness) / DC, 0.309) * Math.Pow(2.645, 0.163)) / Math.Pow(prandtlNumber, 2.0 / 3.0);

            // Coefficient = factor × mass flux × specific heat, with the flow scaled by 1000.
            userCoil._hoHeatTransCoef = multiplier * userCoil.AirMassFlowRate * 1000 * avgSpecCap / userCoil.minFreeCrossSectionalArea;
        }
    }    
}
