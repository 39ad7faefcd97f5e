namespace BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance
{
    /// <summary>
    /// The databanks, 1-based: the databank combo's index + 1.
    /// </summary>
    public enum ChemicalDBType
    {
        BJAC = 1,
        DIPPR = 2,
        User = 3
    }

    /// <summary>
    /// Positions in the unit-system combo (US, SI, Metric); + 1 gives the unit index of GetNewUom.
    /// </summary>
    public enum ChemDBMaintenanceUOMQuantityIndex
    {
        US = 0,
        SI = 1,
        Metric = 2
    }

    /// <summary>
    /// Equation keys (EqKey) of the varying-data records. The curve fit stores its polynomial with
    /// key 0; the others follow in the order ConvertEq lists them.
    /// </summary>
    public enum ChemDBMaintenanceEqIndex
    {
        TendTWCoefC1t = 0,
        EquilRExplE2byT2 = 1,
        TendTExplE1byT = 2,
        DIPPRViscosityGas = 3,
        DIPPRViscosityLiquid = 4,
        DIPPRSurfaceTension = 5,
        DIPPRWaxes = 6,
        DIPPRThermalConductivityLiquidGas = 7,
        DIPPRVaporPressure = 8
    }

    /// <summary>
    /// Direction of ConvertEq: From the databank units to the shown units, or back To them.
    /// </summary>
    public enum ChemDBMaintenanceContvertEqIndex
    {
        From = 0,
        To = 1
    }

    /// <summary>
    /// Quantity numbers of GetNewUom, as FillData passes them for CrtTemp (38) and CrtPress (23).
    /// </summary>
    public enum PropertyUnit
    {
        Pressure = 23,
        Temperature = 38
    }
}
