namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CGeneralSearchControl
{
    /// <summary>
    /// Keys of the host "MatDatabase" list. ASME, CODAP and ADM must stay contiguous; All is key 7,
    /// which the frequently-used dialog refuses.
    /// </summary>
    public enum DatabaseNo
    {
        ASME = 1,
        CODAP = 2,
        ADM = 3,
        JIS = 4,
        EN = 5,
        User = 6,
        All = 7,
        CustomizedSet1 = 8
    }
}
