/*
 * Backs a search form over a table of low fin tubes held by a LowFinTubes model. Vendor and unit
 * choices are passed to the model, which refills or converts its table, and the table's default
 * view is exposed for display. Unit changes also rebuild a set of column header strings with unit
 * suffixes. GetResult switches the model to its database unit and then turns the selected grid row
 * into a SearchLowFinTubesResult.
 */
using BelneLia.EDR.Components.UtilityForms.Base;
using System.Collections.Generic;
using System.Data;

namespace BelneLia.EDR.Components.UtilityForms.SearchLowFinTubes
{
    /// <summary>
    /// ViewModel for the low fin tube search form
    /// </summary>
    public class SearchLowFinTubesViewModel : NotifiableBase
    {

        private readonly LowFinTubes model;
        private DataRowView selectedGridRow;
        private int selectedUnit;


        /// <summary>
        /// The tube list is filled before the headers are set; SetColumnHeader reads SelectedUnit,
        /// whose first read takes the unit from the model.
        /// </summary>
        public SearchLowFinTubesViewModel(LowFinTubes model)
        {
            this.model = model;
            this.FillTubeList();
            this.SetColumnHeader();
        }

        #region Public Properties

        /// <summary>
        /// These two properties ask the model again on every read; no list is cached here.
        /// </summary>
        public List<string> AllVendors { get { return this.model.GetAllVendors(); } }

        public Dictionary<int, string> AllUnits { get { return this.model.GetAllUnits(); } }

        public int SelectedUnit
        {
            get
            {
                // Zero counts as unset, so the model's current unit is taken on the first read and
                // again whenever the field is zero.
                if (this.selectedUnit == 0)
                {
                    this.selectedUnit = this.model.CurrentUnit;
                }
                return this.selectedUnit;
            }
            // Setting converts the model's table to the new unit and then rebuilds every column
            // header for that unit.
            set
            {
                this.selectedUnit = value;
                this.model.ConvertUnit(this.selectedUnit);
                this.SetColumnHeader();
            }
        }

        /// <summary>
        /// Starts at the model's all-vendors value, which the constructor passes to GetTubes for
        /// the first fill.
        /// </summary>
        private string selectedVendor = LowFinTubes.StrAllVendor;
        public string SelectedVendor
        {
            get { return this.selectedVendor; }
            // Each assignment refills the model's tubes for the new vendor; TubeList reads the
            // model's AllTubes view on every access.
            set
            {
                this.selectedVendor = value;
                this.FillTubeList();
            }
        }

        public DataView TubeList { get { return this.model.AllTubes.DefaultView; } }

        public int SelectedRowId { get; set; }

        public DataRowView SelectedGridRow
        {
            get { return this.selectedGridRow; }
            set
            {
                this.selectedGridRow = value;
                Notify(nameof(SelectedGridRow));
                // The value at position 18 of the row is cast to string and kept as
                // Selectedtubematerial; clearing the row sets it to null.
                this.Selectedtubematerial = this.selectedGridRow == null ? null : (string)this.selectedGridRow.Row.ItemArray[18];
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Fills the list with all low fin tubes.
        /// </summary>
        private void FillTubeList()
        {
            this.model.GetTubes(this.SelectedVendor);
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <returns></returns>
        public SearchLowFinTubesResult GetResult()
        {
            // With no row chosen, the model is left in its current unit and null is returned.
            if (this.SelectedGridRow == null)
            {
                return null;
            }
            // The conversion runs before the row is copied, so the result is read after the model
            // has been switched; selectedUnit and the column headers are not updated by this call.
            this.model.ConvertUnit(LowFinTubes.UnitInDB);//Data base values are always Metric so change to metric
            return new SearchLowFinTubesResult(this.SelectedGridRow.Row);
        }

        #endregion Public Methods

        #region Unit Properties

        public string LengthUnitString
        {
            get
            {
                return " (" + this.model.UnitStrings[this.SelectedUnit] + ")";
            }
        }

        public string AreaUnitString
        {
            get
            {
                // Area suffixes sit four entries after the length suffix of the same unit: unit 1
                // reads UnitStrings[1] for lengths and UnitStrings[5] for areas.
                return " (" + this.model.UnitStrings[this.SelectedUnit + 4] + ")";
            }
        }

        public string FinsPerUnitString
        {
            get
            {
                // Only unit 1 gives meter; every other unit value, including one not listed in
                // AllUnits, gives inch. Unit 1 therefore yields the header "Fins per meter".
                if (this.SelectedUnit == 1) { return " meter"; }
                return " inch";
            }
        }
        private string _columnHeadTubeOD;

        /// <summary>
        /// Each header property notifies on set, so a bound column heading refreshes when
        /// SetColumnHeader runs after a unit change.
        /// </summary>
        public string ColumnHeadTubeOD
        {
            get { return this._columnHeadTubeOD; }
            set
            {
                this._columnHeadTubeOD = value;
                Notify(nameof(ColumnHeadTubeOD));
            }
        }

        private string _columnHeadWallThickness;

        public string ColumnHeadWallThickness
        {
            get { return this._columnHeadWallThickness; }
            set
            {
                this._columnHeadWallThickness = value;
                Notify(nameof(ColumnHeadWallThickness));
            }
        }

        private string _columnHeadFinsPer;

        public string ColumnHeadFinsPer
        {
            get { return this._columnHeadFinsPer; }
            set
            {
                this._columnHeadFinsPer = value;
                Notify(nameof(ColumnHeadFinsPer));
            }
        }

        private string _columnHeadThickUnderFins;

        public string ColumnHeadThickUnderFins
        {
            get { return this._columnHeadThickUnderFins; }
            set
            {
                this._columnHeadThickUnderFins = value;
                Notify(nameof(ColumnHeadThickUnderFins));
            }
        }

        private string _columnHeadRootDiameter;

        public string ColumnHeadRootDiameter
        {
            get { return this._columnHeadRootDiameter; }
            set
            {
                this._columnHeadRootDiameter = value;
                Notify(nameof(ColumnHeadRootDiameter));
            }
        }

        private string _columnHeadFinHeight;

        public string ColumnHeadFinHeight
        {
            get { return this._columnHeadFinHeight; }
            set
            {
                this._columnHeadFinHeight = value;
                Notify(nameof(ColumnHeadFinHeight));
            }
        }

        private string _columnHeadFinThickness;

        public string ColumnHeadFinThickness
        {
            get { return this._columnHeadFinThickness; }
            set
            {
                this._columnHeadFinThickness = value;
                Notify(nameof(ColumnHeadFinThickness));
            }
        }

        private string _columnHeadAreaOutsideAo;

        public string ColumnHeadAreaOutsideAo
        {
            get { return this._columnHeadAreaOutsideAo; }
            set
            {
                this._columnHeadAreaOutsideAo = value;
                Notify(nameof(ColumnHeadAreaOutsideAo));
            }
        }

        private string _columnHeadAreaInsideAi;

        public string ColumnHeadAreaInsideAi
        {
            get { return this._columnHeadAreaInsideAi; }
            set
            {
                this._columnHeadAreaInsideAi = value;
                Notify(nameof(ColumnHeadAreaInsideAi));
            }
        }

        private string _columnHeadFinSectionId;

        public string ColumnHeadFinSectionId
        {
            get { return this._columnHeadFinSectionId; }
            set
            {
                this._columnHeadFinSectionId = value;
                Notify(nameof(ColumnHeadFinSectionId));
            }
        }

        private string _selectedtubematerial;

        public string Selectedtubematerial
        {
            get { return this._selectedtubematerial; }
            set
            {
                this._selectedtubematerial = value;
                Notify(nameof(Selectedtubematerial));
            }
        }





        /// <summary>
        /// Rewrites all ten headers, and each one raises its own notification. The fins header uses
        /// the per-unit word, the two area headers use the area suffix, and all the others use the
        /// length suffix.
        /// </summary>
        private void SetColumnHeader()
        {
            this.ColumnHeadTubeOD = "Tube OD" + this.LengthUnitString;
            this.ColumnHeadWallThickness = "Wall Thickness" + this.LengthUnitString;
            this.ColumnHeadFinsPer = "Fins per" + this.FinsPerUnitString;
            this.ColumnHeadThickUnderFins = "Thick. Under Fins" + this.LengthUnitString;
            this.ColumnHeadRootDiameter = "Root Diameter" + this.LengthUnitString;
            this.ColumnHeadFinHeight = "Fin Height" + this.LengthUnitString;
            this.ColumnHeadFinThickness = "Fin Thickness" + this.LengthUnitString;
            this.ColumnHeadAreaOutsideAo = "Area Outside Ao" + this.AreaUnitString;
            this.ColumnHeadAreaInsideAi = "Area Inside Ai" + this.AreaUnitString;
            this.ColumnHeadFinSectionId = "Fin Section ID" + this.LengthUnitString;
        }
    }
    #endregion Unit Properties
}
