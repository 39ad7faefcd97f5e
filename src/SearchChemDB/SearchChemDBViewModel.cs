using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;

namespace BelneLia.EDR.Components.UtilityForms.SearchChemDB
{
    /// <summary>
    /// The SearchChemDBViewModel supports the SearchChemDBView.
    /// The View calls methods and properties defined in SearchChemDBViewModel.
    /// </summary>
    public class SearchChemDBViewModel : SearchChemDBViewModelBase
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="model">reference to the base model</param>
        public SearchChemDBViewModel(ChemDB model)
            : base(model)
        {
            // Setting both indexes to 0 selects the chemical databank and name search.
            _WinTitle = _Model.GetLabel(_Model.C_SearchChemComp);
            this.SearchBySelectedIndex = 0;
            this.DataBankSelectedIndex = 0;
        }
    }
}
