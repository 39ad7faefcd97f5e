using BelneLia.EDR.Components.UtilityForms.SearchChemDB;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseChemDB
{
    /// <summary>
    /// The FreqUseChemDBViewModel supports the SearchCompDB view for the frequently used chemicals.
    /// </summary>
    public class FreqUseChemDBViewModel : SearchChemDBViewModelBase
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="model">reference to the model</param>
        public FreqUseChemDBViewModel(FreqChemDB model)
            : base(model)
        {
            // Setting both indexes to 0 selects the chemical databank and name search.
            _WinTitle = _Model.GetLabel(_Model.C_FreqDBName);
            this.SearchBySelectedIndex = 0;
            this.DataBankSelectedIndex = 0;
        }
    }
}
