/*
 * Holds one material row for binding: a component name plus a selected material and a number, the
 * latter two raising change notices through NotifiableBase's Notify so a bound view refreshes when
 * they are set.
 */
using BelneLia.EDR.Components.UtilityForms.Base;

namespace BelneLia.EDR.Components.UtilityForms.SearchMatDB
{
    public class MatItem : NotifiableBase
    {
        #region Members
        private string _No;
        private string _SelectedMaterial;
        #endregion

        #region Public properties
        public string Component { get; set; }

        public string SelectedMaterial
        {
            get { return _SelectedMaterial; }
            set
            {
                _SelectedMaterial = value;
                Notify("SelectedMaterial");
            }
        }

        public string No
        {
            get { return _No; }
            set
            {
                _No = value;
                Notify("No");
            }
        }
        #endregion
    }
}
