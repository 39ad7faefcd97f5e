using BelneLia.EDR.Infrastructure.BasicDataTypes;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using BelneLia.EDR.Components.Configuration;
using ATVInterfacesVB;

namespace BelneLia.EDR.Components.UtilityForms.TeamsCustMat
{
    /// <summary>
    /// This is the ViewModel class for the frmTeamsCustMat form
    /// </summary>
    public class frmTeamsCustMatViewModel
    {
        #region "Frm Label Key"

        #region "fix strings"
        /// <summary>
        /// The label key for the utility user form
        /// </summary>
        public static readonly string LabelKeyAppName = "Other";
        #endregion "fix strings"
        /// <summary>
        /// The label key of utility user form caption
        /// </summary>
        public static readonly string LabelTeamsCustMat = "MaterialSpec";
        /// <summary>
        /// The label key of the tube label
        /// </summary>
        public static readonly string LabelTube = "Tube";

        /// <summary>
        /// The label key of utility user form Ok button caption 
        /// </summary>
        public static readonly string LabelOK = "OK";

        /// <summary>
        /// The label key of utility user form Cancel button caption 
        /// </summary>
        public static readonly string LabelCancel = "Cancel";

        #endregion

        #region Properties

        /// <summary>
        /// The caption of utility user form 
        /// </summary>
        public string TeamsCustMatCaption { get; set; }

        /// <summary>
        /// The caption of Material Number Group Box
        /// </summary>
        public string CaptionMaterialNumber { get; set; }

        /// <summary>
        /// Material Number Label
        /// </summary>
        public string LabelMaterialNumber { get; set; }

        /// <summary>
        /// Material Cost Label
        /// </summary>
        public string LabelMaterialCost { get; set; }

        /// <summary>
        /// Material Density Label
        /// </summary>
        public string LabelMaterialDensity { get; set; }

        /// <summary>
        /// Ok button caption
        /// </summary>
        public string BtnOKCaption { get; set; }

        /// <summary>
        /// Cancel button caption
        /// </summary>
        public string BtnCancelCaption { get; set; }

        /// <summary>
        /// Caption of Show Spec Material checkbox
        /// </summary>
        public string CaptionShowSpecCustMat { get; set; }

        /// <summary>
        /// The backing field is written through the property setter in the constructor, so it
        /// matches the stored configuration value.
        /// </summary>
        private bool _ShowSpecCustMat = false;
        /// <summary>
        /// True/False to show Spec Cust Mat Window or not
        /// </summary>
        public bool ShowSpecCustMat
        {
            get
            {
                return _ShowSpecCustMat;
            }
            set
            {
                _ShowSpecCustMat = value;
                //save settings to EdrConfig.xml
                ConfigHelper.GetConfigHeper().SettingsSection.Settings.ShowSpecCustMat = (ShowSpecCustMat ? 1 : 0);
            }
        }

        #endregion Properties

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pApp">IATVApp instance</param>
        public frmTeamsCustMatViewModel(IATVApp pApp)
        {
            //Clean viewModel Cache first
            EDREditViewModel.ClearEDREditViewModels(pApp);
            // The cached view models for pApp are cleared first so InitViewModel builds new ones
            // bound to the current scalar values.
            EDRComboBoxViewModel.ClearEDRComboBoxViewModels(pApp);
            //Initilize View model for Edit and ComboBox controls
            InitViewModel(pApp);

            CaptionMaterialNumber = Resources.Localization.UtilityForms.lbl_MaterialNumber;
            CaptionShowSpecCustMat = Resources.Localization.UtilityForms.lbl_ShowSpecCustMat;
            // The buttons get the label keys themselves ("OK", "Cancel") as captions until
            // GetTeamsMatSpec sets the looked-up translations.
            BtnOKCaption = LabelOK;
            BtnCancelCaption = LabelCancel;

            // Any nonzero stored value counts as true.
            ShowSpecCustMat = (ConfigHelper.GetConfigHeper().SettingsSection.Settings.ShowSpecCustMat == 0 ? false : true);
        }
        #endregion Constructor

        #region "Edit box and Dropdown box"
        /// <summary>
        /// the edit box viewmodel bind to Variable tMatName
        /// </summary>
        public EDREditViewModel tMatName { get; private set; }

        /// <summary>
        /// the combo box viewmodel bind to Variable tMatType
        /// </summary>
        public EDRComboBoxViewModel tMatType { get; private set; }
		
        /// <summary>
        /// the combo box viewmodel bind to Variable tMatClass
        /// </summary>
        public EDRComboBoxViewModel tMatClass { get; private set; }

        /// <summary>
        /// the combo box viewmodel bind to Variable tMatChart
        /// </summary>
        public EDRComboBoxViewModel tMatChart { get; private set; }
		
        /// <summary>
        /// the edit box viewmodel bind to Variable tMatCost
        /// </summary>
        public EDREditViewModel tMatCost { get; private set; }
		
        /// <summary>
        /// the edit box viewmodel bind to Variable tMatDen
        /// </summary>
        public EDREditViewModel tMatDen { get; private set; }
		
        #endregion "Edit box and Dropdown box"

        /// <summary>
        /// Initializes the viewmodels for Edit and ComboBox controls
        /// </summary>
        private void InitViewModel(IATVApp pApp)
        {
            // Each control is bound in its own try so one missing variable leaves only that
            // property null and the rest still get bound.
            try
            {
                EDRPropertyBag ebvariable = new EDRPropertyBag();
                // The "Variable" property names the utility scalar the control binds to and must
                // match the names GetTeamsMatSpec writes.
                ebvariable.WriteProperty("Variable", "tMatName");
                tMatName = EDREditViewModel.GetEDREditViewModel(pApp, ebvariable);
            }
            catch { }
            try
            {
                EDRPropertyBag cbvariable = new EDRPropertyBag();
                cbvariable.WriteProperty("Variable", "tMatType");
                tMatType = EDRComboBoxViewModel.GetEDRComboBoxViewModel(pApp, cbvariable);
            }
            catch { }
            try
            {
                EDRPropertyBag cbvariable = new EDRPropertyBag();
                cbvariable.WriteProperty("Variable", "tMatClass");
                tMatClass = EDRComboBoxViewModel.GetEDRComboBoxViewModel(pApp, cbvariable);
            }
            catch { }
            try
            {
                EDRPropertyBag cbvariable = new EDRPropertyBag();
                cbvariable.WriteProperty("Variable", "tMatChart");
                tMatChart = EDRComboBoxViewModel.GetEDRComboBoxViewModel(pApp, cbvariable);
            }
            catch { }
            try
            {
                EDRPropertyBag ebvariable = new EDRPropertyBag();
                ebvariable.WriteProperty("Variable", "tMatCost");
                tMatCost = EDREditViewModel.GetEDREditViewModel(pApp, ebvariable);
            }
            catch { }
            try
            {
                EDRPropertyBag ebvariable = new EDRPropertyBag();
                ebvariable.WriteProperty("Variable", "tMatDen");
                tMatDen = EDREditViewModel.GetEDREditViewModel(pApp, ebvariable);
            }
            catch { }
        }
    }
}
