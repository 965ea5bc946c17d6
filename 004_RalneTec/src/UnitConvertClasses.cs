/*
 * Implements unit conversion for nine quantities on one shared pattern. An abstract base class
 * holds the source unit, target unit and value, and its convert method calls two overrides in
 * turn: toBaseUnit reaches a fixed base unit of the quantity, and fromBaseUnit leaves it. Each
 * subclass fixes one enum of units and answers both calls with a switch, usually multiplying into
 * the base by a factor and dividing by the same factor on the way out. This lets any pair of units
 * in one enum be converted without a table for every pair. Units travel as object and are cast
 * back to the subclass's enum inside each override.
 */
using System.Windows.Controls;

namespace RalneTec
{
    /// <summary>
    /// Holds the arguments of one conversion. The unit fields are typed object so one base can
    /// serve every unit enum; the typed subclass constructors ensure the boxed value is always of
    /// that subclass's own enum when the overrides cast it back.
    /// </summary>
    internal abstract class UnitConverterParentClass
    {
        /// <summary>
        /// These are set once by the constructor and read only by convert.
        /// </summary>
        private object FromUnit;
        private object ToUnit;
        private double FromValue;

        /// <summary>
        /// Must return the value expressed in the quantity's base unit; convert passes this result
        /// straight into fromBaseUnit as that method's value argument.
        /// </summary>
        public abstract double toBaseUnit(object fromUnit, double fromValue);
        /// <summary>
        /// Receives a value that is already in the base unit, despite the parameter name, and
        /// returns it expressed in toUnit.
        /// </summary>
        public abstract double fromBaseUnit(object toUnit, double fromValue);

        /// <summary>
        /// Stores the arguments without checking them. Nothing is converted until convert runs, and
        /// calling convert again gives the same result because the stored arguments never change.
        /// </summary>
        public UnitConverterParentClass(object fu, object tu, double fv)
        {
            FromUnit = fu;
            ToUnit = tu;
            FromValue = fv;
        }

        public double convert()
        {
            // The order is fixed: the value must reach the base unit before fromBaseUnit runs,
            // because every fromBaseUnit case assumes its input is already in the base unit.
            double BaseValue = toBaseUnit(FromUnit, FromValue);
            return fromBaseUnit(ToUnit, BaseValue);
        }

    }   

    /// <summary>
    /// Uses as its base the scale that the K case passes through unchanged. Most cases here need an
    /// offset as well as a factor, so this quantity cannot be converted by scaling alone.
    /// </summary>
    internal class TempConversion : UnitConverterParentClass
    {
        /// <summary>
        /// Each override writes these on every call and reads them only in the switch just after.
        /// They are separate from the base class's private fields of the same names.
        /// </summary>
        private Units.TemperatureDimensions FromUnit;
        private Units.TemperatureDimensions ToUnit;

        public TempConversion(Units.TemperatureDimensions fu, Units.TemperatureDimensions tu, double fv) : base(fu, tu, fv)
        {}

        /// <summary>
        /// Example of a full path: 100 in C gives 373.15 here, and fromBaseUnit to F then gives
        /// 373.15 × 9/5 − 459.67 = 212.
        /// </summary>
        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.TemperatureDimensions)fromUnit;

            switch (FromUnit)
            {
                case Units.TemperatureDimensions.C:
                    return (fromValue + 273.15);
                case Units.TemperatureDimensions.K:
                    return fromValue;
                // 32 gives (32 + 459.67) × 5/9 = 273.15, the same base value that 0 in C gives.
                case Units.TemperatureDimensions.F:
                    return ((fromValue + 459.67) * 5.0 / 9.0);
                case Units.TemperatureDimensions.R:
                    return (fromValue * 5.0 / 9.0);
                // An input of 7.5 maps to 273.15. The matching fromBaseUnit case applies the
                // inverse 21/40 factor and the +7.5 offset, so a round trip returns the input.
                case Units.TemperatureDimensions.Rø:
                    return ((fromValue - 7.5) * 40.0 / 21.0 + 273.15);
                case Units.TemperatureDimensions.N:
                    return ((fromValue * 100.0 / 33.0) + 273.15);
                // This scale runs against the others: larger inputs give a smaller base value. For
                // example, 0 gives 373.15 and 150 gives 273.15.
                case Units.TemperatureDimensions.De:
                    return (373.15 - fromValue * 2.0 / 3.0);
                case Units.TemperatureDimensions.Ré:
                    return (fromValue * 5.0 / 4.0 + 273.15);
                // An input of 0 gives 422.038. The matching fromBaseUnit case subtracts that
                // offset and multiplies by 9/125, the inverse of 125/9.
                case Units.TemperatureDimensions.GM:
                    return (fromValue * 125.0 / 9.0 + 422.038);

                // An enum value with no named member lands here and becomes a base value of 0.
                // fromBaseUnit still converts that 0, so with C as the target the result would be
                // −273.15 rather than 0.
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Each case undoes the toBaseUnit case of the same unit. For De, a base value b = 373.15 −
        /// 2v/3 gives (373.15 − b) × 3/2 = v.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.TemperatureDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.TemperatureDimensions.C:
                    return (fromValue - 273.15);
                case Units.TemperatureDimensions.K:
                    return fromValue;
                case Units.TemperatureDimensions.F:
                    return (fromValue * 9.0 / 5.0 - 459.67);
                case Units.TemperatureDimensions.R:
                    return (fromValue * 9.0 / 5.0);
                case Units.TemperatureDimensions.Rø:
                    return ((fromValue - 273.15) * 21.0 / 40.0 + 7.5);
                case Units.TemperatureDimensions.N:
                    return ((fromValue - 273.15) * 33.0 / 100.0);
                case Units.TemperatureDimensions.De:
                    return ((373.15 - fromValue) * 3.0 / 2.0);
                case Units.TemperatureDimensions.Ré:
                    return ((fromValue - 273.15) * 4.0 / 5.0);
                case Units.TemperatureDimensions.GM:
                    return ((fromValue - 422.038) * 9.0 / 125.0);
                // An unnamed target unit makes the whole conversion return 0 whatever the input.
                default:
                    return 0;
            }
        }
        
    }

    /// <summary>
    /// Uses Pa, the identity case, as the base. Every other unit is a pure factor, multiplied in
    /// toBaseUnit and divided out in fromBaseUnit.
    /// </summary>
    internal class PressureConversion : UnitConverterParentClass
    {
        private Units.PressureDimensions FromUnit;
        private Units.PressureDimensions ToUnit;

        public PressureConversion(Units.PressureDimensions fu, Units.PressureDimensions tu, double fv) : base(fu, tu, fv)
        {}

        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.PressureDimensions)fromUnit;

            // Example: 2 in bar gives 200000 here, and fromBaseUnit to psi divides by 6894.757,
            // giving about 29.0075.
            switch (FromUnit)
            {
                case Units.PressureDimensions.Pa:
                    return (fromValue);
                case Units.PressureDimensions.kPa:
                    return (1000.0 * fromValue);
                case Units.PressureDimensions.Mpa:
                    return (1000000.0 * fromValue);
                case Units.PressureDimensions.bar:
                    return (100000.0 * fromValue);
                case Units.PressureDimensions.mbar:
                    return (100.0 * fromValue);
                case Units.PressureDimensions.at:
                    return (98066.5 * fromValue);
                case Units.PressureDimensions.atm:
                    return (101325.0 * fromValue);
                // torr and mmHg share the factor 133.3224, so converting between them returns the
                // input up to rounding. ktorr uses 1000 times that factor.
                case Units.PressureDimensions.torr:
                    return (133.3224 * fromValue);
                case Units.PressureDimensions.ktorr:
                    return (133322.4 * fromValue);
                case Units.PressureDimensions.mmH2O:
                    return (9.80665 * fromValue);
                case Units.PressureDimensions.cmH2O:
                    return (98.0665 * fromValue);
                case Units.PressureDimensions.inH2O:
                    return (249.0889 * fromValue);
                case Units.PressureDimensions.ftH2O:
                    return (2989.067 * fromValue);
                case Units.PressureDimensions.mmHg:
                    return 133.3224 * fromValue;
                case Units.PressureDimensions.cmHg:
                    return (1333.224 * fromValue);
                case Units.PressureDimensions.inHg:
                    return (3386.389 * fromValue);
                case Units.PressureDimensions.ftHg:
                    return (40636.67 * fromValue);
                case Units.PressureDimensions.psf:
                    return (47.88026 * fromValue);
                case Units.PressureDimensions.psi:
                    return (6894.757 * fromValue);
                // ksi uses 1000 times the psi factor, so 1 ksi and 1000 psi both give 6894757.
                case Units.PressureDimensions.ksi:
                    return (6894757.0 * fromValue);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Mirrors toBaseUnit case by case, dividing by the same constant. A factor changed in one
        /// method has to change in the other as well, or round trips stop returning their input.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.PressureDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.PressureDimensions.Pa:
                    return (fromValue);
                case Units.PressureDimensions.kPa:
                    return (fromValue / 1000.0);
                case Units.PressureDimensions.Mpa:
                    return (fromValue / 1000000.0);
                case Units.PressureDimensions.bar:
                    return (fromValue / 100000.0);
                case Units.PressureDimensions.mbar:
                    return (fromValue / 100.0);
                case Units.PressureDimensions.at:
                    return (fromValue / 98066.5);
                case Units.PressureDimensions.atm:
                    return (fromValue / 101325.0);
                case Units.PressureDimensions.torr:
                    return (fromValue / 133.3224);
                case Units.PressureDimensions.ktorr:
                    return (fromValue / 133322.4);
                case Units.PressureDimensions.mmH2O:
                    return (fromValue / 9.80665);
                case Units.PressureDimensions.cmH2O:
                    return (fromValue / 98.0665);
                case Units.PressureDimensions.inH2O:
                    return (fromValue / 249.0889);
                case Units.PressureDimensions.ftH2O:
                    return (fromValue / 2989.067);
                case Units.PressureDimensions.mmHg:
                    return (fromValue / 133.3224);
                case Units.PressureDimensions.cmHg:
                    return (fromValue / 1333.224);
                case Units.PressureDimensions.inHg:
                    return (fromValue / 3386.389);
                case Units.PressureDimensions.ftHg:
                    return (fromValue / 40636.67);
                case Units.PressureDimensions.psf:
                    return (fromValue / 47.88026);
                case Units.PressureDimensions.psi:
                    return (fromValue / 6894.757);
                case Units.PressureDimensions.ksi:
                    return (fromValue / 6894757.0);

                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// kgkg and lblb are both the identity here, so they share one base and convert into each other
    /// unchanged. gkg is scaled by 1e-3, so 10 gives 0.01.
    /// </summary>
    internal class HumRatioConversion : UnitConverterParentClass
    {
        private Units.HumidityRatioDimensions FromUnit;
        private Units.HumidityRatioDimensions ToUnit;

        public HumRatioConversion(Units.HumidityRatioDimensions fu, Units.HumidityRatioDimensions tu, double fv) : base(fu, tu, fv)
        {}

        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.HumidityRatioDimensions)fromUnit;

            switch (FromUnit)
            {
                case Units.HumidityRatioDimensions.gkg:
                    return fromValue * 1e-3;
                case Units.HumidityRatioDimensions.kgkg:
                    return (fromValue);

                // An input of 7000 gives 7000 × 6.479891e-5 = 0.45359237, which divided by
                // 0.45359237 is the base value 1.
                case Units.HumidityRatioDimensions.grainslb:
                    return fromValue * 6.479891e-5 / 0.45359237;
                case Units.HumidityRatioDimensions.lblb:
                    return fromValue;

                default:
                    return 0;
            }
        }

        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.HumidityRatioDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.HumidityRatioDimensions.gkg:
                    return (fromValue * 1e3);
                case Units.HumidityRatioDimensions.kgkg:
                    return (fromValue);

                // This is the inverse of the grainslb toBaseUnit case: it multiplies by 0.45359237
                // and divides by 6.479891e-5, so a base value of 1 gives about 7000.
                case Units.HumidityRatioDimensions.grainslb:
                    return fromValue * 0.45359237 / 6.479891e-5;
                case Units.HumidityRatioDimensions.lblb:
                    return fromValue;

                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// proc is scaled by 1e-2 into the ratio base, so 50 gives 0.5, and fromBaseUnit multiplies
    /// back by 1e2. No range is checked, so values below 0 or above 100 pass straight through.
    /// </summary>
    internal class RelHumConversion : UnitConverterParentClass
    {
        private Units.RelativeHumidityDimensions FromUnit;
        private Units.RelativeHumidityDimensions ToUnit;

        public RelHumConversion(Units.RelativeHumidityDimensions fu, Units.RelativeHumidityDimensions tu, double fv) : base(fu, tu, fv)
        {}

        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.RelativeHumidityDimensions)fromUnit;

            switch (FromUnit)
            {
                case Units.RelativeHumidityDimensions.proc:
                    return fromValue * 1e-2;
                case Units.RelativeHumidityDimensions.ratio:
                    return (fromValue);

                default:
                    return 0;
            }
        }

        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.RelativeHumidityDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.RelativeHumidityDimensions.proc:
                    return (fromValue * 1e2);
                case Units.RelativeHumidityDimensions.ratio:
                    return (fromValue);

                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// kJkg is the identity base. Jkg is scaled by 1e-3, while btulb and calgm are scaled by 2.326
    /// and 4.1868.
    /// </summary>
    internal class EnthalpyConversion : UnitConverterParentClass
    {
        private Units.EnthalpyDimensions FromUnit;
        private Units.EnthalpyDimensions ToUnit;

        public EnthalpyConversion(Units.EnthalpyDimensions fu, Units.EnthalpyDimensions tu, double fv) : base(fu, tu, fv)
        {}

        /// <summary>
        /// Example: 1000 in Jkg gives 1 here, and fromBaseUnit to btulb divides by 2.326, giving
        /// about 0.4299.
        /// </summary>
        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.EnthalpyDimensions)fromUnit;

            switch (FromUnit)
            {
                case Units.EnthalpyDimensions.kJkg:
                    return (fromValue);
                case Units.EnthalpyDimensions.Jkg:
                    return (fromValue * 1.0e-3);

                case Units.EnthalpyDimensions.btulb:
                    return fromValue * 2.326;
                case Units.EnthalpyDimensions.calgm:
                    return fromValue * 4.1868;

                default:
                    return 0;
                }
        }

        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.EnthalpyDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.EnthalpyDimensions.kJkg:
                    return (fromValue);
                case Units.EnthalpyDimensions.Jkg:
                    return (fromValue * 1e3);

                case Units.EnthalpyDimensions.btulb:
                    return (fromValue / 2.326);
                case Units.EnthalpyDimensions.calgm:
                    return (fromValue / 4.1868);

                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Pas is the identity base. mPas and uPas scale by 1e-3 and 1e-6, and the lbf cases use fixed
    /// factors.
    /// </summary>
    internal class DynamicViscosityConversion : UnitConverterParentClass
    {
        private Units.DynamicViscosityDimensions FromUnit;
        private Units.DynamicViscosityDimensions ToUnit;

        public DynamicViscosityConversion(Units.DynamicViscosityDimensions fu, Units.DynamicViscosityDimensions tu, double fv) : base(fu, tu, fv)
        {}

        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.DynamicViscosityDimensions)fromUnit;

            switch (FromUnit)
            {
                case Units.DynamicViscosityDimensions.Pas:
                    return fromValue;
                case Units.DynamicViscosityDimensions.mPas:
                    return (fromValue * 1e-3);
                case Units.DynamicViscosityDimensions.uPas:
                    return (fromValue * 1e-6);
                case Units.DynamicViscosityDimensions.lbfth:
                    return (fromValue * 0.0004133789);
                case Units.DynamicViscosityDimensions.lbfts:
                    return (fromValue * 1.488164);
                // The lbfsft2 and lbfsin2 factors are the same numbers the pressure class uses for
                // psf and psi.
                case Units.DynamicViscosityDimensions.lbfsft2:
                    return (fromValue * 47.88026);
                case Units.DynamicViscosityDimensions.lbfsin2:
                    return (fromValue * 6894.757);

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Example: 1 in mPas gives a base value of 0.001, and the uPas case here multiplies by
        /// 1e6, giving 1000.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.DynamicViscosityDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.DynamicViscosityDimensions.Pas:
                    return (fromValue);
                case Units.DynamicViscosityDimensions.mPas:
                    return (fromValue * 1e3);
                case Units.DynamicViscosityDimensions.uPas:
                    return (fromValue * 1e6);
                case Units.DynamicViscosityDimensions.lbfth:
                    return (fromValue / 0.0004133789);
                case Units.DynamicViscosityDimensions.lbfts:
                    return (fromValue / 1.488164);
                case Units.DynamicViscosityDimensions.lbfsft2:
                    return (fromValue / 47.88026);
                case Units.DynamicViscosityDimensions.lbfsin2:
                    return (fromValue / 6894.757);
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// m3kg and lg are both the identity, and cm3g and lkg share the factor 1e-3. Each of those
    /// pairs therefore converts between its two units unchanged.
    /// </summary>
    internal class MixtureVolumeConversion : UnitConverterParentClass
    {
        private Units.MixtureVolumeDimensions FromUnit;
        private Units.MixtureVolumeDimensions ToUnit;

        public MixtureVolumeConversion(Units.MixtureVolumeDimensions fu, Units.MixtureVolumeDimensions tu, double fv) : base(fu, tu, fv)
        {}

        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.MixtureVolumeDimensions)fromUnit;

            switch (FromUnit)
            {
                case Units.MixtureVolumeDimensions.m3kg:
                    return fromValue;
                case Units.MixtureVolumeDimensions.cm3kg:
                    return fromValue * 1e-6;
                case Units.MixtureVolumeDimensions.m3g:
                    return fromValue * 1000;
                case Units.MixtureVolumeDimensions.cm3g:
                    return fromValue * 1e-3;
                case Units.MixtureVolumeDimensions.lkg:
                    return fromValue * 1e-3;
                case Units.MixtureVolumeDimensions.lg:
                    return fromValue;
                // An input of 10 gives about 0.6243 base, and the fromBaseUnit case divides by the
                // same constant to get back 10.
                case Units.MixtureVolumeDimensions.ft3lbm:
                    return fromValue * 0.0624279606;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Divides by the toBaseUnit constants rather than multiplying by their reciprocals. So a
        /// base value of 1 to cm3kg is 1 / 1e-6, which gives 1e6 up to floating-point rounding.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.MixtureVolumeDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.MixtureVolumeDimensions.m3kg:
                    return fromValue;
                case Units.MixtureVolumeDimensions.cm3kg:
                    return fromValue / 1e-6;
                case Units.MixtureVolumeDimensions.m3g:
                    return fromValue / 1000;
                case Units.MixtureVolumeDimensions.cm3g:
                    return fromValue / 1e-3;
                case Units.MixtureVolumeDimensions.lkg:
                    return fromValue / 1e-3;
                case Units.MixtureVolumeDimensions.lg:
                    return fromValue;
                case Units.MixtureVolumeDimensions.ft3lbm:
                    return fromValue / 0.0624279606;

                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// kJkgK is the identity base and JkgK scales by 1e-3. btulbmf and calgc share the factor
    /// 4.1868, so converting between those two returns the input.
    /// </summary>
    internal class EntropySpecHeatConversion : UnitConverterParentClass
    {
        private Units.EntropySpecHeatDimensions FromUnit;
        private Units.EntropySpecHeatDimensions ToUnit;

        public EntropySpecHeatConversion(Units.EntropySpecHeatDimensions fu, Units.EntropySpecHeatDimensions tu, double fv) : base(fu, tu, fv)
        {}

        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.EntropySpecHeatDimensions)fromUnit;

            switch (FromUnit)
            {
                case Units.EntropySpecHeatDimensions.kJkgK:
                    return fromValue;
                case Units.EntropySpecHeatDimensions.JkgK:
                    return 1e-3 * fromValue;

                case Units.EntropySpecHeatDimensions.btulbmf:
                    return 4.1868 * fromValue;
                case Units.EntropySpecHeatDimensions.calgc:
                    return 4.1868 * fromValue;

                default:
                    return 0;
            }
        }

        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.EntropySpecHeatDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.EntropySpecHeatDimensions.kJkgK:
                    return fromValue;
                case Units.EntropySpecHeatDimensions.JkgK:
                    return 1e3 * fromValue;

                case Units.EntropySpecHeatDimensions.btulbmf:
                    return fromValue / 4.1868;
                case Units.EntropySpecHeatDimensions.calgc:
                    return fromValue / 4.1868;

                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// WmK is the identity base, and the other two units are pure factors.
    /// </summary>
    internal class ThermalConductivityConversion : UnitConverterParentClass
    {
        private Units.ThermalConductivityDimensions FromUnit;
        private Units.ThermalConductivityDimensions ToUnit;

        public ThermalConductivityConversion(Units.ThermalConductivityDimensions fu, Units.ThermalConductivityDimensions tu, double fv) : base(fu, tu, fv)
        {}

        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            FromUnit = (Units.ThermalConductivityDimensions)fromUnit;

            switch (FromUnit)
            {
                case Units.ThermalConductivityDimensions.WmK:
                    return fromValue;
                case Units.ThermalConductivityDimensions.BTUhftF:
                    return fromValue * 1.730735;
                // Example: 1 in calcmsc gives 418.68 here, and fromBaseUnit to BTUhftF divides by
                // 1.730735, giving about 241.91.
                case Units.ThermalConductivityDimensions.calcmsc:
                    return fromValue * 418.68;

                default:
                    return 0;
            }
        }

        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            ToUnit = (Units.ThermalConductivityDimensions)toUnit;

            switch (ToUnit)
            {
                case Units.ThermalConductivityDimensions.WmK:
                    return fromValue;
                case Units.ThermalConductivityDimensions.BTUhftF:
                    return fromValue / 1.730735;
                case Units.ThermalConductivityDimensions.calcmsc:
                    return fromValue / 418.68;

                // As in every class here, an unnamed target unit returns 0.
                default:
                    return 0;
            }
        }
    }
}
