using BelneLia.EDR.Components.UtilityForms.Properties;
using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;

namespace BelneLia.EDR.Components.UtilityForms.SearchCOMThermoDB
{
    /// <summary>
    /// The SearchCOMThermoDBViewModel supports the SearchCompDB view for the COM thermo databank.
    /// </summary>
    public class SearchCOMThermoDBViewModel : SearchCompDBViewModelBase
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="model">reference to the model</param>
        public SearchCOMThermoDBViewModel(COMThermoDB model)
            : base(model)
        {
            // The search-by choice of the last time is restored, which fills the list.
            _WinTitle = _BaseModel.GetLabel(_BaseModel.C_SearchChemComp);
            this.SearchBySelectedIndex = Settings.Default.COMThermoDBSearchingByIndex;
        }

        /// <summary>
        /// Refreshes the list when the condition text changed.
        /// </summary>
        protected override void OnLookingForTextPropertyChanged()
        {
            base.OnLookingForTextPropertyChanged();

            _BaseModel.UpdateCurrentCompList(this.DataBankSelectedIndex,
                                     this.SearchBySelectedIndex,
                                     this.LookingForText);
        }

        /// <summary>
        /// Remembers the search-by choice.
        /// </summary>
        internal override void SaveWhenClosing()
        {
            Settings.Default.COMThermoDBSearchingByIndex = this.SearchBySelectedIndex;
            Settings.Default.Save();
        }
    }
}
