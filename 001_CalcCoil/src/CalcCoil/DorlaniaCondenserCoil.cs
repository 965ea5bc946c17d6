/*
 * Sizes, prices and describes an air-cooled refrigerant condenser coil, in which air entering
 * colder than the condensing temperature takes up the refrigerant's superheat, condensing and
 * subcooling heat. The constructor checks and stores the inputs. Calculation then runs
 * BendruParametruSkaiciavimas, which sets the air states, builds a RefrigerantCycleCondenser,
 * sizes the per-step headers, finds the air-side and in-tube coefficients and the mean temperature
 * difference, and loops over rows and circuits until the surface is large enough.
 * KoilasBeOptimizavimo follows with the final geometry, the product and sketch codes, price,
 * weight, internal volume, air pressure drop and achieved reserves. Every method takes the coil as
 * a parameter and leaves its results on it, so the order of calls carries the state from one step
 * to the next, and a nonzero ErrorCode makes Calculation stop before the later stages.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using CoolPropNameSpace;

namespace CalcCoil
{
    /// <summary>
    /// One object holds a coil's inputs, working values and results. The calculation methods take
    /// the coil they work on as a parameter (koilas or userCoil) and write their results into that
    /// object.
    /// </summary>
    public class DorlaniaCondenserCoil
    {
        #region fields
        /// <summary>
        /// Backing field for AirVelocity. Its setter raises error 217 when a value above 5 is
        /// stored, but the pass in progress carries on until Calculation next tests the error code.
        /// </summary>
        private double airVelocity;
        /// <summary>
        /// 0 means no error. Calculation and KoilasBeOptimizavimo test this field directly between
        /// stages; assigning through ErrorCode instead also loads the matching message.
        /// </summary>
        private int _errorCode;
        /// <summary>
        /// Number of refrigerant steps (1, 2, 3, 4 or 6), set from StepsConfiguration in the
        /// constructor. The per-step loops run from 0 up to this count over six-slot arrays, so
        /// slots past it stay 0. A configuration missing from the constructor's switch leaves it at
        /// 0, and those loops then run zero times.
        /// </summary>
        private int _stepsCount;
        private double _inTubeDiameter;
        private double _outTubeDiameter;
        /// <summary>
        /// Circuit count actually used. finDimCalcCirc seeds it, BendruParametruSkaiciavimas raises
        /// it to at least two per step, totalPD overwrites it with each candidate it tests, and
        /// circuitsCalculator leaves the chosen one here.
        /// </summary>
        private int _calculatedCircuitsNumber;
        private double _oneRowInternalSurfaceArea;
        private double _extintAreaRatio;
        /// <summary>
        /// Weighted mean temperature difference from condenserLmtdSkaiciavimas; getSurfaceneeded
        /// and getMaxCapacity both read it.
        /// </summary>
        private double _lmtd;
        private double _insHeatTransCoef;
        private double _hoHeatTransCoef;
        private double _tubeWallHeatResistance;
        private double _coilHeatTransferCoef;
        /// <summary>
        /// Fractional row count that the needed surface calls for. getCalculatedRowNumber turns it
        /// into the whole number kept in _calculatedRowNumber, which the geometry, pressure drop,
        /// price and product code all read.
        /// </summary>
        private double _actualRowNumber;
        private int _calculatedRowNumber;
        /// <summary>
        /// Per-step header working values, six slots each, filled by HeaderCalc for indexes below
        /// _stepsCount. The inlet arrays use the Point23 state and the outlet arrays the Point4
        /// state.
        /// </summary>
        private double[] volFlowInletHeader;
        private double[] calculatedInletHeaderMaxVelocity;
        private double[] calculatedInletHeaderInsdiameter;
        private double[] actualInletHeaderVelocity;
        private double[] inletHeaderReynoldsNumber;
        private double[] inletHeaderSize;
        private double[] volFlowOutletHeader;
        private double[] calculatedOutletHeaderMaxVelocity;
        private double[] calculatedOutletHeaderInsdiameter;
        private double[] actualOutletHeaderVelocity;
        private double[] outletHeaderReynoldsNumber;
        private double[] outletHeaderSize;
        /// <summary>
        /// Circuits given to each step by circuitsStepsCalculation, or by the even split in
        /// PriceCalculation. totalPD and HiSkaiciavimas divide each step's flow by this value, and
        /// zero entries past the step count are skipped when the product code is built.
        /// </summary>
        private int[] circuitsPerSteps;
        /// <summary>
        /// Header pipe length: 0.002 × (FinnedHeight + ConnectionLength) for OneStep, TwoStepsIL
        /// and ThreeStepsIL, and 0.001 × the same sum otherwise. It feeds both the header friction
        /// loss and the header weight.
        /// </summary>
        private double headerLength;
        /// <summary>
        /// Scratch values reused for each header in turn inside the friction loop of
        /// BendruParametruSkaiciavimas; only the last header's values remain afterwards.
        /// </summary>
        private double headerFrictionFactor;
        private double headerFrictionalHeadLoss;
        /// <summary>
        /// Sum of the friction drops of every inlet and outlet header of every step. totalPD adds
        /// the whole sum to each step's own drop.
        /// </summary>
        private double headerFrictionalPD;
        private double _finTransferArea;
        private double visuKakliukuPlotas;
        private double _oneRowExternalSurfaceArea;
        /// <summary>
        /// Circuit counts offered by hydraulicCircuits for the current rows and tubes per height;
        /// circuitsCalculator picks one of these.
        /// </summary>
        private int[] availableCircuits;
        /// <summary>
        /// Set by pasiruosimasHiSkaiciavimui from the refrigerant cycle and read by HiSkaiciavimas
        /// and totalPD. That method must therefore run after RefrCycle is built and before either
        /// reader.
        /// </summary>
        private double averagePressure;
        private double reducedPressure;
        private double inTubeDiamM;
        private double nCoefficient;
        #endregion

        #region properties
        /// <summary>
        /// Pressure in pascals, 101325 by default. It is scaled by 0.001 before it is passed to
        /// HAProps in condenserLmtdSkaiciavimas.
        /// </summary>
        public int AtmPressure { get; set; }
        public int TypedHeight { get; set; }
        /// <summary>
        /// 0 means TypedHeight is the overall height and 1 means it is the finned height; the
        /// constructor rejects any other value with 201.
        /// </summary>
        public int HeightType { get; set; }
        public int TypedLength { get; set; }
        /// <summary>
        /// 0 derives FinnedLength from the circuits and header size; 1 takes TypedLength as the
        /// finned length after clamping. Any other value gives 202.
        /// </summary>
        public int LengthType { get; set; }
        public double FinPitch { get; set; }
        public int FinPitchType { get; set; }
        /// <summary>
        /// The constructor derives AirMassFlowRate from this value once, so changing the property
        /// later does not change the mass flow.
        /// </summary>
        public double AirVolumeFlowRate { get; set; }
        public double AirInT { get; set; }
        public double AirInRh { get; set; }
        /// <summary>
        /// Type 0 means the value is the leaving air temperature, 1 the total capacity and 2 the
        /// row count. The constructor routes the value accordingly and rejects other types with
        /// 205.
        /// </summary>
        public double AirOutParameterValue { get; set; }
        public int AirOutParameterType { get; set; }
        public double HotGasTemperature { get; set; }
        public double CondensingTemperature { get; set; }
        public double SubcoolingTemperature { get; set; }
        /// <summary>
        /// Holds 1.15 times the typed limit, so with a typed 30 circuitsCalculator accepts drops up
        /// to 34.5.
        /// </summary>
        public double PreferredHydraulicPd { get; set; }
        /// <summary>
        /// 0 lets circuitsCalculator choose the count; any other value is used as given.
        /// geometryCalc writes the chosen count back here when it was 0.
        /// </summary>
        public int CircuitsNumber { get; set; }
        /// <summary>
        /// Selects the tube diameters, fin thickness, spacer rate and the G1/G2 part of the product
        /// code.
        /// </summary>
        public int GeometryType { get; set; }
        /// <summary>
        /// CoilType 1 and 2 get a fixed 40 flange, boxes and extra overall length, and CoilType 2
        /// also gets partitions. Types 0 to 6 map to codes M1 to M5.
        /// </summary>
        public int CoilType { get; set; }
        public int TopBottomFlange { get; set; }
        public int ConnectionLength { get; set; }
        public bool FreezingSensor { get; set; }
        public int PreferredCasingDepth { get; set; }
        /// <summary>
        /// Chooses which single-phase zone meets the entering air in condenserLmtdSkaiciavimas.
        /// </summary>
        public int FlowMode { get; set; }
        public double RFo { get; set; }
        public double RFin { get; set; }
        public double RFi { get; set; }
        /// <summary>
        /// Copied into ReserveOnSurface when ReserveType is 0 and into ReserveOnCapacity when it is
        /// 1; any other type leaves both at 0.
        /// </summary>
        public double TypedReserve { get; set; }
        public int ReserveType { get; set; }
        public double RefrigerantFlowRate { get; set; }
        /// <summary>
        /// Optional relative capacities, one per step. HeaderCalc splits the refrigerant flow in
        /// proportion to them, so only their ratios matter there.
        /// </summary>
        public double[] StepsCapacities { get; set; }
        public CommonCoilCalculation.RefrigerantStepsConfiguration StepsConfiguration { get; set; }
        public CommonCoilCalculation.RefrigerantType RefrigerantType { get; set; }
        /// <summary>
        /// On input these hold the typed reserve, and ReserveOnCapacity feeds getSurfaceneeded.
        /// After a full run, KoilasBeOptimizavimo overwrites both with the reserves the coil
        /// actually achieves.
        /// </summary>
        public double ReserveOnSurface { get; private set; }
        public double ReserveOnCapacity { get; private set; }
        public int FinnedHeight { get; private set; }
        public int OverallHeight { get; private set; }
        public int FinnedLength { get; private set; }
        public int OverallLength { get; private set; }
        public int LeftRightFlange { get; private set; }
        /// <summary>
        /// Set in geometryCalc as OverallLength less LeftRightFlange less FinnedLength.
        /// </summary>
        public int FlansasKolektorius { get; private set; }
        public double CuTubesThickness { get; private set; }
        /// <summary>
        /// Tubes per row, derived from the finned height alone in finDimCalcCirc.
        /// </summary>
        public int TubesNumberPerHeight { get; private set; }
        public int TubesNumberPerCoil { get; private set; }
        public double AlFinsThickness { get; private set; }
        public int FinsNumberPerCoil { get; private set; }
        public int CasingDepthTotal { get; private set; }
        public int CasingDepthA { get; private set; }
        public int CasingDepthB { get; private set; }
        public int CasingDepthC { get; private set; }
        public int CasingDepthD { get; private set; }
        public int CasingDepthE { get; private set; }
        public int CasingDepthF { get; private set; }
        public int CasingDepthG { get; private set; }
        /// <summary>
        /// D17, D19 and D21 are set in geometryCalc, and only for one-step coils.
        /// </summary>
        public int D17 { get; private set; }
        public int D18 { get; private set; }
        public int D19 { get; private set; }
        public int D20 { get; private set; }
        public int D21 { get; private set; }
        /// <summary>
        /// Sketch code built in geometryCalc from CoilType, StepsConfiguration and InspectionSide.
        /// </summary>
        public string SketchCode { get; private set; }
        public int InspectionSide { get; private set; }
        public double AirVelocity
        {
            get { return airVelocity; }
            private set
            {
                airVelocity = value;
                if (airVelocity > 5d) ErrorCode = 217;
            }
        }
        /// <summary>
        /// Comes from getFluidVelocity, using the volume flow at the Point23 density, the inside
        /// tube diameter and the circuit count.
        /// </summary>
        public double FLuidVelocity { get; private set; }
        /// <summary>
        /// Both maximum capacities are given the same surface-based value at the end of
        /// BendruParametruSkaiciavimas.
        /// </summary>
        public double MaxCapacityBySurface { get; private set; }
        public double MaxCapacityByTemperatures { get; private set; }
        public double CalculatedReserve { get; private set; }
        public double AirMassFlowRate { get; private set; }
        public double AirOutT { get; private set; }
        public double AirOutRh { get; private set; }
        /// <summary>
        /// 0 lets the surface decide the rows; a nonzero value is kept on every pass. geometryCalc
        /// writes the rows used back here when it was 0, so running Calculation again on the same
        /// object treats them as typed.
        /// </summary>
        public int RowsNumber { get; set; }
        public double WaterMassFlowRate { get; private set; }
        /// <summary>
        /// Each assignment reads the embedded error list again to fill ErrorMessage.
        /// </summary>
        public int ErrorCode
        {
            get { return _errorCode; }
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
        public double sensibleCapacity { get; private set; }
        public double latentCapacity { get; private set; }
        /// <summary>
        /// Set directly by the constructor in capacity mode, seeded or moved halfway in rows mode,
        /// and replaced in AirCalcAirOutTempFluidOutTemp by latentCapacity + sensibleCapacity of
        /// the resulting air state.
        /// </summary>
        public double totalCapacity { get; private set; }
        public double shr { get; private set; }
        public double CondensateFlowRate { get; private set; }
        /// <summary>
        /// Largest step drop from totalPD for the chosen circuit count, header friction included.
        /// </summary>
        public double TotalCoilPd { get; private set; }
        public double averWaterDensity { get; private set; }
        public string coilNomenclature { get; private set; }
        public decimal price { get; private set; }
        public double weight { get; private set; }
        public int FoilType { get; private set; }
        public double productionTime { get; private set; }
        public double TotalSurfaceArea { get; private set; }
        /// <summary>
        /// Internal volume per step, six slots, set by priceAndWeightAndVolume.
        /// </summary>
        public double[] internalVolume { get; private set; }
        public int headerCount { get; private set; }
        public double DryAirPressureDrop { get; private set; }
        public double WetAirPressureDrop { get; private set; }
        public CommonCoilCalculation.KoiloRezimas koiloRezimas { get; private set; }
        public double SurfaceNeeded { get; private set; }
        /// <summary>
        /// Refrigerant mass flow given to each step by HeaderCalc.
        /// </summary>
        public double[] FreonoPaskirstymas { get; private set; }
        /// <summary>
        /// Built anew from the coil on every pass of BendruParametruSkaiciavimas. Its Point23,
        /// Point3ss, Point4s and Point4 states supply the refrigerant properties used throughout.
        /// </summary>
        public RefrigerantCycleCondenser RefrCycle { get; private set; }
        public double[] InletConnectionSize { get; private set; }
        public double[] OutletConnectionSize { get; private set; }
        #endregion

        #region constructor
        /// <summary>
        /// The -999 defaults mark inputs that were not given. Checks run in nesting order: height
        /// type (201), length type (202), fin pitch in the allowed list (203), fin pitch type
        /// (204), out-parameter type (205) and matching step capacities (237). The first failure
        /// sets ErrorCode and returns, which leaves later properties at their defaults and the
        /// per-step arrays null, so Calculation needs an object whose ErrorCode is 0.
        /// </summary>
        public DorlaniaCondenserCoil(int typedHeight = -999, int heightType = -999,
                                 int typedLength = -999, int lengthType = -999, 
                                 double finPitch = -999, int finPitchType = -999, 
                                 double airVolumeFlowRate = -999, double airInT = -999, 
                                 double rhAirIn = -999, double outParameterValue = -999,
                                 int outParameterType = -999, double condensingTemp = -999, 
                                 double subcoolTemp = -999, double hotgasTemp = -999, 
                                 double prefHydrPD = -999, int circuitsNumber = -999, 
                                 CommonCoilCalculation.RefrigerantStepsConfiguration stepConf = CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep,
                                 double[] galiosPaskirstymas = null,
                                 int geomType = 0,int coilType = 0, int topbottomFlange = 40, int connectLength = 150,
                                 int prefCasingDept = 0, int flowMode = 0, int refrType = 0, double rFo = 0, double rFin = 0, double rFi = 0, double typedReserve = 0, int reserveType = 0,
                                 int atmPressure = 101325, int inspectionSide = 0, int foilType = 0)
        {
            // Set before any check, so it holds even when validation fails.
            AtmPressure = atmPressure;
            // height type initial check
            TypedHeight = typedHeight;
            HeightType = heightType;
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
                                    // The pitch must exactly equal a double in
                                    // CommonCoilCalculation._availableFinPitches; a pitch that
                                    // differs only by rounding is rejected with 203.
                                    if (CommonCoilCalculation._availableFinPitches.Contains(finPitch))
                                        FinPitch = finPitch;
                                    else
                                    { ErrorCode = 203; return; }

                                    if (finPitchType != 0 && finPitchType != 1)
                                    { ErrorCode = 204; return; }
                                    FinPitchType = finPitchType;

                                    AirVolumeFlowRate = airVolumeFlowRate;
                                    // Mass flow is the volume rate times the fixed factor, divided
                                    // by 3600; a typed 3600 gives about 1.199.
                                    AirMassFlowRate = airVolumeFlowRate * 1.19935904521594 / 3600;
                                    AirInT = airInT;
                                    AirInRh = rhAirIn;

                                    AirOutParameterType = outParameterType;
                                    AirOutParameterValue = outParameterValue;
                                    // Only one of AirOutT, totalCapacity or RowsNumber is set
                                    // here. The row count is truncated toward zero, so 4.9 becomes
                                    // 4.
                                    switch (outParameterType)
                                    {
                                        case 0: AirOutT = outParameterValue; break;
                                        case 1: totalCapacity = outParameterValue; break;
                                        case 2: RowsNumber = (int)outParameterValue; break;
                                        default: ErrorCode = 205; return;
                                    }

                                    CondensingTemperature = condensingTemp;
                                    SubcoolingTemperature = subcoolTemp;
                                    HotGasTemperature = hotgasTemp;
                                    PreferredHydraulicPd = 1.15 * prefHydrPD;
                                    CircuitsNumber = circuitsNumber;
                                    StepsConfiguration = stepConf;

                                    // Both two-step configurations count as 2. The difference
                                    // between them matters later, for headerLength and the sketch
                                    // code.
                                    switch(StepsConfiguration)
                                    {
                                        case CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep:
                                            _stepsCount = 1;
                                            break;
                                        case CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL:
                                            _stepsCount = 2;
                                            break;
                                        case CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsFC:
                                            _stepsCount = 2;
                                            break;
                                        case CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL:
                                            _stepsCount = 3;
                                            break;
                                        case CommonCoilCalculation.RefrigerantStepsConfiguration.FourStepsMC:
                                            _stepsCount = 4;
                                            break;
                                        case CommonCoilCalculation.RefrigerantStepsConfiguration.SixStepsMC:
                                            _stepsCount = 6;
                                            break;
                                    }                                                                        

                                    if (galiosPaskirstymas != null)
                                    {
                                        // The step capacities must sum to totalCapacity within
                                        // 0.0001, as the evaporator's do. totalCapacity is only set
                                        // when outParameterType is 1, so with any other type it is
                                        // 0 here.
                                        if (Math.Abs(totalCapacity - galiosPaskirstymas.Sum()) > 0.0001)
                                            { ErrorCode = 237; return; }
                                        // Stored only after the sum check passes. Without this
                                        // argument StepsCapacities stays null and HeaderCalc
                                        // splits the flow evenly.
                                        StepsCapacities = galiosPaskirstymas;
                                    }
                                    
                                    GeometryType = geomType;
                                    // The tube diameters depend only on GeometryType and are
                                    // needed before any area or flow calculation.
                                    _outTubeDiameter = CommonCoilCalculation.GetOutsideTubeDiameter(GeometryType);
                                    _inTubeDiameter = CommonCoilCalculation.GetInsideTubeDiameter(GeometryType);
                                    CoilType = coilType;
                                    TopBottomFlange = topbottomFlange;
                                    // CoilType 1 and 2 always get a 40 flange, whatever was typed;
                                    // finDimCalcCirc enforces the same for HeightType 0.
                                    if(CoilType == 1 || CoilType == 2) TopBottomFlange = 40;
                                    ConnectionLength = connectLength;

                                    // Every per-step array has six slots, the largest step count
                                    // that SixStepsMC needs.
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

                                    PreferredCasingDepth = prefCasingDept;
                                    FlowMode = flowMode;
                                    // The integer is cast to the enum as given. Its name is later
                                    // passed to CoolProp as the fluid name when the critical
                                    // pressure is looked up.
                                    RefrigerantType = (CommonCoilCalculation.RefrigerantType)refrType;
                                    RFo = rFo;
                                    RFin = rFin;
                                    RFi = rFi;
                                    ReserveType = reserveType;
                                    switch(ReserveType)
                                    {
                                        case 0:
                                            ReserveOnSurface = typedReserve;
                                            break;
                                        case 1:
                                            ReserveOnCapacity = typedReserve;
                                            break;
                                    }
                                    // InspectionSide values 0, 1 and 2 all appear in the product
                                    // code, but the sketch code only has entries for 0 and 1.
                                    InspectionSide = inspectionSide;
                                    FoilType = foilType;
                                }
                                break;
                            default: ErrorCode = 202; return;
                        }
                    }
                    break;
                default: ErrorCode = 201; return;
            }
        }
        #endregion constructor

        #region KoilasSkaiciavimas
        /// <summary>
        /// Pagrindinis kondensatoriaus skaičiavimo metodas
        /// </summary>
        public DorlaniaCondenserCoil Calculation(DorlaniaCondenserCoil koilas)
        {            
            // bendriesiems skaiciavimams kurie nepriklausyta nuo optimizavimo iteraciju
            BendruParametruSkaiciavimas(koilas);
            // Rows mode: the typed rows are kept, and the load is moved halfway to what they give
            // until the two agree within 0.1 %. It stops where the air reaches its cap below the
            // condensing temperature, since no larger load can be carried.
            double previousCapacity = 0;
            // Calculation writes its results into koilas and also returns it; typed rows and
            // circuits are kept, and anything left at 0 is chosen. Besides the conditions in the
            // comment above, the rows loop ends on any error or when a pass leaves totalCapacity
            // unchanged. Each pass reruns the whole of BendruParametruSkaiciavimas. Once
            // totalCapacity is nonzero, AirCalcRowsNoFluidOutTemp takes its capacity branch, so
            // the new load sets the leaving air temperature.
            while (koilas.AirOutParameterType == 2 && koilas._errorCode == 0 && koilas.totalCapacity != previousCapacity
                   && Math.Abs(CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity)) > 0.1)
            {
                previousCapacity = koilas.totalCapacity;
                // Halfway step: with totalCapacity 10000 and MaxCapacityByTemperatures 12000, the
                // next pass tries 11000.
                koilas.totalCapacity = 0.5 * (koilas.totalCapacity + koilas.MaxCapacityByTemperatures);
                BendruParametruSkaiciavimas(koilas);
            }
            // Returns before geometry and pricing when the thermal part failed.
            if (koilas._errorCode != 0) return koilas;
            // reikalingu skaiciavimo atlikimas
            KoilasBeOptimizavimo(koilas);
            // rezultatu iskvietimas
            return koilas;
        }

        /// <summary>
        /// The order matters. geometryCalc sets the final lengths, heights, casing depths and
        /// sketch code that nomenclature and the price read. AirPdCalc needs TotalSurfaceArea from
        /// the thermal pass. The two reserves come last and replace the typed reserves.
        /// </summary>
        private void KoilasBeOptimizavimo(DorlaniaCondenserCoil koilas)
        {
            // kondensatoriaus geometrijos skaičiavimai
            geometryCalc(koilas);
            // sekcijos patikrinimas, ar nėra vertinimo klaidų
            if (koilas._errorCode != 0) return;
            // gamybos kodo nustatymas
            nomenclature(koilas);
            // apskaičiuojame kondensatoriaus kaina, masę ir tūrį
            priceAndWeightAndVolume(koilas);
            // oro slėgio kritimo kondensaatoriaus
            AirPdCalc(koilas);
            // rezervo patikrinimas
            koilas.ReserveOnSurface = CommonCoilCalculation.getReserve(koilas.MaxCapacityBySurface, koilas.totalCapacity);
            // rezervo patikrinimas
            koilas.ReserveOnCapacity = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
        }        
        #endregion
        /// <summary>
        /// Dry-side drop, using the mean of inlet and outlet air viscosity and density. A0 is the
        /// face area and A1 the free-flow area, both converted from millimetre sizes by 0.000001;
        /// for example, 1000 × 2000 gives A0 = 2. A1 removes the fin thickness along the length,
        /// and along the height the tubes counted as outer diameter plus twice the fin thickness.
        /// </summary>
        private void AirPdCalc(DorlaniaCondenserCoil koilas)
        {
            // Oro Pd skaiciavimas
            #region OroPd
            double visc1 = CommonCoilCalculation.GetAirDynamicViscosity(koilas.AirInT, koilas.AirInRh, koilas.AtmPressure);
            double visc2 = CommonCoilCalculation.GetAirDynamicViscosity(koilas.AirOutT, koilas.AirOutRh, koilas.AtmPressure);
            double viscAver = (0.5) * (visc1 + visc2);
            double rho1 = CommonCoilCalculation.GetAirDensity(koilas.AtmPressure, koilas.AirInT, koilas.AirInRh);
            double rho2 = CommonCoilCalculation.GetAirDensity(koilas.AtmPressure, koilas.AirOutT, koilas.AirOutRh);
            double rhoAver = (0.5) * (rho1 + rho2);
            
            double A0 = (double)((koilas.FinnedHeight * koilas.FinnedLength) * 0.000001);            
            double finWidth = (double)(koilas._outTubeDiameter + 2 * koilas.AlFinsThickness);
            double A1 = (double)(0.000001 * (koilas.FinnedLength - koilas.AlFinsThickness * koilas.FinsNumberPerCoil) * (koilas.FinnedHeight - koilas.TubesNumberPerHeight * finWidth));
            // Reynolds number on finWidth, with velocity = mass flow / (mean density × A1).
            double Re = CommonCoilCalculation.GetReynoldsNumber(finWidth, AirMassFlowRate / (rhoAver * A1), rhoAver, viscAver);
            double Gmax = koilas.AirMassFlowRate / A1;
            // The friction coefficient switches at Re 1000 between two power laws.
            double zeta = Re < 1000 ? (double)(94.3451 * Math.Pow(Re, -1.02404)) : (double)(0.26103 * Math.Pow(Re, -0.17624));
            // oro slėgio kritimas
            double a1 = A1 / A0;
            double a2 = (a1 * a1);
            // A friction term scaled by TotalSurfaceArea over A1, plus a term for the density
            // change between inlet and outlet air weighted by 1 + (A1/A0)²; both are multiplied by
            // Gmax² / (2·rho1).
            koilas.DryAirPressureDrop = (double)(Math.Pow(Gmax, 2) / (2 * rho1) * (zeta * ((double)(koilas.TotalSurfaceArea) * rho1 / (A1 * rhoAver)) + (1 + a2) * (rho1 / rho2 - 1)));            
            #endregion
        }
        /// <summary>
        /// Reads the embedded resource CalcCoil.errorlist.xml on every call and takes
        /// root/code{N}/message, where N is this instance's _errorCode. The resource needs an
        /// element with a message child for every code that gets set.
        /// </summary>
        private void SetErrorMessage(DorlaniaCondenserCoil koilas, int errorCode)
        {
            Assembly _assembly = Assembly.GetExecutingAssembly();
            Stream objxmlstream = _assembly.GetManifestResourceStream("CalcCoil.errorlist.xml");

            StreamReader strreader = new StreamReader(objxmlstream);

            string sr = strreader.ReadToEnd();

            XmlDocument doc = new XmlDocument();

            doc.LoadXml(sr);

            koilas.ErrorMessage = doc["root"]["code" + _errorCode]["message"].InnerText;
        }      
        
        /// <summary>
        /// Apskaičiuoja kainą, svorį ir tūrį
        /// </summary>
        /// <param name="koilas"></param>
        private void priceAndWeightAndVolume(DorlaniaCondenserCoil koilas)
        {
            #region svorio_skaiciavimas
                #region alsvoris
                    // priceAndWeightAndVolume works out part masses first, then the same
                    // quantities with waste factors for pricing, then material and labour prices,
                    // production time and per-step internal volume. Weight sums the raw masses,
                    // while prices use the quantities with waste.
                    double FinsAlVol = koilas.FinnedHeight * 27.56833333333333 * koilas._calculatedRowNumber * koilas.FinsNumberPerCoil * 0.000001;
                #endregion
                #region CUsvoris
                    koilas.TubesNumberPerCoil = CommonCoilCalculation.TubesQuantPCoil(koilas.TubesNumberPerHeight, koilas._calculatedRowNumber);
                    // Each tube is FinnedLength plus 61 mm, times 1.015, rounded up to whole
                    // millimetres and then taken in metres; 1000 gives ceil(1076.915) = 1077, i.e.
                    // 1.077 per tube, times TubesNumberPerCoil.
                    double CuVol = (Math.Ceiling((25 + koilas.FinnedLength + 10 + 26) * 1.015) * 0.001) * koilas.TubesNumberPerCoil;
                #endregion
                #region u-alkuneliu ilgis
                    // Two 55 mm pieces per circuit, in metres: 10 circuits give 1.1.
                    double pUalkunTotSVol = koilas._calculatedCircuitsNumber * 2 * 55 * 0.001;
                #endregion
                #region kakliuku kiekis
                    // Tubes minus circuits: 48 tubes in 8 circuits give 40 pieces, each weighed
                    // and priced per piece.
                    int pKakliukuVol = (koilas.TubesNumberPerCoil - koilas._calculatedCircuitsNumber);
                #endregion
                #region atstumininkų kiekis
                    // Two spacers per tube.
                    int pAtstumVol = koilas.TubesNumberPerCoil * 2;
                #endregion
                #region boksu plotas
                    double pBoksuVol = 0;

                    // Boxes exist only for CoilType 1 and 2, and partitions only for CoilType 2;
                    // other types contribute 0.
                    if (koilas.CoilType == 1 || koilas.CoilType == 2)
                        pBoksuVol = (koilas.CasingDepthTotal * koilas.FinnedLength + 40 * (koilas.FinnedLength + koilas.CasingDepthTotal) * 2) * 0.000001;
                #endregion
                #region pertvaru plotas
                    double pPertVol = 0;
                    if (koilas.CoilType == 2)
                        pPertVol = koilas.FinnedHeight * koilas.FinnedLength * 0.000001;
                #endregion
                #region Al folijos svoris
                    // Foil mass = fin volume term × AlFinsThickness × 0.001 × 2720.
                    double AlFVol = FinsAlVol * koilas.AlFinsThickness * 0.001 * 2720;
                #endregion
                #region vamzdelių svoris
                    double NeranKV = 0.007037167544041136 * CuVol * (Math.Pow((double)(koilas._outTubeDiameter), 2) - Math.Pow((double)koilas._inTubeDiameter, 2));
                #endregion
                #region plieno svoris S235
                    // Steel from the flange frame and the casing depth. CasingDepthTotal is set
                    // only for one-step coils, so for other coils on a fresh object only the
                    // depth-free terms count.
                    double S235Vol = 0.00002358 * ((koilas.FinnedHeight + 2 * koilas.TopBottomFlange) * (40 + koilas.CasingDepthTotal + 40) + koilas.FinnedLength * (koilas.CasingDepthTotal + 2 * koilas.TopBottomFlange));
                #endregion
                #region koleku svoris
                    // kolektoriaus svorio skaičiavimui naudojamų vamzdžių charakteristikos
                    double[,] SantKollections = new[,]
                        {
                            {22, 0.59, 0.152, 2.24},
                            {28, 1.116, 0.202, 2.54},
                            {35, 1.411, 0.263, 3.47},
                            {42, 1.706, 0.341, 3.67},
                            {54, 2.921, 0.393, 4.28},
                            {64, 3.482, 0.500, 4.39},
                            {76.1, 4.162, 0.642, 5.59},
                            {88.9, 4.881, 0.756, 7.82},
                        };
                    // kolektoriu vieno metro svoriu suma
                    double collect = 0;
                    // For each step, the first table row whose first column exactly equals the
                    // header size adds its second column; a size missing from the table adds
                    // nothing. The sum is then multiplied by headerLength.
                    for (int i = 0; i < koilas._stepsCount; i++)
                    {
                        for (int j = 0; j < 8; j++)
                            if (SantKollections[j, 0] == koilas.inletHeaderSize[i])
                            {
                                collect += SantKollections[j, 1];
                                break;
                            }                        

                        for (int j = 0; j < 8; j++)
                            if (SantKollections[j, 0] == koilas.outletHeaderSize[i])
                            {
                                collect += SantKollections[j, 1];
                                break;
                            }
                    }
                    double KolektVol = koilas.headerLength * collect;
                #endregion
                #region vario alkuneliu svoris
                    // Ring area of the copper bend tube, from the copper tube diameters for the
                    // GeometryType; the bend mass is 8960 × bend length × this area.
                    double CuTubeArea = 7.853981633974482E-07 * (Math.Pow(CommonCoilCalculation.GetOutsideCopperTubeDiameter(koilas.GeometryType), 2) - Math.Pow(CommonCoilCalculation.GetInsideCopperTubeDiameter(koilas.GeometryType), 2));
                    double CuAlkunVol = 8960 * pUalkunTotSVol * CuTubeArea;
                #endregion
                #region kitu detaliu svoris
                    double KakliukuSvoris = pKakliukuVol * 0.00985;
                    double AtstumSvoris = pAtstumVol * 0.001;
                    double BoksuSvoris = pBoksuVol * 0.001 * 1.5 * 8030;
                    double PertvaruSvoris = pPertVol * 10.5;
                    double JvcSvoris = 0;
                    if (koilas.FreezingSensor)
                        JvcSvoris = 0.0728;
                #endregion
            #endregion

            #region medziagu_kiekiai_su_atliekomis
                // Waste factors: foil 5 %, tubes 12 %, steel 30 %, headers 12 %, bends 10 %, boxes
                // 30 %.
                double AlFKiekis = AlFVol * 1.05;
                double NeranKiekis = NeranKV * 1.12;
                double S235Kiekis = S235Vol * 1.3;
                double KolektKiekis = KolektVol * 1.12;
                double CuAlkunKiekis = CuAlkunVol * 1.1;
                double BoksuKiekis = BoksuSvoris * 1.3;
            #endregion

            #region kainos_skaiciavimas
                #region alfolijos_kaina
                    // Foil types 1 and 2 use a rate of 3.95 instead of 2.68. Type 3 keeps 2.68 and
                    // adds 1.7 per unit of TotalSurfaceArea, so that area must be set before a
                    // type 3 coil is priced.
                    decimal AlFIkainis = 2.68m;
                    if (koilas.FoilType == 1 || koilas.FoilType == 2)
                        AlFIkainis = 3.95m;

                    decimal AlFolKaina = (decimal)AlFKiekis * AlFIkainis;

                    if (koilas.FoilType == 3)
                        AlFolKaina += (decimal)koilas.TotalSurfaceArea * 1.7m;
                #endregion
                #region vamzdeliu_kaina
                    decimal NeranKaina = (decimal)NeranKiekis * 7.75m;
                #endregion
                #region S235_plieno_kaina
                    decimal S235Kaina = (decimal)S235Kiekis * 0.7m;
                #endregion
                #region kolektoriu_ir_alkuneliu_kaina
                    decimal KolektKaina = (decimal)KolektKiekis * 7.75m;
                    decimal CuAlkunKaina = (decimal)CuAlkunKiekis * 7.75m;
                #endregion
                #region kakliuku_kaina
                    decimal KakliukuKaina = (decimal)pKakliukuVol * 0.2m;
                #endregion
                #region atstumiklio kaina
                    decimal AtstumIkainis = 0;
                    // Spacer rate by geometry; any other GeometryType prices spacers at 0.
                    switch (koilas.GeometryType)
                    {
                        case 0:
                            AtstumIkainis = 0.0608m;
                            break;
                        case 1:
                            AtstumIkainis = 0.0898m;
                            break;
                    }
                    decimal AtstumKaina = (decimal)pAtstumVol * AtstumIkainis;
                #endregion
                #region boksu_kaina
                    decimal BoksuKaina = (decimal)BoksuKiekis * 2.49m;
                #endregion
                #region pertvaru_kaina
                    decimal PertvaruKaina = (decimal)pPertVol * 42m;
                #endregion
                #region jvc_kaina
                    decimal FreezSensVis = 0;
                    if (koilas.FreezingSensor)
                        FreezSensVis = 8;
                #endregion
                #region darbo_laikai
                    // Thirteen labour-time terms, each a fixed base plus part counts. For example,
                    // 1000 fins and 48 tubes give 360 + 48000/12 = 4360 for the first term.
                    double priesKaina1 = 360 + koilas.FinsNumberPerCoil * koilas.TubesNumberPerCoil / 12d;
                    double priesKaina2 = 270 + CuVol * 5;
                    double priesKaina3 = 132 + 0.00012d * koilas.FinnedHeight * koilas.FinnedLength + 10 * koilas.TubesNumberPerCoil;
                    double priesKaina4 = 195 + 3 * koilas.TubesNumberPerCoil + 5 * CuVol;
                    double priesKaina5 = 1264 * koilas._stepsCount + 12 * koilas._calculatedCircuitsNumber;
                    double priesKaina6 = 388 * koilas._stepsCount + 50 * koilas._calculatedCircuitsNumber;
                    double priesKaina7 = 82 * pKakliukuVol;
                    double priesKaina8 = 0;
                    if (koilas.CoilType == 1 || koilas.CoilType == 2)
                        priesKaina8 = 180;
                    double priesKaina9 = 180;
                    double priesKaina10 = 900;
                    double priesKaina11 = 180;
                    double priesKaina12 = 0;
                    if (koilas.FreezingSensor)
                        priesKaina12 = 180;
                    double priesKaina13 = 0;
                    if (koilas.CoilType == 2)
                        priesKaina13 = 180;
                #endregion
                    // Each time term is turned into a price with the same rate and added to the
                    // material prices.
                    decimal chargerate = 0.0023885606528678817835444341m;
                    decimal solv_p_price1 = (decimal)priesKaina1 * chargerate;
                    decimal solv_p_price2 = (decimal)priesKaina2 * chargerate;
                    decimal solv_p_price3 = (decimal)priesKaina3 * chargerate;
                    decimal solv_p_price4 = (decimal)priesKaina4 * chargerate;
                    decimal solv_p_price5 = (decimal)priesKaina5 * chargerate;
                    decimal solv_p_price6 = (decimal)priesKaina6 * chargerate;
                    decimal solv_p_price7 = (decimal)priesKaina7 * chargerate;
                    decimal solv_p_price8 = (decimal)priesKaina8 * chargerate;
                    decimal solv_p_price9 = (decimal)priesKaina9 * chargerate;
                    decimal solv_p_price10 = (decimal)priesKaina10 * chargerate;
                    decimal solv_p_price11 = (decimal)priesKaina11 * chargerate;
                    decimal solv_p_price12 = (decimal)priesKaina12 * chargerate;
                    decimal solv_p_price13 = (decimal)priesKaina13 * chargerate;
                #region bendrakaina_ir_svoris
                    // Masses without waste factors.
                    koilas.weight = AlFVol + NeranKV + S235Vol + KolektVol + CuAlkunVol + KakliukuSvoris + AtstumSvoris + BoksuSvoris + PertvaruSvoris + JvcSvoris;
                    koilas.price = AlFolKaina + NeranKaina + S235Kaina + KolektKaina + CuAlkunKaina + KakliukuKaina + AtstumKaina + BoksuKaina + PertvaruKaina + FreezSensVis;
                    koilas.price = koilas.price + solv_p_price1 + solv_p_price2 + solv_p_price3 + solv_p_price4 + solv_p_price5 + solv_p_price6 + solv_p_price7 + solv_p_price8 + solv_p_price9 + solv_p_price10 + solv_p_price11 + solv_p_price12 + solv_p_price13;
                    // The 1.13 markup applies to materials and labour together.
                    koilas.price = koilas.price * 1.13m;
                #endregion bendrakaina_ir_svoris

                #region gamybos_laikas
                    // Production time is the plain sum of the thirteen terms, before the rate is
                    // applied.
                    koilas.productionTime = priesKaina1 + priesKaina2 + priesKaina3 + priesKaina4 + priesKaina5 + priesKaina6 + priesKaina7 + priesKaina8 + priesKaina9 + priesKaina10 + priesKaina11 + priesKaina12 + priesKaina13;
                #endregion gamybos_laikas
            #endregion
                #region kondensatoriaus_vidinis_turis
                    double[] FreonVol = new double[6];
                    double[] tiesvamzVol = new double[6];
                    double[] kolekVol = new double[6];
                    koilas.internalVolume = new double[6];

                    // Volume per step: the step's share of the tubes, circuitsPerSteps[j] /
                    // _calculatedCircuitsNumber, over FinnedLength + 80 mm, plus a per-piece term
                    // and the two header bores over FinnedHeight + ConnectionLength. Sizes are in
                    // millimetres, so 1e-9 gives m³ and × 1000 gives litres.
                    for (int j = 0; j < koilas._stepsCount; j++)
                    {
                        FreonVol[j] = Math.PI / 4 * Math.Pow(koilas._inTubeDiameter, 2) * koilas.TubesNumberPerCoil * koilas.circuitsPerSteps[j] / koilas._calculatedCircuitsNumber * (koilas.FinnedLength + 55 + 25) * 0.000000001;
                        tiesvamzVol[j] = Math.PI / 2 * koilas._inTubeDiameter * pKakliukuVol * koilas.circuitsPerSteps[j] / koilas._calculatedCircuitsNumber * (Math.PI / 4 * Math.Pow(koilas._inTubeDiameter, 2)) * 0.000000001;
                        kolekVol[j] = (koilas.FinnedHeight + koilas.ConnectionLength) * Math.PI * 0.25 * 0.000000001 *
                                     (Math.Pow(calculatedInletHeaderInsdiameter[j], 2) + Math.Pow(calculatedOutletHeaderInsdiameter[j], 2));
                        koilas.internalVolume[j] = 1000 * (FreonVol[j] + tiesvamzVol[j] + kolekVol[j]);
                    }
                #endregion

        }
        /// <summary>
        /// Gamybos koda sudaro
        /// </summary>
        /// <param name="koilas"></param>
        private void nomenclature(DorlaniaCondenserCoil koilas)
        {
            // nomenclature builds a hyphen-separated product code. For example, mode CD,
            // GeometryType 0, FoilType 0, 4 rows, 1200 × 800, casing 150, circuits {6, 6}, pitch
            // 2.1, CoilType 0, flange 40, side 0, no sensor and headers 28/22 give
            // "CD-G10-04R-1200-0800-150-2×6C-21F-M1-C40-IS1-XX-2×28/2×22", where the pitch part is
            // ten times the pitch in two digits.
            var codeBuilder = new StringBuilder();

            ///Darbo rezimas
            codeBuilder.Append(koilas.koiloRezimas);
            codeBuilder.Append("-");

            ///Vamzdzio ir finu geometrija
            if (koilas.GeometryType == 0)
                codeBuilder.Append("G1");
            else if (koilas.GeometryType == 1)
                codeBuilder.Append("G2");

            codeBuilder.Append(koilas.FoilType);
            codeBuilder.Append("-");

            ///Eiluciu skaicius
            codeBuilder.Append((koilas._calculatedRowNumber).ToString("00") + "R");
            codeBuilder.Append("-");

            ///Ilgis kondensatoriaus
            codeBuilder.Append((koilas.FinnedLength).ToString("0000"));
            codeBuilder.Append("-");
            // Aukstis kondensatoriaus
            codeBuilder.Append((koilas.FinnedHeight).ToString("0000"));
            codeBuilder.Append("-");
            // standelio gylis
            codeBuilder.Append((koilas.CasingDepthTotal).ToString("000"));
            codeBuilder.Append("-");

            #region nustatomas_kiekis_konturu
            // Distinct keeps first-seen order and zero slots past the step count are dropped, so
            // {5, 5, 4, 0, 0, 0} writes "2×5C_1×4C".
            int[] skirtingiKonturai = koilas.circuitsPerSteps.Where(x => x != 0).Distinct().ToArray();

            for (int i = 0; i < skirtingiKonturai.Length; i++)
            {
                if (i > 0)
                    codeBuilder.Append("_");
                codeBuilder.Append(koilas.circuitsPerSteps.Where(x => x == skirtingiKonturai[i]).Count());
                codeBuilder.Append("×");
                codeBuilder.Append(skirtingiKonturai[i]);
                codeBuilder.Append("C");
            }

            codeBuilder.Append("-");
            #endregion

            ///Finu zingsnis
            codeBuilder.Append((10 * koilas.FinPitch).ToString("00") + "F");
            codeBuilder.Append("-");

            ///Koilo modifikacija
            switch (koilas.CoilType)
            {
                // CoilType 0 to 2 all write M1; an unlisted type writes nothing before the hyphen.
                case 0:
                case 1:
                case 2:
                    codeBuilder.Append("M1");
                    break;
                case 3:
                    codeBuilder.Append("M2");
                    break;
                case 4:
                    codeBuilder.Append("M3");
                    break;
                case 5:
                    codeBuilder.Append("M4");
                    break;
                case 6:
                    codeBuilder.Append("M5");
                    break;
            }
            codeBuilder.Append("-");

            ///Flansas
            switch (koilas.CoilType)
            {
                // CoilType 1 writes CWT and 2 writes CDE; other types write C plus
                // TopBottomFlange, e.g. C40.
                case 1: codeBuilder.Append("CWT"); break;
                case 2: codeBuilder.Append("CDE"); break;
                default: codeBuilder.Append("C" + koilas.TopBottomFlange.ToString()); break;
            }
            codeBuilder.Append("-");

            ///Pajungimo puses
            switch (koilas.InspectionSide)
            {
                // Side 2 writes IS5; an unlisted side writes nothing before the hyphen.
                case 0:
                    codeBuilder.Append("IS1");
                    break;
                case 1:
                    codeBuilder.Append("IS2");
                    break;
                case 2:
                    codeBuilder.Append("IS5");
                    break;
            }
            codeBuilder.Append("-");

            ///Uzsalimo jutiklis
            codeBuilder.Append(koilas.FreezingSensor ? "FS" : "XX");
            codeBuilder.Append("-");

            #region Pajungimai

            // Same grouping as for the circuits: equal header sizes are counted, with the inlet
            // groups before the slash and the outlet groups after it.
            double[] skirtInletai = koilas.inletHeaderSize.Where(x => x != 0).Distinct().ToArray();

            for (int i = 0; i < skirtInletai.Length; i++)
            {
                if (i > 0)
                    codeBuilder.Append("_");

                codeBuilder.Append(koilas.inletHeaderSize.Where(x => x == skirtInletai[i]).Count());
                codeBuilder.Append("×");
                codeBuilder.Append(skirtInletai[i]);
            }

            codeBuilder.Append("/");
            double[] skirtOutletai = koilas.outletHeaderSize.Where(x => x != 0).Distinct().ToArray();
            for (int i = 0; i < skirtOutletai.Length; i++)
            {
                if (i > 0)
                    codeBuilder.Append("_");

                codeBuilder.Append(koilas.outletHeaderSize.Where(x => x == skirtOutletai[i]).Count());
                codeBuilder.Append("×");
                codeBuilder.Append(skirtOutletai[i]);
            }

            #endregion

            koilas.coilNomenclature = codeBuilder.ToString();
        }
        /// <summary>
        /// Reruns finDimCalcCirc so the lengths use the final circuits and header sizes. For
        /// one-step coils it then takes casing depths from CondenserManifoldDimensions, and finally
        /// it builds SketchCode and back-fills RowsNumber and CircuitsNumber.
        /// </summary>
        private void geometryCalc(DorlaniaCondenserCoil koilas)
        {
            // faktinio srauto ir finu dydžio suradimas pagal įvestą srautą
            finDimCalcCirc(koilas);

            koilas.LeftRightFlange = 40;
            // For example, 1350 − 40 − 1200 gives 70.
            koilas.FlansasKolektorius = koilas.OverallLength - koilas.LeftRightFlange - koilas.FinnedLength;

            int[] managerDim;
            // Only one-step coils get manifold dimensions. For other configurations the casing
            // depths and D17, D19 and D21 keep their earlier values, which are 0 on a fresh
            // object.
            if (koilas._stepsCount == 1)
            {
                managerDim = CommonCoilCalculation.CondenserManifoldDimensions(koilas.PreferredCasingDepth, koilas.inletHeaderSize,
                                                                               koilas.outletHeaderSize, koilas.StepsConfiguration,
                                                                               koilas._calculatedRowNumber, koilas.CoilType, 15);

                // Slot 0 is an error code, 0 meaning success; slots 1 to 8 are casing depths A to
                // G and the total.
                if (managerDim[0] != 0)
                { koilas.ErrorCode = managerDim[0]; return; }

                koilas.CasingDepthA = managerDim[1];
                koilas.CasingDepthB = managerDim[2];
                koilas.CasingDepthC = managerDim[3];
                koilas.CasingDepthD = managerDim[4];
                koilas.CasingDepthE = managerDim[5];
                koilas.CasingDepthF = managerDim[6];
                koilas.CasingDepthG = managerDim[7];
                koilas.CasingDepthTotal = managerDim[8];

                // D17 = floor(TopBottomFlange − 2 + largest outlet header / 2), so flange 40 and
                // outlet 28 give 52. D21 does the same with the inlet, so 35 gives floor(55.5) =
                // 55, and D19 is the rest of OverallHeight: 900 − 52 − 55 = 793.
                koilas.D17 = (int)Math.Floor(koilas.TopBottomFlange - 2 + (double)(koilas.outletHeaderSize.Max()) / 2);
                koilas.D21 = (int)Math.Floor(koilas.TopBottomFlange - 2 + (double)(koilas.inletHeaderSize.Max()) / 2);
                koilas.D19 = koilas.OverallHeight - koilas.D17 - koilas.D21;
            }

            // pjūvio kodo suradimas
            var skBuilder = new StringBuilder();

            // For example, CoilType 0, TwoStepsIL and InspectionSide 1 give "cd-m1-2steps-il-is2";
            // side 2 adds nothing here.
            skBuilder.Append("cd");
            skBuilder.Append("-");

            /// Koilo tipas pjuvio
            switch (koilas.CoilType)
            {
                case 0:
                case 1:
                case 2:
                    skBuilder.Append("m1");
                    break;
                case 3:
                    skBuilder.Append("m2");
                    break;
                case 4:
                    skBuilder.Append("m3");
                    break;
                case 5:
                    skBuilder.Append("m4");
                    break;
                case 6:
                    skBuilder.Append("m5");
                    break;
            }
            skBuilder.Append("-");

            /// steps configuration pjuvio
            switch (koilas.StepsConfiguration)
            {
                case CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep:
                    skBuilder.Append("1step-rc-");
                    break;
                case CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL:
                    skBuilder.Append("2steps-il-");
                    break;
                case CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsFC:
                    skBuilder.Append("2steps-fc-");
                    break;
                case CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL:
                    skBuilder.Append("3steps-il-");
                    break;
                case CommonCoilCalculation.RefrigerantStepsConfiguration.FourStepsMC:
                    skBuilder.Append("4steps-mc-");
                    break;
                case CommonCoilCalculation.RefrigerantStepsConfiguration.SixStepsMC:
                    skBuilder.Append("6steps-mc-");
                    break;
            }

            // pajungimas puses pjuvio
            switch (koilas.InspectionSide)
            {
                case 0:
                    skBuilder.Append("is1");
                    break;
                case 1:
                    skBuilder.Append("is2");
                    break;
            }
            koilas.SketchCode = skBuilder.ToString();
            // Back-fills the rows and circuits used so callers can read them. After a run both are
            // nonzero, so a second Calculation on the same object keeps them fixed.
            if (koilas.RowsNumber == 0)
                koilas.RowsNumber = koilas._calculatedRowNumber;
            if (koilas.CircuitsNumber == 0)
                koilas.CircuitsNumber = koilas._calculatedCircuitsNumber;
        }
        /// <summary>
        /// Parenka hidraulinių kontūrų skaičių pagal leistiną slėgio kritimą
        /// </summary>
        private void circuitsCalculator(DorlaniaCondenserCoil koilas)
        {
            // Typed circuits are kept.
            if (koilas.CircuitsNumber != 0) { koilas.TotalCoilPd = totalPD(koilas, koilas.CircuitsNumber); return; }
            // circuitsCalculator computes the refrigerant drop for every candidate count and picks
            // one. The candidates depend on the current row count, so they are fetched again on
            // each row pass.
            koilas.availableCircuits = CommonCoilCalculation.hydraulicCircuits(koilas._calculatedRowNumber, koilas.TubesNumberPerHeight);

            int noCircuits = koilas.availableCircuits.Length;
            if (noCircuits == 0)
            {
                koilas.ErrorCode = 225;
                return;
            }

            double[] Pdctic = new double[noCircuits];

            // totalPD sets _calculatedCircuitsNumber and circuitsPerSteps for each candidate as a
            // side effect; the chosen count is written back below.
            for (int i = 0; i < noCircuits; i++)
                Pdctic[i] = totalPD(koilas, koilas.availableCircuits[i]);

            double suitibilitie;
            // Takes the largest drop not above PreferredHydraulicPd, or the smallest drop if none
            // qualifies; drops {80, 45, 30, 20} with a limit of 34.5 give 30.
            if (Pdctic.Count(x => x <= koilas.PreferredHydraulicPd) > 0) 
                suitibilitie = Pdctic.Where(x => x <= koilas.PreferredHydraulicPd).Max();
            else
                suitibilitie = Pdctic.Min();

            // IndexOf returns the first equal value, so on a tie the earlier candidate wins.
            int selectedIndex = Array.IndexOf(Pdctic, suitibilitie);

            koilas._calculatedCircuitsNumber = koilas.availableCircuits[selectedIndex];
            // The lower bound is the larger of the capacity-based minimum and two circuits per
            // step, so a two-step coil needs at least 4.
            int mincircnumber = Math.Max(CommonCoilCalculation.GetCondenserMinCircNumber(koilas.totalCapacity, koilas.GeometryType),2 * koilas._stepsCount);
            if (koilas._calculatedCircuitsNumber < mincircnumber)
            {
                // Takes the smallest candidate at or above the bound.
                if (koilas.availableCircuits.Where(x => x >= mincircnumber).Count() > 0)
                    koilas._calculatedCircuitsNumber = koilas.availableCircuits.Where(x => x >= mincircnumber).Min();
                else
                {
                    // If no available count reaches the minimum, the capacity reserve is set 0.2
                    // above the one the current rows give (their surface at the last U and LMTD;
                    // the maximum capacity is only known after the row loop), and the count nearest
                    // the minimum, the largest available, is taken.
                    double reserve = CommonCoilCalculation.getReserve(CommonCoilCalculation.getMaxCapacity(CommonCoilCalculation.getTotalSurfaceArea(koilas._calculatedRowNumber, koilas._oneRowExternalSurfaceArea), koilas._coilHeatTransferCoef, koilas._lmtd), koilas.totalCapacity);
                    // ReserveOnCapacity feeds getSurfaceneeded later in the same row pass, so the
                    // raised reserve enlarges the surface asked for.
                    koilas.ReserveOnCapacity = reserve + 0.2;
                    koilas._calculatedCircuitsNumber = koilas.availableCircuits.Max();
                }                    
            }

            // TotalCoilPd is the drop stored for the chosen count. circuitsPerSteps still holds
            // the last candidate's split until the caller's next circuitsStepsCalculation redoes
            // it for the chosen count.
            int selectedindex = Array.IndexOf(koilas.availableCircuits, koilas._calculatedCircuitsNumber);
            koilas.TotalCoilPd = Pdctic[selectedindex];
        }

        /// <summary>
        /// For each step, totalPD works out the mass flux per circuit, the single-phase friction
        /// gradients at the cycle points, an averaged two-phase condensing gradient, the bend drops
        /// and an inlet loss. It weights the zones by CapacityPart, adds the header friction and
        /// returns the largest step total. It also changes _calculatedCircuitsNumber and
        /// circuitsPerSteps.
        /// </summary>
        private double totalPD(DorlaniaCondenserCoil koilas, int circNumber)
        {
            double[] PdValues = new double[6];
            double B, massFlux;

            #region PDD
            double _maxVolFlux = 0.015;

            double[] PDDistr = new[] { 0.0065, 0.54, 0.21, 0.34, -0.67 };
            double[] x_array = new[] { 0.01, 0.02, 0.05, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 0.95, 0.98, 0.99 };
            #endregion

            double[] condPdPerM = new double[6];
            double[] superheatPdPerM = new double[6];
            double[] subcoolPdPerM = new double[6];
            double[] bendPdCond = new double[6];
            double[] bendPdSuperheat = new double[6];
            double[] bendPdSubcool = new double[6];
            double[] inletPd = new double[6];
            double[] tubesPd = new double[6];
            double[] bendsPd = new double[6];

            // Sets the tested count so that circuitsStepsCalculation and the tube-length term
            // below use it.
            koilas._calculatedCircuitsNumber = circNumber;
            circuitsStepsCalculation(koilas);

            for (int step = 0; step < koilas._stepsCount; step++)
            {
                // The step's flow is shared evenly over its circuits. Mass flux is then this flow
                // per circuit over the tube bore area, with the diameter in metres from
                // pasiruosimasHiSkaiciavimui.
                B = koilas.FreonoPaskirstymas[step] / koilas.circuitsPerSteps[step];
                #region kondensavimas
                // garai
                massFlux = 4 * B / (Math.PI * koilas.inTubeDiamM * koilas.inTubeDiamM);
                double Re_4s = massFlux * koilas.inTubeDiamM / koilas.RefrCycle.Point4s.DynamicViscosity;
                double darcyFactor_4s;
                // Friction factor is 64/Re up to 2000, the explicit turbulent formula from 3000,
                // and a straight line in between. At 2000 the line gives (2305 + 895) × 1e-5 =
                // 0.032, the same as 64/2000; at 3000 it gives about 0.0435.
                if (Re_4s <= 2000)
                    darcyFactor_4s = 64 / Re_4s;
                else if(Re_4s >= 3000)
                    darcyFactor_4s = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(Re_4s, 0.98865) - (152.66 / (double)Re_4s)), -2);
                else
                    darcyFactor_4s = (1.1525 * Re_4s + 895) * 0.00001;

                // Gradient = G² / (2·d·ρ) × f, here for the Point4s state.
                double grad_1fas = massFlux * massFlux / (2 * koilas.inTubeDiamM * koilas.RefrCycle.Point4s.Density) * darcyFactor_4s;

                // skystis
                double Re_3ss = massFlux * koilas.inTubeDiamM / koilas.RefrCycle.Point3ss.DynamicViscosity;
                double darcyFactor_3ss;
                if (Re_3ss <= 2000)
                    darcyFactor_3ss = 64 / Re_3ss;
                else if (Re_3ss >= 3000)
                    darcyFactor_3ss = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(Re_3ss, 0.98865) - (152.66 / (double)Re_3ss)), -2);
                else
                    darcyFactor_3ss = (1.1525 * Re_3ss + 895) * 0.00001;

                double grad_2fas = massFlux * massFlux / (2 * koilas.inTubeDiamM * koilas.RefrCycle.Point3ss.Density) * darcyFactor_3ss;

                // Square root of the ratio of the two single-phase gradients; it is used squared
                // inside phi.
                double faserad = (Math.Sqrt(grad_2fas / grad_1fas));

                // dvifazis slėgio kritimas
                double dvifazis = 0;
                // Averages grad_1fas × phi over 15 fixed qualities. The homogeneous density and
                // surface tension are quality-weighted harmonic means of the two states, and Fr
                // and We are built from them.
                foreach (double x in x_array)
                {
                    double rhoHom = 1 / ((1 - x) / koilas.RefrCycle.Point4s.Density + x / koilas.RefrCycle.Point3ss.Density);
                    double sigmaHom = 1 / ((1 - x) / koilas.RefrCycle.Point4s.SurfTension + x / koilas.RefrCycle.Point3ss.SurfTension);
                    double Fr = massFlux * massFlux / (9.80665 * koilas.inTubeDiamM * rhoHom * rhoHom);
                    double We = massFlux * massFlux * koilas.inTubeDiamM / (sigmaHom * rhoHom);
                    double phi = faserad * faserad * Math.Pow(x, 3)
                                 + Math.Pow(1 - Math.Pow(x, 2.59), 0.632)
                                 * (1 + 2 * Math.Pow(x, 1.17) * (faserad * faserad - 1) + 0.00775 * Math.Pow(x, -0.475) * Math.Pow(Fr, 0.535) * Math.Pow(We, 0.188));
                    dvifazis += grad_1fas * phi;
                }
                double grad_kond = dvifazis / x_array.Length;
                // The gradients are scaled by 0.001 before they are weighted.
                condPdPerM[step] = 0.001 * grad_kond;
                #endregion

                #region perkaitimas ir peraušinimas
                // perkaitimas
                double Re_23 = massFlux * koilas.inTubeDiamM / koilas.RefrCycle.Point23.DynamicViscosity;
                double darcyFactor_23;
                if (Re_23 <= 2000)
                    darcyFactor_23 = 64 / Re_23;
                else if (Re_23 >= 3000)
                    darcyFactor_23 = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(Re_23, 0.98865) - (152.66 / (double)Re_23)), -2);
                else
                    darcyFactor_23 = (1.1525 * Re_23 + 895) * 0.00001;

                double grad_3fas = massFlux * massFlux / (2 * koilas.inTubeDiamM * koilas.RefrCycle.Point23.Density) * darcyFactor_23;
                // The superheat gradient is the mean of the Point23 and Point3ss gradients.
                double grad_perkaitimas = 0.5 * (grad_3fas + grad_2fas);
                superheatPdPerM[step] = 0.001 * grad_perkaitimas;

                // peraušinimas
                double Re4_3fas = massFlux * koilas.inTubeDiamM / koilas.RefrCycle.Point4.DynamicViscosity;
                double darcyFactor_4;
                // Uses strict < and >, so exactly 2000 and 3000 fall in the straight-line branch;
                // at 2000 it gives the same 0.032.
                if (Re4_3fas < 2000)
                    darcyFactor_4 = 64 / Re4_3fas;
                else if (Re4_3fas > 3000)
                    darcyFactor_4 = 0.25 * Math.Pow(Math.Log10(150.39 / Math.Pow(Re4_3fas, 0.98865) - (152.66 / (double)Re4_3fas)), -2);
                else
                    darcyFactor_4 = (1.1525 * Re4_3fas + 895) * 0.00001;

                double grad_4 = massFlux * massFlux / (2 * koilas.inTubeDiamM * koilas.RefrCycle.Point4.Density) * darcyFactor_4;
                // The subcool gradient is the mean of the Point4s and Point4 gradients.
                double grad_perausinimas = 0.5 * (grad_1fas + grad_4);
                subcoolPdPerM[step] = 0.001 * grad_perausinimas;
                #endregion

                #region tiesiu vamzdziu Pd
                // Zone gradients weighted by CapacityPart, times the tube length per circuit: rows
                // × FinnedLength in metres × tubes per height / circuits. For example, 4 rows, 1.2
                // m, 24 tubes and 8 circuits give 14.4.
                tubesPd[step] = (koilas.RefrCycle.Point23.CapacityPart * superheatPdPerM[step]
                                 + koilas.RefrCycle.Point3ss.CapacityPart * condPdPerM[step]
                                 + koilas.RefrCycle.Point4s.CapacityPart * subcoolPdPerM[step])
                                * koilas._calculatedRowNumber * koilas.FinnedLength * 0.001 * koilas.TubesNumberPerHeight / koilas._calculatedCircuitsNumber;
                #endregion

                #region PDcurve
                double pD = 0.0;
                foreach (double x in x_array)
                {
                    // Bend gradient for each quality, with E built from the PDDistr constants;
                    // both are averaged over the same 15 qualities.
                    double gradBend = (grad_1fas + 2 * x * (grad_2fas - grad_1fas)) * Math.Pow(x, 1.0 / 3.0) + grad_2fas * Math.Pow(x, 3);
                    double E = PDDistr[0] * Math.Pow(massFlux * x * koilas.inTubeDiamM / koilas.RefrCycle.Point3ss.DynamicViscosity, PDDistr[1])
                               * Math.Pow(1 / x - 1, PDDistr[2])
                               * Math.Pow(koilas.RefrCycle.Point4s.Density / koilas.RefrCycle.Point3ss.Density, PDDistr[3])
                               * Math.Pow(2 * koilas.inTubeDiamM / _maxVolFlux, PDDistr[4]);
                    pD += E * gradBend;
                }
                pD /= x_array.Length;

                // The per-bend term is 2 × 0.015 × pD, which is then multiplied by the bend count
                // from BendsNumber.
                double bendArea = 2 * _maxVolFlux * pD;

                double bendsNo = CommonCoilCalculation.BendsNumber(koilas.TubesNumberPerHeight, koilas._calculatedRowNumber, koilas._calculatedCircuitsNumber);

                double pDBend = bendArea * bendsNo;
                bendPdCond[step] = 0.001 * pDBend;
                #endregion

                #region alkuneliai perkaitimas
                // Superheat and subcool bends use the same per-bend factor with their mean
                // gradients.
                double pressureDiffBend = 2 * _maxVolFlux * bendsNo * grad_perkaitimas;
                bendPdSuperheat[step] = 0.001 * pressureDiffBend;
                #endregion

                #region alkuneliai perausinimas
                double pressureDiffBendSub = 2 * _maxVolFlux * bendsNo * grad_perausinimas;
                bendPdSubcool[step] = 0.001 * pressureDiffBendSub;
                #endregion
                #region total
                // Bend drops are weighted by the same CapacityPart shares as the tubes.
                bendsPd[step] = koilas.RefrCycle.Point23.CapacityPart * bendPdSuperheat[step] + koilas.RefrCycle.Point3ss.CapacityPart * bendPdCond[step] + koilas.RefrCycle.Point4s.CapacityPart * bendPdSubcool[step];
                #endregion
                #region inletpdcalcontop
                // Gas velocity in the step's tubes: mass flow / Point23 density / total bore area
                // of the step's circuits.
                double areafrac = koilas.FreonoPaskirstymas[step] / koilas.RefrCycle.Point23.Density / (Math.PI * Math.Pow(koilas.inTubeDiamM, 2) / 4 * koilas.circuitsPerSteps[step]);
                double betaInlet = koilas._inTubeDiameter / koilas.calculatedInletHeaderInsdiameter[step];
                // Loss factor from the tube-to-header diameter ratio: beta 0.25 gives 0.582 +
                // 0.0418/0.85 ≈ 0.631. The head is (1/facta − 1)² v² / 19.6133, i.e. over 2 ×
                // 9.80665, and it becomes ρ·g·H.
                double facta = 0.582 + 0.0418 / (1.1 - betaInlet);
                double H_inlstumpas = Math.Pow(1 / facta - 1, 2) * Math.Pow(areafrac, 2) / 19.6133;
                double grad_inlstumpas = koilas.RefrCycle.Point23.Density * 9.80665 * H_inlstumpas;
                inletPd[step] = 0.001 * grad_inlstumpas;
                #endregion
                #region totalwithgas
                // The full header friction sum is added to every step.
                PdValues[step] = tubesPd[step] + bendsPd[step] + inletPd[step] + koilas.headerFrictionalPD;
                #endregion
            }
            // Returns the largest step total; the six-slot array holds 0 past the step count.
            return PdValues.Max();
        }
        /// <summary>
        /// One thermal pass, in which each stage needs the ones before it: air states, cycle,
        /// refrigerant flow, headers, dimensions, header friction, air velocity and areas,
        /// coefficients and LMTD, then the row and circuit loop and finally the maximum capacities.
        /// </summary>
        private void BendruParametruSkaiciavimas(DorlaniaCondenserCoil koilas)
        {
            // vamzdelio sienelės šilumos varža
            koilas._tubeWallHeatResistance = CommonCoilCalculation.getTubeWallheatResistance(koilas._inTubeDiameter, koilas._outTubeDiameter);
            // alfolijos storis
            koilas.AlFinsThickness = CommonCoilCalculation.FinsAlThickness(koilas.GeometryType, koilas.FinPitch, koilas.FoilType);
            // oro parametrų suradimas
            AirCalc(koilas);
            // Returns before the cycle is built if the air part failed.
            if (koilas._errorCode != 0) return;
            // ciklo sudarymas
            koilas.RefrCycle = new RefrigerantCycleCondenser(koilas);
            // Refrigerant flow = capacity / (Point23 − Point4 enthalpy); 20000 over 200000 gives
            // 0.1.
            koilas.RefrigerantFlowRate = koilas.totalCapacity / (koilas.RefrCycle.Point23.Enthalpy - koilas.RefrCycle.Point4.Enthalpy);
            // kolektoriaus skaičiavimai
            HeaderCalc(koilas);

            // kondensatoriaus geometrijos parametrų skaičiavimas
            finDimCalcCirc(koilas);
            // At least two circuits per step, so four steps need 8.
            koilas._calculatedCircuitsNumber = System.Math.Max(koilas._calculatedCircuitsNumber, koilas._stepsCount * 2);           

            if (koilas.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep
                || koilas.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL
                || koilas.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL)
                koilas.headerLength = 0.002 * (koilas.FinnedHeight + koilas.ConnectionLength);
            else
                koilas.headerLength = 0.001 * (koilas.FinnedHeight + koilas.ConnectionLength);

            // The header drop is summed afresh on every pass (rows mode runs this more than once).
            koilas.headerFrictionalPD = 0;
            // Inlet headers use the Point23 density and outlet headers the Point4 density. Header
            // diameters are in millimetres, hence the 0.001, and 0.0025 is passed to
            // FrictionFactor for each header.
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                koilas.headerFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas.calculatedInletHeaderInsdiameter[i],
                                                                                   koilas.inletHeaderReynoldsNumber[i], 0.0025);
                koilas.headerFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(koilas.headerLength * koilas.headerFrictionFactor
                                                                                         / (0.001 * koilas.calculatedInletHeaderInsdiameter[i])
                                                                                         , koilas.actualInletHeaderVelocity[i]);
                koilas.headerFrictionalPD = koilas.headerFrictionalPD + CommonCoilCalculation.frictionalPressureDrop(koilas.RefrCycle.Point23.Density,
                                                                                                                     koilas.headerFrictionalHeadLoss);
                koilas.headerFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas.calculatedOutletHeaderInsdiameter[i],
                                                                                   koilas.outletHeaderReynoldsNumber[i], 0.0025);
                koilas.headerFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(koilas.headerLength * koilas.headerFrictionFactor
                                                                                           / (0.001 * koilas.calculatedOutletHeaderInsdiameter[i])
                                                                                           , koilas.actualOutletHeaderVelocity[i]);

                koilas.headerFrictionalPD += CommonCoilCalculation.frictionalPressureDrop(koilas.RefrCycle.Point4.Density,
                                                                                          koilas.headerFrictionalHeadLoss);
            }
            
            // oro greičio skaičiavimas kondensatoriuje
            koilas.AirVelocity = CommonCoilCalculation.GetAirVelocity(koilas.AirMassFlowRate, koilas.AirInT, 
                                                                      koilas.AirInRh, koilas.AtmPressure, 
                                                                      koilas.FinnedLength, koilas.FinnedHeight);

            // vidinio vamzdelio ploto skaičiavimas
            koilas._oneRowInternalSurfaceArea = CommonCoilCalculation.GetOneRowInternalSurfaceArea(koilas._inTubeDiameter, koilas.FinnedLength, koilas.TubesNumberPerHeight);
            // finų skaičiaus apskaičiavimas
            koilas.FinsNumberPerCoil = CommonCoilCalculation.getNoOfFins(koilas.FinnedLength, koilas.FinPitch);
            // finų šilumos perdavimo plotas
            koilas._finTransferArea = CommonCoilCalculation.getFinnTransferArea(koilas.FinnedHeight, koilas._outTubeDiameter, koilas.TubesNumberPerHeight);
            // kakliuku ploto skaičiavimas
            koilas.visuKakliukuPlotas = CommonCoilCalculation.getKakliukuPlotas(koilas.TubesNumberPerHeight, koilas.FinsNumberPerCoil, koilas._outTubeDiameter, koilas.FinPitch);
            // išorinio ploto skaičiavimas
            koilas._oneRowExternalSurfaceArea = CommonCoilCalculation.getAreaPerOneRow(koilas._finTransferArea, koilas.FinsNumberPerCoil, koilas.visuKakliukuPlotas);
            // išorinio ir vidinio šilumos perdavimo ploto santykis
            koilas._extintAreaRatio = CommonCoilCalculation.GetExtIntArearatio(koilas._oneRowExternalSurfaceArea, koilas._oneRowInternalSurfaceArea);
            // pasiruosimasHiSkaiciavimui must come before HiSkaiciavimas. GetHoCoeficient needs
            // the leaving air state from AirCalc and the fin and tube counts set above.
            // condenserLmtdSkaiciavimas needs RefrigerantFlowRate and the cycle.
            pasiruosimasHiSkaiciavimui(koilas);            
            GetHoCoeficient(koilas);
            condenserLmtdSkaiciavimas(koilas);
            // eiluciu skaičius
            koilas._calculatedRowNumber = 1;
            // Starting with one row gives a first coefficient and a first surface estimate for the
            // loop below.
            circuitsStepsCalculation(koilas);
            HiSkaiciavimas(koilas);
            // koilo šilumos perdavimo koeficientas
            koilas._coilHeatTransferCoef = CommonCoilCalculation.getCoilHeatTransferCoef(koilas._hoHeatTransCoef, koilas.RFo, koilas.RFin,
                                                                                         koilas._tubeWallHeatResistance, koilas.RFi,
                                                                                         koilas._extintAreaRatio, koilas._insHeatTransCoef);
            // bendras ploto suradimas
            koilas.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(koilas._calculatedRowNumber, koilas._oneRowExternalSurfaceArea);
            // reikalingo ploto suradimas
            koilas.SurfaceNeeded = CommonCoilCalculation.getSurfaceneeded(koilas.totalCapacity, koilas.ReserveOnCapacity, koilas._coilHeatTransferCoef, koilas._lmtd);
            // faktinis eiluciu skaičius
            koilas._actualRowNumber = CommonCoilCalculation.getActualRowNumber(koilas.SurfaceNeeded, koilas._oneRowExternalSurfaceArea);

            // Each pass resets the rows, reselects the circuits for them, and redoes the in-tube
            // and overall coefficients and the needed surface. With free rows it repeats while the
            // rows used are fewer than the new estimate asks for; with typed rows it runs once.
            do
            {
                // eiluciu skaičius
                // Typed rows (a coil whose geometry is fixed) are kept; otherwise the surface decides.
                koilas._calculatedRowNumber = koilas.RowsNumber != 0 ? koilas.RowsNumber : CommonCoilCalculation.getCalculatedRowNumber(koilas._actualRowNumber);
                // kontūrų skaičius pagal Pd
                circuitsCalculator(koilas);
                circuitsStepsCalculation(koilas);
                HiSkaiciavimas(koilas);
                // koilo šilumos perdavimo koeficientas
                koilas._coilHeatTransferCoef = CommonCoilCalculation.getCoilHeatTransferCoef(koilas._hoHeatTransCoef, koilas.RFo, koilas.RFin,
                                                                                             koilas._tubeWallHeatResistance, koilas.RFi,
                                                                                             koilas._extintAreaRatio, koilas._insHeatTransCoef);

                // bendras ploto suradimas
                koilas.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(koilas._calculatedRowNumber, koilas._oneRowExternalSurfaceArea);
                koilas.SurfaceNeeded = CommonCoilCalculation.getSurfaceneeded(koilas.totalCapacity, koilas.ReserveOnCapacity, koilas._coilHeatTransferCoef, koilas._lmtd);

                // faktinio reikalingo eilučių skaičiaus suradimas
                koilas._actualRowNumber = CommonCoilCalculation.getActualRowNumber(koilas.SurfaceNeeded, koilas._oneRowExternalSurfaceArea);
            }
            while (koilas.RowsNumber == 0 && koilas._calculatedRowNumber < CommonCoilCalculation.getCalculatedRowNumber(koilas._actualRowNumber));

            // max galia
            koilas.MaxCapacityBySurface = CommonCoilCalculation.getMaxCapacity(koilas.TotalSurfaceArea, koilas._coilHeatTransferCoef, koilas._lmtd);
            // The rows-mode loop in Calculation compares this surface-based value with the load.
            koilas.MaxCapacityByTemperatures = koilas.MaxCapacityBySurface;
            // freono greičio skaičiavimas
            koilas.FLuidVelocity = CommonCoilCalculation.getFluidVelocity(koilas.RefrigerantFlowRate / koilas.RefrCycle.Point23.Density, koilas._inTubeDiameter, koilas._calculatedCircuitsNumber);
        }
        /// <summary>
        /// For each step, HeaderCalc splits the refrigerant flow. It then sizes the inlet header
        /// for gas at Point23 with a velocity limit of 2.7 and the outlet header for liquid at
        /// Point4 with 1.1, and derives the inner diameter, actual velocity, Reynolds number, outer
        /// size and connection size of each.
        /// </summary>
        private static void HeaderCalc(DorlaniaCondenserCoil koilas)
        {
            // freono paskirstymas tarp grandžių
            for (int i = 0; i < koilas._stepsCount; i++)
            {
                // With StepsCapacities {30, 10} and a flow of 0.2, the steps get 0.15 and 0.05;
                // without them, two steps get 0.1 each.
                if (koilas.StepsCapacities == null)
                    // jei nenurodyta, paskirstoma po lygiai
                    koilas.FreonoPaskirstymas[i] = koilas.RefrigerantFlowRate / koilas._stepsCount;
                else
                    // jei paskirstymas nurodytas
                    koilas.FreonoPaskirstymas[i] = koilas.RefrigerantFlowRate * koilas.StepsCapacities[i] / koilas.StepsCapacities.Sum();

                // Volume flow = mass flow × the specific volume of the state.
                koilas.volFlowInletHeader[i] = koilas.FreonoPaskirstymas[i] * koilas.RefrCycle.Point23.Volume;
                koilas.calculatedInletHeaderMaxVelocity[i] = CommonCoilCalculation.maxHeaderSize(koilas.volFlowInletHeader[i], 2.7);
                // skersmuo pagal didžiausią greitį
                koilas.calculatedInletHeaderInsdiameter[i] = CommonCoilCalculation.headerInDiameter(koilas.calculatedInletHeaderMaxVelocity[i]);
                // Faktiskas greitis atrinktame kolektoriuje
                koilas.actualInletHeaderVelocity[i] = CommonCoilCalculation.actualHeaderVelocity(koilas.volFlowInletHeader[i], koilas.calculatedInletHeaderInsdiameter[i]);
                // Reinoldso skaičiaus suradimas
                koilas.inletHeaderReynoldsNumber[i] = CommonCoilCalculation.GetReynoldsNumber(koilas.calculatedInletHeaderInsdiameter[i],
                                                                                               koilas.actualInletHeaderVelocity[i],
                                                                                               koilas.RefrCycle.Point23.Density,
                                                                                               koilas.RefrCycle.Point23.DynamicViscosity);
                // kolektoriaus išoriniai matmenys
                koilas.inletHeaderSize[i] = CommonCoilCalculation.headerOutDiameter(koilas.calculatedInletHeaderInsdiameter[i]);
                // The connection size follows from the outer header size.
                koilas.InletConnectionSize[i] = CommonCoilCalculation.ConnectSizeCalculated(koilas.inletHeaderSize[i]);

                koilas.volFlowOutletHeader[i] = koilas.FreonoPaskirstymas[i] * koilas.RefrCycle.Point4.Volume;
                koilas.calculatedOutletHeaderMaxVelocity[i] = CommonCoilCalculation.maxHeaderSize(koilas.volFlowOutletHeader[i], 1.1);
                // skersmuo pagal didžiausią greitį
                koilas.calculatedOutletHeaderInsdiameter[i] = CommonCoilCalculation.headerInDiameter(koilas.calculatedOutletHeaderMaxVelocity[i]);
                // Faktiskas greitis atrinktame kolektoriuje
                koilas.actualOutletHeaderVelocity[i] = CommonCoilCalculation.actualHeaderVelocity(koilas.volFlowOutletHeader[i], koilas.calculatedOutletHeaderInsdiameter[i]);
                // Reinoldso skaičiaus suradimas
                koilas.outletHeaderReynoldsNumber[i] = CommonCoilCalculation.GetReynoldsNumber(koilas.calculatedOutletHeaderInsdiameter[i],
                                                                                               koilas.actualOutletHeaderVelocity[i],
                                                                                               koilas.RefrCycle.Point4.Density,
                                                                                               koilas.RefrCycle.Point4.DynamicViscosity);
                // kolektoriaus išoriniai matmenys
                koilas.outletHeaderSize[i] = CommonCoilCalculation.headerOutDiameter(koilas.calculatedOutletHeaderInsdiameter[i]);
                koilas.OutletConnectionSize[i] = CommonCoilCalculation.ConnectSizeCalculated(koilas.outletHeaderSize[i]);
            }
        }


        /// <summary>
        /// Splits the coil by heat into two single-phase end zones with the condensing zone between
        /// them. It finds an LMTD for each zone and combines them as total heat over Σ(zone heat /
        /// zone LMTD).
        /// </summary>
        internal void condenserLmtdSkaiciavimas(DorlaniaCondenserCoil koilas)
        {
            double T_kondV, T_prkondV, H_kondV, A0_kondV;
            // FlowMode 0 puts the subcooling zone where the air enters and the superheat zone
            // where it leaves; any other FlowMode swaps them.
            if (koilas.FlowMode == 0)
            {
                T_kondV = koilas.CondensingTemperature - koilas.SubcoolingTemperature;
                A0_kondV = (koilas.RefrCycle.Point4s.Enthalpy - koilas.RefrCycle.Point4.Enthalpy) * koilas.RefrigerantFlowRate;
                T_prkondV = koilas.HotGasTemperature;
                H_kondV = (koilas.RefrCycle.Point23.Enthalpy - koilas.RefrCycle.Point3ss.Enthalpy) * koilas.RefrigerantFlowRate;
            }
            else
            {
                T_kondV = koilas.HotGasTemperature;
                A0_kondV = (koilas.RefrCycle.Point23.Enthalpy - koilas.RefrCycle.Point3ss.Enthalpy) * koilas.RefrigerantFlowRate;
                T_prkondV = koilas.CondensingTemperature - koilas.SubcoolingTemperature;
                H_kondV = (koilas.RefrCycle.Point4s.Enthalpy - koilas.RefrCycle.Point4.Enthalpy) * koilas.RefrigerantFlowRate;
            }

            double T_sotD = koilas.CondensingTemperature;

            double T_oroL = koilas.AirInT;
            // Air temperature after the first zone, from the inlet enthalpy raised by zone heat /
            // air mass flow at constant humidity ratio. HumRatioIn and AtmPressure are scaled by
            // 0.001 for HAProps, and subtracting 273.15 turns kelvin into °C.
            double T_iezI = CoolPropNameSpace.CoolProp.HAProps("T", "H", koilas.AirInEnth + (A0_kondV / koilas.AirMassFlowRate), "W", 0.001 * koilas.HumRatioIn, "P", 0.001 * koilas.AtmPressure) - 273.15;
            double Past1zyme1 = T_kondV - T_oroL;
            double Past2zyme1 = T_sotD - T_iezI;
            // LMTD = (ΔT1 − ΔT2) / ln(ΔT1 / ΔT2). A zone with no heat gets −1, so its heat/LMTD
            // term is 0 and it drops out of the sum.
            double PLMTD_1 = (A0_kondV == 0) ? -1 : (Past1zyme1 - Past2zyme1) / Math.Log(Past1zyme1 / Past2zyme1, Math.E);

            double T_sotV = koilas.CondensingTemperature;
            double T_sotVgal = koilas.CondensingTemperature;
            double T_oroV = T_iezI;
            double A0_oroV = (koilas.RefrCycle.Point3ss.Enthalpy - koilas.RefrCycle.Point4s.Enthalpy) * koilas.RefrigerantFlowRate;
            // Middle zone: the refrigerant is at the condensing temperature at both ends. The
            // air's enthalpy at the first zone's outlet temperature, plus the condensing heat,
            // gives its outlet temperature.
            double T_iezV = CoolPropNameSpace.CoolProp.HAProps("T", "H", (A0_oroV / koilas.AirMassFlowRate) + CoolPropNameSpace.CoolProp.HAProps("H", "T", T_oroV + 273.15, "W", 0.001 * koilas.HumRatioIn, "P", 0.001 * koilas.AtmPressure), "W", 0.001 * koilas.HumRatioIn, "P", 0.001 * koilas.AtmPressure) - 273.15;
            double Past1zyme2 = T_sotV - T_oroV;
            double Past2zyme2 = T_sotVgal - T_iezV;
            double PLMTD_2 = (Past1zyme2 - Past2zyme2) / Math.Log(Past1zyme2 / Past2zyme2, Math.E);

            double T_sotP = koilas.CondensingTemperature;
            double T_oroVpr = T_iezV;
            // The last zone ends at AirOutT rather than at a temperature derived from its own
            // heat.
            double T_oroIsejimo = koilas.AirOutT;

            double Past1zyme3 = T_sotP - T_oroVpr;
            double Past2zyme3 = T_prkondV - T_oroIsejimo;

            double PLMTD_3 = (H_kondV == 0) ? -1 : (Past1zyme3 - Past2zyme3) / Math.Log(Past1zyme3 / Past2zyme3, Math.E);

            // Heat-weighted: zones of 1000, 8000 and 1000 with LMTDs of 10, 15 and 20 give 10000 /
            // (100 + 533.3 + 50) ≈ 14.63.
            koilas._lmtd = (A0_kondV + A0_oroV + H_kondV) / ((A0_kondV / PLMTD_1) + (A0_oroV / PLMTD_2) + (H_kondV / PLMTD_3));

        }
        /// <summary>
        /// Reduced pressure is the mean of the Point3ss and Point4s pressures, scaled by 100000,
        /// over the critical pressure CoolProp returns for the refrigerant; 15 × 100000 / 4.9e6 ≈
        /// 0.306 gives an nCoefficient of about 0.176.
        /// </summary>
        internal void pasiruosimasHiSkaiciavimui(DorlaniaCondenserCoil koilas)
        {
            koilas.averagePressure = 0.5 * (koilas.RefrCycle.Point3ss.Pressure + koilas.RefrCycle.Point4s.Pressure);
            koilas.reducedPressure = 100000d * koilas.averagePressure / CoolPropNameSpace.CoolProp.Props1SI(koilas.RefrigerantType.ToString(), "pcrit");
            // Diameter in metres, for the in-tube correlations here and in totalPD.
            koilas.inTubeDiamM = koilas._inTubeDiameter * 0.001;
            koilas.nCoefficient = 0.0058 + 0.557 * koilas.reducedPressure;
        }
        /// <summary>
        /// In-tube coefficient for each step from the step's mass flux: a condensing value averaged
        /// over 15 qualities, plus a subcooling and a superheat value, combined by CapacityPart.
        /// The coil value is the flow-weighted sum over the steps.
        /// </summary>
        internal void HiSkaiciavimas(DorlaniaCondenserCoil koilas)
        {
            double mass_flux, q_c, fi_tr, G, Le, apzvLP;
            int srtg;
            double hi_c2 = 0;
            double x, Re_4s, Nu_4s, Re_4, Nu_4, Re_23, Nu_23, Re_3ss, Nu_3ss;
            double hi_GAS, hi_subcool, hi_superheat;
            double[] hiTotal = new double[6];
            // Reset because the method runs on every row pass and accumulates in the loop below.
            koilas._insHeatTransCoef = 0;

            double[] x_array = new[] { 0.02, 0.06, 0.1, 0.12, 0.14, 0.15, 0.16, 0.2, 0.4, 0.6, 0.8, 0.9, 0.95, 0.98, 0.99 };

            for (int step = 0; step < koilas._stepsCount; step++)
            {
                double B = koilas.FreonoPaskirstymas[step] / koilas.circuitsPerSteps[step];

                #region kondensavimas
                mass_flux = 4d * B / (Math.PI * koilas.inTubeDiamM * koilas.inTubeDiamM);
                // Reynolds number at Point4s for the whole flow as liquid.
                Re_4s = koilas.inTubeDiamM * mass_flux / koilas.RefrCycle.Point4s.DynamicViscosity;
                // Liquid-only coefficient: 0.023 Re^0.8 Pr^0.4 × conductivity / diameter.
                Nu_4s = 0.023 * Math.Pow(Re_4s, 0.8) * Math.Pow(koilas.RefrCycle.Point4s.PrandtlNumber, 0.4) * koilas.RefrCycle.Point4s.ThermalConductivity / koilas.inTubeDiamM;

                hi_c2 = 0;
                foreach (double x_arr in x_array)
                {
                    x = (double)x_arr;

                    // At x = 0.5 the first factor is 1, so q_c is the reduced pressure to the
                    // power 0.4.
                    q_c = Math.Pow(1 / x - 1, 0.8) * Math.Pow(koilas.reducedPressure, 0.4);

                    fi_tr = 0.98 * Math.Pow((q_c + 0.263), -0.62);

                    G = x * mass_flux / (Math.Sqrt(9.80665 * koilas.inTubeDiamM * koilas.RefrCycle.Point3ss.Density * (koilas.RefrCycle.Point4s.Density - koilas.RefrCycle.Point3ss.Density)));

                    // When G exceeds fi_tr only hi_GAS counts (srtg 1); otherwise apzvLP is added
                    // as well.
                    if (G > fi_tr) srtg = 1;
                    else srtg = 2;

                    // Reynolds number of the liquid fraction 1 − x.
                    Le = koilas.inTubeDiamM * mass_flux * (1 - x) / koilas.RefrCycle.Point4s.DynamicViscosity;

                    apzvLP = (1.32 * (Math.Pow(Le, -1.0 / 3.0)) * Math.Pow((koilas.RefrCycle.Point4s.Density * (koilas.RefrCycle.Point4s.Density - koilas.RefrCycle.Point3ss.Density) * 9.80665 * Math.Pow(koilas.RefrCycle.Point4s.ThermalConductivity, 3)) / Math.Pow(koilas.RefrCycle.Point4s.DynamicViscosity, 2), (1.0 / 3.0)));

                    // The liquid-only value, times a viscosity ratio to the power nCoefficient,
                    // times a quality factor that includes the reduced pressure.
                    hi_GAS = Nu_4s * Math.Pow((koilas.RefrCycle.Point4s.DynamicViscosity / (14 * koilas.RefrCycle.Point3ss.DynamicViscosity)), koilas.nCoefficient)
                            * (Math.Pow(1 - x, 0.8) + ((3.8 * Math.Pow(x, 0.76) * Math.Pow(1 - x, 0.04)) / Math.Pow(koilas.reducedPressure, 0.38)));

                    if (srtg == 1)
                        hi_c2 = hi_c2 + hi_GAS;
                    else
                        hi_c2 = hi_c2 + hi_GAS + apzvLP;
                }
                hi_c2 = hi_c2 / x_array.Length;
                #endregion
                #region perausinimas
                Re_4 = mass_flux * koilas.inTubeDiamM / koilas.RefrCycle.Point4.DynamicViscosity;
                Nu_4 = 0.023 * Math.Pow(Re_4, 0.8) * Math.Pow(koilas.RefrCycle.Point4.PrandtlNumber, 0.3) * koilas.RefrCycle.Point4.ThermalConductivity / koilas.inTubeDiamM;
                // The subcool value averages the Point4s value (Pr exponent 0.4) and the Point4
                // value (Pr exponent 0.3).
                hi_subcool = 0.5 * (Nu_4s + Nu_4);
                #endregion
                #region perkaitimas
                Re_23 = mass_flux * koilas.inTubeDiamM / koilas.RefrCycle.Point23.DynamicViscosity;
                Re_3ss = mass_flux * koilas.inTubeDiamM / koilas.RefrCycle.Point3ss.DynamicViscosity;
                Nu_23 = 0.023 * Math.Pow(Re_23, 0.8) * Math.Pow(koilas.RefrCycle.Point23.PrandtlNumber, 0.3) * koilas.RefrCycle.Point23.ThermalConductivity / koilas.inTubeDiamM;
                Nu_3ss = 0.023 * Math.Pow(Re_3ss, 0.8) * Math.Pow(koilas.RefrCycle.Point3ss.PrandtlNumber, 0.3) * koilas.RefrCycle.Point3ss.ThermalConductivity / koilas.inTubeDiamM;
                hi_superheat = 0.5 * (Nu_23 + Nu_3ss);
                #endregion

                hiTotal[step] = koilas.RefrCycle.Point23.CapacityPart * hi_superheat + koilas.RefrCycle.Point3ss.CapacityPart * hi_c2 + koilas.RefrCycle.Point4s.CapacityPart * hi_subcool;
                // Each step is weighted by its share of RefrigerantFlowRate; shares 0.75 and 0.25
                // with step values 2000 and 1600 give 1900.
                koilas._insHeatTransCoef += hiTotal[step] * koilas.FreonoPaskirstymas[step] / koilas.RefrigerantFlowRate;
            }                        
        }        
        /// <summary>
        /// Splits _calculatedCircuitsNumber over the steps in proportion to their flow, rounding up
        /// with a floor of 2, then removes one circuit at a time until the total fits.
        /// </summary>
        internal void circuitsStepsCalculation(DorlaniaCondenserCoil koilas)
        {
            // bazinis dalinimas
            for (int i = 0; i < koilas._stepsCount; i++)
                koilas.circuitsPerSteps[i] = (int)Math.Max(Math.Ceiling((double)koilas._calculatedCircuitsNumber * koilas.FreonoPaskirstymas[i] / koilas.RefrigerantFlowRate), 2);

            // The base split gives ceil(circuits × share), so 7 circuits at shares 0.5 and 0.5
            // give 4 and 4. While the sum is too large, the first of the steps holding the most
            // circuits whose flow is the smallest among them loses one, turning 4 and 4 into 3 and
            // 4.
            while (koilas.circuitsPerSteps.Sum() > koilas._calculatedCircuitsNumber)
            {
                // biggest rateflow
                var indexesOfMax = koilas.circuitsPerSteps.Select((s, i) => new { i, s }).Where(t => t.s == koilas.circuitsPerSteps.Max()).Select(t => t.i).ToList();
                for (int i = 0; i < koilas._stepsCount; i++)
                {
                    if (indexesOfMax.Contains(i))
                    {
                        // slightly smallest flowrate
                        if (koilas.FreonoPaskirstymas[i] == koilas.FreonoPaskirstymas.Where((m, index) => indexesOfMax.Contains(index)).Min())
                        {
                            koilas.circuitsPerSteps[i]--;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// kondensatoriaus kontūrų skaičiaus ir matmenų skaičiavimas
        /// </summary>
        internal void finDimCalcCirc(DorlaniaCondenserCoil koilas)
        {
            // skaičiuojama grandžių skaičiaus

            if (koilas.CircuitsNumber == 0)
                koilas._calculatedCircuitsNumber = koilas._calculatedCircuitsNumber == 0 ? CommonCoilCalculation.GetCondenserMinCircNumber(koilas.totalCapacity, koilas.GeometryType) : koilas._calculatedCircuitsNumber;
            else
                koilas._calculatedCircuitsNumber = koilas.CircuitsNumber;

            // finDimCalcCirc first picks the circuit count: typed circuits win; otherwise the
            // current count is kept, or the capacity-based minimum is used when it is still 0.
            // Then HeightType 0 treats TypedHeight as the overall height and derives the flange
            // and finned height, while HeightType 1 treats it as the finned height.
            if (koilas.HeightType == 0)
            {
                koilas.TopBottomFlange = CommonCoilCalculation.FlangeSelected(koilas.TypedHeight);

                if (koilas.CoilType == 1 || koilas.CoilType == 2)
                {
                    koilas.TopBottomFlange = 40;
                    // Coil types 1 and 2 use a 40 flange and take the finned height from the typed
                    // height less 80, then select the overall height from that.
                    koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight((int)(koilas.TypedHeight - 2 * koilas.TopBottomFlange));
                    koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.FinnedHeight, koilas.TopBottomFlange);
                }
                else
                {
                    // Other coil types select the overall height first and take the finned height
                    // from it and the selected flange.
                    koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.TypedHeight);
                    koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.OverallHeight, koilas.TopBottomFlange);
                }
            }
            else if (koilas.HeightType == 1)
            {
                koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.TypedHeight);
                koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.FinnedHeight, koilas.TopBottomFlange);
            }

            // briaunuotos dalies ilgis
            if (koilas.LengthType == 0)
                koilas.FinnedLength = CommonCoilCalculation.FinnedLength(koilas._calculatedCircuitsNumber, koilas.TypedLength,
                                                                         Math.Max(koilas.inletHeaderSize.Max(),
                                                                                  koilas.outletHeaderSize.Max()), koilas.CoilType);
            else if (koilas.LengthType == 1)
            {
                // The typed finned length is clamped to 240–2429, and the clamp writes back to
                // TypedLength, so 3000 becomes 2429.
                if (koilas.TypedLength < 240) koilas.TypedLength = 240;
                if (koilas.TypedLength > 2429) koilas.TypedLength = 2429;
                koilas.FinnedLength = koilas.TypedLength;
            }
            // The overall length depends on the largest header size on either side, so header
            // sizes must be set before this runs.
            koilas.OverallLength = CommonCoilCalculation.OverallCoilLength(koilas.FinnedLength, Math.Max(koilas.inletHeaderSize.Max(), koilas.outletHeaderSize.Max())
                                                                           , koilas._calculatedCircuitsNumber, koilas.CoilType);
            
            // Coil types 1 and 2 add 2 to the overall length for a single circuit and 5 otherwise.
            if (koilas.CoilType == 1 || koilas.CoilType == 2)
                if(koilas._calculatedCircuitsNumber == 1)
                koilas.OverallLength = koilas.OverallLength + 2;
                else koilas.OverallLength = koilas.OverallLength + 5;

            koilas.TubesNumberPerHeight = CommonCoilCalculation.TubesQuantPerHeight(koilas.FinnedHeight);
        }        
        /// <summary>
        /// Air entering at or above the condensing temperature is rejected with 231. Otherwise the
        /// mode is CD and the out-parameter type picks how the leaving air is found.
        /// </summary>
        private void AirCalc(DorlaniaCondenserCoil koilas)
        {
            // darbo režimo priskyrimas
            if (koilas.AirInT < koilas.CondensingTemperature)
                koilas.koiloRezimas = CommonCoilCalculation.KoiloRezimas.CD;
            else
            {
                koilas.ErrorCode = 231;
                return;                
            }

            switch (koilas.AirOutParameterType)
            {
                default: return;
                case 0:
                    AirCalcAirOutTempFluidOutTemp(koilas);
                    break;
                case 1:
                    AirCalcCoilCapacityFluidOutTemp(koilas);
                    break;
                case 2:
                    AirCalcRowsNoFluidOutTemp(koilas);
                    break;
            }
        }
        private void AirCalcRowsNoFluidOutTemp(DorlaniaCondenserCoil userCoil)
        {
            // The first pass seeds the load with 1 K of heating per typed row; Calculation then
            // moves it toward what the typed rows give.
            if (userCoil.totalCapacity == 0)
            {
                // For example, AirInT 25 with 4 rows starts at 29.
                userCoil.AirOutT = userCoil.AirInT + userCoil.RowsNumber;
                AirCalcAirOutTempFluidOutTemp(userCoil);
            }
            else AirCalcCoilCapacityFluidOutTemp(userCoil);
        }
        /// <summary>
        /// Capacity path: the leaving air temperature comes from the typed capacity, and the common
        /// path then recomputes the capacity from that temperature.
        /// </summary>
        private void AirCalcCoilCapacityFluidOutTemp(DorlaniaCondenserCoil userCoil)
        {
            userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
            userCoil.AirOutT = CommonCoilCalculation.GetAirOutTempFromCapacity(userCoil.totalCapacity, userCoil.AirInT,
                                                                              userCoil.AirMassFlowRate, userCoil.HumRatioIn,
                                                                              userCoil.AtmPressure);
            AirCalcAirOutTempFluidOutTemp(userCoil);
        }
        private void AirCalcAirOutTempFluidOutTemp(DorlaniaCondenserCoil userCoil)
        {
            // Leaving air colder than the entering air is error 235.
            if (userCoil.AirOutT < userCoil.AirInT)
            {
                userCoil.ErrorCode = 235;
                return;                
            }

            // Leaving air above the condensing temperature is held 0.5 below it, so condensing at
            // 45 with a requested 50 gives 44.5; the capacity is then recomputed lower to match.
            if (userCoil.AirOutT > userCoil.CondensingTemperature)
                userCoil.AirOutT = userCoil.CondensingTemperature - 0.5;

            userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
            // The humidity ratio is unchanged, so the air is only heated; CondensateFlowRate 0 and
            // shr 1 follow from that.
            userCoil.HumRatioOut = userCoil.HumRatioIn;
            userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);

            // sensible capacity
            userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate, userCoil.AirInT,
                                                                                  userCoil.AirOutT, userCoil.HumRatioIn,
                                                                                  userCoil.HumRatioOut, userCoil.AtmPressure);
            // total capacity
            userCoil.totalCapacity = userCoil.latentCapacity + userCoil.sensibleCapacity;

            // These enthalpies feed condenserLmtdSkaiciavimas, which adds the zone heats to
            // AirInEnth.
            userCoil.AirInEnth = CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, userCoil.HumRatioIn, userCoil.AtmPressure);
            userCoil.AirOutEnth = CommonCoilCalculation.GetEnthalpy(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
            userCoil.CondensateFlowRate = 0;
            userCoil.shr = 1;
        }

        #region Price_CalculationKoilas
        /// <summary>
        /// kainos skaičiavimui, kuomet jau yra koilas sukurtas
        /// </summary>
        /// <param name="userCoil">esamas koilas</param>
        /// <param name="pajungimaiIn">iėjimo kolektorių dydžiai</param>
        /// <param name="pajungimaiOut">išėjimo kolektorių dydžiai</param>
        public void PriceCalculation(DorlaniaCondenserCoil userCoil,double[] pajungimaiIn, double[] pajungimaiOut)
        {
            // PriceCalculation prices a coil whose RowsNumber, CircuitsNumber and header sizes are
            // already known, without the thermal pass; pajungimaiIn and pajungimaiOut need at
            // least _stepsCount entries. The mode is set here directly because AirCalc does not
            // run on this path.
            userCoil.koiloRezimas = CommonCoilCalculation.KoiloRezimas.CD;
            userCoil._calculatedRowNumber = userCoil.RowsNumber;
            for (int i = 0; i < userCoil._stepsCount; i++)
            {
                userCoil.inletHeaderSize[i] = pajungimaiIn[i];
                userCoil.outletHeaderSize[i] = pajungimaiOut[i];
                // The circuits shared evenly over the steps; the product code and volume read them.
                userCoil.circuitsPerSteps[i] = userCoil.CircuitsNumber / userCoil._stepsCount + (i < userCoil.CircuitsNumber % userCoil._stepsCount ? 1 : 0);
            }

            // The dimensions use the header sizes just set.
            finDimCalcCirc(userCoil);
            // Fin count, tube diameter and fin thickness are set here because
            // BendruParametruSkaiciavimas does not run on this path.
            userCoil.FinsNumberPerCoil = CommonCoilCalculation.getNoOfFins(userCoil.FinnedLength, userCoil.FinPitch);
            userCoil._outTubeDiameter = CommonCoilCalculation.GetOutsideTubeDiameter(userCoil.GeometryType);
            userCoil.AlFinsThickness = CommonCoilCalculation.FinsAlThickness(userCoil.GeometryType, userCoil.FinPitch, userCoil.FoilType);
            // Also sets the casing depths for one step and SketchCode.
            geometryCalc(userCoil);
            nomenclature(userCoil);
            // Blygold fins (foil 3) are priced on the total surface, which only the thermal path sets.
            userCoil.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(userCoil._calculatedRowNumber, CommonCoilCalculation.getOneRowExternalArea(
                userCoil.FinnedHeight, userCoil._outTubeDiameter, userCoil.TubesNumberPerHeight, userCoil.FinsNumberPerCoil, userCoil.FinPitch));
            // Same headerLength rule as in BendruParametruSkaiciavimas, needed for the header
            // weight.
            if (userCoil.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep
                    || userCoil.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.TwoStepsIL
                    || userCoil.StepsConfiguration == CommonCoilCalculation.RefrigerantStepsConfiguration.ThreeStepsIL)
                userCoil.headerLength = 0.002 * (userCoil.FinnedHeight + userCoil.ConnectionLength);
            else
                userCoil.headerLength = 0.001 * (userCoil.FinnedHeight + userCoil.ConnectionLength);
            // Also fills internalVolume, from the header diameters this object holds.
            priceAndWeightAndVolume(userCoil);
        }
        #endregion
        /// <summary>
        /// Šilumos perdavimo koeficientų skaičiavimui oro pusėje
        /// </summary>
        /// <param name="userCoil"></param>
        private void GetHoCoeficient(DorlaniaCondenserCoil userCoil)
        {
            // GetHoCoeficient finds the air-side coefficient from a Colburn-factor correlation,
            // with air properties at the mean inlet and outlet temperature and humidity, so
            // AirCalc must have run first. factor is a Reynolds number on finWidth (millimetres ×
            // 0.001) with the mass velocity through a free-flow area A1 built as in AirPdCalc.
            double finWidth =  (double)(userCoil._outTubeDiameter + 2 * userCoil.AlFinsThickness);
            double A1 = (double)(0.000001 * (userCoil.FinnedLength - userCoil.AlFinsThickness * userCoil.FinsNumberPerCoil) * (userCoil.FinnedHeight - userCoil.TubesNumberPerHeight * finWidth));
            double visc = CommonCoilCalculation.GetAirDynamicViscosity(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh), userCoil.AtmPressure);
            double tcoef = CommonCoilCalculation.GetAirThermalConductivity(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh), userCoil.AtmPressure);
            double cp = CommonCoilCalculation.GetSpecAirHeatCapacityFromHumRatio(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.HumRatioIn + userCoil.HumRatioOut), userCoil.AtmPressure);
            var factor = userCoil.AirMassFlowRate * 0.001 * finWidth / (visc * A1);
            var Nupr = CommonCoilCalculation.GetPrandtlNumber(visc, cp, tcoef);

            // j = 0.196 · Re^−0.318 · ((FinPitch − fin thickness) / finWidth)^0.309 · 2.645^0.163
            // / Pr^(2/3).
            double colburnFactor = 0.196 * Math.Pow(factor, (-0.318)) * (Math.Pow((userCoil.FinPitch - userCoil.AlFinsThickness) / finWidth, 0.309) * Math.Pow(2.645, 0.163)) / Math.Pow(Nupr, 2.0 / 3.0);

            // h = j × mass velocity × cp, with cp scaled by 1000.
            userCoil._hoHeatTransCoef = colburnFactor * userCoil.AirMassFlowRate * 1000 * cp /
                                            (A1);
        }
    }
}
