namespace CalcCoil
{
    public partial class DorlaniaWaterCoil
    {
        /// <summary>
        /// The pressure is held as an integer number of pascals, for example 101325.
        /// </summary>
        public int AtmPressure { get; set; }                        // Ambient air atmospheric pressure (assumed to be the same at inlet and outlet of coil), Pa

        public int TypedHeight { get; set; }                        // Coil height
        public int HeightType { get; set; }                         // 0 - overall height, 1 - fin height
        public int TypedLength { get; set; }                        // Coil length
        public int LengthType { get; set; }                         // 0 - overall length, 1 - fin length
        /// <summary>
        /// Only values in the common fin pitch table are accepted by the constructor.
        /// </summary>
        public double FinPitch { get; set; }                        // Distance between the same points of adjacent fins, see also FinPitchType
        public int FinPitchType { get; set; }                       // 0 - visual, 1 - distance between fins
        public double AirVolumeFlowRate { get; set; }               // Volume flow of air, m3/h
        public double AirInT { get; set; }                          // Temperature of air that comes to the coil, raT
        public double AirInRh { get; set; }                         // Relative humidity of air that comes to the coil, %
        public double AirOutParameterValue { get; set; }
        public int AirOutParameterType { get; set; }                // 0 - air out temperature, 1 - capacity, 2 - rows number
        public double WaterInT { get; set; }                        // Temperature of water that comes to the coil
        public double FluidOutParameterValue { get; set; }
        public int FluidOutParameterType { get; set; }              // 0 - water out temperature, 1 - water flow rate 
        /// <summary>
        /// The constructor stores the typed limit plus 15 %, so this value is larger than the
        /// input.
        /// </summary>
        public double PreferredHydraulicPd { get; set; }            // Hydraulic pressure drop limit, kPa
        /// <summary>
        /// Zero means the circuit count is calculated. It is filled in after geometryCalc.
        /// </summary>
        public int CircuitsNumber { get; set; }                     // Tubes in one row
        /// <summary>
        /// Connection size
        /// </summary>
        public double ConnectionSize { get; set; }
        public int GeometryType { get; set; }
        /// <summary>
        /// Types 1 and 2 have fixed 40 mm flanges and extra flange material. Type 2 also adds 100
        /// mm of casing depth. Types 3 to 6 map to the other casing codes.
        /// </summary>
        public int CoilType { get; set; }
        /// <summary>
        /// Coil external flange height (mm)
        /// </summary>
        public int TopBottomFlange { get; set; }
        /// <summary>
        /// Connection length (mm)
        /// </summary>
        public int ConnectionLength { get; set; }
        public bool FreezingSensor { get; set; }
        public int PreferredCasingDepth { get; set; }
        public int FlowMode { get; set; }                           // 0 - counter flow, 1 - parallel flow
        /// <summary>
        /// 0 - water, 1 - ethylene glycol, by volume, 2 - ethylene glycol, by mass,  3 - propylene glycol, by volume, 4 - propylene glycol, by mass
        /// </summary>
        public int GlycolTypeExtended { get; set; }
        /// <summary>
        /// 0 - not used, 2 - ethylene glycol, 4 - propylene glycol
        /// </summary>
        public int GlycolType { get; internal set;  }
        /// <summary>
        /// Glycol mass fraction
        /// </summary>
        public double GlycolMassFraction { get; set; }
        /// <summary>
        /// Glycol volume fraction
        /// </summary>
        public double GlycolVolumeFraction { get; internal set; }
        public double RFo { get; set; }
        public double RFin { get; set; }
        public double RFi { get; set; }
        public double TypedReserve { get; set; }
        public int ReserveType { get; set; }                        // 0 - surface reserve, 1 - capacity reserve
        public double WaterOutT { get; set; }
        public double WaterFlowRate { get; set; }
        /// <summary>
        /// Holds the typed reserve on input. Rating overwrites it with the achieved reserve, and
        /// the row selection may raise it temporarily.
        /// </summary>
        public double ReserveOnSurface { get; internal set; }
        public double ReserveOnCapacity { get; internal set; }

        public int FinnedHeight { get; internal set; }
        public int OverallHeight { get; internal set; }
        public int FinnedLength { get; internal set; }
        public int OverallLength { get; internal set; }
        /// <summary>
        /// Recomputed from ConnectionSize each time the fin dimensions are recalculated.
        /// </summary>
        public double HeaderSize { get; internal set; }
        public int LeftRightFlange { get; internal set; }
        public int DrenazoAtvamzdys { get; internal set; }
        public int FlansasKolektorius { get; internal set; }
        public double CuTubesThickness { get; internal set; }
        public int TubesNumberPerHeight { get; internal set; }
        public int TubesNumberPerCoil { get; internal set; }
        public double AlFinsThickness { get; internal set; }
        public int FinsNumberPerCoil { get; internal set; }
        public int CasingDepthTotal { get; internal set; }         // Casing external flange height (mm)
        public int CasingDepthA { get; internal set; }   
        public int CasingDepthB { get; internal set; }   
        public int CasingDepthC { get; internal set; }   
        public int D14 { get; internal set; }   
        public int D15 { get; internal set; }   
        public int D16 { get; internal set; }
        public int D17 { get; internal set; }   
        public string SketchCode { get; internal set; }
        /// <summary>
        /// Coil inspection side
        /// </summary>
        public int InspectionSide { get; internal set; }
        /// <summary>
        /// Writing a value above 5 sets error 217 but still stores the velocity.
        /// </summary>
        public double AirVelocity { get {
                return airVelocity;
            } internal set {
                airVelocity = value;
                if (airVelocity > 5.0) ErrorCode = 217;
            } }
        public double WaterVelocity { get; internal set; }
        /// <summary>
        /// Максимальная мощность бесконечного змеевика, kW
        /// </summary>
        public double MaxCapacityBySurface { get; internal set; }

        /// <summary>
        /// Максимальная мощность змеевика, kW
        /// </summary>
        public double MaxCapacityByTemperatures { get; internal set; }

        /// <summary>
        /// Резервирование мощности, подогреватели
        /// </summary>
        public double CalculatedReserve { get; internal set; }
        public double AirMassFlowRate { get; internal set; }
        public double AirOutT { get; internal set; }
        /// <summary>
        /// Relative humidity of air that leaves the coil
        /// </summary>
        public double AirOutRh { get; internal set; }
        /// <summary>
        /// Zero means rows are calculated, and the value is filled in after geometryCalc. A value
        /// above zero fixes the rows.
        /// </summary>
        public int RowsNumber { get; set; }
        public double WaterMassFlowRate { get; internal set; }

        /// <summary>
        /// Every assignment looks the message up again in the embedded error list, including an
        /// assignment of 0.
        /// </summary>
        public int ErrorCode {
            get {
                return _errorCode;
            }
            set {
                _errorCode = value;
                this.SetErrorMessage(this, _errorCode);
            }
        }
        public string ErrorMessage { get; internal set; }

        /// <summary>
        /// Ambient air humidity ratio on coil inlet, kgH2O/kg of dry air
        /// </summary>
        public double HumRatioIn { get; internal set; }

        /// <summary>
        /// Ambient air humidity ratio on coil outlet, kgH2O/kg of dry air
        /// </summary>
        public double HumRatioOut { get; internal set; }

        /// <summary>
        /// Ambient air enthalpy on coil inlet, kJ/kg
        /// </summary>
        public double AirInEnth { get; internal set; }

        /// <summary>
        /// Ambient air enthalpy on coil outlet, kJ/kg
        /// </summary>
        public double AirOutEnth { get; internal set; }

        /// <summary>
        /// Sensible coil capacity, kW
        /// </summary>
        public double sensibleCapacity { get; internal set; }

        /// <summary>
        /// Latent coil capacity, kW
        /// </summary>
        public double latentCapacity { get; internal set; }

        /// <summary>
        /// Total coil capacity, kW
        /// </summary>
        public double totalCapacity { get; internal set; }

        /// <summary>
        /// Sensible heat ratio
        /// </summary>
        public double shr { get; internal set; }
        /// <summary>
        /// Calculated only for cooling, from the drop in humidity ratio and the air mass flow.
        /// </summary>
        public double CondensateFlowRate { get; internal set; }
        public double TotalCoilPd { get; internal set; }
        public double averWaterDensity { get; internal set; }
        public string coilNomenclature { get; internal set; }
        /// <summary>
        /// A decimal value that includes the 13 % markup.
        /// </summary>
        public decimal price { get; internal set; }

        /// <summary>
        /// Coil weight
        /// </summary>
        public double weight { get; internal set; }

        public int FoilType { get; internal set; }

        /// <summary>
        /// The sum of the labour time terms used in the price.
        /// </summary>
        public double productionTime { get; internal set; }
        public double TotalSurfaceArea { get; internal set; }
        /// <summary>
        /// Internal fluid volume in litres, including tubes, bends and headers.
        /// </summary>
        public double internalVolume { get; internal set; }
        /// <summary>
        /// Number of headers per side, either 1 or 2. It is used in the product code and the sketch
        /// code.
        /// </summary>
        public int headerCount { get; internal set; }
        public double DryAirPressureDrop { get; internal set; }
        public double WetAirPressureDrop { get; internal set; }
        public CommonCoilCalculation.KoiloRezimas koiloRezimas { get; internal set; }
        public double SurfaceNeeded { get; internal set; }
    }
}
