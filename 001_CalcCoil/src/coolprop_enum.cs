/// <summary>
/// Integer enumerations named as in the CoolProp library: composition bases, configuration keys,
/// fluid kinds, property parameters and phases. Every member carries an explicit number.
/// </summary>
public enum composition_types {
    IFRAC_MASS = 0,
    IFRAC_MOLE = 1,
    IFRAC_VOLUME = 2,
    IFRAC_UNDEFINED = 3,
    IFRAC_PURE = 4,
};

/// <summary>
/// Each key has its own explicit number from 0 to 9, so moving a line keeps the codes; only editing
/// a number changes one.
/// </summary>
public enum configuration_keys {
    NORMALIZE_GAS_CONSTANTS = 0,
    CRITICAL_WITHIN_1UK = 1,
    CRITICAL_SPLINES_ENABLED = 2,
    SAVE_RAW_TABLES = 3,
    ALTERNATIVE_TABLES_DIRECTORY = 4,
    ALTERNATIVE_REFPROP_PATH = 5,
    ALTERNATIVE_REFPROP_HMX_BNC_PATH = 6,
    REFPROP_DONT_ESTIMATE_INTERACTION_PARAMETERS = 7,
    MAXIMUM_TABLE_DIRECTORY_SIZE_IN_GB = 8,
    DONT_CHECK_PROPERTY_LIMITS = 9,
};

/// <summary>
/// Fluid kinds numbered 0 to 5, with FLUID_TYPE_UNDEFINED last at 5.
/// </summary>
public enum fluid_types {
    FLUID_TYPE_PURE = 0,
    FLUID_TYPE_PSEUDOPURE = 1,
    FLUID_TYPE_REFPROP = 2,
    FLUID_TYPE_INCOMPRESSIBLE_LIQUID = 3,
    FLUID_TYPE_INCOMPRESSIBLE_SOLUTION = 4,
    FLUID_TYPE_UNDEFINED = 5,
};

/// <summary>
/// Parameter identifiers numbered 0 to 71, bounded by INVALID_PARAMETER at 0 and
/// iundefined_parameter at 71. The mass-based properties, iDmass (32) to iGmass (39), follow their
/// molar counterparts iDmolar (24) to iGmolar (31).
/// </summary>
public enum parameters {
    INVALID_PARAMETER = 0,
    igas_constant = 1,
    imolar_mass = 2,
    iacentric_factor = 3,
    irhomolar_reducing = 4,
    irhomolar_critical = 5,
    iT_reducing = 6,
    iT_critical = 7,
    irhomass_reducing = 8,
    irhomass_critical = 9,
    iP_critical = 10,
    iP_reducing = 11,
    iT_triple = 12,
    iP_triple = 13,
    iT_min = 14,
    iT_max = 15,
    iP_max = 16,
    iP_min = 17,
    idipole_moment = 18,
    iT = 19,
    iP = 20,
    iQ = 21,
    iTau = 22,
    iDelta = 23,
    iDmolar = 24,
    iHmolar = 25,
    iSmolar = 26,
    iCpmolar = 27,
    iCp0molar = 28,
    iCvmolar = 29,
    iUmolar = 30,
    iGmolar = 31,
    iDmass = 32,
    iHmass = 33,
    iSmass = 34,
    iCpmass = 35,
    iCp0mass = 36,
    iCvmass = 37,
    iUmass = 38,
    iGmass = 39,
    iviscosity = 40,
    iconductivity = 41,
    isurface_tension = 42,
    iPrandtl = 43,
    ispeed_sound = 44,
    iisothermal_compressibility = 45,
    iisobaric_expansion_coefficient = 46,
    ifundamental_derivative_of_gas_dynamics = 47,
    ialphar = 48,
    idalphar_dtau_constdelta = 49,
    idalphar_ddelta_consttau = 50,
    ialpha0 = 51,
    idalpha0_dtau_constdelta = 52,
    idalpha0_ddelta_consttau = 53,
    iBvirial = 54,
    iCvirial = 55,
    idBvirial_dT = 56,
    idCvirial_dT = 57,
    iZ = 58,
    iPIP = 59,
    ifraction_min = 60,
    ifraction_max = 61,
    iT_freeze = 62,
    iGWP20 = 63,
    iGWP100 = 64,
    iGWP500 = 65,
    iFH = 66,
    iHH = 67,
    iPH = 68,
    iODP = 69,
    iPhase = 70,
    iundefined_parameter = 71,
};

/// <summary>
/// Phase identifiers numbered 0 to 8, with iphase_unknown and iphase_not_imposed taking the two
/// highest values.
/// </summary>
public enum phases {
    iphase_liquid = 0,
    iphase_supercritical = 1,
    iphase_supercritical_gas = 2,
    iphase_supercritical_liquid = 3,
    iphase_critical_point = 4,
    iphase_gas = 5,
    iphase_twophase = 6,
    iphase_unknown = 7,
    iphase_not_imposed = 8,
};
