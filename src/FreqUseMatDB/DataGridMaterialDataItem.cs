/*
 * Holds one material row for a grid as five string properties, each of which raises a change
 * notification through NotifiableBase's Notify when assigned, so bound cells refresh.
 * DataGridMaterialDataItems is an observable list of these rows that signals when rows are added,
 * removed or cleared.
 */
using System.Collections.ObjectModel;
using BelneLia.EDR.Components.UtilityForms.Base;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB
{
    public class DataGridMaterialDataItem : NotifiableBase
    {
        #region [Private variables]
        private string _MaterialClass;

        private string _MaterialName;

        private string _MaterialNo;

        private string _MaterialType;

        private string _MaterilOutName;
        #endregion

        #region [Public Properties]
        public string MaterialName
        {
            get { return _MaterialName; }
            set
            {
                _MaterialName = value;
                // Notify runs on every assignment, even when the new value equals the old one, so
                // listeners refresh each time.
                Notify("MaterialName");
            }
        }

        public string MaterialNo
        {
            get { return _MaterialNo; }
            set
            {
                _MaterialNo = value;
                Notify("MaterialNo");
            }
        }

        public string MaterialType
        {
            get { return _MaterialType; }
            set
            {
                _MaterialType = value;
                Notify("MaterialType");
            }
        }

        public string MaterialClass
        {
            get { return _MaterialClass; }
            set
            {
                _MaterialClass = value;
                Notify("MaterialClass");
            }
        }

        public string MaterilOutName
        {
            get { return _MaterilOutName; }
            set
            {
                _MaterilOutName = value;
                // The string given to Notify must match the property name exactly; renaming one
                // without the other stops bound views from refreshing that value.
                Notify("MaterilOutName");
            }
        }
        #endregion
    }

    /// <summary>
    /// ObservableCollection raises collection-change events on Add, Remove and Clear, so a grid
    /// bound to it tracks row changes without being reset.
    /// </summary>
    public class DataGridMaterialDataItems : ObservableCollection<DataGridMaterialDataItem>
    { }
}
