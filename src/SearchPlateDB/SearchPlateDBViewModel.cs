/*
 * Backs the plate databank dialog: it loads captions and the manufacturer list at construction and
 * keeps one SearchPlateDBResult whose change notices drive the lookups. A new Result.Manufacturer
 * makes PlateDB refill the plate list and select its first entry. A new Result.Plate makes PlateDB
 * fill the plate's data and angles, after which this class picks the starting chevron angles.
 * Manufacturer and plate choices are carried by the Result properties, while the index properties
 * only hold selection positions and start at -1 for none. A view model built with a null model
 * stays empty.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using BelneLia.EDR.Components.UtilityForms.Base;

namespace BelneLia.EDR.Components.UtilityForms.SearchPlateDB
{
    public class SearchPlateDBViewModel : NotifiableBase
    {
        #region Private members
        private readonly PlateDB _Model;
        private string _OKCaption;
        private string _CancelCaption;
        /// <summary>
        /// Captions start as the English defaults from PlateDB; only the OK and Cancel captions are
        /// replaced with looked-up labels.
        /// </summary>
        private string _PlateDatabankCaption = PlateDB.DefCaption_PlateDatabank;
        private string _ManufacturerCaption = PlateDB.DefCaption_Manufacturer;
        private string _PlateCaption = PlateDB.DefCaption_Plate;
        private string _ChevronAngleCaption = PlateDB.DefCaption_ChevronAngle;
        private string _OtherAngleCaption = PlateDB.DefCaption_OtherAngle;
        private string _HorizontalDistanceCaption = PlateDB.DefCaption_HorizontalDistance;
        private string _VerticalDistanceCaption = PlateDB.DefCaption_VerticalDistance;
        private string _PlateThicknessCaption = PlateDB.DefCaption_PlateThickness;
        private string _CompPitchCaption = PlateDB.DefCaption_CompPitch;
        private string _PortDiameterCaption = PlateDB.DefCaption_PortDiameter;
        private string _FlowWidthCaption = PlateDB.DefCaption_FlowWidth;
        private string _PlateAreaCaption = PlateDB.DefCaption_PlateArea;
        private string _NoPlatesAreaCaption = PlateDB.DefCaption_NoPlatesArea;

        private readonly ObservableCollection<string> _Manufacturers = new ObservableCollection<string>();
        /// <summary>
        /// -1 marks no selection; Result_PropertyChanged ignores every notice while it is negative.
        /// </summary>
        private int _ManufacturerIndex = -1;

        private readonly ObservableCollection<string> _Plates = new ObservableCollection<string>();
        private int _PlateIndex = -1;

        private readonly SearchPlateDBResult _Result = new SearchPlateDBResult();

        private int _ChevronAngleIndex = -1;
        private int _OtherChevronAngleIndex = -1;
        #endregion

        #region Constructor
        public SearchPlateDBViewModel(PlateDB model)
        {
            // A null model returns before any setup, leaving the lists empty and Result unwatched.
            if (model == null)
                return;
            _Model = model; 
            LoadLanguage();

            // This subscription is what links Result to the model; without it, choosing a
            // manufacturer or plate would load nothing.
            _Result.PropertyChanged += Result_PropertyChanged;
            _Model.FillManufacturers(_Manufacturers);

            if (_Manufacturers.Count > 0)
            {
                // Setting the index raises only ManufacturerIndex; plates load once
                // Result.Manufacturer changes, which this class does not assign itself.
                ManufacturerIndex = 0;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// GetLabel returns an empty string when the model has no service, so these two captions
        /// can end up blank.
        /// </summary>
        public void LoadLanguage()
        {
            OKCaption = _Model.GetLabel(PlateDB.LabelKey_OK);
            CancelCaption = _Model.GetLabel(PlateDB.LabelKey_Cancel);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Runs on every Result notice but acts only on Manufacturer and Plate; the angle
        /// assignments below raise ChevronAngle and OtherChevronAngle notices that re-enter here
        /// and match no case.
        /// </summary>
        private void Result_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_ManufacturerIndex < 0 || _Model == null)
                return;
            // The id is derived from the list position, e.g. index 0 gives 1; FillResult uses it
            // only to reject values below 1, so any selected manufacturer passes.
            var manufacturerId = _ManufacturerIndex + 1;//index = manufacturerid - 1
            var isuser = false;
            switch (e.PropertyName)
            {
                case "Manufacturer":
                    _Model.FillPlates(Result.Manufacturer, _Plates);
                    if (_Plates.Count > 0)
                    {
                        // Setting PlateIndex only raises its own notice; plate data loads when
                        // Result.Plate changes.
                        PlateIndex = 0;
                               
                    }
                    break;
                case "Plate":
                    // FillResult reports through isuser whether the plate came from the user
                    // databank, which decides how the angles are split below.
                    _Model.FillResult(manufacturerId, _Result.Plate, _Result, ref isuser);
                    if (isuser==false)
                    {
                        // Default plates keep every angle in both lists, and both selections start
                        // on the first angle.
                        if (_Result.Angles.Count > 0)
                        {
                            _Result.ChevronAngle = _Result.Angles[0];
                            _Result.OtherChevronAngle = _Result.Angles[0];
                        }
                    }
                    else
                    {
                        // A user plate stores its two angles as a pair, e.g. "*30" and "*60": the
                        // first becomes ChevronAngle and the second OtherChevronAngle, Angles is
                        // cut to "*30" and otherangles holds only "*60". With one angle, both
                        // selections and otherangles take it; with none or more than two, the
                        // chevron angles keep their previous values.
                        if (_Result.Angles.Count == 2)
                        {
                            _Result.ChevronAngle = _Result.Angles[0];
                            _Result.OtherChevronAngle = _Result.Angles[1];
                            _Result.Angles.RemoveAt(1);
                            _Result.otherangles.Clear();
                            _Result.otherangles.Add(_Result.OtherChevronAngle);
                        }
                        else if (_Result.Angles.Count == 1)
                        {
                            _Result.ChevronAngle = _Result.Angles[0];
                            _Result.OtherChevronAngle = _Result.Angles[0];
                            _Result.otherangles.Clear();
                            _Result.otherangles.Add(_Result.ChevronAngle);
                        }
                    }
                        break;
            }
        }
        #endregion

        #region Public properties
        public string PlateDatabankCaption
        {
            get { return _PlateDatabankCaption; }
            set
            {
                _PlateDatabankCaption = value;
                Notify("PlateDatabankCaption");
            }
        }

        public string OKCaption
        {
            get { return _OKCaption; }
            set
            {
                _OKCaption = value;
                Notify("OKCaption");
            }
        }

        public string CancelCaption
        {
            get { return _CancelCaption; }
            set
            {
                _CancelCaption = value;
                Notify("CancelCaption");
            }
        }

        public string ManufacturerCaption
        {
            get { return _ManufacturerCaption; }
            set
            {
                _ManufacturerCaption = value;
                Notify("ManufacturerCaption");
            }
        }

        public string PlateCaption
        {
            get { return _PlateCaption; }
            set
            {
                _PlateCaption = value;
                Notify("PlateCaption");
            }
        }

        public string ChevronAngleCaption
        {
            get { return _ChevronAngleCaption; }
            set
            {
                _ChevronAngleCaption = value;
                Notify("ChevronAngleCaption");
            }
        }

        public string OtherAngleCaption
        {
            get { return _OtherAngleCaption; }
            set
            {
                _OtherAngleCaption = value;
                Notify("OtherAngleCaption");
            }
        }

        public string HorizontalDistanceCaption
        {
            get { return _HorizontalDistanceCaption; }
            set
            {
                _HorizontalDistanceCaption = value;
                Notify("HorizontalDistanceCaption");
            }
        }

        public string VerticalDistanceCaption
        {
            get { return _VerticalDistanceCaption; }
            set
            {
                _VerticalDistanceCaption = value;
                Notify("VerticalDistanceCaption");
            }
        }

        public string PlateThicknessCaption
        {
            get { return _PlateThicknessCaption; }
            set
            {
                _PlateThicknessCaption = value;
                Notify("PlateThicknessCaption");
            }
        }

        public string CompPitchCaption
        {
            get { return _CompPitchCaption; }
            set
            {
                _CompPitchCaption = value;
                Notify("CompPitchCaption");
            }
        }

        public string PortDiameterCaption
        {
            get { return _PortDiameterCaption; }
            set
            {
                _PortDiameterCaption = value;
                Notify("PortDiameterCaption");
            }
        }

        public string FlowWidthCaption
        {
            get { return _FlowWidthCaption; }
            set
            {
                _FlowWidthCaption = value;
                Notify("FlowWidthCaption");
            }
        }

        public string PlateAreaCaption
        {
            get { return _PlateAreaCaption; }
            set
            {
                _PlateAreaCaption = value;
                Notify("PlateAreaCaption");
            }
        }

        public string NoPlatesAreaCaption
        {
            get { return _NoPlatesAreaCaption; }
            set
            {
                _NoPlatesAreaCaption = value;
                Notify("NoPlatesAreaCaption");
            }
        }

        public ObservableCollection<string> Manufacturers
        {
            get { return _Manufacturers; }
        }

        /// <summary>
        /// Holds the list position only; the manufacturer name used for lookups comes from
        /// Result.Manufacturer.
        /// </summary>
        public int ManufacturerIndex
        {
            get { return _ManufacturerIndex; }
            set
            {
                _ManufacturerIndex = value;
                Notify("ManufacturerIndex");
            }
        }

        public ObservableCollection<string> Plates
        {
            get { return _Plates; }
        }

        public int PlateIndex
        {
            get { return _PlateIndex; }
            set
            {
                _PlateIndex = value;
                Notify("PlateIndex");
            }
        }

        public SearchPlateDBResult Result
        {
            get { return _Result; }
        }

        /// <summary>
        /// -1 marks no selection; these two indexes are only stored and notified, not read by the
        /// lookups here.
        /// </summary>
        public int ChevronAngleIndex
        {
            get { return _ChevronAngleIndex; }
            set
            {
                _ChevronAngleIndex = value;
                Notify("ChevronAngleIndex");
            }
        }

        public int OtherChevronAngleIndex
        {
            get { return _OtherChevronAngleIndex; }
            set
            {
                _OtherChevronAngleIndex = value;
                Notify("OtherChevronAngleIndex");
            }
        }
        #endregion
    }
}
