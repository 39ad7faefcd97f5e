/*
 * Drives the chemical search window. Choosing a data bank loads that bank's list on first use and
 * refilters it, and editing the search text refilters the current bank. The model does the
 * filtering: it clears the visible list and refills it with entries whose name, formula or
 * molecular weight starts with the text.
 */
using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;

namespace BelneLia.EDR.Components.UtilityForms.SearchChemDB
{
    /// <summary>
    /// The SearchChemDBViewModelBase supports the SearchChemDBView.
    /// The View calls methods and properties defined in SearchCompDBViewModelBase.
    /// </summary>
    public class SearchChemDBViewModelBase : SearchCompDBViewModelBase
    {
        protected SearchChemDBModelBase _Model;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="model">reference to the base model</param>
        public SearchChemDBViewModelBase(SearchComponentModelBase model)
            : base(model)
        {
            // The as cast gives null for any model that is not a SearchChemDBModelBase.
            _Model = model as SearchChemDBModelBase;
        }

        /// <summary>
        /// Refreshes the list when the selected index of data bank changed.
        /// </summary>
        protected override void OnDataBankSelectedIndexPropertyChanged()
        {
            base.OnDataBankSelectedIndexPropertyChanged();

            // Indexes follow the data bank list order: 0 chemical, 1 user, 2 frequent. Any other
            // value, such as -1 when nothing is selected, changes nothing.
            switch (this.DataBankSelectedIndex)
            {
                case 0:
                    // A list is loaded only while it is null. The loaders assign an empty list
                    // even when loading fails, so a failed load is not tried again on later
                    // selections.
                    if (_Model.BJACDBList == null)
                    {
                        _Model.InitBJCDBList();
                    }

                    _Model.UpdateCurrentCompList(this.DataBankSelectedIndex,
                                                 this.SearchBySelectedIndex,
                                                 this.LookingForText);
                    break;

                case 1:
                    if (_Model.UserDBList == null)
                    {
                        _Model.InitUserDBList();
                    }

                    _Model.UpdateCurrentCompList(this.DataBankSelectedIndex,
                                                 this.SearchBySelectedIndex,
                                                 this.LookingForText);
                    break;

                case 2:
                    if (_Model.FreqDBList == null)
                    {
                        _Model.InitFreqDBList();
                    }

                    _Model.UpdateCurrentCompList(this.DataBankSelectedIndex,
                                                 this.SearchBySelectedIndex,
                                                 this.LookingForText);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Refreshes the list when the condition text changed.
        /// </summary>
        protected override void OnLookingForTextPropertyChanged()
        {
            base.OnLookingForTextPropertyChanged();

            // Whitespace-only text shows the whole bank; otherwise matching is a case-insensitive
            // prefix test, so "ace" keeps an entry whose search name is ACETONE.
            _Model.UpdateCurrentCompList(this.DataBankSelectedIndex,
                                         this.SearchBySelectedIndex,
                                         this.LookingForText);
        }
    }
}
