/*
 * Sizes and prices a water or glycol heating coil made of finned tubes, working from typed air,
 * water and size inputs. The constructor checks the inputs into properties and stops at the first
 * rejected one, setting its error code. Calculation then runs a pipeline on the coil it is given:
 * BendruParametruSkaiciavimas fixes the heating mode, the header and a first row estimate;
 * KonkreciuParametruSkaiciavimas matches circuit and row counts to the allowed water pressure
 * drop; KoilasBeOptimizavimo derives geometry, product and sketch codes, cost, weight, volume and
 * pressure drops. Every thermal path goes through AirCalc, one of six solvers,
 * AirCalcAirOutTempFluidOutTemp and HeaterRowsCalculator, which share the object's private fields
 * in a fixed order. A nonzero ErrorCode, with its message read from an embedded XML list, halts
 * the pipeline at its checks, and PriceCalculation costs a coil whose row count is already set.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Reflection;
using CoolPropNameSpace;

namespace CalcCoil
{
    /// <summary>
    /// Every calculation method takes the coil to work on as a parameter, named koilas or userCoil,
    /// and reads and writes that object's fields. Where a method reads a member without the
    /// parameter, as AirPdCalc does with AirMassFlowRate and SetErrorMessage with _errorCode, it
    /// reads the instance the method was called on. Calling Calculation on the coil itself
    /// therefore keeps every read and write on one object.
    /// </summary>
    [Serializable()]
    public class DorlaniaTubeBankCoil
    {
        #region Variables
        // Variables with default values
        private double[] x1 = new double[13];
        private double[] xMax1 = new double[13];
        private double[] tsmiActual1 = new double[13];
        private double[] ta1 = new double[13];
        private double[] wetSurfEf1 = new double[12];
        private double[] ta2 = new double[13];
        private double[] x2 = new double[13];

        private const double RhOutMax = 1d;
        private const double AtstumasTarpKolektoriu = 15d;
        private double airVelocity = 0;
        /// <summary>
        /// Candidate circuit counts for the current row count and tubes per height. Every
        /// circuitsCalculator call refills it, and the chosen count is copied from it by index into
        /// _calculatedCircuitsNumber.
        /// </summary>
        private int[] availableCircuits;
        /// <summary>
        /// Roughness passed to FrictionFactor for the straight tubes, both for trial circuit counts
        /// in totalPD and for the final drop in HydraulicPdCalculation. HeaderTubeRoughness plays
        /// the same part for the header friction term.
        /// </summary>
        private const double TubeRoughness = 0.0015;
        private const double HeaderTubeRoughness = 0.0025;
        /// <summary>
        /// Only the ratio Pt/Pl is used, in GetHoCoeficient's band 1000 &lt; Re ≤ 20000: 0.35 × (30
        /// / 25.98)^0.2 ≈ 0.35 × 1.029 ≈ 0.360.
        /// </summary>
        private const double Pl = 25.98;
        private const double Pt = 30d;
        private double fi;
        private double m;
        private double finEfficiency;
        #endregion

        #region Public variables
        // *************************************
        //              INPUT
        // *************************************

        public int AtmPressure { get; set; }
        public int TypedHeight { get; set; }
        public int HeightType { get; set; } // 0 for FinnedHeight, 1 for OverallHeight
        public int TypedLength { get; set; }
        public int LengthType { get; set; } // 0 for FinnedLength, 1 for OverallLength
        public double AirVolumeFlowRate { get; set; }
        public double AirInT { get; set; }
        public double AirInRh { get; set; }
        public double AirOutParameterValue { get; set; }
        public int AirOutParameterType { get; set; } // 0 for AirOutT, 1 for TotalCapacity, 2 for RowsNumber
        public double WaterInT { get; set; }
        public double FluidOutParameterValue { get; set; }
        public int FluidOutParameterType { get; set; } // 0 for WaterOutT, 1 for WaterFlowRate
        /// <summary>
        /// Holds 1.15 times the constructor's prefHydrPD, so circuitsCalculator accepts circuit
        /// counts whose trial pressure drop is up to 15% above the typed preference. A typed 40
        /// becomes a limit of 46.
        /// </summary>
        public double PreferredHydraulicPd { get; set; }
        /// <summary>
        /// 0 lets finDimCalcCirc seed the circuit count and circuitsCalculator choose it. Any other
        /// value overrides the count in every finDimCalcCirc call. geometryCalc writes the chosen
        /// count back here when this was 0.
        /// </summary>
        public int CircuitsNumber { get; set; }
        /// <summary>
        /// 0 asks BendruParametruSkaiciavimas to size the header from the water flow and to derive
        /// this value from it. A nonzero value must appear in the available sizes list, otherwise
        /// the constructor sets 207.
        /// </summary>
        public double ConnectionSize { get; set; }
        public int GeometryType { get; set; }
        public int CoilType { get; set; } // 0 for Basic, 1 for CWT, 2 for CDE, 3 for Hot water(_m2), 4 for Hot water(_m2),5 for Hot water 25/30,6 for Hot condenser 25/30
        public int TopBottomFlange { get; set; }
        public int ConnectionLength { get; set; }
        public bool FreezingSensor { get; set; }
        public int PreferredCasingDepth { get; set; }
        public int FlowMode { get; set; }
        public int GlycolTypeExtended { get; set; } // 0 for no glycol, 1 for EG vol%, 2 for EG mass%, 3 for PG vol%, 4 for PG mass%
        public int GlycolType { get; internal set; } // 0 for no glycol, 2 for EG mass%, 4 for PG mass%
        /// <summary>
        /// A fraction, not a percentage: the constructor stores 0.01 × glycolRatio, so 30 becomes
        /// 0.3. For the vol% types, MassRatioFromVol converts the volume fraction at WaterInT
        /// first.
        /// </summary>
        public double GlycolMassFraction { get; set; }
        public double GlycolVolumeFraction { get; internal set; }
        public double RFo { get; set; }
        public double RFin { get; set; }
        public double RFi { get; set; }
        public double TypedReserve { get; set; }
        public int ReserveType { get; set; } // 0 for ReserveOnSurface, 1 for ReserveOnCapacity
        public double WaterOutT { get; set; }
        public double WaterFlowRate { get; set; }
        public double ReserveOnSurface { get; internal set; }
        /// <summary>
        /// Read as a percentage in HeaterRowsCalculator and passed on to getSurfaceneeded. After a
        /// full Calculation, both reserves are overwritten with getReserve results, so a repeated
        /// calculation on the same object starts from those values rather than from the typed
        /// reserve.
        /// </summary>
        public double ReserveOnCapacity { get; internal set; }


        // Output
        public int FinnedHeight { get; internal set; }
        public int OverallHeight { get; internal set; }
        public int FinnedLength { get; internal set; }
        public int OverallLength { get; internal set; }
        public double HeaderSize { get; internal set; }
        public int LeftRightFlange { get; internal set; }
        public int DrenazoAtvamzdys { get; internal set; }
        public int FlansasKolektorius { get; internal set; }
        public double CuTubesThickness { get; internal set; }
        public int TubesNumberPerHeight { get; internal set; }
        public int TubesNumberPerCoil { get; internal set; }
        public double AlFinsThickness { get; internal set; }
        public int FinsNumberPerCoil { get; internal set; }

        public int CasingDepthTotal { get; internal set; }
        public int CasingDepthA { get; internal set; }
        public int CasingDepthB { get; internal set; }
        public int CasingDepthC { get; internal set; }
        public int D14 { get; internal set; }
        public int D15 { get; internal set; }
        public int D16 { get; internal set; }
        public int D17 { get; internal set; }
        public string SketchCode { get; internal set; }
        public int InspectionSide { get; internal set; } // 0 for Right, 1 for Left, 2 for Back
        /// <summary>
        /// The setter also sets code 217 for velocities above 5. It never clears a code, so setting
        /// a lower velocity later leaves an earlier 217 in place.
        /// </summary>
        public double AirVelocity
        {
            get { return this.airVelocity; }
            internal set
            {
                this.airVelocity = value;
                if (this.airVelocity > 5d)
                    ErrorCode = 217;
            }
        }
        /// <summary>
        /// Velocity per circuit from the current water flow and inner diameter. RowsCalcBySurface
        /// sets it, and the final tube and bend pressure drops use it.
        /// </summary>
        public double WaterVelocity { get; internal set; }
        public double MaxCapacityBySurface { get; internal set; }
        public double MaxCapacityByTemperatures { get; internal set; }
        public double CalculatedReserve { get; internal set; }
        public double AirMassFlowRate {get; internal set; }
        public double AirOutT { get; internal set; }
        public double AirOutRh { get; internal set; }
        /// <summary>
        /// Writable from outside and central to control flow. A positive value makes
        /// KonkreciuParametruSkaiciavimas skip circuit and row selection, is the bisection target
        /// when AirOutParameterType is 2, and is copied into _calculatedRowNumber by
        /// PriceCalculation. geometryCalc fills it with the computed count when it is 0, so a later
        /// Calculation on the same object skips row selection.
        /// </summary>
        public int RowsNumber { get; set; }
        public double WaterMassFlowRate { get; internal set; }
        /// <summary>
        /// Each assignment, 0 included, looks its message up through SetErrorMessage, so every code
        /// assigned here needs an entry in the list, including the reset to 0 in
        /// HeaterRowsCalculator. Checks elsewhere read _errorCode directly and do not go through
        /// this property.
        /// </summary>
        public int ErrorCode
        {
            get { return this._errorCode; }
            set
            {
                this._errorCode = value;
                SetErrorMessage(this, this._errorCode);
            }
        }
        public string ErrorMessage { get; internal set; }
        public double HumRatioIn { get; internal set; }
        public double HumRatioOut { get; internal set; }
        public double AirInEnth { get; internal set; }
        public double AirOutEnth { get; internal set; }
        public double sensibleCapacity { get; internal set; }
        public double latentCapacity { get; internal set; }
        public double totalCapacity { get; internal set; }
        public double shr { get; internal set; }
        public double CondensateFlowRate { get; internal set; }
        /// <summary>
        /// Set only by HydraulicPdCalculation for the chosen design. The trial drops computed
        /// during circuit selection are compared and then discarded.
        /// </summary>
        public double TotalCoilPd { get; internal set; }
        public double averWaterDensity { get; internal set; }
        public string coilNomenclature { get; internal set; }
        public decimal price { get; internal set; }
        public double weight { get; internal set; }
        public int FoilType { get; internal set; }
        public double productionTime { get; internal set; }
        /// <summary>
        /// Rounded row count times one row's outer tube area. It sets the maximum capacity and
        /// scales the friction term of the air pressure drop.
        /// </summary>
        public double TotalSurfaceArea { get; internal set; }
        public double internalVolume { get; internal set; }
        public int headerCount { get; internal set; }
        public double DryAirPressureDrop { get; internal set; }
        public double WetAirPressureDrop { get; internal set; }
        /// <summary>
        /// Set by AirCalc from comparing AirInT with WaterInT. Only HW gets past AirCalc, and its
        /// name starts the nomenclature string.
        /// </summary>
        public CommonCoilCalculation.KoiloRezimas koiloRezimas { get; internal set; }
        /// <summary>
        /// Heat transfer area the capacity needs, reserve included. Divided by one row's outer
        /// area, it gives the unrounded row count.
        /// </summary>
        public double SurfaceNeeded { get; internal set; }
        #endregion
        #region Private variables
        private int _errorCode=0;
        private double _inTubeDiameter;
        private double _outTubeDiameter;
        /// <summary>
        /// Circuit count currently in use. finDimCalcCirc seeds it, circuitsCalculator replaces it
        /// during selection, and it is forced to CircuitsNumber whenever that is nonzero.
        /// </summary>
        private int _calculatedCircuitsNumber;
        private double _oneRowInternalSurfaceArea;
        private double _oneRowExternalSurfaceArea;
        private double _totalInternalSurfaceArea;
        private double _extintAreaRatio;
        private double _lmtd;
        private double _averWaterTemp;
        private double _inWaterDensity;
        private double _outWaterDensity;
        private double _oneTubeWaterVelocity;
        private double _inletDynamicViscosity;
        private double _outletDynamicViscosity;
        private double _averDynamicViscosity;
        private double _inletReynoldsNumber;
        private double _outletReynoldsNumber;
        private double _averReynoldsNumber;
        private double _prandtlNumber;
        private double _averWaterSpecHeat;
        private double _waterThermalConductivity;
        private double _foulingFactor;
        private double _nusseltNumber;
        private double _insHeatTransCoef;
        private double _hoHeatTransCoef;
        private double _tubeWallHeatResistance;
        private double _coilHeatTransferCoef;
        /// <summary>
        /// Unrounded row count from RowsCalcBySurface. _calculatedRowNumber below holds its rounded
        /// value from getCalculatedRowNumber, and that rounded value is what geometry, price and
        /// pressure drops use.
        /// </summary>
        private double _actualRowNumber;
        private int _calculatedRowNumber;
        /// <summary>
        /// The header fields are filled once in BendruParametruSkaiciavimas. Every totalPD trial
        /// and HydraulicPdCalculation then reuse them unchanged.
        /// </summary>
        private double calculatedHeaderMaxVelocity;
        private double calculatedHeaderInsdiameter;
        private double actualHeaderVelocity;
        private double headerReynoldsNumber;
        private double calculatedHeaderSize;
        private double transitionRegionFrictionFactor;
        private double transitionRegionFrictionalHeadLoss;
        private double transitionRegionFrictionalPD;
        private double pdAtBendCoef;
        private double bendFrictionalHeadLoss;
        private double oneBendPD;
        private int bendsNumber;
        private double bendsPD;
        private double headerLength;
        private double headerFrictionFactor;
        private double headerFrictionalHeadLoss;
        private double headerFrictionalPD;
        private double headerDiameterRatio;
        private double headerDischargeCoeficient;
        private double entranceFrictionalHeadLoss;
        private double entranceFrictionalPD;

        #endregion
        #region Constructors
        // Default constructor
        internal DorlaniaTubeBankCoil()
        {
        }

        /// <summary>
        /// Constructor for the coil object filled with user input
        /// </summary>
        public DorlaniaTubeBankCoil(
            int typedHeight = -999,
            int heightType = -999,
            int typedLength = -999,
            int lengthType = -999,
            double airVolumeFlowRate = -999d,
            double tAirIn = -999d,
            double rhAirIn = -999d,
            double outParameterValue = -999d,
            int outParameterType = -999,
            double waterIn = -999d,
            double fluidOutParameterValue = -999d,
            int fluidOutParameterType = -999,
            double prefHydrPD = -999d,
            int circuitsNumber = -999,
            double connectSize = 0.0d,
            int geomType = 0,
            int coilType=0,
            int topbottomFlange = 40,
            int connectLength = 150,
            bool freezSensor = false,
            int prefCasingDept = 0,
            int flowMode = 0,
            int fluidType = 0,
            double glycolRatio = 0d,
            double rFo = 0d,
            double rFin = 0d,
            double rFi = 0d,
            double typedReserve = 0d,
            int reserveType = 0,
            int atmPressure = 101325,
            int inspectionSide=0,
            int foilType=0
            )
        {
            // Validation is nested: each switch level runs only after the previous input was
            // accepted, and any rejected input sets its code and returns at once, so later
            // properties keep their defaults. HeightType and LengthType must be 0 or 1 (else 201
            // and 202), AirOutParameterType 0 to 2 (else 205) and FluidOutParameterType 0 or 1
            // (else 206).
            this.AtmPressure = atmPressure;
            this.TypedHeight = typedHeight;
            this.HeightType = heightType;
            switch (heightType)
            {
                case 0: // FinnedHeight selected
                case 1: // OverallHeight selected
                    this.TypedLength = typedLength;
                    this.LengthType = lengthType;
                    switch (lengthType) 
                    {
                        case 0: // FinnedLength selected
                        case 1: // OverallLength selected
                            this.AirVolumeFlowRate = airVolumeFlowRate;
                            // Volume flow becomes mass flow through a fixed factor, independent of
                            // AirInT and AirInRh. An input of 3600 gives 1.19935904521594.
                            this.AirMassFlowRate = airVolumeFlowRate * 1.19935904521594 / 3600d;
                            this.AirInT = tAirIn;
                            this.AirInRh = rhAirIn;
                            this.AirOutParameterType = outParameterType;
                            this.AirOutParameterValue = outParameterValue;
                            // Only the quantity matching the chosen type is stored here. The other
                            // outlet quantities stay 0 until the thermal calculation computes
                            // them.
                            switch (outParameterType)
                            {
                                case 0:
                                    this.AirOutT = outParameterValue;
                                    break;
                                case 1:
                                    this.totalCapacity = outParameterValue;
                                    break;
                                case 2:
                                    this.RowsNumber = (int)outParameterValue;
                                    break;
                                default:
                                    this.ErrorCode = 205;
                                    return;
                            }
                            this.WaterInT = waterIn;
                            this.FluidOutParameterType = fluidOutParameterType;
                            this.FluidOutParameterValue = fluidOutParameterValue;
                            switch (fluidOutParameterType)
                            {
                                case 0:
                                    this.WaterOutT = fluidOutParameterValue;
                                    break;
                                case 1:
                                    this.WaterFlowRate = fluidOutParameterValue;
                                    break;
                                default:
                                    this.ErrorCode = 206;
                                    return;
                            }
                            // A typed water outlet within 3 of the inlet is rejected with 238: 70
                            // in and 68 out fails, 70 in and 67 out passes. Only typed outlet
                            // temperatures are checked this way; with a flow rate the outlet
                            // temperature is computed later.
                            if (fluidOutParameterType == 0)
                                if (Math.Abs(fluidOutParameterValue - this.WaterInT) < 3)
                                {
                                    this.ErrorCode = 238;
                                    return;
                                }
                            this.PreferredHydraulicPd = 1.15 * prefHydrPD;
                            this.CircuitsNumber = circuitsNumber;
                            // Sizes 3.5 and 4.0 give two headers and every other listed size gives
                            // one. A size of 0 defers the choice and leaves headerCount to
                            // BendruParametruSkaiciavimas; any other value is refused with 207.
                            // The comparisons use exact equality on doubles.
                            if (CommonCoilCalculation._availableConnectionSizes.Contains(connectSize))
                            {
                                this.ConnectionSize = connectSize;
                                if (ConnectionSize == 3.5 || ConnectionSize == 4.0 )
                                    this.headerCount = 2;
                                else
                                    this.headerCount = 1;
                            }
                            else if(connectSize==0.0)
                            {
                                this.ConnectionSize = 0.0;
                            }
                            else
                            {
                                this.ErrorCode = 207;
                                return;
                            }
                            this.GeometryType = geomType;
                            this._outTubeDiameter = CommonCoilCalculation.GetOutsideTubeDiameter(this.GeometryType);
                            this._inTubeDiameter = CommonCoilCalculation.GetInsideTubeDiameter(this.GeometryType);
                            this.CoilType = coilType;
                            this.TopBottomFlange = topbottomFlange;
                            // CWT and CDE coils always get a 40 flange here, whatever
                            // topbottomFlange was passed. finDimCalcCirc applies the same rule
                            // again when HeightType is 0.
                            if (this.CoilType == 1 || this.CoilType==2)
                                this.TopBottomFlange = 40;
                            this.ConnectionLength = connectLength;
                            this.FreezingSensor = freezSensor;
                            this.PreferredCasingDepth = prefCasingDept;
                            this.FlowMode = flowMode;
                            this.GlycolTypeExtended = fluidType;
                            // glycolRatio must lie between 0 and 60 whatever its kind, or the
                            // result is 216. A ratio of 0 or fluid type 0 both mean plain water
                            // and skip the type switch, so an unknown fluid type with ratio 0 is
                            // accepted as water. Unknown types with a nonzero ratio get 214.
                            if (glycolRatio < 0 || glycolRatio > 60)
                            {
                                this.ErrorCode = 216;
                                return;
                            }
                            if (this.GlycolTypeExtended == 0 || glycolRatio == 0)
                            {
                                this.GlycolType = 0;
                                this.GlycolMassFraction = 0;
                            }
                            else
                            {
                                switch(this.GlycolTypeExtended)
                                {
                                    case 1: // EG vol%
                                        this.GlycolType = 2;
                                        // Volume percent is turned into a mass fraction at the
                                        // water inlet temperature. The typed volume fraction is
                                        // also kept, but only for the vol% inputs.
                                        this.GlycolMassFraction = CommonCoilCalculation.MassRatioFromVol(this.WaterInT, this.GlycolType, 0.01 * glycolRatio, this.AtmPressure);
                                        this.GlycolVolumeFraction = 0.01 * glycolRatio;
                                        break;
                                    case 2: // EG mass%
                                        this.GlycolType = 2;
                                        this.GlycolMassFraction = 0.01 * glycolRatio;
                                        break;
                                    case 3: // PG vol%
                                        this.GlycolType = 4;
                                        this.GlycolMassFraction = CommonCoilCalculation.MassRatioFromVol(this.WaterInT, this.GlycolType, 0.01 * glycolRatio, this.AtmPressure);
                                        this.GlycolVolumeFraction = 0.01 * glycolRatio;
                                        break;
                                    case 4: // PG mass%
                                        this.GlycolType = 4;
                                        this.GlycolMassFraction = 0.01 * glycolRatio;
                                        break;
                                    default:
                                        this.ErrorCode = 214;
                                        return;
                                }
                            }
                            this.RFo = rFo;
                            this.RFin = rFin;
                            this.RFi = rFi;
                            this.ReserveType = reserveType;
                            // Only one reserve is taken from typedReserve. A ReserveType other
                            // than 0 or 1 stores neither reserve and raises no code.
                            switch (this.ReserveType)
                            {
                                case 0:
                                    ReserveOnSurface = typedReserve;
                                    break;
                                case 1:
                                    ReserveOnCapacity = typedReserve;
                                    break;
                            }
                            this.InspectionSide = inspectionSide;
                            // Left inspection is refused for the four hot coil types listed (222),
                            // and back inspection for any type except the basic one (223). Other
                            // sides pass unchecked.
                            switch(this.InspectionSide)
                            {
                                case CommonCoilCalculation.CoilSideLeft:
                                    if (this.CoilType == CommonCoilCalculation.CoilTypeHotPure_m2 || this.CoilType == CommonCoilCalculation.CoilTypeHotS3366_m3 || this.CoilType == CommonCoilCalculation.CoilTypeHot25_30m1 || this.CoilType == CommonCoilCalculation.CoilTypeHot25_30kondenseris)
                                    {
                                        this.ErrorCode = 222;
                                        return;
                                    }
                                    break;
                                case CommonCoilCalculation.CoilSideBack:
                                    if (this.CoilType != CommonCoilCalculation.CoilTypeBasic)
                                    {
                                        this.ErrorCode = 223;
                                        return;
                                    }
                                    break;
                            }
                            this.FoilType = foilType;
                            break;
                        default:
                            this.ErrorCode = 202;
                            return;
                    }
                    break;
                default:
                    this.ErrorCode = 201;
                    return;
            }
        }
        #endregion
        #region Common Public Methods
        /// <summary>
        /// Public entry for a full sizing. All results and intermediate values are written into
        /// koilas, which is also returned. After a nonzero code, the object is returned as it
        /// stands, holding whatever the stages before the failing one produced. The two checks
        /// cover the common stage and the selection stage; a code from geometryCalc stops
        /// KoilasBeOptimizavimo.
        /// </summary>
        public DorlaniaTubeBankCoil Calculation(DorlaniaTubeBankCoil koilas)
        {
            BendruParametruSkaiciavimas(koilas);
            if (koilas._errorCode != 0)
                return koilas;
            KonkreciuParametruSkaiciavimas(koilas, true, false);
            if (koilas._errorCode != 0)
                return koilas;
            KoilasBeOptimizavimo(koilas);
            return koilas;
        }
        /// <summary>
        /// Turns a selected row and circuit count into the final outputs: dimensions, product code,
        /// cost figures, pressure drops, reserves and enthalpies. geometryCalc must come first,
        /// because it fixes the casing depths and writes back RowsNumber and CircuitsNumber, which
        /// nomenclature and priceAndWeightAndVolume read together with the dimensions.
        /// </summary>
        private void KoilasBeOptimizavimo(DorlaniaTubeBankCoil koilas)
        {
            geometryCalc(koilas);
            if (koilas._errorCode != 0)
                return;
            nomenclature(koilas);
            priceAndWeightAndVolume(koilas);
            HydraulicPdCalculation(koilas);
            AirPdCalc(koilas);
            // Both reserves compare the capacity the chosen surface can reach with the required
            // capacity. They come out equal, because MaxCapacityByTemperatures is a copy of
            // MaxCapacityBySurface.
            koilas.ReserveOnSurface = CommonCoilCalculation.getReserve(koilas.MaxCapacityBySurface, koilas.totalCapacity);
            koilas.ReserveOnCapacity = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
            // Enthalpies are computed last, because AirOutT and HumRatioOut are final only once
            // the thermal stages are done.
            koilas.AirInEnth = CommonCoilCalculation.GetEnthalpy(koilas.AirInT, koilas.HumRatioIn, koilas.AtmPressure);
            koilas.AirOutEnth = CommonCoilCalculation.GetEnthalpy(koilas.AirOutT, koilas.HumRatioOut, koilas.AtmPressure);
        }
        /// <summary>
        /// Variant of KoilasBeOptimizavimo that reruns the selection stage itself and leaves out
        /// the enthalpy outputs. As in Calculation, the selection returns at once when RowsNumber
        /// is positive.
        /// </summary>
        private void KoiloOptimizavimas(DorlaniaTubeBankCoil koilas)
        {
            KonkreciuParametruSkaiciavimas(koilas, false, true);
            KonkreciuParametruSkaiciavimas(koilas, true, false);
            geometryCalc(koilas);
            if (koilas._errorCode != 0)
                return;
            nomenclature(koilas);
            priceAndWeightAndVolume(koilas);
            HydraulicPdCalculation(koilas);
            AirPdCalc(koilas);
            koilas.ReserveOnSurface = CommonCoilCalculation.getReserve(koilas.MaxCapacityBySurface, koilas.totalCapacity);
            koilas.ReserveOnCapacity = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
        }
        /// <summary>
        /// Air-side pressure drop across the finned bank. It is a friction term plus a term for the
        /// density change from inlet to outlet, both scaled by the mass velocity through the free
        /// flow area. Properties are averaged over the inlet and outlet states, so AirOutT and
        /// AirOutRh must already hold the thermal result.
        /// </summary>
        private void AirPdCalc(DorlaniaTubeBankCoil koilas)
        {
            double inDynVisc = CommonCoilCalculation.GetAirDynamicViscosity(koilas.AirInT, koilas.AirInRh, koilas.AtmPressure);
            double outDynVisc = CommonCoilCalculation.GetAirDynamicViscosity(koilas.AirOutT, koilas.AirOutRh, koilas.AtmPressure);
            double meanDynVisc = 0.5 * (inDynVisc + outDynVisc);
            double airInDens = CommonCoilCalculation.GetAirDensity(koilas.AtmPressure, koilas.AirInT, koilas.AirInRh);
            double airOutDens = CommonCoilCalculation.GetAirDensity(koilas.AtmPressure, koilas.AirOutT, koilas.AirOutRh);
            double airMeanDens = 0.5 * (airInDens + airOutDens);
            // Face area, treating the finned dimensions as millimetres: a 1000 × 600 face gives
            // 0.6.
            double coilCrArea = (koilas.FinnedHeight) * (koilas.FinnedLength) * 1e-6;
            double baseTube = koilas._outTubeDiameter;
            double fr = 1e-6 * koilas.FinnedLength * (koilas.FinnedHeight - koilas.TubesNumberPerHeight * baseTube); // Minimal air passage area if fins and Bends are there

            double reD = CommonCoilCalculation.GetReynoldsNumber(baseTube, AirMassFlowRate / (airMeanDens * fr), airMeanDens, meanDynVisc);
            double actualAirMassVelocity = koilas.AirMassFlowRate / fr;
            // Friction coefficient from two power laws that switch at Re 1000. Re 500 gives about
            // 0.355. At 1000 the two branches give about 0.261 and 0.254, a small step between
            // them.
            double cf = reD < 1000 ? ((5.65065) * Math.Pow(reD, -0.445369)) : ((2.16723) * Math.Pow(reD, -0.310605));
            // Ratio of free area to face area. With 20 tubes of outer diameter 10 on a 1000 × 600
            // face, fr = 1000 × (600 − 200) × 1e-6 = 0.4, so sigma ≈ 0.67.
            double sigma = fr/coilCrArea;
            // Both terms share the dynamic pressure G²/(2ρin). The friction term scales total
            // surface area by free area and the density ratio. The acceleration term is positive
            // when air leaves lighter than it entered, as it does when heated.
            koilas.DryAirPressureDrop = actualAirMassVelocity * actualAirMassVelocity / (2 * airInDens) * (cf * (koilas.TotalSurfaceArea * airInDens / (fr * airMeanDens)) + (1 + sigma * sigma) * ((airInDens / airOutDens) - 1));
        }
        /// <summary>
        /// Reads the whole embedded XML list on every call and takes the text of
        /// root/code&lt;N&gt;/message, where N is this instance's _errorCode. A code with no
        /// element makes the XmlDocument indexer return null, and the InnerText read then throws,
        /// so each code set in this class needs a matching element.
        /// </summary>
        private void SetErrorMessage(DorlaniaTubeBankCoil koilas, int errorCode)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            //The location of the xml file is got from
            //<AssemblyName>.<Folder> . <XmlFileName>
            System.IO.Stream st = assembly.GetManifestResourceStream("CalcCoil.errorlist.xml");
            System.IO.StreamReader strReader = new System.IO.StreamReader(st);
            string s = strReader.ReadToEnd();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(s);
            koilas.ErrorMessage = doc["root"]["code" + this._errorCode]["message"].InnerText;
        }
        /// <summary>
        /// Weight, price, production time and internal volume from the final geometry. Weight sums
        /// the raw masses of fins, tubes, bends, casing, connection pipes, flanges, CDE plates,
        /// header and sensor soldering. Price multiplies adjusted masses and counts by fixed rates,
        /// adds labour minutes through one decimal factor and multiplies the total by 1.13. It
        /// reads CasingDepthTotal, so geometryCalc must run first.
        /// </summary>
        private void priceAndWeightAndVolume(DorlaniaTubeBankCoil koilas)
        {
            double al_surface = koilas.FinnedHeight * 27.56833333333333 * koilas._calculatedRowNumber * koilas.FinsNumberPerCoil * 0.000001;
            // TubesNumberPerCoil is fixed here from the rounded row count. The tube length, bend
            // counts and several labour terms below depend on it.
            koilas.TubesNumberPerCoil = CommonCoilCalculation.TubesQuantPCoil(koilas.TubesNumberPerHeight, koilas._calculatedRowNumber);
            // Per-tube length adds 61 to the finned length, raises it by 1.5% and rounds up. A
            // finned length of 1000 gives ceil(1076.915) = 1077, that is 1.077 per tube, which is
            // then multiplied by the tube count.
            double cu_tube_len = (Math.Ceiling((25d + koilas.FinnedLength + 10d + 26d) * 1.015)) * 0.001 * koilas.TubesNumberPerCoil;
            double cu_bend_len = 2 * koilas._calculatedCircuitsNumber * 55 * 0.001;
            // Counts the tubes that are not circuit ends: 40 tubes in 8 circuits give 32. This
            // count drives the threaded parts, the return bend volume and the kln labour term.
            double cu_U = (koilas.TubesNumberPerCoil - koilas._calculatedCircuitsNumber);
            double numberOfTubeSheet = koilas.TubesNumberPerCoil * 2;
            double fs = 0;
            // The angle flange sheet exists only for CWT and CDE coils, and the extra plate area
            // only for CDE. For other types both areas are 0, and so are the masses and prices
            // derived from them.
            if (koilas.CoilType == CommonCoilCalculation.CoilTypeCWT || koilas.CoilType == CommonCoilCalculation.CoilTypeCDE)
                fs = (koilas.CasingDepthTotal * koilas.FinnedLength + 40 * (koilas.FinnedLength + koilas.CasingDepthTotal) * 2) * 0.000001;
            double fsCDE = 0;
            if (koilas.CoilType == CommonCoilCalculation.CoilTypeCDE)
                fsCDE = koilas.FinnedHeight * koilas.FinnedLength * 0.000001;
            double mass_al_fin = (al_surface) * koilas.AlFinsThickness * 0.001 * 2720;
            double mass_cu_tube = 0.007037167544041136 * ((cu_tube_len)) * ((Math.Pow(koilas._outTubeDiameter, 2)) - (Math.Pow(koilas._inTubeDiameter, 2)));
            double mass_cu_U = 0.00002358 * (((koilas.FinnedHeight)+2*koilas.TopBottomFlange) * (40d + koilas.CasingDepthTotal + 40d) + (koilas.FinnedLength) * (koilas.CasingDepthTotal + 2 * koilas.TopBottomFlange));
            // Header table keyed by the outer size in column 0. Column 1 is used per length for
            // the connecting tube, column 2 is doubled for the header mass and column 3 is doubled
            // as a price. The loops scan exactly its 8 rows by exact equality. A HeaderSize
            // missing from the table leaves all three values at 0 without a code.
            double[,] copper_header_tube = { { 22d, 0.59, 0.152, 2.24 }, { 28d, 1.116, 0.202, 2.54 }, { 35d, 1.411, 0.263, 3.47 }, { 42d, 1.706, 0.341, 3.67 }, { 54d, 2.921, 0.393, 4.28 }, { 64d, 3.482, 0.5, 4.39 }, { 76.1d, 4.162, 0.642, 5.59 }, { 88.9d, 4.881, 0.756, 7.82 } };
            double mass_cu_header = 0d;
            double mass_copper_header = 0d;
            for (int i = 0; i < 8; i++)
                if (copper_header_tube[i, 0] == koilas.HeaderSize)
                {
                    mass_cu_header = copper_header_tube[i, 1];
                    break;
                }
            for(int i=0;i<8;i++)
                if (copper_header_tube[i, 0] == koilas.HeaderSize)
                {
                    mass_copper_header = 2 * copper_header_tube[i, 2];
                    break;
                }
            // Same length expression as the header in HydraulicPdCalculation: a finned height of
            // 600 with a connection length of 150 gives 0.002 × 665 = 1.33.
            double mass_cu_connecting_tube = 0.002 * ((koilas.FinnedHeight) + (koilas.ConnectionLength) - 85d) * mass_cu_header;
            double area_circle_connecting_tube = 0.25 * Math.PI * (Math.Pow(CommonCoilCalculation.GetOutsideCopperTubeDiameter(koilas.GeometryType), 2) - Math.Pow(CommonCoilCalculation.GetInsideCopperTubeDiameter(koilas.GeometryType), 2)) * 0.000001;
            double cu_connecting_tube = 8960 * cu_bend_len * area_circle_connecting_tube;
            double cu_threaded = (cu_U) * 0.00985;
            double cu_bend = (numberOfTubeSheet) * (0.001);
            double cu_angleFlange = fs * 0.001 * 1.5 * 8030;
            double CasingDepthCDE = fsCDE * 10.5;
            double mass_soldering = 0;
            if (koilas.FreezingSensor)
                mass_soldering = 0.0728;
            double plate_extrusion = (mass_al_fin) * 1.05;
            double copper_tube = (mass_cu_tube) * 1.12;
            double casing = (mass_cu_U) * 1.3;
            double connecting_pipes = (mass_cu_connecting_tube) * 1.12;
            double connecting_pipes2 = (cu_connecting_tube) * 1.1;
            double angleFlange = (cu_angleFlange) * 1.3;
            double foilPrice = 268;
            // Any FoilType other than 0 raises the fin rate from 268 to 395. The rate is applied
            // with a 0.01 factor to the fin mass after its 1.05 multiplier.
            if (koilas.FoilType != 0)
                foilPrice = 395;
            decimal price1 = (decimal)plate_extrusion * (decimal)(foilPrice) * new decimal(0.01);
            decimal price2 = (decimal)copper_tube * (decimal)(7.75);
            decimal price3 = (decimal)(casing) * 0.7m;
            decimal vamzdzioJungtys = (decimal)(connecting_pipes) * (decimal)7.75;
            decimal price4 = (decimal)connecting_pipes2 * (decimal)7.75;
            decimal threaded = (decimal)cu_U * 0.2m;
            decimal price4_1=0;
            // Only geometry types 0 and 1 have a bend rate. Any other type leaves price4_1 at 0,
            // which makes the bend cost 0.
            switch(koilas.GeometryType)
            {
                case 0:
                    price4_1 = (decimal)0.0608;
                    break;
                case 1:
                    price4_1 = (decimal)0.0898;
                    break;
            }
            decimal bend = (decimal)numberOfTubeSheet * price4_1;
            decimal angleFlanges = (decimal)angleFlange * (decimal)2.49;
            decimal CasingDepthCDEPrice = (decimal)fsCDE * 42m;
            decimal copper_mass = 0;
            for (int i = 0; i < 8; i++)
                if (copper_header_tube[i, 0] == koilas.HeaderSize)
                {
                    copper_mass = 2 * (decimal)copper_header_tube[i, 3];
                    break;
                }
            decimal price5;
            if (koilas.FreezingSensor == true)
                price5 = 8m;
            else
                price5 = 0;

            // Laiko normatyvai
            double wos = 360d + (double)koilas.FinsNumberPerCoil * (double)koilas.TubesNumberPerCoil / 12;
            if (koilas.FinsNumberPerCoil == 0)
                wos = 0;
            double cs = 270d + cu_tube_len * 5d;
            double im = 132d + 0.00012 * koilas.FinnedHeight * koilas.FinnedLength + 10d * koilas.TubesNumberPerCoil;
            double t = 195d + 3 * koilas.TubesNumberPerCoil + 5d * cu_tube_len;
            double fprcs = 1264 + 12 * koilas._calculatedCircuitsNumber;
            double bp = 388 + 50 * koilas._calculatedCircuitsNumber;
            double kln = 82 * cu_U;
            double kdv = 0;
            if (koilas.CoilType == CommonCoilCalculation.CoilTypeCWT || koilas.CoilType == CommonCoilCalculation.CoilTypeCDE)
                kdv = 180;
            double pa = 180d;
            double s = 900d;
            double l = 180d;
            double pm = 0;
            if (koilas.FreezingSensor == true)
                pm = 180d;
            double co = 0;
            if (koilas.CoilType == CommonCoilCalculation.CoilTypeCDE)
                co = 180;

            // Every labour term is priced with this single factor. productionTime below keeps the
            // raw sum of minutes, unscaled.
            decimal minute2Hour = 0.0023885606528678814513544341m;
            decimal WOS2 = (decimal)(wos)*minute2Hour;
            decimal CS2 = (decimal)(cs)*minute2Hour;
            decimal IM2 = (decimal)(im)*minute2Hour;
            decimal T2 = (decimal)(t)*minute2Hour;
            decimal FPrCS2 = (decimal)(fprcs)*minute2Hour;
            decimal BP2 = (decimal)(bp)*minute2Hour;
            decimal Kln2 = (decimal)(kln)*minute2Hour;
            decimal Kdv2 = (decimal)(kdv)*minute2Hour;
            decimal PA2 = (decimal)(pa)*minute2Hour;
            decimal S2 = (decimal)(s)*minute2Hour;
            decimal L2 = (decimal)(l)*minute2Hour;
            decimal Pm2 = (decimal)(pm)*minute2Hour;
            decimal Co2 = (decimal)(co)*minute2Hour;

            // Weight adds the raw masses, while price uses the multiplied ones. The header's price
            // comes from copper_mass, that is column 3 of the table, not from its mass.
            koilas.weight = mass_al_fin + mass_cu_tube + mass_cu_U + mass_cu_connecting_tube + cu_connecting_tube + cu_threaded + cu_bend + cu_angleFlange + CasingDepthCDE + mass_copper_header + mass_soldering;
            koilas.price = price1 + price2 + price3 + vamzdzioJungtys + price4 + threaded + bend + angleFlanges + CasingDepthCDEPrice + copper_mass + price5;
            koilas.price = koilas.price + WOS2 + CS2 + IM2 + T2 + FPrCS2 + BP2 + Kln2 + Kdv2 + PA2 + S2 + L2 + Pm2 + Co2;
            // The 1.13 multiplier applies to materials and labour together.
            koilas.price = koilas.price * 1.13m;
            koilas.productionTime = wos + cs + im + t + fprcs + bp + kln + kdv + pa + s + l + pm + co;

            // Calculation of internal volume
            double volumeUTubes = Math.PI / 4 * Math.Pow(koilas._inTubeDiameter,2)*koilas.TubesNumberPerCoil*(koilas.FinnedLength+55+25) * 0.000000001;
            double volumeReturnBend = Math.PI / 2 * koilas._inTubeDiameter*cu_U*(Math.PI / 4 * Math.Pow(koilas._inTubeDiameter,2)) * 0.000000001;
            double volumeHeader = 2*(koilas.FinnedHeight + koilas.ConnectionLength) * Math.PI * Math.Pow(koilas.HeaderSize - 8,2) * 0.25 * 0.000000001;
            koilas.internalVolume = 1000 * (volumeUTubes+volumeReturnBend+volumeHeader);
        }
        /// <summary>
        /// Builds the product code field by field from the final design. A heating coil with 19 mm
        /// geometry, 4 rows, a 1000 × 600 finned face, casing depth 180, 8 circuits, basic type,
        /// flange 40, right side, no sensor, one header and a connection labelled R1 gives
        /// HW-G1X-04R-1000-0600-180-1×08-XXF-M1-C40-IS1-XX-1×R1/1×R1.
        /// </summary>
        private void nomenclature(DorlaniaTubeBankCoil koilas)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(koilas.koiloRezimas.ToString());
            sb.Append("-");
            if (koilas.GeometryType == CommonCoilCalculation.GeometryType19mm)
                sb.Append("G1");
            else if (koilas.GeometryType == CommonCoilCalculation.GeometryType16mm)
                sb.Append("G2");
            // X follows the geometry field directly, with no dash. Geometry types other than the
            // two named add nothing before it.
            sb.Append("X");
            sb.Append("-");
            sb.Append(koilas._calculatedRowNumber.ToString("00") + "R");
            sb.Append("-");
            sb.Append(koilas.FinnedLength.ToString("0000"));
            sb.Append("-");
            sb.Append(koilas.FinnedHeight.ToString("0000"));
            sb.Append("-");
            sb.Append(koilas.CasingDepthTotal.ToString("000"));
            sb.Append("-");
            sb.Append("1");
            sb.Append("×");
            sb.Append(koilas._calculatedCircuitsNumber.ToString("00"));
            sb.Append("-");
            sb.Append("XXF");
            sb.Append("-");
            // A coil type outside the listed constants appends nothing here, which leaves two
            // dashes in a row.
            switch (koilas.CoilType)
            {
                case CommonCoilCalculation.CoilTypeBasic:
                case CommonCoilCalculation.CoilTypeCWT:
                case CommonCoilCalculation.CoilTypeCDE:
                    sb.Append("M1");
                    break;
                case CommonCoilCalculation.CoilTypeHotPure_m2:
                    sb.Append("M2");
                    break;
                case CommonCoilCalculation.CoilTypeHotS3366_m3 :
                    sb.Append("M3");
                    break;
                case CommonCoilCalculation.CoilTypeHot25_30m1:
                    sb.Append("M4");
                    break;
                case CommonCoilCalculation.CoilTypeHot25_30kondenseris:
                    sb.Append("M5");
                    break;
            }
            sb.Append("-");
            switch (koilas.CoilType)
            {
                case CommonCoilCalculation.CoilTypeCWT:
                    sb.Append("CWT");
                    break;
                case CommonCoilCalculation.CoilTypeCDE:
                    sb.Append("CDE");
                    break;
                default:
                    sb.Append("C" + koilas.TopBottomFlange.ToString());
                    break;
            }
            sb.Append("-");
            switch (koilas.InspectionSide)
            {
                case CommonCoilCalculation.CoilSideRight:
                    sb.Append("IS1");
                    break;
                case CommonCoilCalculation.CoilSideLeft:
                    sb.Append("IS2");
                    break;
                case CommonCoilCalculation.CoilSideBack:
                    sb.Append("IS5");
                    break;
            }
            sb.Append("-");
            if (koilas.FreezingSensor)
                sb.Append("FS");
            else
                sb.Append("XX");
            sb.Append("-");
            sb.Append(koilas.headerCount);
            sb.Append("×");
            // Labels are looked up by the number in column 0 of
            // CommonCoilCalculation.ConnectionSizes, found by matching its column 1 against
            // ConnectionSize. No match leaves index 0 and gives R½. An index above 9 would fall
            // outside this table.
            object[,] connSizes = {{0,"R½"},{1,"R¾"},{2,"R1"},
                        {3,"R1¼"},{4,"R1½"},{5,"R2"},
                        {6,"R2½"},{7,"R3"},{8,"R2½"},
                        {9,"R3" }};
            int index = 0;
            for (int i = 0; i < CommonCoilCalculation.ConnectionSizes.GetLength(0); i++)
                    if (CommonCoilCalculation.ConnectionSizes[i, 1] == koilas.ConnectionSize)
                    {
                        index = (int)CommonCoilCalculation.ConnectionSizes[i, 0];
                        break;
                    }
            string connSize = (string)connSizes[index,1];
            sb.Append(connSize);
            sb.Append("/");
            sb.Append(koilas.headerCount);
            sb.Append("×");
            sb.Append(connSize);
            koilas.coilNomenclature = sb.ToString();
        }
        /// <summary>
        /// Fixes the final outline and casing after selection. It recomputes dimensions for the
        /// chosen circuits, takes casing depths from ManifoldDimensions, derives the offsets D14 to
        /// D17 and builds the sketch code. At the end it writes the computed row and circuit counts
        /// into RowsNumber and CircuitsNumber when those were 0.
        /// </summary>
        private void geometryCalc(DorlaniaTubeBankCoil koilas)
        {
            finDimCalcCirc(koilas);

            koilas.DrenazoAtvamzdys = 40;
            koilas.LeftRightFlange = 40;
            // Length left between the finned block and the overall length after the fixed 40 side
            // flange: an overall length of 1200 with a finned length of 1000 leaves 160.
            koilas.FlansasKolektorius = koilas.OverallLength - koilas.LeftRightFlange - koilas.FinnedLength;

            // Element 0 of the result is an error code; elements 1 to 3 are casing parts A, B and
            // C, and element 4 is their total. A nonzero code is copied to ErrorCode and the
            // casing fields keep their earlier values.
            int[] dims = CommonCoilCalculation.ManifoldDimensions(koilas.PreferredCasingDepth, koilas.HeaderSize, koilas.FreezingSensor, koilas._calculatedRowNumber, koilas._calculatedCircuitsNumber, koilas.CoilType, 15);
            if (dims[0] !=0)
            {
                koilas.ErrorCode = dims[0];
                return;
            }
            koilas.CasingDepthA = dims[1];
            koilas.CasingDepthB = dims[2];
            koilas.CasingDepthC = dims[3];
            koilas.CasingDepthTotal = dims[4];
            // CDE coils get 100 added to both part C and the total, which keeps the total equal to
            // the sum of the parts.
            if (koilas.CoilType == CommonCoilCalculation.CoilTypeCDE)
            {
                koilas.CasingDepthC = koilas.CasingDepthC + 100;
                koilas.CasingDepthTotal = koilas.CasingDepthTotal + 100;
            }
            // D14 is the offset subtracted twice to give D15. One circuit gives 7 + flange. More
            // circuits give half the header size plus the flange minus 2, rounded down: header 35
            // with flange 40 gives floor(55.5) = 55, so an overall height of 700 gives D15 = 590.
            if (koilas._calculatedCircuitsNumber == 1)
                koilas.D14 = 7 + koilas.TopBottomFlange;
            else
                koilas.D14 = (int)(Math.Floor((0.5d * koilas.HeaderSize) + koilas.TopBottomFlange - 2));
            koilas.D15 = koilas.OverallHeight - 2 * koilas.D14;
            koilas.D16 = 70;
            koilas.D17 = 15;
            // The sketch code records the same choices as the product code in lower case, plus the
            // circuit and header counts. A basic coil without sensor, with several circuits and
            // one header on the right side gives h2o-m1-xx-cxx-xcir-1h-is1.
            StringBuilder sb = new StringBuilder();
            sb.Append("h2o");
            sb.Append("-");
            switch(koilas.CoilType)
            {
                case CommonCoilCalculation.CoilTypeBasic:
                case CommonCoilCalculation.CoilTypeCWT:
                case CommonCoilCalculation.CoilTypeCDE:
                    sb.Append("m1");
                    break;
                case CommonCoilCalculation.CoilTypeHotPure_m2:
                    sb.Append("m2");
                    break;
                case CommonCoilCalculation.CoilTypeHotS3366_m3:
                    sb.Append("m3");
                    break;
                case CommonCoilCalculation.CoilTypeHot25_30m1:
                    sb.Append("m4");
                    break;
                case CommonCoilCalculation.CoilTypeHot25_30kondenseris:
                    sb.Append("m5");
                    break;
            }
            sb.Append("-");
            if (koilas.FreezingSensor)
                sb.Append("fs");
            else
                sb.Append("xx");
            sb.Append("-");
            switch (koilas.CoilType)
            {
                case CommonCoilCalculation.CoilTypeCWT:
                    sb.Append("cwt");
                    break;
                case CommonCoilCalculation.CoilTypeCDE:
                    sb.Append("cde");
                    break;
                default:
                    sb.Append("cxx");
                    break;
            }
            sb.Append("-");
            if (koilas._calculatedCircuitsNumber == 1)
                sb.Append("1cir");
            else
                sb.Append("xcir");
            sb.Append("-");
            switch(koilas.headerCount)
            {
                case 1:
                    sb.Append("1h");
                    break;
                case 2:
                    sb.Append("2h");
                    break;
            }
            sb.Append("-");
            switch (koilas.InspectionSide)
            {
                case CommonCoilCalculation.CoilSideRight:
                    sb.Append("is1");
                    break;
                case CommonCoilCalculation.CoilSideLeft:
                    sb.Append("is2");
                    break;
                case CommonCoilCalculation.CoilSideBack:
                    sb.Append("is5");
                    break;
            }
            koilas.SketchCode = sb.ToString();
            // Writing the counts back changes later behaviour. A positive RowsNumber makes
            // KonkreciuParametruSkaiciavimas return at once, and a nonzero CircuitsNumber
            // overrides the count in finDimCalcCirc, so repeat calculations on this object keep
            // this design.
            if (koilas.RowsNumber == 0)
                koilas.RowsNumber = koilas._calculatedRowNumber;
            if (koilas.CircuitsNumber == 0)
                koilas.CircuitsNumber = koilas._calculatedCircuitsNumber;
        }
        /// <summary>
        /// Selects circuits and rows together, because each depends on the other. The circuit
        /// choice needs the row count for its pressure drop, and the rows need the circuits for
        /// water velocity and dimensions. Nothing happens when RowsNumber is positive or fluidPD is
        /// false.
        /// </summary>
        private void KonkreciuParametruSkaiciavimas(DorlaniaTubeBankCoil koilas, bool fluidPD, bool finPitchFromArea)
        {
            if (koilas.RowsNumber > 0) return;
            if (fluidPD)
            {
                int rowsBefore;
                // Repeats while the row count keeps dropping, and recomputes rows only when the
                // circuit count changed. Rows going from 5 to 4 repeat the loop; 4 to 4 ends it,
                // as does an unchanged circuit count. The closing pair aligns circuits and rows
                // once more with the final values.
                do
                {
                    rowsBefore = koilas._calculatedRowNumber;
                    int circBefore = koilas._calculatedCircuitsNumber;
                    circuitsCalculator(koilas);
                    if (koilas._errorCode != 0) return;
                    if (circBefore != koilas._calculatedCircuitsNumber)
                        rowsCalculator(koilas);
                } while (rowsBefore > koilas._calculatedRowNumber);

                circuitsCalculator(koilas);
                rowsCalculator(koilas);
            }
        }
        private void rowsCalculator(DorlaniaTubeBankCoil koilas)
        {
            HeaterRowsCalculator(koilas);
        }
        /// <summary>
        /// Among the circuit counts allowed for the current rows and tubes per height, picks the
        /// one whose trial pressure drop is largest without exceeding PreferredHydraulicPd. With
        /// drops of 45, 28 and 12 and a limit of 34.5, only 28 and 12 qualify, so the count giving
        /// 28 wins. Equal drops resolve to the first candidate through Array.IndexOf.
        /// </summary>
        private void circuitsCalculator(DorlaniaTubeBankCoil koilas)
        {
            koilas.availableCircuits = CommonCoilCalculation.hydraulicCircuits(koilas._calculatedRowNumber, koilas.TubesNumberPerHeight);
            int circQuant = koilas.availableCircuits.Length;
            if (circQuant == 0)
            {
                koilas.ErrorCode = 225;
                return;
            }
            double[] totalPDkPa = new double[circQuant];
            for (int i = 0; i < circQuant; i++)
                totalPDkPa[i] = totalPD(koilas, koilas.availableCircuits[i], koilas._calculatedRowNumber);

            int countOfSmallerPD = totalPDkPa.Where(x => x <= koilas.PreferredHydraulicPd).Count();
            // When every candidate exceeds the limit, 19 mm geometry gets 226 and 16 mm geometry
            // gets 221. Any other geometry returns with no code and keeps the previous circuit
            // count.
            if (countOfSmallerPD == 0)
            {
                if (koilas.GeometryType == CommonCoilCalculation.GeometryType19mm)
                {
                    koilas.ErrorCode = 226;
                    return;
                }
                else if (koilas.GeometryType == CommonCoilCalculation.GeometryType16mm)
                    koilas.ErrorCode = 221;
                return;
            }

            double maxPD = totalPDkPa.Where(x => x <= koilas.PreferredHydraulicPd).Max();
            int index = Array.IndexOf(totalPDkPa, maxPD);

            koilas._calculatedCircuitsNumber = koilas.availableCircuits[index];
        }

        /// <summary>
        /// Final water-side pressure drop for the chosen design: the TotalCoilPd of tube friction,
        /// return bends, header friction and header entrance. Each intermediate is kept on the
        /// object. It uses WaterVelocity and _averReynoldsNumber from the last RowsCalcBySurface,
        /// so it must follow the thermal calculation.
        /// </summary>
        private void HydraulicPdCalculation(DorlaniaTubeBankCoil koilas)
        {
            koilas.transitionRegionFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas._inTubeDiameter, koilas._averReynoldsNumber, TubeRoughness); // FrictionFactor excel:28
            koilas.transitionRegionFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(koilas.transitionRegionFrictionFactor, koilas.TubesNumberPerHeight, koilas._calculatedRowNumber, koilas.FinnedLength, koilas._calculatedCircuitsNumber, koilas._inTubeDiameter, koilas.WaterVelocity); // FrictionalHeadLoss excel:29
            koilas.transitionRegionFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, koilas.transitionRegionFrictionalHeadLoss);

            koilas.pdAtBendCoef = CommonCoilCalculation.PdAtBendCoef(koilas._inTubeDiameter);
            koilas.bendFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(koilas.pdAtBendCoef, koilas.WaterVelocity);
            koilas.oneBendPD = CommonCoilCalculation.OneBendPd(koilas.averWaterDensity, koilas.bendFrictionalHeadLoss);
            koilas.bendsNumber = CommonCoilCalculation.BendsNumber(koilas.TubesNumberPerHeight, koilas._calculatedRowNumber, koilas._calculatedCircuitsNumber);
            koilas.bendsPD = CommonCoilCalculation.BendsPd(koilas.bendsNumber, koilas.oneBendPD);

            // This header length counts ConnectionLength − 85 on top of FinnedHeight, while
            // totalPD uses 0.002 × FinnedHeight alone. With a connection length above 85, the
            // final header term is therefore larger than in the selection trials: 600 and 150 give
            // 1.33 here against 1.2 there.
            koilas.headerLength = (0.002d) * ((koilas.FinnedHeight) + (koilas.ConnectionLength) - 85d);
            koilas.headerFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas.calculatedHeaderInsdiameter, koilas.headerReynoldsNumber, HeaderTubeRoughness);
            koilas.headerFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss((koilas.headerLength * koilas.headerFrictionFactor) / (0.001 * koilas.calculatedHeaderInsdiameter), koilas.actualHeaderVelocity);
            koilas.headerFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, koilas.headerFrictionalHeadLoss);

            koilas.headerDiameterRatio = CommonCoilCalculation.HeaderDiameterRatio(koilas._inTubeDiameter, koilas.calculatedHeaderInsdiameter);
            koilas.headerDischargeCoeficient = CommonCoilCalculation.DischargeCoeficient(koilas.headerDiameterRatio);
            koilas.entranceFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLossEntrance(koilas.headerDischargeCoeficient, koilas.actualHeaderVelocity);
            koilas.entranceFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, koilas.entranceFrictionalHeadLoss);

            koilas.TotalCoilPd = CommonCoilCalculation.TotalCoilPd(koilas.transitionRegionFrictionalPD, koilas.bendsPD, koilas.headerFrictionalPD, koilas.entranceFrictionalPD);
        }
        /// <summary>
        /// Trial pressure drop for a given circuit and row count, built from the same four parts as
        /// HydraulicPdCalculation but kept in locals, so trying candidates leaves the object
        /// unchanged. Velocity and Reynolds number follow the trial circuit count. Densities and
        /// viscosities are those last stored by RowsCalcBySurface, and header values come from
        /// BendruParametruSkaiciavimas.
        /// </summary>
        private double totalPD(DorlaniaTubeBankCoil koilas, int circNumber, int rowNumber)
        {
            double totalPD = 0d;

            // Fluid velocity
            double fluidVelocity = CommonCoilCalculation.getFluidVelocity((koilas.WaterFlowRate)/3.6e6, koilas._inTubeDiameter, circNumber);

            // Reynolds number
            double reynoldsNumberInlet = CommonCoilCalculation.GetReynoldsNumber(koilas._inTubeDiameter, fluidVelocity, koilas._inWaterDensity, koilas._inletDynamicViscosity);
            double reynoldsNumberOutlet = CommonCoilCalculation.GetReynoldsNumber(koilas._inTubeDiameter, fluidVelocity, koilas._outWaterDensity, koilas._outletDynamicViscosity);
            // Reynolds number averaged over inlet and outlet water properties at the same
            // velocity, as RowsCalcBySurface does.
            double reynoldsNumber = 0.5 * (reynoldsNumberInlet + reynoldsNumberOutlet);

            // Transition region friction factor, head loss and pressure drop
            double transitionRegionFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas._inTubeDiameter, reynoldsNumber, TubeRoughness); // FrictionFactor excel:28
            double transitionRegionFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(transitionRegionFrictionFactor, koilas.TubesNumberPerHeight, rowNumber, koilas.FinnedLength, circNumber, koilas._inTubeDiameter, fluidVelocity); // FrictionalHeadLoss excel:29
            double transitionRegionFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, transitionRegionFrictionalHeadLoss);

            // Bends head loss
            double pdAtBendCoef = CommonCoilCalculation.PdAtBendCoef(koilas._inTubeDiameter);
            double bendFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(pdAtBendCoef, fluidVelocity);
            double OneBendPD = CommonCoilCalculation.OneBendPd(koilas.averWaterDensity, bendFrictionalHeadLoss);
            int bendsNumber = CommonCoilCalculation.BendsNumber(koilas.TubesNumberPerHeight, rowNumber, circNumber);
            double bendsPD = CommonCoilCalculation.BendsPd(bendsNumber, OneBendPD);

            //Header head loss and PD
            double headerLen = (0.002d) * koilas.FinnedHeight;
            double headerFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas.calculatedHeaderInsdiameter, koilas.headerReynoldsNumber, HeaderTubeRoughness);
            double headerFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss((headerLen * headerFrictionFactor) / (0.001 * koilas.calculatedHeaderInsdiameter), koilas.actualHeaderVelocity);
            double headerFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, headerFrictionalHeadLoss);

            // Header discharge head loss and PD
            double headerDiameterRatio = CommonCoilCalculation.HeaderDiameterRatio(koilas._inTubeDiameter, koilas.calculatedHeaderInsdiameter);
            double headerDischargeCoeficient = CommonCoilCalculation.DischargeCoeficient(headerDiameterRatio);
            double entranceFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLossEntrance(headerDischargeCoeficient, koilas.actualHeaderVelocity);
            double entranceFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, entranceFrictionalHeadLoss);
            totalPD = CommonCoilCalculation.TotalCoilPd(transitionRegionFrictionalPD, bendsPD, headerFrictionalPD, entranceFrictionalPD);
            return totalPD;
        }

        /// <summary>
        /// Common stage before selection. AirCalc runs first so that water density and viscosity
        /// exist for the header Reynolds number. The header and connection are then fixed, the air
        /// velocity is checked, and dimensions and AirCalc are recomputed with the new values. Any
        /// code from the first AirCalc, including 228 when the capacity cannot be reached, ends the
        /// method before header sizing.
        /// </summary>
        private void BendruParametruSkaiciavimas(DorlaniaTubeBankCoil koilas)
        {
            koilas._tubeWallHeatResistance = CommonCoilCalculation.getTubeWallheatResistance(koilas._inTubeDiameter, koilas._outTubeDiameter); // done DR:35
            AirCalc(koilas);
            if (koilas._errorCode != 0)
                return;
            if (koilas.ConnectionSize == 0)
            {
                // Manifold calculation
                koilas.calculatedHeaderMaxVelocity = CommonCoilCalculation.maxHeaderSize(koilas.WaterFlowRate/3.6e+06, 1.19);
                koilas.calculatedHeaderInsdiameter = CommonCoilCalculation.headerInDiameter(koilas.calculatedHeaderMaxVelocity);
                koilas.actualHeaderVelocity = CommonCoilCalculation.actualHeaderVelocity(koilas.WaterFlowRate / 3.6e+06, koilas.calculatedHeaderInsdiameter);
                koilas.headerReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(koilas.calculatedHeaderInsdiameter, koilas.actualHeaderVelocity, koilas.averWaterDensity, koilas._averDynamicViscosity);
                koilas.calculatedHeaderSize = CommonCoilCalculation.headerOutDiameter(koilas.calculatedHeaderInsdiameter);
                koilas.HeaderSize = koilas.calculatedHeaderSize;
                koilas.ConnectionSize = CommonCoilCalculation.ConnectSizeCalculated(koilas.HeaderSize);
                if(koilas.HeaderSize==106 || koilas.HeaderSize == 126)
                    koilas.headerCount = 2;
                else
                    koilas.headerCount = 1;
            }
            else
            {
                // Manifold calculation2
                koilas.HeaderSize = CommonCoilCalculation.ManifoldCalculated(koilas.ConnectionSize);
                koilas.calculatedHeaderInsdiameter = CommonCoilCalculation.headerInDiameter(koilas.HeaderSize);
                koilas.actualHeaderVelocity = CommonCoilCalculation.actualHeaderVelocity(koilas.WaterFlowRate / 3.6e+06, koilas.calculatedHeaderInsdiameter);
                koilas.headerReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(koilas.calculatedHeaderInsdiameter, koilas.actualHeaderVelocity, koilas.averWaterDensity, koilas._averDynamicViscosity);
                if (koilas.actualHeaderVelocity > 2)
                {
                    koilas.ErrorCode = 224;
                    return;
                }
            }
            // Air velocity calculation
            koilas.AirVelocity = CommonCoilCalculation.GetAirVelocity(koilas.AirMassFlowRate, koilas.AirInT, koilas.AirInRh, koilas.AtmPressure, koilas.FinnedLength, koilas.FinnedHeight);
            finDimCalcCirc(koilas);
            // The second AirCalc reruns the thermal sizing with the header and dimensions fixed
            // above. Its codes are left for Calculation to check.
            AirCalc(koilas);
        }
        /// <summary>
        /// Derives the circuit count, finned and overall height and length, header size and tubes
        /// per height from the typed sizes. It runs inside every HeaterRowsCalculator call, so the
        /// dimensions follow the current circuit count throughout selection.
        /// </summary>
        internal void finDimCalcCirc(DorlaniaTubeBankCoil koilas)
        {
            // Velocity with the whole flow in a single tube. GetWaterMinCircuitsNumber uses it to
            // seed the circuit count, but only when there is neither a typed count nor an earlier
            // computed one.
            koilas._oneTubeWaterVelocity = CommonCoilCalculation.getFluidVelocity((koilas.WaterFlowRate) / 3.6e+06, koilas._inTubeDiameter, 1);
            if (koilas.CircuitsNumber == 0)
                koilas._calculatedCircuitsNumber = koilas._calculatedCircuitsNumber == 0 ? CommonCoilCalculation.GetWaterMinCircuitsNumber(koilas._oneTubeWaterVelocity, koilas.WaterInT, koilas.WaterOutT, koilas.GlycolType) : koilas._calculatedCircuitsNumber; // done DR:41-42
            else
                koilas._calculatedCircuitsNumber = koilas.CircuitsNumber;
            // For HeightType 0, the flange is chosen from TypedHeight. CWT and CDE coils then take
            // two 40 flanges off TypedHeight and size the finned height from the rest. Other coil
            // types pass TypedHeight to OverallHeightSelected and derive the finned height from
            // that result and the flange. HeightType 1 sizes the finned height from TypedHeight
            // directly and keeps the current flange.
            if (koilas.HeightType == 0) // FinnedHeight
            {
                koilas.TopBottomFlange = CommonCoilCalculation.FlangeSelected(koilas.TypedHeight);
                if (koilas.CoilType == CommonCoilCalculation.CoilTypeCWT || koilas.CoilType == CommonCoilCalculation.CoilTypeCDE)
                {
                    koilas.TopBottomFlange = 40;
                    koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.TypedHeight - 2 * koilas.TopBottomFlange); // FinnedHeight
                    koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.FinnedHeight, koilas.TopBottomFlange); // done DR:11
                }
                else
                {
                    koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.TypedHeight); // done DR:11
                    koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.OverallHeight, koilas.TopBottomFlange); // FinnedHeight
                }
            }
            else if (koilas.HeightType == 1) // OverallHeight
            {
                koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.TypedHeight); // FinnedHeight
                koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.FinnedHeight, koilas.TopBottomFlange); // done DR:11
            }
            // LengthType 1 uses TypedLength as the finned length after clamping it to 240–2429 and
            // writing the clamped value back, so 2500 becomes 2429 and 200 becomes 240. LengthType
            // 0 lets FinnedLength size it from the circuits, TypedLength and the HeaderSize held
            // at this point, before the refresh below.
            if (koilas.LengthType == 0) // FinnedLength
                koilas.FinnedLength = CommonCoilCalculation.FinnedLength(koilas._calculatedCircuitsNumber, koilas.TypedLength, koilas.HeaderSize, koilas.CoilType); // FinnedLength
            else if(koilas.LengthType == 1) // OverallLength
            {
                if(koilas.TypedLength<240)
                    koilas.TypedLength = 240;
                if (koilas.TypedLength > 2429)
                    koilas.TypedLength = 2429;
                koilas.FinnedLength = koilas.TypedLength;
            }
            koilas.HeaderSize = CommonCoilCalculation.ManifoldCalculated(koilas.ConnectionSize);
            koilas.OverallLength = CommonCoilCalculation.OverallCoilLength(koilas.FinnedLength, koilas.HeaderSize, koilas._calculatedCircuitsNumber, koilas.CoilType);
            // CWT and CDE coils add 2 to the overall length with one circuit and 5 with more.
            if (koilas.CoilType == CommonCoilCalculation.CoilTypeCWT || koilas.CoilType == CommonCoilCalculation.CoilTypeCDE)
            {
                if (koilas._calculatedCircuitsNumber == 1)
                    koilas.OverallLength = koilas.OverallLength + 2;
                else
                    koilas.OverallLength = koilas.OverallLength + 5;
            }
            // Tubes per height depend on the finned height alone. They feed the free flow area,
            // the circuit candidates, the pressure drops and the tube counts.
            koilas.TubesNumberPerHeight = CommonCoilCalculation.TubesQuantPerHeight(koilas.FinnedHeight); // done DR:83
        }
        /// <summary>
        /// Checks the temperatures and routes to one of six solvers according to which air and
        /// fluid outlet quantities were given. AirInT above WaterInT is cooling and ends with 230;
        /// equal temperatures give 208; so only heating reaches a solver. A typed air outlet below
        /// AirInT gives 209, a typed water outlet above WaterInT gives 211, and an unmatched pair
        /// gives 213.
        /// </summary>
        private void AirCalc(DorlaniaTubeBankCoil koilas)
        {
            if (koilas.AirInT > koilas.WaterInT)
                koilas.koiloRezimas = CommonCoilCalculation.KoiloRezimas.CW;
            else if (koilas.AirInT < koilas.WaterInT)
                koilas.koiloRezimas = CommonCoilCalculation.KoiloRezimas.HW;
            else
            {
                koilas.ErrorCode = 208;
                return;
            }
            if (koilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.CW)
            {
                koilas.ErrorCode = 230;
                return;
            }

            if (koilas.AirOutParameterType == CommonCoilCalculation.outPTypeAirOutT)
            {
                if (koilas.AirInT > koilas.AirOutParameterValue)
                {
                    koilas.ErrorCode = 209;
                    return;
                }
            }
            if (koilas.FluidOutParameterType == CommonCoilCalculation.fOutPTypeWaterOutT)
            {
                if (koilas.WaterInT < koilas.FluidOutParameterValue)
                {
                    koilas.ErrorCode = 211;
                    return;
                }
            }
            // AirOut option
            if (koilas.AirOutParameterType == CommonCoilCalculation.outPTypeAirOutT)
            {
                if (koilas.FluidOutParameterType == CommonCoilCalculation.fOutPTypeWaterOutT)
                {
                    AirCalcAirOutTempFluidOutTemp(koilas);
                    return;
                }
                else if (koilas.FluidOutParameterType == CommonCoilCalculation.fOutPTypeWaterFlowRate)
                {
                    AirCalcAirOutTempFluidFlowRate(koilas);
                    return;
                }
            }
            // Coil capacity option
            if (koilas.AirOutParameterType == CommonCoilCalculation.outPTypeCoilCapacity)
            {
                if (koilas.FluidOutParameterType == CommonCoilCalculation.fOutPTypeWaterOutT)
                {
                    AirCalcCoilCapacityFluidOutTemp(koilas);
                    return;
                }
                else if (koilas.FluidOutParameterType == CommonCoilCalculation.fOutPTypeWaterFlowRate)
                {
                    AirCalcCoilCapacityFluidFlowRate(koilas);
                    return;
                }
            }
            // RowsNumber option
            if (koilas.AirOutParameterType == CommonCoilCalculation.outPTypeRowsNumber)
            {
                if (koilas.FluidOutParameterType == CommonCoilCalculation.fOutPTypeWaterOutT)
                {
                    AirCalcRowsNoFluidOutTemp(koilas);
                    return;
                }
                else if (koilas.FluidOutParameterType == CommonCoilCalculation.fOutPTypeWaterFlowRate)
                {
                    AirCalcRowsNoFluidFlowRate(koilas);
                    return;
                }
            }
            koilas.ErrorCode = 213;
        }
        /// <summary>
        /// Each trial runs the full AirCalcAirOutTempFluidOutTemp, so capacity, water flow,
        /// properties and row counts on the object are left as the last trial set them.
        /// </summary>
        private void AirCalcRowsNoFluidOutTemp(DorlaniaTubeBankCoil userCoil)
        {
            double airOutTupper;
            double airOutTlower;
            double previousWidth;

            // On the first pass, air can only end up between its inlet temperature and the water
            // temperature, so those bound the search. On later passes, a ±5 K window around the
            // previous result, capped at that upper bound, is searched instead.
            if (userCoil._calculatedRowNumber == 0)
            {
                airOutTlower = userCoil.AirInT;
                if (userCoil.FlowMode == 0)
                {
                    airOutTupper = userCoil.WaterInT;
                }
                else
                    airOutTupper = userCoil.WaterOutT;
            }
            else
            {
                airOutTlower = userCoil.AirOutT - 5;
                airOutTupper = Math.Min(userCoil.AirOutT + 5, userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT);
            }
            // Bisection on the air outlet temperature until the computed row count equals the
            // requested RowsNumber and the bracket is narrower than 0.01 K. If no outlet
            // temperature in the bracket gives exactly RowsNumber rows, the loop ends once the
            // bracket can no longer be narrowed.
            do
            {
                previousWidth = Math.Abs(airOutTupper - airOutTlower);
                // Starting from a bracket of 20 to 70, the 50-wide range needs 13 halvings to fall
                // below 0.01, since 50 / 2^13 ≈ 0.006.
                userCoil.AirOutT = 0.5 * (airOutTlower + airOutTupper);
                AirCalcAirOutTempFluidOutTemp(userCoil);
                // More rows than requested means too much heat is being asked for, so the upper
                // bound drops; otherwise the lower bound rises. The unrounded count is compared,
                // as the rounded one never exceeds 12. This relies on the row count growing with
                // the air outlet temperature.
                if (userCoil._actualRowNumber > userCoil.RowsNumber)
                    airOutTupper = userCoil.AirOutT;
                else
                    airOutTlower = userCoil.AirOutT;
            } while (Math.Abs(airOutTupper - airOutTlower) > 0.01 || (userCoil._calculatedRowNumber != userCoil.RowsNumber && Math.Abs(airOutTupper - airOutTlower) < previousWidth));
            // AirOutT is set back from the last trial's totalCapacity through
            // GetAirOutTempFromCapacity, the same inverse the capacity solvers use, so it agrees
            // with the reported capacity.
            userCoil.AirOutT = CommonCoilCalculation.GetAirOutTempFromCapacity(userCoil.totalCapacity, userCoil.AirInT, userCoil.AirMassFlowRate, userCoil.HumRatioIn, userCoil.AtmPressure);
        }
        /// <summary>
        /// Same bisection as AirCalcRowsNoFluidOutTemp, but with a given water flow. Each trial
        /// first derives the capacity, then the water outlet temperature and the mass flow, before
        /// the full evaluation. HeaterRowsCalculator leaves this mass flow in place, since it skips
        /// its own calculation when RowsNumber is positive and the flow rate is the given quantity.
        /// </summary>
        private void AirCalcRowsNoFluidFlowRate(DorlaniaTubeBankCoil userCoil)
        {
            double airOutTupper;
            double airOutTlower;
            double previousWidth;

            if (userCoil._calculatedRowNumber == 0)
            {
                airOutTlower = userCoil.AirInT;
                if (userCoil.FlowMode == 0)
                {
                    airOutTupper = userCoil.WaterInT;
                }
                else
                    airOutTupper = userCoil.WaterOutT;
            }
            else
            {
                airOutTlower = userCoil.AirOutT - 5;
                airOutTupper = Math.Min(userCoil.AirOutT + 5, userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT);
            }
            do
            {
                previousWidth = Math.Abs(airOutTupper - airOutTlower);
                userCoil.AirOutT = 0.5 * (airOutTlower + airOutTupper);
                // Capacity uses the humidity ratios as the previous evaluation left them;
                // AirCalcAirOutTempFluidOutTemp sets both to the inlet value.
                userCoil.totalCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate, userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
                userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                // Mass flow from the given volumetric flow and the average density, reversing
                // HeaterRowsCalculator's 3.6e6 scaling: 3600 with a density of 1000 gives 1.
                userCoil.WaterMassFlowRate = userCoil.WaterFlowRate * userCoil.averWaterDensity / 3.6e6;
                AirCalcAirOutTempFluidOutTemp(userCoil);
                if (userCoil._actualRowNumber > userCoil.RowsNumber)
                    airOutTupper = userCoil.AirOutT;
                else
                    airOutTlower = userCoil.AirOutT;
            } while (Math.Abs(airOutTupper - airOutTlower) > 0.01 || (userCoil._calculatedRowNumber != userCoil.RowsNumber && Math.Abs(airOutTupper - airOutTlower) < previousWidth));
            userCoil.AirOutT = CommonCoilCalculation.GetAirOutTempFromCapacity(userCoil.totalCapacity, userCoil.AirInT, userCoil.AirMassFlowRate, userCoil.HumRatioIn, userCoil.AtmPressure);
        }
        /// <summary>
        /// Given capacity and water flow, the water outlet temperature follows from them, and the
        /// rest is the capacity and outlet temperature case.
        /// </summary>
        private void AirCalcCoilCapacityFluidFlowRate(DorlaniaTubeBankCoil userCoil)
        {
            userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
            AirCalcCoilCapacityFluidOutTemp(userCoil);
        }
        /// <summary>
        /// Given capacity, the air outlet temperature is found from it at the inlet humidity ratio,
        /// and the outlet temperature case then sizes the rows.
        /// </summary>
        private void AirCalcCoilCapacityFluidOutTemp(DorlaniaTubeBankCoil userCoil)
        {
            userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
            userCoil.AirOutT = CommonCoilCalculation.GetAirOutTempFromCapacity(userCoil.totalCapacity, userCoil.AirInT, userCoil.AirMassFlowRate, userCoil.HumRatioIn, userCoil.AtmPressure);
            AirCalcAirOutTempFluidOutTemp(userCoil);
        }
        /// <summary>
        /// Given air outlet temperature and water flow, the capacity is computed first, because
        /// GetWaterTempFromFlow needs it to give the water outlet temperature. The core method then
        /// recomputes the capacity from the same inputs.
        /// </summary>
        private void AirCalcAirOutTempFluidFlowRate(DorlaniaTubeBankCoil userCoil)
        {
            userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
            userCoil.HumRatioOut = userCoil.HumRatioIn;
            userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate, userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
            // Total capacity is sensible plus latentCapacity. This class never assigns
            // latentCapacity, so unless it is set elsewhere the total equals the sensible part.
            userCoil.totalCapacity = userCoil.latentCapacity + userCoil.sensibleCapacity;
            userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
            AirCalcAirOutTempFluidOutTemp(userCoil);
        }
        /// <summary>
        /// Core thermal evaluation that every solver ends in. Heating keeps the humidity ratio, so
        /// only the outlet relative humidity is recalculated at the higher temperature. Water
        /// properties are taken at the mean of inlet and outlet water temperatures before
        /// HeaterRowsCalculator sizes the rows. shr is sensible over total capacity, which is 1
        /// while latentCapacity is 0.
        /// </summary>
        private void AirCalcAirOutTempFluidOutTemp(DorlaniaTubeBankCoil userCoil)
        {
            userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
            userCoil.HumRatioOut = userCoil.HumRatioIn;
            userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
            userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate, userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
            userCoil.totalCapacity = userCoil.latentCapacity + userCoil.sensibleCapacity;
            userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
            userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil._averWaterSpecHeat = CommonCoilCalculation.GetWaterHeatCapacity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            HeaterRowsCalculator(userCoil);
            userCoil.shr = userCoil.sensibleCapacity / userCoil.totalCapacity;
        }
        /// <summary>
        /// Finds the rows needed for the current capacity and temperatures, and the largest
        /// capacity the rounded rows can deliver. Order matters: water flow comes first, since
        /// velocity and Reynolds number depend on it; then dimensions, then the air-side
        /// coefficient, then the surface-based rows.
        /// </summary>
        private void HeaterRowsCalculator(DorlaniaTubeBankCoil userCoil)
        {
            // Water mass flow calculator
            if (userCoil.RowsNumber <= 0 || userCoil.FluidOutParameterType != CommonCoilCalculation.fOutPTypeWaterFlowRate)
            {
                userCoil.WaterMassFlowRate = CommonCoilCalculation.WaterMassFlowFromCapacity(userCoil.totalCapacity, userCoil.WaterInT, userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                // For example, a mass flow of 0.5 with an average density of 1000 gives 3.6e6 ×
                // 0.5 / 1000 = 1800.
                userCoil.WaterFlowRate = 3.6e+06 * userCoil.WaterMassFlowRate / userCoil.averWaterDensity;
            }
            finDimCalcCirc(userCoil);
            GetHoCoeficient(userCoil);
            RowsCalcBySurface(userCoil);
            // The unrounded rows from RowsCalcBySurface are rounded here. Surface area and maximum
            // capacity then use the rounded count, so the reserves reflect that rounding.
            userCoil._calculatedRowNumber = CommonCoilCalculation.getCalculatedRowNumber(userCoil._actualRowNumber); //done EN:52
            userCoil.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(userCoil._calculatedRowNumber, userCoil._oneRowExternalSurfaceArea); // done EN:53
            userCoil.MaxCapacityBySurface = CommonCoilCalculation.getMaxCapacity(userCoil.TotalSurfaceArea, userCoil._coilHeatTransferCoef, userCoil._lmtd); //done EN:57
            userCoil.MaxCapacityByTemperatures = userCoil.MaxCapacityBySurface; //done EN:58

            // A 228 from an earlier pass is cleared first, so the flag reflects only this pass;
            // other codes stay. Then, unless rows were given, 228 marks a maximum capacity below
            // the capacity plus the reserve percentage: a capacity of 50 with a 10% reserve needs
            // 55, so a maximum of 52 sets it.
            userCoil.ErrorCode = (userCoil.ErrorCode == 228) ? 0 : userCoil.ErrorCode;
            if (userCoil.AirOutParameterType != CommonCoilCalculation.outPTypeRowsNumber)
                if (userCoil.MaxCapacityByTemperatures < userCoil.totalCapacity * (1 + 0.01 * userCoil.ReserveOnCapacity))
                    userCoil.ErrorCode = 228;
        }
        /// <summary>
        /// Works out the required surface and unrounded rows from the overall heat transfer
        /// coefficient and a mean temperature difference. It reads ho from GetHoCoeficient, and the
        /// mean water temperature and specific heat from the core evaluation, so it must follow
        /// both.
        /// </summary>
        private static void RowsCalcBySurface(DorlaniaTubeBankCoil userCoil)
        {
            // One row's outer tube area: a length of 1000, an outer diameter of 10 and a height of
            // 600 give 1000 × π × 10 × 600 / 30,000,000 ≈ 0.628.
            userCoil._oneRowExternalSurfaceArea = (userCoil.FinnedLength) * Math.PI * (userCoil._outTubeDiameter) * userCoil.FinnedHeight / 30000000.0d; // done EN:44
            userCoil._oneRowInternalSurfaceArea = userCoil.FinnedLength * Math.PI * userCoil._inTubeDiameter * userCoil.FinnedHeight / 30000000.0d; //done EN:45
            userCoil._inletDynamicViscosity = CommonCoilCalculation.GetWaterDynamicViscosity(userCoil.WaterInT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000); //done EN:46
            userCoil._outletDynamicViscosity = CommonCoilCalculation.GetWaterDynamicViscosity(userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000); //done EN:46
            userCoil._averDynamicViscosity = CommonCoilCalculation.GetWaterDynamicViscosity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil.WaterVelocity = CommonCoilCalculation.getFluidVelocity((userCoil.WaterFlowRate)/3.6e+06, userCoil._inTubeDiameter, userCoil._calculatedCircuitsNumber); //done EN:47
            userCoil._inWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil.WaterInT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000); //done EN:48
            userCoil._outWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000); //done EN:48
            userCoil._inletReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(userCoil._inTubeDiameter, userCoil.WaterVelocity, userCoil._inWaterDensity, userCoil._inletDynamicViscosity);
            userCoil._outletReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(userCoil._inTubeDiameter, userCoil.WaterVelocity, userCoil._outWaterDensity, userCoil._outletDynamicViscosity);
            userCoil._averReynoldsNumber = 0.5 * (userCoil._inletReynoldsNumber + userCoil._outletReynoldsNumber);
            userCoil._waterThermalConductivity = CommonCoilCalculation.GetWaterThermalConductivity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil._prandtlNumber = CommonCoilCalculation.GetPrandtlNumber(userCoil._averDynamicViscosity, userCoil._averWaterSpecHeat, userCoil._waterThermalConductivity);
            userCoil._foulingFactor = CommonCoilCalculation.GetFoulingFactor(userCoil._averReynoldsNumber);
            userCoil._nusseltNumber = CommonCoilCalculation.GetNusseltNumber(userCoil._averReynoldsNumber, userCoil._prandtlNumber, userCoil._inTubeDiameter, userCoil.FinnedLength); //done EN:50
            userCoil._insHeatTransCoef = CommonCoilCalculation.getInsideHeatTransfCoef(userCoil._nusseltNumber, userCoil._waterThermalConductivity, userCoil._inTubeDiameter); //done EN:51
            // Internal area uses the rounded row count from the previous pass, which is 0 on the
            // first one. The branch below then falls back to one row's area ratio, so the ratio is
            // never built from a zero area.
            userCoil._totalInternalSurfaceArea = userCoil._oneRowInternalSurfaceArea * userCoil._calculatedRowNumber; //done EN:54
            if (userCoil._totalInternalSurfaceArea == 0 || userCoil.TotalSurfaceArea == 0)
                userCoil._extintAreaRatio = CommonCoilCalculation.GetExtIntArearatio(userCoil._oneRowExternalSurfaceArea, userCoil._oneRowInternalSurfaceArea);
            else
                userCoil._extintAreaRatio = CommonCoilCalculation.GetExtIntArearatio(userCoil.TotalSurfaceArea, userCoil._totalInternalSurfaceArea);//done EN:55
            userCoil._coilHeatTransferCoef = CommonCoilCalculation.getCoilHeatTransferCoef(userCoil._hoHeatTransCoef, userCoil.RFo, userCoil.RFin, userCoil._tubeWallHeatResistance, userCoil.RFi, userCoil._extintAreaRatio, userCoil._insHeatTransCoef); // done EN:56
            // Mean temperature difference with the water held at its inlet temperature at both
            // ends: air from 10 to 40 with water at 80 gives 30 / ln(70 / 40) ≈ 53.6. Equal air
            // temperatures give 0/0 and NaN; an outlet equal to WaterInT gives 0; an outlet above
            // it gives NaN.
            userCoil._lmtd = (userCoil.AirOutT - userCoil.AirInT) / Math.Log((userCoil.WaterInT - userCoil.AirInT) / (userCoil.WaterInT - userCoil.AirOutT), Math.E);
            userCoil.SurfaceNeeded = CommonCoilCalculation.getSurfaceneeded(userCoil.totalCapacity, userCoil.ReserveOnCapacity, userCoil._coilHeatTransferCoef, userCoil._lmtd); //done EN:53
            // Rows are the needed surface over one row's area, unrounded: 2.5 needed at 0.628 per
            // row gives about 3.98.
            userCoil._actualRowNumber = CommonCoilCalculation.getActualRowNumber(userCoil.SurfaceNeeded, userCoil._oneRowExternalSurfaceArea); //done EN:51

        }
        /// <summary>
        /// Public entry that prices a coil whose RowsNumber is already set, with no thermal
        /// calculation. Rows are taken as typed and the header size comes from ConnectionSize;
        /// dimensions, geometry, product code and cost follow. With CircuitsNumber at 0, the
        /// circuit count comes from finDimCalcCirc, which then needs WaterFlowRate and the water
        /// temperatures.
        /// </summary>
        public void PriceCalculation(DorlaniaTubeBankCoil userCoil)
        {
            userCoil._calculatedRowNumber = userCoil.RowsNumber;
            userCoil.HeaderSize = CommonCoilCalculation.ManifoldCalculated(userCoil.ConnectionSize);
            finDimCalcCirc(userCoil);
            userCoil._outTubeDiameter = CommonCoilCalculation.GetOutsideTubeDiameter(userCoil.GeometryType);
            geometryCalc(userCoil);
            nomenclature(userCoil);
            priceAndWeightAndVolume(userCoil);
        }
        /// <summary>
        /// Air-side heat transfer coefficient from a tube bank correlation, Nu = C × Re^m × Pr^0.36
        /// × (Pr / Prw)^0.25. Air properties are taken at the mean air state and wall properties at
        /// WaterInT. The result feeds the overall coefficient in RowsCalcBySurface.
        /// </summary>
        private void GetHoCoeficient(DorlaniaTubeBankCoil userCoil)
        {
            double baseTube = userCoil._outTubeDiameter;
            // Free flow area as in AirPdCalc: finned length times the part of the height not
            // blocked by tubes.
            double fr = 1e-6 * userCoil.FinnedLength * (userCoil.FinnedHeight - userCoil.TubesNumberPerHeight * baseTube);
            double airDynVisc = CommonCoilCalculation.GetAirDynamicViscosity(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh), userCoil.AtmPressure);
            // CoolProp's HAProps is given kelvin, a humidity ratio in kg per kg (hence the 0.001
            // on HumRatioIn) and pressure in kPa (the 0.001 on pascals). Its conductivity result
            // is scaled by 1e3.
            double airThermCond = CoolProp.HAProps("K", "T", 273.15 + 0.5 * (userCoil.AirInT + userCoil.AirOutT), "W", 0.001 * userCoil.HumRatioIn, "P", 0.001 * userCoil.AtmPressure) * 1e+3;
            double airSpecHeat = CommonCoilCalculation.GetSpecAirHeatCapacity(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh), userCoil.AtmPressure);
            // Reynolds number from the mass velocity through the free area, with the outer
            // diameter scaled by 0.001.
            double reD = userCoil.AirMassFlowRate * 0.001 * baseTube / (airDynVisc * fr);
            double prAir = CommonCoilCalculation.GetPrandtlNumber(airDynVisc, airSpecHeat, airThermCond);
            double coefC;
            double exponentM;
            // C and m depend on the Re band: up to 100, 0.9 and 0.4; up to 1000, 0.51 and 0.5; up
            // to 20000, about 0.360 and 0.6; above that, 0.022 and 0.84. Re 5000 gives 0.360 ×
            // 5000^0.6 ≈ 59.7 before the Prandtl factors.
            if (reD <= 100)
            {
                coefC = 0.9;
                exponentM = 0.4;
            }
            else if (reD <= 1000)
            {
                coefC = 0.51;
                exponentM = 0.5;
            }
            else if (reD <= 20000)
            {
                coefC = 0.35 * Math.Pow(Pt / Pl, 0.2);
                exponentM = 0.6;
            }
            else
            {
                coefC = 0.022;
                exponentM = 0.84;
            }
            // The wall state is air at WaterInT with the inlet humidity ratio. It supplies the
            // Prandtl ratio that corrects the correlation for heating.
            double wallRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.WaterInT, userCoil.HumRatioIn, userCoil.AtmPressure);
            double wallDynVisc = CommonCoilCalculation.GetAirDynamicViscosity(userCoil.WaterInT, wallRh, userCoil.AtmPressure);
            double wallThermCond = CommonCoilCalculation.GetAirThermalConductivity(userCoil.WaterInT, CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.WaterInT, userCoil.HumRatioIn, userCoil.AtmPressure), userCoil.AtmPressure);
            double wallSpecHeat = CommonCoilCalculation.GetSpecAirHeatCapacity(userCoil.WaterInT, CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.WaterInT, userCoil.HumRatioIn, userCoil.AtmPressure), userCoil.AtmPressure);
            double prWall = CommonCoilCalculation.GetPrandtlNumber(wallDynVisc, wallSpecHeat, wallThermCond);
            double nusselt = coefC * Math.Pow(reD, exponentM) * Math.Pow(prAir, 0.36) * Math.Pow(prAir / prWall, 0.25);
            // The coefficient is Nu × k / D, with D scaled by 0.001, plus a constant 2.
            userCoil._hoHeatTransCoef = nusselt * airThermCond / (0.001 * userCoil._outTubeDiameter) + 2d;
        }
        #endregion
    }
}
