namespace BelneLia.EDR.Components.UtilityForms.SearchCompDBBase
{
    /// <summary>
    /// Positions in the service list "ChemDBSearchBy", in the order SearchChemDBModelBase
    /// reads them: 0 name, 1 formula (2 is MW).
    /// </summary>
    public enum SearchByEnum
    {
        CommonNameAndSynonyms = 0,
        Formula = 1
    }
}
