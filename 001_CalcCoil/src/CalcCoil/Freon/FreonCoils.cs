using System.Linq;
using CalcCoil.Dimensions;
using CalcCoil.States;

namespace CalcCoil.Coils.Freon
{
    /// <summary>
    /// Inputs and results of a freon coil. The calculation itself is done by DorlaniaEvaporatorCoil
    /// or DorlaniaCondenserCoil.
    /// </summary>
    public abstract class FreonCoil
    {
        public ErrorInfo ErrorInfo { get; internal set; } = new ErrorInfo();
        public InputData InputData { get; private set; }
        public UsageDataFreon UsageDataFreon { get; private set; }
        public FreonCoilDimensions FreonCoilDimensions { get; private set; }
        public FreonResults FreonResults { get; internal set; }

        public void SetInputData(InputData inputData, UsageDataFreon usageDataFreon, FreonCoilDimensions freonCoilDimensions)
        {
            InputData = inputData;
            UsageDataFreon = usageDataFreon;
            FreonCoilDimensions = freonCoilDimensions;
        }

        /// <summary>
        /// The air outlet parameter as the calculators number it: 0 outlet temperature, 1 capacity, 2 rows.
        /// </summary>
        internal int OutParameterType => UsageDataFreon.AirOutTemperature.HasValue ? 0 : UsageDataFreon.RowsNumber != 0 ? 2 : 1;

        /// <summary>
        /// °C, kW or rows, as OutParameterType.
        /// </summary>
        internal double OutParameterValue => OutParameterType == 0 ? UsageDataFreon.AirOutTemperature.Value
            : OutParameterType == 2 ? UsageDataFreon.RowsNumber : 0.001 * UsageDataFreon.CoilCapacity;

        internal double PreferredPressureDrop => UsageDataFreon.PreferredPressureDrop ?? double.PositiveInfinity;

        /// <summary>
        /// The outlet air and the duty every freon coil reports.
        /// </summary>
        internal void SetResults(double airOutT, double airOutRh, double totalCapacity, double reserveOnCapacity, double reserveOnSurface,
            double shr, double condensateFlowRate, double refrigerantFlowRate, int rows, int circuits, CommonCoilCalculation.RefrigerantStepsConfiguration steps)
        {
            InputData.AirParametersOut.Temperature = airOutT;
            InputData.AirParametersOut.RelHumidity = airOutRh;
            UsageDataFreon.CoilCapacity = 1000 * totalCapacity;
            UsageDataFreon.CalculatedReserveCapacity = reserveOnCapacity;
            UsageDataFreon.CalculatedReserveSurface = reserveOnSurface;
            UsageDataFreon.CoilSHR = shr;
            UsageDataFreon.CondensateFlowRate = condensateFlowRate;
            UsageDataFreon.FreonMassFlowRate = refrigerantFlowRate;
            UsageDataFreon.RowsNumber = rows;
            UsageDataFreon.CircuitsNumber = circuits;
            UsageDataFreon.StepsConfiguration = (RefrigerantStepsConfiguration)steps;
        }
    }

    /// <summary>
    /// A direct-expansion cooler, calculated by DorlaniaEvaporatorCoil.
    /// </summary>
    public class Evaporator : FreonCoil
    {
        /// <summary>
        /// The calculated coil. The condenser of a Reversible is calculated on its geometry.
        /// </summary>
        internal DorlaniaEvaporatorCoil Coil { get; private set; }

        internal void Calculation()
        {
            UsageDataFreon u = UsageDataFreon;
            FreonCoilDimensions d = FreonCoilDimensions;
            // A typed overall size is height or length type 0, a typed finned size type 1.
            Coil = new DorlaniaEvaporatorCoil(d.OverallHeight != 0 ? d.OverallHeight : d.FinnedHeight, d.OverallHeight != 0 ? 0 : 1,
                d.OverallLength != 0 ? d.OverallLength : d.FinnedLength, d.OverallLength != 0 ? 0 : 1, d.FinPitch, 0,
                u.AirVolFlowrate, InputData.AirParametersIn.Temperature.Value, InputData.AirParametersIn.RelHumidity.Value, OutParameterValue, OutParameterType,
                u.EvaporatingTemperature, u.CondensingTemperature, u.SubcoolingTemperature, u.SuperheatingTemperature, PreferredPressureDrop,
                u.CircuitsNumber, (CommonCoilCalculation.RefrigerantStepsConfiguration)u.StepsConfiguration, u.StepsCapacities,
                (int)d.GeometryType, (int)d.CoilType, d.TopBottomFlange, d.ConnectionLength, d.CasingDepth, 0, (int)u.RefrigerantType,
                0, 0, 0, u.Reserve, (int)u.ReserveType, u.AtmPressure, (int)u.InspectionSide, d.FoilType);
            if (Coil.ErrorCode == 0) Coil.Calculation(Coil);
            ErrorInfo = new ErrorInfo(Coil.ErrorCode, Coil.ErrorMessage);
            if (Coil.ErrorCode != 0) return;

            SetResults(Coil.AirOutT, Coil.AirOutRh, Coil.totalCapacity, Coil.ReserveOnCapacity, Coil.ReserveOnSurface, Coil.shr,
                Coil.CondensateFlowRate, Coil.RefrigerantFlowRate, Coil.RowsNumber, Coil.CircuitsNumber, Coil.StepsConfiguration);
            u.RefrCycle = new FreonCycle { Point3ss = Coil.RefrCycle.Point3s, Point4 = Coil.RefrCycle.Point4, Point5 = Coil.RefrCycle.Point5, Point61 = Coil.RefrCycle.Point61, Point6ss = Coil.RefrCycle.Point6ss };

            d.FinnedHeight = Coil.FinnedHeight;
            d.FinnedLength = Coil.FinnedLength;
            d.OverallHeight = Coil.OverallHeight;
            d.OverallLength = Coil.OverallLength;
            d.TopBottomFlange = Coil.TopBottomFlange;
            d.ConnectionLength = Coil.ConnectionLength;
            d.LeftRightFlange = Coil.LeftRightFlange;
            d.FlansasKolektorius = Coil.FlansasKolektorius;
            d.CasingDepthTotal = Coil.CasingDepthTotal;
            d.CasingDepthA = Coil.CasingDepthA;
            d.CasingDepthB = Coil.CasingDepthB;
            d.CasingDepthC = Coil.CasingDepthC;
            d.CasingDepthD = Coil.CasingDepthD;
            d.CasingDepthE = Coil.CasingDepthE;
            d.CasingDepthF = Coil.CasingDepthF;
            d.CasingDepthG = Coil.CasingDepthG;
            d.D17 = Coil.D17;
            d.D18 = Coil.D18;
            d.D19 = Coil.D19;
            d.D20 = Coil.D20;
            d.D21 = Coil.D21;
            d.D22 = Coil.D22;
            d.D23 = Coil.D23;
            d.SketchCode = Coil.SketchCode;
            d.TotalSurfaceArea = Coil.TotalSurfaceArea;
            d.TubesNumberPerHeight = Coil.TubesNumberPerHeight;

            FreonResults = new FreonResults
            {
                AirVelocity = Coil.AirVelocity,
                CalculatedAirDryPressureDrop = Coil.DryAirPressureDrop,
                CalculatedAirWetPressureDrop = Coil.WetAirPressureDrop,
                CalculatedFreonPressureDrop = Coil.TotalCoilPd,
                CalculatedPrice = (double)Coil.price,
                CoilCode = Coil.coilNomenclature,
                CoilNomenclature = Coil.coilNomenclature,
                CoilInternalVolume = Coil.internalVolume,
                CoilWeight = Coil.weight,
                DistributorCode = Coil.DistributorCode,
                FluidVelocity = Coil.FluidVelocity,
                // Litres × 0.001 × kg/m³ of saturated liquid at the evaporating pressure.
                FreonMass = Coil.internalVolume.Sum() * 0.001 * Coil.RefrCycle.Point5s.Density
            };
        }
    }

    /// <summary>
    /// An air-cooled condenser, calculated by DorlaniaCondenserCoil.
    /// </summary>
    public class Condenser : FreonCoil
    {
        /// <summary>
        /// Calculates the condenser on the coil an evaporator sized: its finned sizes, flange,
        /// casing depth, tube geometry, rows, circuits and steps. In rows mode the capacity is the
        /// one that coil reaches with no reserve left.
        /// </summary>
        internal void Calculation(DorlaniaEvaporatorCoil e)
        {
            DorlaniaCondenserCoil coil = OutParameterType != 2 ? Calculation(e, OutParameterType, OutParameterValue)
                : Calculation(e, 1, NumMethods.SecantMethod(q => Calculation(e, 1, q).MaxCapacityBySurface - q, e.totalCapacity, 1.2 * e.totalCapacity, 0.001));
            ErrorInfo = new ErrorInfo(coil.ErrorCode, coil.ErrorMessage);
            if (coil.ErrorCode != 0) return;

            SetResults(coil.AirOutT, coil.AirOutRh, coil.totalCapacity, coil.ReserveOnCapacity, coil.ReserveOnSurface, coil.shr,
                coil.CondensateFlowRate, coil.RefrigerantFlowRate, coil.RowsNumber, coil.CircuitsNumber, coil.StepsConfiguration);
            UsageDataFreon.RefrCycle = new FreonCycle { Point3ss = coil.RefrCycle.Point3ss, Point4 = coil.RefrCycle.Point4 };
            FreonCoilDimensions.FinnedHeight = coil.FinnedHeight;
            FreonCoilDimensions.FinnedLength = coil.FinnedLength;
            FreonCoilDimensions.OverallHeight = coil.OverallHeight;
            FreonCoilDimensions.OverallLength = coil.OverallLength;
            FreonResults = new FreonResults
            {
                AirVelocity = coil.AirVelocity,
                CalculatedAirDryPressureDrop = coil.DryAirPressureDrop,
                CalculatedFreonPressureDrop = coil.TotalCoilPd,
                FluidVelocity = coil.FLuidVelocity
            };
        }

        DorlaniaCondenserCoil Calculation(DorlaniaEvaporatorCoil e, int outParameterType, double outParameterValue)
        {
            UsageDataFreon u = UsageDataFreon;
            var coil = new DorlaniaCondenserCoil(e.FinnedHeight, 1, e.FinnedLength, 1, e.FinPitch, 0, u.AirVolFlowrate,
                InputData.AirParametersIn.Temperature.Value, InputData.AirParametersIn.RelHumidity.Value, outParameterValue, outParameterType,
                u.CondensingTemperature, u.SubcoolingTemperature, u.HotGasTemperature, PreferredPressureDrop, e.CircuitsNumber,
                e.StepsConfiguration, u.StepsCapacities, e.GeometryType, e.CoilType, e.TopBottomFlange, e.ConnectionLength, e.CasingDepthTotal, 0,
                (int)u.RefrigerantType, 0, 0, 0, u.Reserve, (int)u.ReserveType, u.AtmPressure, e.InspectionSide, e.FoilType);
            // As DorlaniaProductNomenclature does, the rows are set before the calculation.
            coil.RowsNumber = e.RowsNumber;
            if (coil.ErrorCode == 0) coil.Calculation(coil);
            return coil;
        }
    }

    /// <summary>
    /// One coil that evaporates when cooling and condenses when heating. The evaporator sizes the
    /// coil, and the condenser is then calculated on that same coil, as DorlaniaChangeOverCoil
    /// rebuilds one water coil on the other's geometry. Both ErrorInfos must be read.
    /// </summary>
    public class Reversible
    {
        readonly Evaporator _evaporator;
        readonly Condenser _condenser;

        public Reversible(Evaporator evaporator, Condenser condenser)
        {
            _evaporator = evaporator;
            _condenser = condenser;
        }

        public void Calculation()
        {
            _evaporator.Calculation();
            // On an evaporator error the condenser is not calculated and keeps ErrorCode 0.
            if (_evaporator.ErrorInfo.ErrorCode == 0) _condenser.Calculation(_evaporator.Coil);
        }
    }
}
