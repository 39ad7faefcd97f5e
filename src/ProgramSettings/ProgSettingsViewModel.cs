using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.ExcelSheet;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Components.XmlManager;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Infrastructure.BasicDataTypes;
using BelneLia.EDR.Infrastructure.CommonTools;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using BelneLia.EDR.Infrastructure.ErrorReporter;
using BelneLia.EDR.Infrastructure.ErrorReporter.UserControls;
using BelneLia.EDR.Infrastructure.Tools;
using BelneLia.EDR.Resources;
using Localization = BelneLia.EDR.Resources.Localization;
using BelneLia.EDR.Utilities;
using ATVInterfacesVB;
using Microsoft.Win32;
using WF = System.Windows.Forms;
using WFD = System.Drawing;
using DBManager = DatabaseManager;

namespace BelneLia.EDR.Components.UtilityForms.ProgramSettings
{
    /// <summary>
    /// Program Settings View Model
    /// </summary>
    public class ProgSettingsViewModel : ModelBase, INotifyPropertyChanged
    {
        #region Definitions

        /// <summary>
        /// Program Settings RSS Feed Model
        /// </summary>
        public class RSSFeed : INotifyPropertyChanged
        {
            /// <summary>
            /// Property Name
            /// </summary>
            private string _name;

            /// <summary>
            /// Gets or sets the Name.
            /// </summary>
            /// <value>The Name.</value>
            public string Name
            {
                get
                {
                    return _name;
                }

                set
                {
                    _name = value;
                    Notify("Name");
                }
            }

            /// <summary>
            /// Property link
            /// </summary>
            private string _link;

            /// <summary>
            /// Gets or sets the link.
            /// </summary>
            /// <value>The link.</value>
            public string Link
            {
                get
                {
                    return _link;
                }

                set
                {
                    _link = value;
                    Notify("Link");
                }
            }

            /// <summary>
            /// The event for property changes
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The notify function to update UI when property changes
            /// </summary>
            /// <param name="propName">Change property name</param>
            protected void Notify(string propName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            }
        }

        private static readonly string LableKeyAppName = "Other";                       // APP Name for language package
        private static readonly string DefaultFont = "Arial";                            // default font
        private static readonly string ProgFile = "G_PROFIL.PDA";                    // The name of the Miscellaneous Customization File
        private static readonly string CompFile = "G_COMPNA.PDA";                      // The name of the Drawing Customization File

        private static string DefaultCustomizedDBFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal),
            string.Format("{0} {1}", "BelneLia\\Aspen Exchanger Design and Rating", EDRVersionInfo.VisibleVersionName)); // Windows Default - My Documents\BelneLia\Aspen Exchanger Design and Rating V12

        private static readonly double MaxTempDiskSpace = 1e300;        // maximum disk space for temporary files
        private static readonly double DefaultDiskSpace = 10.0;         // Default disk space for temporary files

        private static readonly int MaxDiagnosisLevel = 9;              // max diagnosis level UFM102958
        private static readonly int MinDiagnosisLevel = 1;              // min diagnosis level UFM102958

        private static readonly int MaxAutoSave = 30;                   // max minutes for auto save
        private static readonly int MinAutoSave = 0;                    // min minutes for auto save
        private static readonly int DefaultAutoSave = 0;                // default auto save time

        #endregion

        #region label keys

        private static readonly string LabelKeyProgramSettings = "ProgramSettings";                 // label key for Program Settings

        private static readonly string LabelKeyOK = "OK";                                           // label key for OK
        private static readonly string LabelKeyCancel = "Cancel";                                   // label key for Cancel

        private static readonly string LabelKeyStartInFolder = "StartInFolder";                     // label key for Start Programs In Folder

        private static readonly string LabelKeyWindowsDefault = "WindowsDefault";                   // label key for Windows Default
        private static readonly string LabelKeyTheLastFolder = "TheLastFolder";                     // label key for Last Folder

        private static readonly string LabelKeyFileSave = "FileSave";                               // label key for File Save
        private static readonly string LabelKeyAutoSaveEvery = "AutoSaveEvery";                     // label key for AutoSave Every
        private static readonly string LabelKeyMinutes = "Minutes";                                 // label key for Minutes
        private static readonly string LabelKeySaveWhenStarts = "SaveWhenStarts";                   // label key for SaveWhenStarts
        private static readonly string LabelKeyFontForPrintOutput = "FontForPrintOutput";           // label key for Font For Print Output
        private static readonly string LabelKeySample = "Sample";                                   // label key for Sample

        private static readonly string LabelKeyUnitsOfMeasure = "UnitsOfMeasure";                   // label key for Units Of Measure
        private static readonly string LabelKeyDefaultUOM = "DefaultUOM";                           // label key for Default UOM
        private static readonly string LabelKeyImport = "Import";                                   // label key for Import

        private static readonly string LabelKeyInitialImportPropPoints = "InitialImportPropPoints"; // label key for Initial Import Prop Points

        private static readonly string LabelKeyExpandedBrowserView = "ExpandedBrowserView";         // label key for Expanded Browser View

        private static readonly string LabelKeyShowExpandedBrowser = "ShowExpandedBrowser";         // label key for Show Expanded Browser

        private static readonly string LabelKeyExcutionControl = "ExecutionControl";                // label key for Execution Control
        private static readonly string LabelKeyEnableAppExecControl = "EnableAppExecControl";       // label key for Enable Application Execution Control
        private static readonly string LabelKeyCloseStatusWindow = "CloseStatusWindow";             // label key for Close Status Window

        private static readonly string LabelKeyUseSuperscriptedCharacters = "UseSuperscriptedCharacters"; // label key for Use Superscripted Characters
        private static readonly string LabelKeyShowTrailingZeros = "ShowTrailingZeros"; // label key for Show Trailing Zeros
        private static readonly string LabelKeyShowVariableAttributes = "ShowVariableAttributes"; // label key for Show Variable Attributes
        private static readonly string LabelKeyShowDialogueToSelectApplications = "ShowDialogueToSelectApplications";   // label key for Show Application Dialogue

        private static readonly string LabelKeyFirstResultFormDisplayed = "FirstResultFormDisplayed"; // label key for First Result Form Displayed
        private static readonly string LabelRunStateAuto = "RunStateAuto";                            // label key for Show Run Status automatically during Run

        private static readonly string LabelKeyHeadings = "Headings";                               // label key for Headings
        private static readonly string LabelKeyDrawingTitleBlock = "DrawingTitleBlock";             // label key for Drawing Title Block
        private static readonly string LabelKeyCompanyName = "CompanyName";                         // label key for Company Name
        private static readonly string LabelKeySize = "Size";                                       // label key for Size
        private static readonly string LabelKeyCompanyAddress = "CompanyAddress";                   // label key for Company Address + number
        private static readonly string LabelKeyCompanyLogo = "CompanyLogo";                         // label key for Company Logo
        private static readonly string LabelKeyFileName = "FileName";                               // label key for File Name
        private static readonly string LabelKeyNozzleSizeSpec = "NozzleSizeSpec";                   // label key for Noozle Size Spec

        private static readonly string LabelKeyCustomizedDatabaseFolder = "CustomizedDatabaseFolder"; // label key for Customized Database Folder
        private static readonly string LabelKeyCustomizedDatabaseFolderDescript = "CustomizedDatabaseFolderDescript";   // label key for Customized Database Folder Description
        private static readonly string LabelKeyUseDefault = "UseDefault";                               // label key for Use Default
        private static readonly string LabelKeyExcelTemplates = "ExcelTemplates";                       // label key for Excel Templates
        private static readonly string LabelKeyExcelTemplatesDescript = "ExcelTemplatesDescript";       // label key for Excel Templates Description
        private static readonly string LabelKeyApplication = "Application";                             // label key for Application

        private static readonly string LabelKeyCreateLogFile = "CreateLogFile";                     // label key for Create Log File
        private static readonly string LabelKeyDiagnosisLevel = "DiagnosisLevel";                   // label key for Diagnosis Level
        private static readonly string LabelKeyAppendToExistingFile = "AppendToExistingFile";       // label key for Append To Existing File
        private static readonly string LabelKeyExceptionHandle = "ExceptionHandle";                 // label key for Exception Handle
        private static readonly string LabelKeyDividedByZero = "DividedByZero";                     // label key for DividedByZero
        private static readonly string LabelKeyOverflow = "Overflow";                               // label key for Overflow
        private static readonly string LabelKeyInvalidOperation = "InvalidOperation";               // label key for Invalid Operation
        private static readonly string LabelKeyUnderflow = "Underflow";                             // label key for Underflow
        private static readonly string LabelKeyCaptionUserRTF = "CaptionUseRTF";                        // label key for Use RTF
        private static readonly string LabelKeyTeamsReport = "TeamsReport";                         // label key for Teams Report

        private static readonly string LabelKeyDragDropFormat = "DragDropFormat";                   // label key for Drag/Drop Format
        private static readonly string LabelKeyDragDropFormatDescript = "DragDropFormatDescript";   // label key for Drag/Drop Format Description
        private static readonly string LabelKeyValueOnly = "ValueOnly";                             // label key for Value Only
        private static readonly string LabelKeyValueUom = "ValueUom";                               // label key for Value + Uom
        private static readonly string LabelKeyCapValueUom = "CaptionValueUom";                     // label key for Caption + Value + Uom
        private static readonly string LabelKeyUomOnly = "UomOnly";                                 // label key for Uom Only

        private static readonly string LabelKeyTemporaryFiles = "TemporaryFiles";                   // label key for Temporary Files
        private static readonly string LabelKeyTemporaryFilesDescript = "TemporaryFilesDescript";   // label key for Temporary Files Description
        private static readonly string LabelKeyMaxDiskSpaceForTempFile = "MaxDiskSpaceForTempFile"; // label key for Max Disk Space For Temp File 2000[MB]

        #endregion

        #region Properties

        /// <summary>
        /// Property path_CompFile
        /// </summary>
        private string path_CompFile;

        /// <summary>
        /// Property path_ProgFile
        /// </summary>
        private string path_ProgFile;

        #endregion

        #region IATVService

        /// <summary>
        /// Initializes a new instance of the <see cref="BelneLia.EDR.Components.UtilityForms.ProgramSettings.ProgSettingsViewModel"/> class.
        /// </summary>
        /// <param name="service">The service.</param>
        public ProgSettingsViewModel(IATVService service)
        {
            // A null service leaves every property at its field default and every collection null,
            // so the view must not be bound to an instance built this way.
            if (service == null)
            {
                return;
            }

            // Only the "V9" form of the default folder name is changed, to end in "V9.0". Any
            // other suffix is used as built above.
            if (DefaultCustomizedDBFolder.EndsWith("V9"))
            {
                // change "My Documents\BelneLia\Aspen Exchanger Design and Rating V9" to
                // "My Documents\BelneLia\Aspen Exchanger Design and Rating V9.0"
                DefaultCustomizedDBFolder = DefaultCustomizedDBFolder.Replace("V9", "V9.0");
            }

            // Service has to be set before the label and init passes, because both read from it.
            Service = service;

            // Settings are read from the shared config section. OKExecute writes edits back into
            // this same object and saves it, so nothing is persisted until OK.
            SettingsSection = ConfigHelper.GetConfigHeper().SettingsSection;

            // Labels load before Init, so captions exist before any page values are set.
            LoadLanguage();
            Init();
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Unity Application Section that map to Unity config file
        /// </summary>
        private ProgSettingsConfigSection SettingsSection { get; set; }

        #endregion

        #region Init

        /// <summary>
        /// Loads Language.
        /// </summary>
        private void LoadLanguage()
        {
            // Each page's caption keys are looked up in the "Other" label set through GetLabel.
            GetLabelMain();

            GetLabelGeneral();
            GetLabelUIOptions1();
            GetLabelUIOptions2();
            GetLabelHeadingDrawing();
            GetLabelFiles();
            GetLabelExecution();
            GetLabelAdvanced();
        }

        /// <summary>
        /// Initial the tabs header list
        /// </summary>
        private void Init()
        {
            //Tabs header list
            InitTabHeaders();
            //General page
            InitGeneral();
            //UI-Options1 page
            InitUIOptions1();
            //UI-Options2 page
            InitUIOptions2();
            //Heading & Drawing Title Block
            InitHeadingDrawing();
            //Files page
            InitFiles();
            //Execution page
            InitExecution();
            //Advanced page
            InitAdvanced();
            //Start Page
            InitStartPage();
        }

        /// <summary>
        /// Initial the tabs header list
        /// </summary> 
        private void InitTabHeaders()
        {
            // The order of these tab headers must match the page order in the view, since the list
            // index selects the page.
            ListBoxOptions = new List<string>();

            // Add tab menu list from resource file
            ListBoxOptions.Add(Localization.ProgramSettings.tab_General);
            ListBoxOptions.Add(Localization.ProgramSettings.tab_UIOptions1);
            ListBoxOptions.Add(Localization.ProgramSettings.tab_UIOptions2);
            ListBoxOptions.Add(Localization.ProgramSettings.tab_HeadingDrawing);
            ListBoxOptions.Add(Localization.ProgramSettings.tab_Files);
            ListBoxOptions.Add(Localization.ProgramSettings.tab_Execution);
            ListBoxOptions.Add(Localization.ProgramSettings.tab_Advanced);
        }

        #endregion

        #region Main Page

        /// <summary>
        /// Get label for Main Page
        /// </summary>
        private void GetLabelMain()
        {
            WinTitle = GetLabel(LabelKeyProgramSettings);

            BtnOKCaption = GetLabel(LabelKeyOK);
            BtnCancelCaption = GetLabel(LabelKeyCancel);
        }

        /// <summary>
        /// Get Language label by the label key.
        /// </summary>
        /// <param name="labelKey">Label key.</param>
        /// <returns>Label by key</returns>
        private string GetLabel(string labelKey)
        {
            // A null or empty key returns an empty caption without asking the service.
            if (string.IsNullOrEmpty(labelKey))
            {
                return string.Empty;
            }

            // Every caption on this dialog comes from the same app label group, in the service's
            // current language.
            return Service.GetLabel(LableKeyAppName, labelKey, Service.Language);
        }

        #region Win Title

        /// <summary>
        /// Win Title.
        /// </summary>
        private string _WinTitle = string.Empty;

        /// <summary>
        /// Gets or sets the caption of Win Title
        /// </summary>
        /// <value>Win Title.</value>
        public string WinTitle
        {
            get
            {
                return _WinTitle;
            }

            set
            {
                _WinTitle = value;
                Notify("WinTitle");
            }
        }

        /// <summary>
        /// The Caption of the OK button
        /// </summary>
        private string _BtnOKCaption = string.Empty;

        /// <summary>
        /// Gets or sets the caption of the OK button.
        /// </summary>
        /// <value>The caption of the OK button.</value>
        public string BtnOKCaption
        {
            get { return _BtnOKCaption; }
            set
            {
                _BtnOKCaption = value;
                Notify("BtnOKCaption");
            }
        }

        /// <summary>
        /// The Caption of the Cancel button
        /// </summary>
        private string _BtnCancelCaption = string.Empty;

        /// <summary>
        /// Gets or sets the caption of the Cancel button.
        /// </summary>
        /// <value>The caption of the Cancel button.</value>
        public string BtnCancelCaption
        {
            get { return _BtnCancelCaption; }
            set
            {
                _BtnCancelCaption = value;
                Notify("BtnCancelCaption");
            }
        }

        #endregion

        #region ListBoxOptions

        /// <summary>
        /// Gets the tab header list.
        /// </summary>
        /// <value>The tab header list.</value>
        public List<string> ListBoxOptions { get; private set; }

        #endregion

        #region Commands

        /// <summary>
        /// The member for OKCommand property.
        /// </summary>
        private RelayCommand _OKCommand;

        /// <summary>
        /// Gets the OK command.
        /// </summary>
        /// <value>The OK command.</value>
        public ICommand OKCommand
        {
            get
            {
                if (_OKCommand == null)
                {
                    // The command is created lazily and cached, so bindings always receive the
                    // same instance.
                    _OKCommand = new RelayCommand(param => OKExecute());
                }

                return _OKCommand;
            }
        }

        /// <summary>
        /// Execution of OK command
        /// </summary>
        private void OKExecute()
        {
            // General settings
            SaveGeneral();

            // UI-Options1 page
            SaveUIOptions1();

            // UI-Options2 page
            SaveUIOptions2();

            // Heading & Drawing Title Block page
            SaveHeadingDrawing();

            // Files page
            SaveFiles();

            // Execution page
            SaveExecution();

            // Advanced page
            SaveAdvanced();

            // Start Page
            SaveStartPage();

            // Save to config file
            ConfigHelper.GetConfigHeper().Save();
        }

        #endregion
        #endregion

        #region Logo & Clear Logo

        /// <summary>
        /// The member for the LogoCommand property.
        /// </summary>
        private RelayCommand _LogoCommand;

        /// <summary>
        /// Gets the Logo command.
        /// </summary>
        /// <value>The Logo command.</value>
        public ICommand LogoCommand
        {
            get
            {
                if (_LogoCommand == null)
                {
                    _LogoCommand = new RelayCommand(param => LogoExecute());
                }

                return _LogoCommand;
            }
        }

        /// <summary>
        /// Execution of Logo command
        /// </summary>
        private void LogoExecute()
        {
            // Picking a file only sets FileNameText. The settings value is stored when OK runs.
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.Filter = "All Images (*.bmp *.jpg *.gif *.png *.ico *.wmf)|*.bmp*;*.jpg;*.gif;*.png;*.ico;*.wmf|BMP (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|PNG (*.png)|*.png|WMF (*.wmf)|*.wmf";

            if (ofd.ShowDialog() == true)
            {
                string filePath = ofd.FileName;
                // A WMF pick is converted to PNG next to the source, and the PNG path is stored
                // instead.
                if (filePath.EndsWith("wmf", StringComparison.OrdinalIgnoreCase))
                {
                    // The source image is loaded before the target name is derived, so the WMF
                    // itself is never overwritten.
                    System.Drawing.Image img = System.Drawing.Image.FromFile(filePath);

                    // change the format from wmf to png.
                    filePath = filePath.Substring(0, filePath.Length - 3) + "Png";
                    // The last three characters are replaced, so "logo.wmf" becomes "logo.Png".
                    try
                    {
                        // An existing PNG with the derived name is deleted first so the save
                        // replaces it.
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }

                        img.Save(filePath, ImageFormat.Png);
                    }
                    catch
                    {
                        // use temp path.
                        filePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(filePath));
                        // If the source folder can't be written, the PNG goes to the user temp
                        // folder under the same file name, replacing any file already there.
                        File.Delete(filePath);
                        img.Save(filePath, ImageFormat.Png);
                    }

                    img.Dispose();
                }

                FileNameText = filePath;
            }
        }

        /// <summary>
        /// The member for the ClearLogoCommand property.
        /// </summary>
        private RelayCommand _ClearLogoCommand;

        /// <summary>
        /// Gets the Clear Logo command.
        /// </summary>
        /// <value>The Clear Logo command.</value>
        public ICommand ClearLogoCommand
        {
            get
            {
                if (_ClearLogoCommand == null)
                {
                    // Clearing only empties the text. The stored logo changes on OK.
                    _ClearLogoCommand = new RelayCommand(param => FileNameText = string.Empty);
                }

                return _ClearLogoCommand;
            }
        }

        #endregion

        #region Customized Database Folder

        /// <summary>
        /// The member for the DBFolderCommand property.
        /// </summary>
        private RelayCommand _DBFolderCommand;

        /// <summary>
        /// Gets the DBFolder command.
        /// </summary>
        /// <value>The DBFolder command.</value>
        public ICommand DBFolderCommand
        {
            get
            {
                if (_DBFolderCommand == null)
                {
                    _DBFolderCommand = new RelayCommand(param => DBFolderExecute());
                }

                return _DBFolderCommand;
            }
        }

        /// <summary>
        /// Execution of DBFolder command
        /// </summary>
        private void DBFolderExecute()
        {
            WF.FolderBrowserDialog folderBrowserDialog = new WF.FolderBrowserDialog();
            // The user can only pick an existing folder here; new folders can't be created from
            // this dialog.
            folderBrowserDialog.ShowNewFolderButton = false;
            folderBrowserDialog.Description = CaptionCustomizedDatabaseFolder;
            // The browser opens at the folder currently shown.
            folderBrowserDialog.SelectedPath = CustomizedDatabaseFolder;
            if (folderBrowserDialog.ShowDialog() == WF.DialogResult.OK)
            {
                // Assigning this property also writes the registry value right away (see its
                // setter), before OK is pressed.
                CustomizedDatabaseFolder = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// The member for the DBFolderDefaultCommand property.
        /// </summary>
        private RelayCommand _DBFolderDefaultCommand;

        /// <summary>
        /// Gets the DBFolderDefault command.
        /// </summary>
        /// <value>The DBFolderDefault command.</value>
        public ICommand DBFolderDefaultCommand
        {
            get
            {
                if (_DBFolderDefaultCommand == null)
                {
                    _DBFolderDefaultCommand = new RelayCommand(param => DBFolderDefaultExecute());
                }

                return _DBFolderDefaultCommand;
            }
        }

        /// <summary>
        /// Execution of DBFolder Default command
        /// </summary>
        private void DBFolderDefaultExecute()
        {
            // "Use Default" goes through the same setter, so it also writes the registry at once.
            CustomizedDatabaseFolder = DefaultCustomizedDBFolder;
        }

        #endregion

        #region Excel Template Browse & Clear Temporary File

        /// <summary>
        /// The member for the TemplateCommand property.
        /// </summary>
        private RelayCommand _TemplateCommand;

        /// <summary>
        /// Gets the Template command.
        /// </summary>
        /// <value>The Template command.</value>
        public ICommand TemplateCommand
        {
            get
            {
                if (_TemplateCommand == null)
                {
                    _TemplateCommand = new RelayCommand(param => TemplateExecute());
                }

                return _TemplateCommand;
            }
        }

        /// <summary>
        /// Execution of Template command
        /// </summary>
        private void TemplateExecute()
        {
            OpenFileDialog ofd = new OpenFileDialog();

            // The filter lists only the XLT, XLTM and XLS extensions.
            ofd.Filter = "Microsoft Excel Files (*.XLT;*.XLTM;*.XLS)|*.XLT;*.XLTM;*.XLS";
            if (ofd.ShowDialog() == true)
            {
                // The chosen file applies to whichever application row is selected in the template
                // list.
                SelectedApplicationTemplate.FileName = ofd.FileName;
            }
        }

        /// <summary>
        /// The member for the ClearTempFilesCommand property.
        /// </summary>
        private RelayCommand _ClearTempFilesCommand;

        /// <summary>
        /// Gets the ClearTempFiles command.
        /// </summary>
        /// <value>The ClearTempFiles command.</value>
        public ICommand ClearTempFilesCommand
        {
            get
            {
                if (_ClearTempFilesCommand == null)
                {
                    _ClearTempFilesCommand = new RelayCommand(param => ClearTempFilesExecute());
                }

                return _ClearTempFilesCommand;
            }
        }

        /// <summary>
        /// Execution of ClearTempFiles command
        /// </summary>
        private void ClearTempFilesExecute()
        {
            // The service gives the temp folder. If it is empty or missing, there is nothing to
            // clear.
            string tempFolder = Service.GetTempPath() as string;
            if (string.IsNullOrEmpty(tempFolder))
            {
                return;
            }

            if (!Directory.Exists(tempFolder))
            {
                return;
            }

            // The whole folder is deleted and then recreated, rather than emptied file by file, so
            // the path still exists afterwards.
            try
            {
                // delete folder
                Directory.Delete(tempFolder, true);

                // re-create folder
                Directory.CreateDirectory(tempFolder);
            }
            catch (Exception ex)
            {
                // If another program is using them, they can't be deleted. It's OK just to log a message.
                ExceptionHelper.Log(ex, "Aspen EDR", "ClearTempFilesExecute", false);
            }
        }

        #endregion

        #region General

        /// <summary>
        /// Get label for General page.
        /// </summary>
        private void GetLabelGeneral()
        {
            CaptionStartInFolder = GetLabel(LabelKeyStartInFolder);
            CaptionWindowsDefault = GetLabel(LabelKeyWindowsDefault);
            CaptionTheLastFolder = GetLabel(LabelKeyTheLastFolder);

            CaptionFileSave = GetLabel(LabelKeyFileSave);
            CaptionAutoSaveEvery = GetLabel(LabelKeyAutoSaveEvery);
            CaptionMinutes = GetLabel(LabelKeyMinutes);
            CaptionSaveWhenStarts = GetLabel(LabelKeySaveWhenStarts);
            CaptionFontForPrintOutput = GetLabel(LabelKeyFontForPrintOutput);
            CaptionSample = GetLabel(LabelKeySample);

            CaptionUnitsOfMeasure = GetLabel(LabelKeyUnitsOfMeasure);
            CaptionDefaultUOM = GetLabel(LabelKeyDefaultUOM);
            CaptionInitialImportPropPoints = GetLabel(LabelKeyInitialImportPropPoints);
            CaptionImport = GetLabel(LabelKeyImport);
        }

        /// <summary>
        /// Initial General.
        /// </summary>
        private void InitGeneral()
        {
            // Start In Folder
            StartInWindowsDefault = SettingsSection.Settings.StartIn == (int)StartIn.WindowsDefault ? true : false;

            // Auto Save Every
            AutoSaveEvery = Service.AutoSave > 0 ? true : false;

            // The minutes box is empty while auto-save is off. This line runs after AutoSaveEvery
            // is set, so it overwrites the 5 that the AutoSaveEvery setter may put in when it sees
            // an empty box.
            NumMinutes = AutoSaveEvery ? (int?)Service.AutoSave : null;

            // Save When Starts
            SaveWhenStarts = (Service.SaveWhenStarts == 0) ? false : true;

            // If the stored print font is not installed on this machine, Arial is used.
            SelectedFont = new FontFamily(Service.PrintFontName);
            if (!Fonts.SystemFontFamilies.Contains(SelectedFont))
            {
                SelectedFont = new FontFamily(DefaultFont);
            }

            // The order of these units is fixed. Its index is DefaultUnits minus one, so
            // DefaultUnits 1 selects "US" and 2 selects "SI".
            UOMs = new ObservableCollection<string>() { "US", "SI", "Metric", "Set1", "Set2", "Set3" };

            // The service value is 1-based and the list index is 0-based.
            SelectedUOMIndex = Service.DefaultUnits - 1;

            InitialImportPropPoints = SettingsSection.Settings.InitialImportPropPoints;
        }

        /// <summary>
        /// Save General
        /// </summary>
        private void SaveGeneral()
        {
            // Only an enabled interval from 0 to 30 minutes is kept. Anything else, such as 45 or
            // an empty box, is stored as 0, which turns auto-save off.
            if (AutoSaveEvery && NumMinutes != null && NumMinutes >= MinAutoSave && NumMinutes <= MaxAutoSave)
            {
                // The cast is safe because the range check above limits the value to 30.
                Service.AutoSave = (short)NumMinutes;
            }
            else
            {
                Service.AutoSave = (short)DefaultAutoSave;
            }

            // Booleans are stored as 1 or 0 shorts in the service.
            Service.SaveWhenStarts = (short)(SaveWhenStarts ? 1 : 0);

            Service.PrintFontName = SelectedFont.Source;

            // The 0-based list index is converted back to the 1-based units code.
            Service.DefaultUnits = (short)(SelectedUOMIndex + 1);

            // The settings section is filled from the service values just assigned, so both always
            // hold the same auto-save, font and units values.
            SettingsSection.Settings.StartIn = StartInWindowsDefault ? (int)StartIn.WindowsDefault : (int)StartIn.LastFolder;
            SettingsSection.Settings.AutoSave = Service.AutoSave;
            SettingsSection.Settings.SaveWhenStarts = Service.SaveWhenStarts;
            SettingsSection.Settings.PrintFontName = Service.PrintFontName;
            SettingsSection.Settings.DefaultUnits = Service.DefaultUnits;
            SettingsSection.Settings.InitialImportPropPoints = InitialImportPropPoints;
        }

        /// <summary>
        /// The member for the CaptionStartInFolder property.
        /// </summary>
        private string _CaptionStartInFolder;

        public string CaptionStartInFolder
        {
            get { return _CaptionStartInFolder; }
            set
            {
                _CaptionStartInFolder = value;
                Notify("CaptionStartInFolder");
            }
        }

        /// <summary>
        /// The member for the CaptionWindowsDefault property.
        /// </summary>
        private string _CaptionWindowsDefault;

        public string CaptionWindowsDefault
        {
            get { return _CaptionWindowsDefault; }
            set
            {
                _CaptionWindowsDefault = value;
                Notify("CaptionWindowsDefault");
            }
        }

        /// <summary>
        /// The member for the CaptionTheLastFolder property.
        /// </summary>
        private string _CaptionTheLastFolder;

        public string CaptionTheLastFolder
        {
            get { return _CaptionTheLastFolder; }
            set
            {
                _CaptionTheLastFolder = value;
                Notify("CaptionTheLastFolder");
            }
        }

        /// <summary>
        /// The member for the StartInWindowsDefault property.
        /// </summary>
        private bool _StartInWindowsDefault;

        public bool StartInWindowsDefault
        {
            get { return _StartInWindowsDefault; }
            set
            {
                _StartInWindowsDefault = value;
                Notify("StartInWindowsDefault");
            }
        }

        /// <summary>
        /// The member for the CaptionFileSave property.
        /// </summary>
        private string _CaptionFileSave = string.Empty;

        public string CaptionFileSave
        {
            get { return _CaptionFileSave; }
            set
            {
                _CaptionFileSave = value;
                Notify("CaptionFileSave");
            }
        }

        /// <summary>
        /// The member for the CaptionAutoSaveEvery property.
        /// </summary>
        private string _CaptionAutoSaveEvery = string.Empty;

        public string CaptionAutoSaveEvery
        {
            get { return _CaptionAutoSaveEvery; }
            set
            {
                _CaptionAutoSaveEvery = value;
                Notify("CaptionAutoSaveEvery");
            }
        }

        /// <summary>
        /// The member for the AutoSaveEvery property.
        /// </summary>
        private bool _AutoSaveEvery;

        public bool AutoSaveEvery
        {
            get { return _AutoSaveEvery; }
            set
            {
                // set 5 minutes if checked and left empty
                if (!_AutoSaveEvery && value && (_NumMinutes == null || _NumMinutes < 1))
                {
                    NumMinutes = 5;
                }

                // The old flag is compared above before the field is updated here, so this order
                // matters.
                _AutoSaveEvery = value;
                Notify("AutoSaveEvery");
            }
        }

        /// <summary>
        /// The member for the CaptionMinutes property.
        /// </summary>
        private string _CaptionMinutes = string.Empty;

        public string CaptionMinutes
        {
            get { return _CaptionMinutes; }
            set
            {
                _CaptionMinutes = value;
                Notify("CaptionMinutes");
            }
        }

        /// <summary>
        /// The member for the NumMinutes property.
        /// </summary>
        private int? _NumMinutes;

        public int? NumMinutes
        {
            get { return _NumMinutes; }
            set
            {
                _NumMinutes = value;
                Notify("NumMinutes");
            }
        }

        /// <summary>
        /// The member for the CaptionSaveWhenStarts property.
        /// </summary>
        private string _CaptionSaveWhenStarts = string.Empty;

        public string CaptionSaveWhenStarts
        {
            get { return _CaptionSaveWhenStarts; }
            set
            {
                _CaptionSaveWhenStarts = value;
                Notify("CaptionSaveWhenStarts");
            }
        }

        /// <summary>
        /// The member for the SaveWhenStarts property.
        /// </summary>
        private bool _SaveWhenStarts;

        public bool SaveWhenStarts
        {
            get { return _SaveWhenStarts; }
            set
            {
                _SaveWhenStarts = value;
                Notify("SaveWhenStarts");
            }
        }

        /// <summary>
        /// The member for the CaptionFontForPrintOutput property.
        /// </summary>
        private string _CaptionFontForPrintOutput = string.Empty;

        public string CaptionFontForPrintOutput
        {
            get { return _CaptionFontForPrintOutput; }
            set
            {
                _CaptionFontForPrintOutput = value;
                Notify("CaptionFontForPrintOutput");
            }
        }

        /// <summary>
        /// The member for the SelectedFont property.
        /// </summary>
        private FontFamily _SelectedFont;

        public FontFamily SelectedFont
        {
            get { return _SelectedFont; }
            set
            {
                _SelectedFont = value;
                Notify("SelectedFont");
            }
        }

        /// <summary>
        /// The member for the CaptionSample property.
        /// </summary>
        private string _CaptionSample = string.Empty;

        public string CaptionSample
        {
            get { return _CaptionSample; }
            set
            {
                _CaptionSample = value;
                Notify("CaptionSample");
            }
        }

        /// <summary>
        /// The member for the FontSample property.
        /// </summary>
        private string _FontSample = "AaBbCcXxYyZz\r\n0123456789";

        public string FontSample
        {
            get { return _FontSample; }
            set
            {
                _FontSample = value;
                Notify("FontSample");
            }
        }

        /// <summary>
        /// The member for the Fonts property.
        /// </summary>
        private ICollection<FontFamily> _Fontss;

        public ICollection<FontFamily> Fontss
        {
            get
            {
                // The list is rebuilt and sorted by family name on every read, so installed fonts
                // always appear alphabetically.
                _Fontss = Fonts.SystemFontFamilies.ToList().OrderBy(F => F.Source).ToList();
                return _Fontss;
            }
        }

        /// <summary>
        /// The member for the CaptionUnitsOfMeasure property.
        /// </summary>
        private string _CaptionUnitsOfMeasure = string.Empty;

        public string CaptionUnitsOfMeasure
        {
            get { return _CaptionUnitsOfMeasure; }
            set
            {
                _CaptionUnitsOfMeasure = value;
                Notify("CaptionUnitsOfMeasure");
            }
        }

        /// <summary>
        /// The member for the CaptionDefaultUOM property.
        /// </summary>
        private string _CaptionDefaultUOM = string.Empty;

        public string CaptionDefaultUOM
        {
            get { return _CaptionDefaultUOM; }
            set
            {
                _CaptionDefaultUOM = value;
                Notify("CaptionDefaultUOM");
            }
        }

        public ObservableCollection<string> UOMs { get; private set; }

        /// <summary>
        /// The member for the SelectedUOM property.
        /// </summary>
        private int _SelectedUOMIndex;

        public int SelectedUOMIndex
        {
            get { return _SelectedUOMIndex; }
            set
            {
                _SelectedUOMIndex = value;
                Notify("SelectedUOMIndex");
            }
        }

        /// <summary>
        /// The member for the CaptionImport property.
        /// </summary>
        private string _CaptionImport = string.Empty;

        public string CaptionImport
        {
            get { return _CaptionImport; }
            set
            {
                _CaptionImport = value;
                Notify("CaptionImport");
            }
        }

        /// <summary>
        /// The member for the CaptionInitialImportPropPoints property.
        /// </summary>
        private string _CaptionInitialImportPropPoints = string.Empty;

        public string CaptionInitialImportPropPoints
        {
            get { return _CaptionInitialImportPropPoints; }
            set
            {
                _CaptionInitialImportPropPoints = value;
                Notify("CaptionInitialImportPropPoints");
            }
        }

        /// <summary>
        /// The member for the InitialImportPropPoints property.
        /// </summary>
        private int _InitialImportPropPoints;

        public int InitialImportPropPoints
        {
            get { return _InitialImportPropPoints; }
            set
            {
                _InitialImportPropPoints = value;
                Notify("InitialImportPropPoints");
            }
        }
        #endregion

        #region UI-Options1

        /// <summary>
        /// Get label for UI Options1 page.
        /// </summary>
        private void GetLabelUIOptions1()
        {
            CaptionExpandedBrowserView = GetLabel(LabelKeyExpandedBrowserView);
            CaptionShowExpandedBrowser = GetLabel(LabelKeyShowExpandedBrowser);

            CaptionExcutionControl = GetLabel(LabelKeyExcutionControl);
            CaptionEnableAppExecControl = GetLabel(LabelKeyEnableAppExecControl);
            CaptionCloseStatusWindow = GetLabel(LabelKeyCloseStatusWindow);

            CaptionUseSuperscriptedCharacters = GetLabel(LabelKeyUseSuperscriptedCharacters);
            CaptionShowVariableAttributes = GetLabel(LabelKeyShowVariableAttributes);
            CaptionShowDialogueToSelectApplications = GetLabel(LabelKeyShowDialogueToSelectApplications);
            // This caption comes from the localized resources, not from the service label table.
            CaptionShowSpecCustMat = Localization.UtilityForms.lbl_ShowSpecCustMat;

            CaptionShowTrailingZeros = GetLabel(LabelKeyShowTrailingZeros);
        }

        /// <summary>
        /// Initial the UI Options1 page
        /// </summary>
        private void InitUIOptions1()
        {
            // initialize properties from service config or settings config
            ShowExpandedBrowser = Service.ExpandedBrowser;
            // Numeric service and config flags are read as true for any non-zero value.
            EnableAppExecControl = Service.ExecutionControl == 0 ? false : true;
            // Close-status, superscript, dialogue, spec-material and trailing-zero options live
            // only in the config section, not in the service.
            CloseStatusWindow = SettingsSection.Settings.CloseStatusForm == 0 ? false : true;
            ShowVariableAttributes = Service.ShowVarAttributes == 0 ? false : true;
            UseSuperscriptedCharacters = SettingsSection.Settings.UseSuperscriptedCharacters == 0 ? false : true;
            ShowDialogueToSelectApplications = SettingsSection.Settings.ShowDialogueToSelectApplications == 0 ? false : true;
            ShowSpecCustMat = SettingsSection.Settings.ShowSpecCustMat == 0 ? false : true;
            ShowTrailingZeros = SettingsSection.Settings.ShowTrailingZeros == 0 ? false : true;
        }

        /// <summary>
        /// Save UI-Options1 Page
        /// </summary>
        private void SaveUIOptions1()
        {
            // set properties for service
            Service.ExpandedBrowser = ShowExpandedBrowser;
            Service.ExecutionControl = (short)(EnableAppExecControl ? 1 : 0);
            Service.ShowVarAttributes = (short)(ShowVariableAttributes ? 1 : 0);

            // set properties for config file
            SettingsSection.Settings.ExpandedBrowser = Service.ExpandedBrowser ? 1 : 0;
            SettingsSection.Settings.ExecutionControl = Service.ExecutionControl;
            // Options that only exist in config are written straight from the view-model flags.
            SettingsSection.Settings.CloseStatusForm = CloseStatusWindow ? 1 : 0;
            SettingsSection.Settings.UseSuperscriptedCharacters = UseSuperscriptedCharacters ? 1 : 0;
            SettingsSection.Settings.ShowVariableAttributes = Service.ShowVarAttributes;
            SettingsSection.Settings.ShowDialogueToSelectApplications = ShowDialogueToSelectApplications ? 1 : 0;
            SettingsSection.Settings.ShowSpecCustMat = ShowSpecCustMat ? 1 : 0;
            SettingsSection.Settings.ShowTrailingZeros = ShowTrailingZeros ? 1 : 0;
        }

        /// <summary>
        /// The member for the CaptionExpandedBrowserView property.
        /// </summary>
        private string _CaptionExpandedBrowserView;

        public string CaptionExpandedBrowserView
        {
            get { return _CaptionExpandedBrowserView; }
            set
            {
                _CaptionExpandedBrowserView = value;
                Notify("CaptionExpandedBrowserView");
            }
        }

        /// <summary>
        /// The member for the CaptionShowExpandedBrowser property.
        /// </summary>
        private string _CaptionShowExpandedBrowser;

        public string CaptionShowExpandedBrowser
        {
            get { return _CaptionShowExpandedBrowser; }
            set
            {
                _CaptionShowExpandedBrowser = value;
                Notify("CaptionShowExpandedBrowser");
            }
        }

        /// <summary>
        /// The member for the ShowExpandedBrowser property.
        /// </summary>
        private bool _ShowExpandedBrowser;

        public bool ShowExpandedBrowser
        {
            get { return _ShowExpandedBrowser; }
            set
            {
                _ShowExpandedBrowser = value;
                Notify("ShowExpandedBrowser");
            }
        }

        /// <summary>
        /// The member for the CaptionExcutionControl property.
        /// </summary>
        private string _CaptionExcutionControl;

        public string CaptionExcutionControl
        {
            get { return _CaptionExcutionControl; }
            set
            {
                _CaptionExcutionControl = value;
                Notify("CaptionExcutionControl");
            }
        }

        /// <summary>
        /// The member for the CaptionEnableAppExecControl property.
        /// </summary>
        private string _CaptionEnableAppExecControl;

        public string CaptionEnableAppExecControl
        {
            get { return _CaptionEnableAppExecControl; }
            set
            {
                _CaptionEnableAppExecControl = value;
                Notify("CaptionEnableAppExecControl");
            }
        }

        /// <summary>
        /// The member for the EnableAppExecControl property.
        /// </summary>
        private bool _EnableAppExecControl;

        public bool EnableAppExecControl
        {
            get { return _EnableAppExecControl; }
            set
            {
                _EnableAppExecControl = value;
                Notify("EnableAppExecControl");
            }
        }

        /// <summary>
        /// The member for the CaptionCloseStatusWindow property.
        /// </summary>
        private string _CaptionCloseStatusWindow;

        public string CaptionCloseStatusWindow
        {
            get { return _CaptionCloseStatusWindow; }
            set
            {
                _CaptionCloseStatusWindow = value;
                Notify("CaptionCloseStatusWindow");
            }
        }

        /// <summary>
        /// The member for the CloseStatusWindow property.
        /// </summary>
        private bool _CloseStatusWindow;

        public bool CloseStatusWindow
        {
            get { return _CloseStatusWindow; }
            set
            {
                _CloseStatusWindow = value;
                Notify("CloseStatusWindow");
            }
        }

        /// <summary>
        /// The member for the CaptionUseSuperscriptedCharacters property.
        /// </summary>
        private string _CaptionUseSuperscriptedCharacters;

        public string CaptionUseSuperscriptedCharacters
        {
            get { return _CaptionUseSuperscriptedCharacters; }
            set
            {
                _CaptionUseSuperscriptedCharacters = value;
                Notify("CaptionUseSuperscriptedCharacters");
            }
        }

        /// <summary>
        /// The member for the UseSuperscriptedCharacters property.
        /// </summary>
        private bool _UseSuperscriptedCharacters;

        public bool UseSuperscriptedCharacters
        {
            get { return _UseSuperscriptedCharacters; }
            set
            {
                _UseSuperscriptedCharacters = value;
                Notify("UseSuperscriptedCharacters");
            }
        }

        /// <summary>
        /// The member for the CaptionShowTrailingZeros property.
        /// </summary>
        private string _CaptionShowTrailingZeros;

        public string CaptionShowTrailingZeros
        {
            get { return _CaptionShowTrailingZeros; }
            set
            {
                _CaptionShowTrailingZeros = value;
                Notify("CaptionShowTrailingZeros");
            }
        }

        /// <summary>
        /// The member for the ShowTrailingZeros property.
        /// </summary>
        private bool _ShowTrailingZeros;

        public bool ShowTrailingZeros
        {
            get { return _ShowTrailingZeros; }
            set
            {
                _ShowTrailingZeros = value;
                Notify("ShowTrailingZeros");
            }
        }

        /// <summary>
        /// The member for the CaptionShowVariableAttributes property.
        /// </summary>
        private string _CaptionShowVariableAttributes;

        public string CaptionShowVariableAttributes
        {
            get { return _CaptionShowVariableAttributes; }
            set
            {
                _CaptionShowVariableAttributes = value;
                Notify("CaptionShowVariableAttributes");
            }
        }

        /// <summary>
        /// The member for the ShowVariableAttributes property.
        /// </summary>
        private bool _ShowVariableAttributes;

        public bool ShowVariableAttributes
        {
            get { return _ShowVariableAttributes; }
            set
            {
                _ShowVariableAttributes = value;
                Notify("ShowVariableAttributes");
            }
        }

        /// <summary>
        /// The member for the CaptionShowDialogueToSelectApplications property.
        /// </summary>
        private string _CaptionShowDialogueToSelectApplications;

        public string CaptionShowDialogueToSelectApplications
        {
            get { return _CaptionShowDialogueToSelectApplications; }
            set
            {
                _CaptionShowDialogueToSelectApplications = value;
                Notify("CaptionShowDialogueToSelectApplications");
            }
        }

        /// <summary>
        /// The member for the ShowDialogueToSelectApplications property.
        /// </summary>
        private bool _ShowDialogueToSelectApplications;

        public bool ShowDialogueToSelectApplications
        {
            get { return _ShowDialogueToSelectApplications; }
            set
            {
                _ShowDialogueToSelectApplications = value;
                Notify("ShowDialogueToSelectApplications");
            }
        }

        /// <summary>
        /// The member for the CaptionShowSpecCustMat property.
        /// </summary>
        private string _CaptionShowSpecCustMat;

        public string CaptionShowSpecCustMat
        {
            get { return _CaptionShowSpecCustMat; }
            set
            {
                _CaptionShowSpecCustMat = value;
                Notify("CaptionShowSpecCustMat");
            }
        }

        /// <summary>
        /// The member for the ShowSpecCustMat property.
        /// </summary>
        private bool _ShowSpecCustMat;

        public bool ShowSpecCustMat
        {
            get { return _ShowSpecCustMat; }
            set
            {
                _ShowSpecCustMat = value;
                Notify("ShowSpecCustMat");
            }
        }

        #endregion

        #region UI-Options2

        /// <summary>
        /// the member for Result Form After Run selection
        /// </summary>
        private string _CaptionFirstResultFormDisplayed;

        /// <summary>
        /// Whether there is result forms
        /// </summary>
        private ObservableCollection<string> _TascResultForms;

        /// <summary>
        /// the index for Tasc Result Form selection
        /// </summary>
        private int _SelectedTascResultFormIndex;

        /// <summary>
        /// the member for Tasc Result Form selection
        /// </summary>
        private string _CaptionShellTube = "Shell & Tube";

        /// <summary>
        /// Whether there is Tasc Result Form
        /// </summary>
        private bool _TascFormVisible;

        /// <summary>
        /// the member for Mech Result Form selection
        /// </summary>
        private string _CaptionShellTubeMech = "Shell & Tube Mech";

        /// <summary>
        /// Whether there is Teams result forms
        /// </summary>
        private ObservableCollection<string> _TeamsResultForms;

        /// <summary>
        /// the index for Teams Result Form selection
        /// </summary>
        private int _SelectedTeamsResultFormIndex;

        /// <summary>
        /// Whether there is Teams Result Form
        /// </summary>
        private bool _TeamsFormVisible;

        /// <summary>
        /// the member for Air Cooled Result Form selection
        /// </summary>
        private string _CaptionAirCooled = "Air Cooled";

        /// <summary>
        /// Whether there is Air Cooled result forms
        /// </summary>
        private ObservableCollection<string> _AirCooledResultForms;

        /// <summary>
        /// the index for Air Cooled Result Form selection
        /// </summary>
        private int _SelectedAirCooledResultFormIndex;

        /// <summary>
        /// Whether there is Air Cooled Result Forms
        /// </summary>
        private bool _AirCooledFormVisible;

        /// <summary>
        /// the member for Fired Heater Result Form selection
        /// </summary>
        private string _CaptionFiredHeater = "Fired Heater";

        /// <summary>
        /// Whether there is Fired Heater result forms
        /// </summary>
        private ObservableCollection<string> _FiredHeaterResultForms;

        /// <summary>
        /// the index for Fired Heater Result Form selection
        /// </summary>
        private int _SelectedFiredHeaterResultFormIndex;

        /// <summary>
        /// Whether there is Fired Heater Result Form
        /// </summary>
        private bool _FiredHeaterFormVisible;

        /// <summary>
        /// the member for plate Result Form selection
        /// </summary>
        private string _CaptionPlate = "Plate";

        /// <summary>
        /// Whether there is plate result forms
        /// </summary>
        private ObservableCollection<string> _PlateResultForms;

        /// <summary>
        /// the index for plate Result Form selection
        /// </summary>
        private int _SelectedPlateResultFormIndex;

        /// <summary>
        /// Whether there is plate Result Forms
        /// </summary>
        private bool _PlateFormVisible;

        /// <summary>
        /// the member for plateFin Result Form selection
        /// </summary>
        private string _CaptionPlateFin = "PlateFin";

        /// <summary>
        /// Whether there is plateFin result forms
        /// </summary>
        private ObservableCollection<string> _PlateFinResultForms;

        /// <summary>
        /// the index for plateFin Result Form selection
        /// </summary>
        private int _SelectedPlateFinResultFormIndex;

        /// <summary>
        /// Whether there is PlateFin Result Forms
        /// </summary>
        private bool _PlateFinFormVisible;

        /// <summary>
        /// the member for CoilWound Result Form selection
        /// </summary>
        private string _CaptionCoilWound = "CoilWound";

        /// <summary>
        /// Whether there is CoilWound result forms
        /// </summary>
        private ObservableCollection<string> _CoilWoundResultForms;

        /// <summary>
        /// the index for CoilWound Result Form selection
        /// </summary>
        private int _SelectedCoilWoundResultFormIndex;

        /// <summary>
        /// Whether there is CoilWound Result Forms
        /// </summary>
        private bool _CoilWoundFormVisible;

        /// <summary>
        /// the member for check run state automatically
        /// </summary>
        private string _CaptionRunStateAuto;

        /// <summary>
        /// Whether check run state automatically
        /// </summary>
        private bool _IsRunStateAuto;

        /// <summary>
        /// the member for default message view
        /// </summary>
        private string _CaptionDefaultMessageView = "Message group shown after Run";

        /// <summary>
        /// the member for default message view
        /// </summary>
        private int _DefaultMessageViewIndex;

        /// <summary>
        /// Message type of options
        /// </summary>
        private ObservableCollection<string> _MessageGroupOptions;

        /// <summary>
        /// Get label for UI Options2 page.
        /// </summary>
        private void GetLabelUIOptions2()
        {
            CaptionRunStateAuto = GetLabel(LabelRunStateAuto);
            // The built-in English text is used when the label lookup returns the key itself or
            // nothing.
            if (CaptionRunStateAuto.Equals(LabelRunStateAuto) || string.IsNullOrEmpty(CaptionRunStateAuto))
            {
                CaptionRunStateAuto = "Show Run Status automatically during Run";
            }

            CaptionFirstResultFormDisplayed = GetLabel(LabelKeyFirstResultFormDisplayed);
        }

        /// <summary>
        /// intialize the UIOption 2 page
        /// </summary>
        private void InitUIOptions2()
        {
            // The fields are passed by ref/out, so they change without raising notifications. This
            // is fine only because it runs in the constructor, before the view binds.
            InitResultForms("Tasc", out _TascResultForms, ref _TascFormVisible, ref _SelectedTascResultFormIndex, SettingsSection.Settings.TascResultFormAfterRun);
            InitResultForms("Teams", out _TeamsResultForms, ref _TeamsFormVisible, ref _SelectedTeamsResultFormIndex, SettingsSection.Settings.TeamsResultFormAfterRun);
            InitResultForms("Acol", out _AirCooledResultForms, ref _AirCooledFormVisible, ref _SelectedAirCooledResultFormIndex, SettingsSection.Settings.AcolResultFormAfterRun);
            InitResultForms("Fire", out _FiredHeaterResultForms, ref _FiredHeaterFormVisible, ref _SelectedFiredHeaterResultFormIndex, SettingsSection.Settings.FireResultFormAfterRun);
            InitResultForms("Aple", out _PlateResultForms, ref _PlateFormVisible, ref _SelectedPlateResultFormIndex, SettingsSection.Settings.ApleResultFormAfterRun);
            InitResultForms("PlateFin", out _PlateFinResultForms, ref _PlateFinFormVisible, ref _SelectedPlateFinResultFormIndex, SettingsSection.Settings.PlateFinResultFormAfterRun);
            InitResultForms("CoilWound", out _CoilWoundResultForms, ref _CoilWoundFormVisible, ref _SelectedCoilWoundResultFormIndex, SettingsSection.Settings.CoilWoundResultFormAfterRun);

            // Only the stored value 1 turns the run-status option on.
            IsRunStateAuto = SettingsSection.Settings.RunStateAuto == 1 ? true : false;

            // Message group options and the selected one
            _MessageGroupOptions = GetMessageGroups();
            DefaultMessageViewIndex = SettingsSection.Settings.DefaultMessageView;
        }

        /// <summary>
        /// save result forms after Run
        /// </summary>
        private void SaveUIOptions2()
        {
            // Index 0 of every result list is this literal, inserted by InitResultForms. Choosing
            // it stores "Current Form" instead of a form caption.
            string noResultFormAfterRun = "Current Form";
            string formName;
            // Apps whose forms were never loaded are skipped, so their stored value is left as it
            // was.
            if (_TascFormVisible)
            {
                formName = SelectedTascResultFormIndex == 0 ? noResultFormAfterRun : TascResultForms[SelectedTascResultFormIndex];
                SettingsSection.Settings.TascResultFormAfterRun = formName;
                // The choice is pushed to the running app as well as to the config, so it applies
                // without restarting.
                SetResultFormAfterRunForApp("Tasc", formName);
            }

            if (_TeamsFormVisible)
            {
                formName = SelectedTeamsResultFormIndex == 0 ? noResultFormAfterRun : TeamsResultForms[SelectedTeamsResultFormIndex];
                SettingsSection.Settings.TeamsResultFormAfterRun = formName;
                SetResultFormAfterRunForApp("Teams", formName);
            }

            if (AirCooledFormVisible)
            {
                formName = SelectedAirCooledResultFormIndex == 0 ? noResultFormAfterRun : AirCooledResultForms[SelectedAirCooledResultFormIndex];
                SettingsSection.Settings.AcolResultFormAfterRun = formName;
                SetResultFormAfterRunForApp("Acol", formName);
            }

            if (FiredHeaterFormVisible)
            {
                formName = SelectedFiredHeaterResultFormIndex == 0 ? noResultFormAfterRun : FiredHeaterResultForms[SelectedFiredHeaterResultFormIndex];
                SettingsSection.Settings.FireResultFormAfterRun = formName;
                SetResultFormAfterRunForApp("Fire", formName);
            }

            if (PlateFormVisible)
            {
                formName = SelectedPlateResultFormIndex == 0 ? noResultFormAfterRun : PlateResultForms[SelectedPlateResultFormIndex];
                SettingsSection.Settings.ApleResultFormAfterRun = formName;
                SetResultFormAfterRunForApp("Aple", formName);
            }

            if (PlateFinFormVisible)
            {
                formName = SelectedPlateFinResultFormIndex == 0 ? noResultFormAfterRun : PlateFinResultForms[SelectedPlateFinResultFormIndex];
                SettingsSection.Settings.PlateFinResultFormAfterRun = formName;
                SetResultFormAfterRunForApp("PlateFin", formName);
            }

            if (CoilWoundFormVisible)
            {
                formName = SelectedCoilWoundResultFormIndex == 0 ? noResultFormAfterRun : CoilWoundResultForms[SelectedCoilWoundResultFormIndex];
                SettingsSection.Settings.CoilWoundResultFormAfterRun = formName;
                SetResultFormAfterRunForApp("CoilWound", formName);
            }

            SettingsSection.Settings.RunStateAuto = IsRunStateAuto ? 1 : 0;

            SettingsSection.Settings.DefaultMessageView = DefaultMessageViewIndex;
        }

        /// <summary>
        /// Update app result form selection in service
        /// </summary>
        /// <param name="appName">app name</param>
        /// <param name="selectedForm">select form</param>
        private void SetResultFormAfterRunForApp(string appName, string selectedForm)
        {
            // An app that is not loaded in the service just doesn't get the live update. Its
            // config value is still saved.
            IATVApp app = Service.GetAppByName(appName);
            if (app != null)
            {
                app.ResultFormAfterRun = selectedForm;
            }
        }

        /// <summary>
        /// Initializes the result forms of an app
        /// </summary>
        /// <param name="appName">app name</param>
        /// <param name="resultForms">result forms</param>
        /// <param name="formVisible">whether the forms are shown</param>
        /// <param name="selectedIndex">selected index</param>
        /// <param name="selectedForm">selected form name</param>
        private void InitResultForms(string appName, out ObservableCollection<string> resultForms, ref bool formVisible, ref int selectedIndex, string selectedForm)
        {
            // The out parameter must be assigned on every path. Null means the app has no
            // selectable forms.
            resultForms = null;

            if (string.IsNullOrEmpty(appName))
            {
                return;
            }

            resultForms = GetResultForms(appName);
            // With no forms, formVisible stays false. The page hides that app, and saving skips
            // it.
            if (resultForms == null || resultForms.Count == 0)
            {
                return;
            }

            formVisible = true;
            // "Current Form" goes at index 0, so every real form index is shifted up by one.
            resultForms.Insert(0, "Current Form");
            // With no stored choice, the first form whose caption contains "Warnings" is selected.
            // If none matches, the index keeps its field value of 0, which is "Current Form".
            if (string.IsNullOrEmpty(selectedForm))
            {
                for (int i = 0; i < resultForms.Count; i++)
                {
                    if (resultForms[i].Contains("Warnings"))
                    {
                        selectedIndex = i;
                        break;
                    }
                }

                return;
            }

            // An exact caption match wins. This includes "Current Form" itself, which matches
            // index 0.
            bool findForm = false;
            for (int i = 0; i < resultForms.Count; i++)
            {
                if (selectedForm == resultForms[i])
                {
                    findForm = true;
                    selectedIndex = i;
                    break;
                }
            }

            // A stored name that is no longer in the list but mentions "Warnings" falls back to
            // the current warnings form, for example when the caption text differs in the current
            // language. Any other unmatched name leaves index 0.
            if (!findForm && selectedForm.Contains("Warnings"))
            {
                for (int i = 0; i < resultForms.Count; i++)
                {
                    if (resultForms[i].Contains("Warnings"))
                    {
                        selectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets message groups
        /// </summary>
        /// <returns>message groups</returns>
        private ObservableCollection<string> GetMessageGroups()
        {
            var messageGroups = new ObservableCollection<string>();

            // Default group first
            messageGroups.Add(Localization.ProgramSettings.txt_Default);

            // The order here sets the saved DefaultMessageView index: 1 is Input and 5 is All.
            string[] messageTypes = new string[] { "Input", "Results", "Operation", "Notes", "All" };

            // Message groups by type
            for (int i = 0; i < messageTypes.Length; i++)
            {
                messageGroups.Add(GetMessageLabel(messageTypes[i]));
            }

            return messageGroups;
        }

        /// <summary>
        /// Get message label
        /// </summary>
        /// <param name="tag">Message tag in Utility app</param>
        /// <returns>Message in Utility app</returns>
        private string GetMessageLabel(string tag)
        {
            // Message types are always loaded from Utility app.
            return Service.GetLabel("UTILITIES", tag, Service.Language);
        }

        /// <summary>
        /// Gets result forms for App.
        /// </summary>
        /// <param name="appName">app name.</param>
        /// <returns>result form collection</returns>
        private ObservableCollection<string> GetResultForms(string appName)
        {
            // The navigation table name is the app's prefix followed by the app name.
            var navTableName = DBManager.DatabaseHelper2.Instance.GetNavPrefix(appName) + appName;
            var dbResultFormTable = DBManager.DatabaseHelper2.Instance.GetEntireDataTable(navTableName, string.Empty);

            var resultForms = new ObservableCollection<string>();

            var output = "Output";
            var caption = "Caption";

            // Only rows whose Output column is a true boolean and whose Caption is a string are
            // kept. DBNull and other types are skipped instead of throwing on the casts. Rows are
            // ordered by their first column.
            var forms = from row in dbResultFormTable.Rows.Cast<DataRow>()
                        where !row[output].Equals(DBNull.Value) && row[output].GetType() == typeof(bool) &&
                              (bool)row[output] && !row[caption].Equals(DBNull.Value) &&
                              row[caption].GetType() == typeof(string)
                        orderby row.ItemArray[0]
                        select row;

            string localizedResultForm = string.Empty;
            foreach (DataRow row in forms)
            {
                // localize to get result form caption
                localizedResultForm = Service.GetFormCaption((string)row[caption], Service.Language);
                // Forms without a translated caption are left out of the list.
                if (!string.IsNullOrEmpty(localizedResultForm))
                {
                    resultForms.Add(localizedResultForm);
                }
            }

            return resultForms;
        }

        public string CaptionFirstResultFormDisplayed
        {
            get { return _CaptionFirstResultFormDisplayed; }
            set
            {
                _CaptionFirstResultFormDisplayed = value;
                Notify("CaptionFirstResultFormDisplayed");
            }
        }

        public string CaptionShellTube
        {
            get
            {
                return _CaptionShellTube;
            }

            set
            {
                _CaptionShellTube = value;
                Notify("CaptionShellTube");
            }
        }

        public ObservableCollection<string> TascResultForms
        {
            get
            {
                return _TascResultForms;
            }
        }

        public int SelectedTascResultFormIndex
        {
            get
            {
                return _SelectedTascResultFormIndex;
            }

            set
            {
                _SelectedTascResultFormIndex = value;
                Notify("SelectedTascResultFormIndex");
            }
        }

        public bool TascFormVisible
        {
            get
            {
                return _TascFormVisible;
            }

            set
            {
                _TascFormVisible = value;
                Notify("TascFormVisible");
            }
        }

        public string CaptionShellTubeMech
        {
            get
            {
                return _CaptionShellTubeMech;
            }

            set
            {
                _CaptionShellTubeMech = value;
                Notify("CaptionShellTubeMech");
            }
        }

        public ObservableCollection<string> TeamsResultForms
        {
            get
            {
                return _TeamsResultForms;
            }
        }

        public int SelectedTeamsResultFormIndex
        {
            get
            {
                return _SelectedTeamsResultFormIndex;
            }

            set
            {
                _SelectedTeamsResultFormIndex = value;
                Notify("SelectedTeamsResultFormIndex");
            }
        }

        public bool TeamsFormVisible
        {
            get
            {
                return _TeamsFormVisible;
            }

            set
            {
                _TeamsFormVisible = value;
                Notify("TeamsFormVisible");
            }
        }

        public string CaptionAirCooled
        {
            get
            {
                return _CaptionAirCooled;
            }

            set
            {
                _CaptionAirCooled = value;
                Notify("CaptionAirCooled");
            }
        }

        public ObservableCollection<string> AirCooledResultForms
        {
            get
            {
                return _AirCooledResultForms;
            }
        }

        public int SelectedAirCooledResultFormIndex
        {
            get
            {
                return _SelectedAirCooledResultFormIndex;
            }

            set
            {
                _SelectedAirCooledResultFormIndex = value;
                Notify("SelectedAirCooledResultFormIndex");
            }
        }

        public bool AirCooledFormVisible
        {
            get
            {
                return _AirCooledFormVisible;
            }

            set
            {
                _AirCooledFormVisible = value;
                Notify("AirCooledFormVisible");
            }
        }

        public string CaptionFiredHeater
        {
            get
            {
                return _CaptionFiredHeater;
            }

            set
            {
                _CaptionFiredHeater = value;
                Notify("CaptionFiredHeater");
            }
        }

        public ObservableCollection<string> FiredHeaterResultForms
        {
            get
            {
                return _FiredHeaterResultForms;
            }
        }

        public int SelectedFiredHeaterResultFormIndex
        {
            get
            {
                return _SelectedFiredHeaterResultFormIndex;
            }

            set
            {
                _SelectedFiredHeaterResultFormIndex = value;
                Notify("SelectedFiredHeaterResultFormIndex");
            }
        }

        public bool FiredHeaterFormVisible
        {
            get
            {
                return _FiredHeaterFormVisible;
            }

            set
            {
                _FiredHeaterFormVisible = value;
                Notify("FiredHeaterFormVisible");
            }
        }

        public string CaptionPlate
        {
            get
            {
                return _CaptionPlate;
            }

            set
            {
                _CaptionPlate = value;
                Notify("CaptionPlate");
            }
        }

        public ObservableCollection<string> PlateResultForms
        {
            get
            {
                return _PlateResultForms;
            }
        }

        public int SelectedPlateResultFormIndex
        {
            get
            {
                return _SelectedPlateResultFormIndex;
            }

            set
            {
                _SelectedPlateResultFormIndex = value;
                Notify("SelectedPlateResultFormIndex");
            }
        }

        public bool PlateFormVisible
        {
            get
            {
                return _PlateFormVisible;
            }

            set
            {
                _PlateFormVisible = value;
                Notify("PlateFormVisible");
            }
        }

        public string CaptionPlateFin
        {
            get
            {
                return _CaptionPlateFin;
            }

            set
            {
                _CaptionPlateFin = value;
                Notify("CaptionPlateFin");
            }
        }

        public ObservableCollection<string> PlateFinResultForms
        {
            get
            {
                return _PlateFinResultForms;
            }
        }

        public int SelectedPlateFinResultFormIndex
        {
            get
            {
                return _SelectedPlateFinResultFormIndex;
            }

            set
            {
                _SelectedPlateFinResultFormIndex = value;
                Notify("SelectedPlateFinResultFormIndex");
            }
        }

        public bool PlateFinFormVisible
        {
            get
            {
                return _PlateFinFormVisible;
            }

            set
            {
                _PlateFinFormVisible = value;
                Notify("PlateFinFormVisible");
            }
        }

        public string CaptionCoilWound
        {
            get
            {
                return _CaptionCoilWound;
            }

            set
            {
                _CaptionCoilWound = value;
                Notify("CaptionCoilWound");
            }
        }

        public ObservableCollection<string> CoilWoundResultForms
        {
            get
            {
                return _CoilWoundResultForms;
            }
        }

        public int SelectedCoilWoundResultFormIndex
        {
            get
            {
                return _SelectedCoilWoundResultFormIndex;
            }

            set
            {
                _SelectedCoilWoundResultFormIndex = value;
                Notify("SelectedCoilWoundResultFormIndex");
            }
        }

        public bool CoilWoundFormVisible
        {
            get
            {
                return _CoilWoundFormVisible;
            }

            set
            {
                _CoilWoundFormVisible = value;
                Notify("CoilWoundFormVisible");
            }
        }

        public string CaptionRunStateAuto
        {
            get
            {
                return _CaptionRunStateAuto;
            }

            set
            {
                _CaptionRunStateAuto = value;
                Notify("CaptionRunStateAuto");
            }
        }

        public bool IsRunStateAuto
        {
            get
            {
                return _IsRunStateAuto;
            }

            set
            {
                _IsRunStateAuto = value;
                Notify("IsRunStateAuto");
            }
        }

        public string CaptionDefaultMessageView
        {
            get { return _CaptionDefaultMessageView; }
            set
            {
                _CaptionDefaultMessageView = value;
                Notify("CaptionDefaultMessageView");
            }
        }

        public int DefaultMessageViewIndex
        {
            get { return _DefaultMessageViewIndex; }
            set
            {
                _DefaultMessageViewIndex = value;
                Notify("DefaultMessageViewIndex");
            }
        }

        public ObservableCollection<string> MessageGroupOptions
        {
            get { return _MessageGroupOptions; }
        }

        #endregion

        #region Heading & Drawing Title Block
        /// <summary>
        /// Get label for Head & Drawing Title Block page
        /// </summary>
        private void GetLabelHeadingDrawing()
        {
            CaptionHeadings = GetLabel(LabelKeyHeadings);

            CaptionDrawingTitleBlock = GetLabel(LabelKeyDrawingTitleBlock);
            CaptionCompanyName = GetLabel(LabelKeyCompanyName);
            CaptionSize = GetLabel(LabelKeySize);
            // One address label is shared by both lines, with " 1" and " 2" appended.
            CaptionCompanyAddress1 = GetLabel(LabelKeyCompanyAddress) + " 1";
            CaptionCompanyAddress2 = GetLabel(LabelKeyCompanyAddress) + " 2";
            CaptionCompanyLogo = GetLabel(LabelKeyCompanyLogo);
            CaptionClearLogo = Localization.ProgramSettings.lbl_ClearLogo;
            CaptionFileName = GetLabel(LabelKeyFileName);
            CaptionNozzleSizeSpec = GetLabel(LabelKeyNozzleSizeSpec);
        }

        /// <summary>
        /// copy the Customization File to the user target path if it doesn't exist
        /// </summary>
        private void PreparePDAFile()
        {
            // Folder of customer database
            string custDBPath = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;

            // DAT/PDA fodler of product
            string datPath = Service != null ? Path.Combine(Service.GetPath(), "DAT") : string.Empty;
            // With no service, the source PDA folder is empty, and any copy below would fail and
            // be reported.
            string srcDPPath = string.IsNullOrEmpty(datPath) ? string.Empty : Path.Combine(datPath, "PDA");

            // Copy from Product-DAT/PDA to custom DB path as default
            path_ProgFile = Path.Combine(custDBPath, ProgFile);
            path_CompFile = Path.Combine(custDBPath, CompFile);

            try
            {
                // path is not empty, copy it
                if (!string.IsNullOrEmpty(custDBPath))
                {
                    // A file is copied only if it is missing, so earlier edits in the custom
                    // folder are never overwritten by the product default.
                    if (!File.Exists(path_ProgFile))
                    {
                        // The custom folder must already exist. A copy failure is reported, and
                        // the paths stay pointed at the custom folder.
                        File.Copy(Path.Combine(srcDPPath, ProgFile), path_ProgFile);
                    }

                    if (!File.Exists(path_CompFile))
                    {
                        File.Copy(Path.Combine(srcDPPath, CompFile), path_CompFile);
                    }
                }
                else
                {
                    // No customized folder, read Product-Dat Path for default
                    path_ProgFile = Path.Combine(srcDPPath, ProgFile);
                    path_CompFile = Path.Combine(srcDPPath, CompFile);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex, true, true, true);
            }
        }

        /// <summary>
        /// read reg value
        /// </summary>
        /// <param name="root">default root key</param>
        /// <param name="path">registry key</param>
        /// <param name="valueName">value name</param>
        /// <returns>register value</returns>
        private string ReadValue(RegistryHive root, string path, string valueName)
        {
            object value = null;
            // The 64-bit registry view is opened whatever the bitness of the process.
            RegistryView view = RegistryView.Registry64;

            var key = RegistryKey.OpenBaseKey(root, view);
            // A missing subkey gives null, and the method returns an empty string.
            key = key.OpenSubKey(path);

            if (key != null)
            {
                value = key.GetValue(valueName);
                key.Close();
            }

            if (value != null)
            {
                return value.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// initiate drawing title
        /// </summary>
        private void InitHeadingDrawing()
        {
            // The PDA paths must be prepared before the reads below, since both readers use them.
            PreparePDAFile();

            ReadHeadings();

            ReadDrawingTitle();

            // Size will be read from PDA file
            if (string.IsNullOrEmpty(SizeText))
            {
                // The config size is used only when the PDA file gave no size.
                SizeText = SettingsSection.Settings.CompNameSize.ToString();
            }

            FileNameText = SettingsSection.Settings.Logo;

            InitNozzleSizeSpecType();
        }

        /// <summary>
        /// Read headings
        /// </summary>
        private void ReadHeadings()
        {
            // Read from path_ProgFile
            List<string> lst = ReadPDA(path_ProgFile);
            // Line 0 of the file is the count written by WritePDA. Heading text starts at line 1,
            // so a file with fewer than two lines has no headings.
            if (lst == null || lst.Count < 2)
            {
                return;
            }

            // Read at most 5 heading lines
            int count = 1;
            StringBuilder sb = new StringBuilder();
            do
            {
                if (!string.IsNullOrEmpty(lst[count]))
                {
                    if (count > 1)
                    {
                        sb.Append("\r\n");
                    }

                    sb.Append(lst[count]);
                }

                count++;
            }
            while (count <= 5 && count < lst.Count);

            HeadingsText = sb.ToString();
        }

        /// <summary>
        /// Read drawing title
        /// </summary>
        private void ReadDrawingTitle()
        {
            // Layout after the count line: 1 company name, 2 address 1, 3 address 2, 4 size.
            // WriteDrawingTitle must keep the same order.
            List<string> lst = ReadPDA(path_CompFile);
            if (lst == null || lst.Count < 2)
            {
                return;
            }

            if (lst.Count > 1 && !string.IsNullOrEmpty(lst[1]))
            {
                this.CompanyNameText = lst[1];
            }

            if (lst.Count > 2 && !string.IsNullOrEmpty(lst[2]))
            {
                this.CompanyAddress1Text = lst[2];
            }

            if (lst.Count > 3 && !string.IsNullOrEmpty(lst[3]))
            {
                this.CompanyAddress2Text = lst[3];
            }

            double number;
            // The size is taken only if it parses as a number, matching the rule in the SizeText
            // setter.
            if (lst.Count > 4 && !string.IsNullOrEmpty(lst[4]) && double.TryParse(lst[4], out number))
            {
                SizeText = lst[4];
            }
        }

        /// <summary>
        /// Read PDA file
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>Content lines</returns>
        private List<string> ReadPDA(string filePath)
        {
            // A missing file and a read failure both return null, which callers treat as "nothing
            // to load".
            if (!File.Exists(filePath))
            {
                return null;
            }

            List<string> lst = null;
            try
            {
                lst = File.ReadAllLines(filePath).ToList();
            }
            catch
            {
                // Do nothing because UI can't be popup a message
            }

            return lst;
        }

        /// <summary>
        /// Initial Nozzle Size Spec Type
        /// </summary>
        private void InitNozzleSizeSpecType()
        {
            try
            {
                EDRPropertyBag epb = new EDRPropertyBag();
                // The combo is described by a property bag. It is bound to the NozzleSizeSpecType
                // variable, with its caption and image hidden.
                epb.WriteProperty("Variable", "NozzleSizeSpecType");
                epb.WriteProperty("ElementInArray", 0);
                epb.WriteProperty("CaptionVisibility", CBCaptionStyle.HideCaption);
                epb.WriteProperty("ImageHeight", 0);
                epb.WriteProperty("ImageWidth", 0);

                // The choices come from the UTILITIES app's variable definition.
                IATVApp app = Service.GetAppByName("UTILITIES");

                NozzleSizeSpecType = EDRComboBoxViewModel.GetEDRComboBoxViewModel(app, epb);

                // display the selection
                foreach (ImageComboBoxItem item in NozzleSizeSpecType.SourceCollection)
                {
                    if (item.KeyInServer == Service.NozzleSizeSpecType)
                    {
                        NozzleSizeSpecType.Selection = item;
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Save Heading & Drawing Title Block
        /// </summary>
        private void SaveHeadingDrawing()
        {
            WriteHeadings();

            WriteDrawingTitle();

            // CompNameSize is updated only when the size is an integer. A value like "1.5" is
            // still written to the PDA file but leaves the config size unchanged.
            int size = 0;
            if (int.TryParse(SizeText, out size))
            {
                SettingsSection.Settings.CompNameSize = size;
            }

            SettingsSection.Settings.Logo = FileNameText;

            // The service stores the spec type as a short key, and the config stores the same
            // value as an int.
            // With no combo or no selection (the list could not be read), the service keeps its type.
            Service.NozzleSizeSpecType = (short)(NozzleSizeSpecType?.Selection?.KeyInServer ?? Service.NozzleSizeSpecType);
            SettingsSection.Settings.NozzleSizeSpecType = Service.NozzleSizeSpecType;
        }

        /// <summary>
        /// Write 5 strings to headings file
        /// </summary>
        private void WriteHeadings()
        {
            // The text box content is split on CRLF, one line per heading.
            List<string> lines = EDRControlHelper.ParseString(this.HeadingsText, "\r\n", null);
            WritePDA(path_ProgFile, lines);
        }

        /// <summary>
        /// Write Drawing title
        /// </summary>
        private void WriteDrawingTitle()
        {
            // The order here must match the indices that ReadDrawingTitle reads back.
            List<string> lines = new List<string>();
            lines.Add(CompanyNameText);
            lines.Add(CompanyAddress1Text);
            lines.Add(CompanyAddress2Text);
            lines.Add(SizeText);

            WritePDA(path_CompFile, lines);
        }

        /// <summary>
        /// Write PDA File
        /// </summary>
        /// <param name="filePath">File Path</param>
        /// <param name="lines">Content lines</param>
        private void WritePDA(string filePath, List<string> lines)
        {
            // If the custom folder is blank then no path would be specified. We don't save them it.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath) || lines == null)
            {
                return;
            }

            try
            {
                // Attributes are reset first so a read-only copy can be overwritten.
                File.SetAttributes(filePath, FileAttributes.Normal);
                // The number of non-empty lines is put in front as line 0. For example, ["A", "",
                // "B"] is written as "2", "A", "", "B". This changes the list that was passed in.
                lines.Insert(0, lines.Where(text => !string.IsNullOrEmpty(text)).Count().ToString());
                File.WriteAllLines(filePath, lines.ToArray());
            }
            catch (Exception exp)
            {
                // Write errors are shown to the user, unlike read errors, which are silent.
                MMMessageBox.Show(exp.ToString());
            }
        }

        /// <summary>
        /// The member for the CaptionHeadings property.
        /// </summary>
        private string _CaptionHeadings;

        /// <summary>
        /// 5 rows of Heading
        /// </summary>
        private string _HeadingsText = string.Empty;

        public string CaptionHeadings
        {
            get { return _CaptionHeadings; }
            set
            {
                _CaptionHeadings = value;
                Notify("CaptionHeadings");
            }
        }

        public string HeadingsText
        {
            get { return _HeadingsText; }
            set
            {
                _HeadingsText = value;
                Notify("HeadingsText");
            }
        }

        /// <summary>
        /// The member for the CaptionDrawingTitleBlock property.
        /// </summary>
        private string _CaptionDrawingTitleBlock;

        public string CaptionDrawingTitleBlock
        {
            get { return _CaptionDrawingTitleBlock; }
            set
            {
                _CaptionDrawingTitleBlock = value;
                Notify("CaptionDrawingTitleBlock");
            }
        }

        /// <summary>
        /// The member for the CaptionCompanyName property.
        /// </summary>
        private string _CaptionCompanyName;

        public string CaptionCompanyName
        {
            get { return _CaptionCompanyName; }
            set
            {
                _CaptionCompanyName = value;
                Notify("CaptionCompanyName");
            }
        }

        /// <summary>
        /// The member for the CompanyName property.
        /// </summary>
        private string _CompanyNameText;

        public string CompanyNameText
        {
            get { return _CompanyNameText; }
            set
            {
                _CompanyNameText = value;
                Notify("CompanyNameText");
            }
        }

        /// <summary>
        /// The member for the CaptionSize property.
        /// </summary>
        private string _CaptionSize;

        public string CaptionSize
        {
            get { return _CaptionSize; }
            set
            {
                _CaptionSize = value;
                Notify("CaptionSize");
            }
        }

        /// <summary>
        /// The member for the SizeText property.
        /// </summary>
        private string _SizeText;

        public string SizeText
        {
            get { return _SizeText; }
            set
            {
                double size;
                // Non-numeric input is dropped, but the notification still fires, so the bound box
                // shows the last valid size again.
                if (double.TryParse(value, out size))
                {
                    _SizeText = value;
                }

                Notify("SizeText");
            }
        }

        /// <summary>
        /// The member for the CaptionCompanyAddress1 property.
        /// </summary>
        private string _CaptionCompanyAddress1;

        public string CaptionCompanyAddress1
        {
            get { return _CaptionCompanyAddress1; }
            set
            {
                _CaptionCompanyAddress1 = value;
                Notify("CaptionCompanyAddress1");
            }
        }

        /// <summary>
        /// The member for the CompanyAddress1Text property.
        /// </summary>
        private string _CompanyAddress1Text;

        public string CompanyAddress1Text
        {
            get { return _CompanyAddress1Text; }
            set
            {
                _CompanyAddress1Text = value;
                Notify("CompanyAddress1Text");
            }
        }

        /// <summary>
        /// The member for the CaptionCompanyAddress2 property.
        /// </summary>
        private string _CaptionCompanyAddress2;

        public string CaptionCompanyAddress2
        {
            get { return _CaptionCompanyAddress2; }
            set
            {
                _CaptionCompanyAddress2 = value;
                Notify("CaptionCompanyAddress2");
            }
        }

        /// <summary>
        /// The member for the CompanyAddress2Text property.
        /// </summary>
        private string _CompanyAddress2Text;

        public string CompanyAddress2Text
        {
            get { return _CompanyAddress2Text; }
            set
            {
                _CompanyAddress2Text = value;
                Notify("CompanyAddress2Text");
            }
        }

        /// <summary>
        /// The member for the CaptionCompanyLogo property.
        /// </summary>
        private string _CaptionCompanyLogo;

        public string CaptionCompanyLogo
        {
            get { return _CaptionCompanyLogo; }
            set
            {
                _CaptionCompanyLogo = value;
                Notify("CaptionCompanyLogo");
            }
        }

        /// <summary>
        /// The member for the CaptionClearLogo property.
        /// </summary>
        private string _CaptionClearLogo;

        public string CaptionClearLogo
        {
            get { return _CaptionClearLogo; }
            set
            {
                _CaptionClearLogo = value;
                Notify("CaptionClearLogo");
            }
        }

        /// <summary>
        /// The member for the CaptionFileName property.
        /// </summary>
        private string _CaptionFileName;

        public string CaptionFileName
        {
            get { return _CaptionFileName; }
            set
            {
                _CaptionFileName = value;
                Notify("CaptionFileName");
            }
        }

        /// <summary>
        /// The member for the LogoText property.
        /// </summary>
        private string _FileNameText;

        public string FileNameText
        {
            get { return _FileNameText; }
            set
            {
                _FileNameText = value;
                Notify("FileNameText");
            }
        }

        /// <summary>
        /// The member for the LogoImage property.
        /// </summary>
        private string _LogoImage;

        public string LogoImage
        {
            get { return _LogoImage; }
            set
            {
                _LogoImage = value;
                Notify("LogoImage");
            }
        }

        /// <summary>
        /// The member for the CaptionNozzleSizeSpec property.
        /// </summary>
        private string _CaptionNozzleSizeSpec;

        public string CaptionNozzleSizeSpec
        {
            get { return _CaptionNozzleSizeSpec; }
            set
            {
                _CaptionNozzleSizeSpec = value;
                Notify("CaptionNozzleSizeSpec");
            }
        }

        public EDRComboBoxViewModel NozzleSizeSpecType { get; private set; }

        #endregion

        #region Files

        /// <summary>
        /// Get label for Files page
        /// </summary>
        private void GetLabelFiles()
        {
            CaptionCustomizedDatabaseFolder = GetLabel(LabelKeyCustomizedDatabaseFolder);
            CaptionCustomizedDatabaseFolderDescript = GetLabel(LabelKeyCustomizedDatabaseFolderDescript);
            CaptionUseDefault = GetLabel(LabelKeyUseDefault);
            CaptionExcelTemplates = GetLabel(LabelKeyExcelTemplates);
            CaptionExcelTemplatesDescript = GetLabel(LabelKeyExcelTemplatesDescript);
            CaptionApplication = GetLabel(LabelKeyApplication);
        }

        /// <summary>
        /// Initial Files page
        /// </summary>
        private void InitFiles()
        {
            // This goes through the CustomizedDatabaseFolder setter, so opening the dialog already
            // writes the registry value.
            CustomizedDatabaseFolder = SettingsSection.Settings.CustomizedDatabaseFolder;

            InitExcelTemplates();

            InitASMEMaterial();
        }

        /// <summary>
        /// Initial files
        /// </summary>
        private void InitExcelTemplates()
        {
            // App name is dependent on this. Do not localize
            ApplicationTemplates = new ObservableCollection<AppFileItem>()
            {
                new AppFileItem() { AppName = "Shell&TubeMech", DefaultFile = Service.GetPath() + "Excel Templates\\Shell&TubeMechSummary" + ".XLTM" },
                new AppFileItem() { AppName = "Shell&Tube", DefaultFile = Service.GetPath() + "Excel Templates\\Shell&TubeTEMASheet" + ".XLTM" },
                new AppFileItem() { AppName = "AirCooled", DefaultFile = Service.GetPath() + "Excel Templates\\AirCooledAPISheet" + ".XLTM" },
                new AppFileItem() { AppName = "Plate", DefaultFile = Service.GetPath() + "Excel Templates\\PlateResults" + ".XLTM" },
                new AppFileItem() { AppName = "FiredHeater", DefaultFile = Service.GetPath() + "Excel Templates\\FiredHeaterSummary" + ".XLTM" },
                new AppFileItem() { AppName = "PlateFin", DefaultFile = Service.GetPath() + "Excel Templates\\PlateFinSummary" + ".XLTM" },
                new AppFileItem() { AppName = "CoilWound", DefaultFile = Service.GetPath() + "Excel Templates\\CoilWoundSummary" + ".XLTM" },
            };

            // The row order is fixed and shared with SaveFiles. Row 0 (Shell&TubeMech) uses the
            // Teams key, and row 1 (Shell&Tube) uses the Tasc key. An empty stored path falls back
            // to the product default.
            ApplicationTemplates[0].FileName = string.IsNullOrEmpty(SettingsSection.ExcelTemplates.Teams) ? ApplicationTemplates[0].DefaultFile : SettingsSection.ExcelTemplates.Teams;
            ApplicationTemplates[1].FileName = string.IsNullOrEmpty(SettingsSection.ExcelTemplates.Tasc) ? ApplicationTemplates[1].DefaultFile : SettingsSection.ExcelTemplates.Tasc;
            ApplicationTemplates[2].FileName = string.IsNullOrEmpty(SettingsSection.ExcelTemplates.AirCooler) ? ApplicationTemplates[2].DefaultFile : SettingsSection.ExcelTemplates.AirCooler;
            ApplicationTemplates[3].FileName = string.IsNullOrEmpty(SettingsSection.ExcelTemplates.Aple) ? ApplicationTemplates[3].DefaultFile : SettingsSection.ExcelTemplates.Aple;
            ApplicationTemplates[4].FileName = string.IsNullOrEmpty(SettingsSection.ExcelTemplates.Fire) ? ApplicationTemplates[4].DefaultFile : SettingsSection.ExcelTemplates.Fire;
            ApplicationTemplates[5].FileName = string.IsNullOrEmpty(SettingsSection.ExcelTemplates.PlateFin) ? ApplicationTemplates[5].DefaultFile : SettingsSection.ExcelTemplates.PlateFin;
            ApplicationTemplates[6].FileName = string.IsNullOrEmpty(SettingsSection.ExcelTemplates.CoilWound) ? ApplicationTemplates[6].DefaultFile : SettingsSection.ExcelTemplates.CoilWound;

            SelectedApplicationTemplate = ApplicationTemplates[0];
        }

        /// <summary>
        /// Initial Asme Material database
        /// </summary>
        private void InitASMEMaterial()
        {
            // Material Database
            int year = Service.ASMEMatYear;
            // Year 0 stands for the old database and is shown as "Old ASME". Other years are shown
            // as "ASME" followed by the year.
            int[] years = Service.GetASMEMatYears();
            AsmeMatDBs = new ObservableCollection<string>();
            int count = 0;
            foreach (int iyear in years)
            {
                AsmeMatDBs.Add(iyear == 0 ? "Old ASME" : "ASME" + iyear);
                // If the service year is not in the list, nothing is selected.
                if (iyear == year)
                {
                    SelectedAsmeMatDB = AsmeMatDBs[count];
                }

                count++;
            }

            // Asme units 1: US 2: Metric
            int units = Service.ASMEMatUnits;
            AsmeMatDBUnits = new ObservableCollection<string>();
            AsmeMatDBUnits.Add(Localization.ProgramSettings.txt_USCustomary);
            AsmeMatDBUnits.Add(Localization.ProgramSettings.txt_Metric);
            SelectedAsmeMatDBUnits = AsmeMatDBUnits[units - 1];
        }

        /// <summary>
        /// Save Files page
        /// </summary>
        private void SaveFiles()
        {
            SettingsSection.Settings.CustomizedDatabaseFolder = CustomizedDatabaseFolder;
            // An empty folder is still saved to config, but the service keeps its previous
            // customized path.
            if (!string.IsNullOrEmpty(CustomizedDatabaseFolder))
            {
                // The service path is given a trailing backslash. The config value is stored
                // without one.
                Service.UserCustomizedFilesPath = CustomizedDatabaseFolder + "\\";
            }

            // The keys are written in the same row order used by InitExcelTemplates.
            SettingsSection.ExcelTemplates.Teams = ApplicationTemplates[0].FileName;
            SettingsSection.ExcelTemplates.Tasc = ApplicationTemplates[1].FileName;
            SettingsSection.ExcelTemplates.AirCooler = ApplicationTemplates[2].FileName;
            SettingsSection.ExcelTemplates.Aple = ApplicationTemplates[3].FileName;
            SettingsSection.ExcelTemplates.Fire = ApplicationTemplates[4].FileName;
            SettingsSection.ExcelTemplates.PlateFin = ApplicationTemplates[5].FileName;
            SettingsSection.ExcelTemplates.CoilWound = ApplicationTemplates[6].FileName;

            int year;
            // The four-letter "ASME" prefix is removed before parsing. "ASME" followed by digits
            // yields that year. "Old ASME" leaves " ASME", which does not parse, so 0 is stored,
            // matching the year-0 label. With nothing selected (the service year is not listed),
            // the service keeps its year.
            if (int.TryParse((AsmeMatDBs.FirstOrDefault(x => x.Equals(SelectedAsmeMatDB)) ?? "ASME" + Service.ASMEMatYear).Remove(0, 4), out year))
            {
                Service.ASMEMatYear = year;
            }
            else
            {
                Service.ASMEMatYear = 0;
            }

            // The 0-based list index is converted back to the 1-based units code.
            Service.ASMEMatUnits = AsmeMatDBUnits.IndexOf(SelectedAsmeMatDBUnits) + 1;
        }

        /// <summary>
        /// The member for the CaptionCustomizedDatabaseFolder property.
        /// </summary>
        private string _CaptionCustomizedDatabaseFolder;

        public string CaptionCustomizedDatabaseFolder
        {
            get { return _CaptionCustomizedDatabaseFolder; }
            set
            {
                _CaptionCustomizedDatabaseFolder = value;
                Notify("CaptionCustomizedDatabaseFolder");
            }
        }

        /// <summary>
        /// The member for the CaptionCustomizedDatabaseFolderDescript property.
        /// </summary>
        private string _CaptionCustomizedDatabaseFolderDescript;

        public string CaptionCustomizedDatabaseFolderDescript
        {
            get { return _CaptionCustomizedDatabaseFolderDescript; }
            set
            {
                _CaptionCustomizedDatabaseFolderDescript = value;
                Notify("CaptionCustomizedDatabaseFolderDescript");
            }
        }

        /// <summary>
        /// The member for the CustomizedDatabaseFolder property.
        /// </summary>
        private string _CustomizedDatabaseFolder;

        public string CustomizedDatabaseFolder
        {
            get { return _CustomizedDatabaseFolder; }
            set
            {
                // Every assignment writes the value to the registry at once, including initial
                // load and Use Default, even if the dialog is later cancelled.
                var register = new CRegAid();
                _CustomizedDatabaseFolder = value;
                Notify("CustomizedDatabaseFolder");
                register.WriteValue("Common\\Settings", "CustomizedDatabaseFolder", value);
            }
        }

        /// <summary>
        /// The member for the CaptionUseDefault property.
        /// </summary>
        private string _CaptionUseDefault;

        public string CaptionUseDefault
        {
            get { return _CaptionUseDefault; }
            set
            {
                _CaptionUseDefault = value;
                Notify("CaptionUseDefault");
            }
        }

        /// <summary>
        /// The member for the CaptionExcelTemplates property.
        /// </summary>
        private string _CaptionExcelTemplates;

        public string CaptionExcelTemplates
        {
            get { return _CaptionExcelTemplates; }
            set
            {
                _CaptionExcelTemplates = value;
                Notify("CaptionExcelTemplates");
            }
        }

        /// <summary>
        /// The member for the CaptionExcelTemplatesDescript property.
        /// </summary>
        private string _CaptionExcelTemplatesDescript;

        public string CaptionExcelTemplatesDescript
        {
            get { return _CaptionExcelTemplatesDescript; }
            set
            {
                _CaptionExcelTemplatesDescript = value;
                Notify("CaptionExcelTemplatesDescript");
            }
        }

        /// <summary>
        /// The member for the CaptionApplication property.
        /// </summary>
        private string _CaptionApplication;

        public string CaptionApplication
        {
            get { return _CaptionApplication; }
            set
            {
                _CaptionApplication = value;
                Notify("CaptionApplication");
            }
        }

        public ObservableCollection<AppFileItem> ApplicationTemplates { get; private set; }

        /// <summary>
        /// The member for the SelectedApplicationTemplate property.
        /// </summary>
        private AppFileItem _SelectedApplicationTemplate;

        public AppFileItem SelectedApplicationTemplate
        {
            get { return _SelectedApplicationTemplate; }
            set
            {
                _SelectedApplicationTemplate = value;
                Notify("SelectedApplicationTemplate");
            }
        }

        /// <summary>
        /// The member for the CaptionAsmeMatDB property.
        /// </summary>
        private string _CaptionAsmeMatDB = Localization.ProgramSettings.txt_ASMEDBCaption;

        public string CaptionAsmeMatDB
        {
            get { return _CaptionAsmeMatDB; }
            set
            {
                _CaptionAsmeMatDB = value;
                Notify("CaptionAsmeMatDB");
            }
        }

        public ObservableCollection<string> AsmeMatDBs { get; private set; }

        /// <summary>
        /// The member for the SelectedAsmeMatDB property.
        /// </summary>
        private string _SelectedAsmeMatDB;

        public string SelectedAsmeMatDB
        {
            get { return _SelectedAsmeMatDB; }
            set
            {
                _SelectedAsmeMatDB = value;
                Notify("SelectedAsmeMatDB");
            }
        }

        /// <summary>
        /// The member for the CaptionAsmeMatDBUnits property.
        /// </summary>
        private string _CaptionAsmeMatDBUnits = Localization.ProgramSettings.txt_ASMEUnitsCaption;

        public string CaptionAsmeMatDBUnits
        {
            get { return _CaptionAsmeMatDBUnits; }
            set
            {
                _CaptionAsmeMatDBUnits = value;
                Notify("CaptionAsmeMatDBUnits");
            }
        }

        public ObservableCollection<string> AsmeMatDBUnits { get; private set; }

        /// <summary>
        /// The member for the SelectedAsmeMatDBUnits property.
        /// </summary>
        private string _SelectedAsmeMatDBUnits;

        public string SelectedAsmeMatDBUnits
        {
            get { return _SelectedAsmeMatDBUnits; }
            set
            {
                _SelectedAsmeMatDBUnits = value;
                Notify("SelectedAsmeMatDBUnits");
            }
        }

        #endregion

        #region Execution

        /// <summary>
        /// Get label for Execution page.
        /// </summary>
        private void GetLabelExecution()
        {
            CaptionCreateLogFile = GetLabel(LabelKeyCreateLogFile);
            CaptionDiagnosisLevel = GetLabel(LabelKeyDiagnosisLevel);
            CaptionAppendToExistingFile = GetLabel(LabelKeyAppendToExistingFile);

            CaptionExceptionHandle = GetLabel(LabelKeyExceptionHandle);
            CaptionDividedByZero = GetLabel(LabelKeyDividedByZero);
            CaptionOverflow = GetLabel(LabelKeyOverflow);
            CaptionInvalidOperation = GetLabel(LabelKeyInvalidOperation);
            CaptionUnderflow = GetLabel(LabelKeyUnderflow);

            CaptionTeamsReport = GetLabel(LabelKeyTeamsReport);
            CaptionUseRTF = GetLabel(LabelKeyCaptionUserRTF);
        }

        /// <summary>
        /// Initial Execution page
        /// </summary>
        private void InitExecution()
        {
            // TRACE serves as both switch and level: 0 means no log file, and a positive value is
            // the diagnosis level.
            CreateLogFile = SettingsSection.Settings.TRACE > 0 ? true : false;
            // With logging off, the level box shows the minimum, 1.
            DiagnosisLevel = (SettingsSection.Settings.TRACE > 0) ? SettingsSection.Settings.TRACE : MinDiagnosisLevel;
            AppendToExistingFile = SettingsSection.Settings.LogAppend == 0 ? false : true;

            int ExceptHandle = SettingsSection.Settings.ExceptHandle;
            // ExceptHandle is a bit mask, and each box reads its own bit.
            DividedByZero = (ExceptHandle & (int)ExceptionType.DividedByZero) == 0 ? false : true;
            InvalidOperation = (ExceptHandle & (int)ExceptionType.InvalidOperation) == 0 ? false : true;

            UseRTF = SettingsSection.Settings.UseRTF == 0 ? false : true;
        }

        /// <summary>
        /// Save Execution page
        /// </summary>
        private void SaveExecution()
        {
            // Unchecking the log box stores 0, so the chosen level is not kept.
            SettingsSection.Settings.TRACE = CreateLogFile ? DiagnosisLevel : 0;
            SettingsSection.Settings.LogAppend = AppendToExistingFile ? 1 : 0;

            int ExceptHandle = 0;
            if (DividedByZero)
            {
                // The first bit is assigned and the second is OR-ed in, so both can be set
                // together.
                ExceptHandle = (int)ExceptionType.DividedByZero;
            }

            if (InvalidOperation)
            {
                ExceptHandle |= (int)ExceptionType.InvalidOperation;
            }

            SettingsSection.Settings.ExceptHandle = ExceptHandle;

            SettingsSection.Settings.UseRTF = UseRTF ? 1 : 0;
        }

        /// <summary>
        /// The member for the CaptionLogFile property.
        /// </summary>
        private string _CaptionLogFile = "Log File";

        public string CaptionLogFile
        {
            get { return _CaptionLogFile; }
            set
            {
                _CaptionLogFile = value;
                Notify("CaptionLogFile");
            }
        }

        /// <summary>
        /// The member for the CaptionCreateLogFile property.
        /// </summary>
        private string _CaptionCreateLogFile;

        public string CaptionCreateLogFile
        {
            get { return _CaptionCreateLogFile; }
            set
            {
                _CaptionCreateLogFile = value;
                Notify("CaptionCreateLogFile");
            }
        }

        /// <summary>
        /// The member for the CreateLogFile property.
        /// </summary>
        private bool _CreateLogFile;

        public bool CreateLogFile
        {
            get { return _CreateLogFile; }
            set
            {
                _CreateLogFile = value;
                Notify("CreateLogFile");
            }
        }

        /// <summary>
        /// The member for the CaptionDiagnosisLevel property.
        /// </summary>
        private string _CaptionDiagnosisLevel;

        public string CaptionDiagnosisLevel
        {
            get { return _CaptionDiagnosisLevel; }
            set
            {
                _CaptionDiagnosisLevel = value;
                Notify("CaptionDiagnosisLevel");
            }
        }

        /// <summary>
        /// The member for the DiagnosisLevel property.
        /// </summary>
        private int _DiagnosisLevel;

        public int DiagnosisLevel
        {
            get { return _DiagnosisLevel; }
            set
            {
                _DiagnosisLevel = value;
                Notify("DiagnosisLevel");
            }
        }

        public int MaxDiagnosisLevelNum
        {
            get { return ProgSettingsViewModel.MaxDiagnosisLevel; }
        }

        public int MinDiagnosisLevelNum
        {
            get { return ProgSettingsViewModel.MinDiagnosisLevel; }
        }

        /// <summary>
        /// The member for the CaptionAppendToExistingFile property.
        /// </summary>
        private string _CaptionAppendToExistingFile;

        public string CaptionAppendToExistingFile
        {
            get { return _CaptionAppendToExistingFile; }
            set
            {
                _CaptionAppendToExistingFile = value;
                Notify("CaptionAppendToExistingFile");
            }
        }

        /// <summary>
        /// The member for the AppendToExistingFile property.
        /// </summary>
        private bool _AppendToExistingFile;

        public bool AppendToExistingFile
        {
            get { return _AppendToExistingFile; }
            set
            {
                _AppendToExistingFile = value;
                Notify("AppendToExistingFile");
            }
        }

        /// <summary>
        /// The member for the CaptionExceptionHandle property.
        /// </summary>
        private string _CaptionExceptionHandle;

        public string CaptionExceptionHandle
        {
            get { return _CaptionExceptionHandle; }
            set
            {
                _CaptionExceptionHandle = value;
                Notify("CaptionExceptionHandle");
            }
        }

        /// <summary>
        /// The member for the CaptionDividedByZero property.
        /// </summary>
        private string _CaptionDividedByZero;

        public string CaptionDividedByZero
        {
            get { return _CaptionDividedByZero; }
            set
            {
                _CaptionDividedByZero = value;
                Notify("CaptionDividedByZero");
            }
        }

        /// <summary>
        /// The member for the DividedByZero property.
        /// </summary>
        private bool _DividedByZero;

        public bool DividedByZero
        {
            get { return _DividedByZero; }
            set
            {
                _DividedByZero = value;
                Notify("DividedByZero");
            }
        }

        /// <summary>
        /// The member for the CaptionOverflow property.
        /// </summary>
        private string _CaptionOverflow;

        public string CaptionOverflow
        {
            get { return _CaptionOverflow; }
            set
            {
                _CaptionOverflow = value;
                Notify("CaptionOverflow");
            }
        }

        /// <summary>
        /// The member for the Overflow property.
        /// </summary>
        private bool _Overflow;

        public bool Overflow
        {
            get { return _Overflow; }
            set
            {
                _Overflow = value;
                Notify("Overflow");
            }
        }

        /// <summary>
        /// The member for the CaptionInvalidOperation property.
        /// </summary>
        private string _CaptionInvalidOperation;

        public string CaptionInvalidOperation
        {
            get { return _CaptionInvalidOperation; }
            set
            {
                _CaptionInvalidOperation = value;
                Notify("CaptionInvalidOperation");
            }
        }

        /// <summary>
        /// The member for the InvalidOperation property.
        /// </summary>
        private bool _InvalidOperation;

        public bool InvalidOperation
        {
            get { return _InvalidOperation; }
            set
            {
                _InvalidOperation = value;
                Notify("InvalidOperation");
            }
        }

        /// <summary>
        /// The member for the CaptionUnderflow property.
        /// </summary>
        private string _CaptionUnderflow;

        public string CaptionUnderflow
        {
            get { return _CaptionUnderflow; }
            set
            {
                _CaptionUnderflow = value;
                Notify("CaptionUnderflow");
            }
        }

        /// <summary>
        /// The member for the Underflow property.
        /// </summary>
        private bool _Underflow;

        public bool Underflow
        {
            get { return _Underflow; }
            set
            {
                _Underflow = value;
                Notify("Underflow");
            }
        }

        /// <summary>
        /// The member for the UseRTF property.
        /// </summary>
        private bool _UseRTF;

        public bool UseRTF
        {
            get { return _UseRTF; }
            set
            {
                _UseRTF = value;
                Notify("UseRTF");
            }
        }

        /// <summary>
        /// The member for the CaptionUseRTF property.
        /// </summary>
        private string _CaptionUseRTF;

        public string CaptionUseRTF
        {
            get { return _CaptionUseRTF; }
            set
            {
                _CaptionUseRTF = value;
                Notify("CaptionUseRTF");
            }
        }

        /// <summary>
        /// The member for the CaptionTeamsReport property.
        /// </summary>
        private string _CaptionTeamsReport;

        public string CaptionTeamsReport
        {
            get { return _CaptionTeamsReport; }
            set
            {
                _CaptionTeamsReport = value;
                Notify("CaptionTeamsReport");
            }
        }

        #endregion

        #region Advanced

        /// <summary>
        /// Get label for Advanced page.
        /// </summary>
        private void GetLabelAdvanced()
        {
            CaptionDragDropFormat = GetLabel(LabelKeyDragDropFormat);
            CaptionDragDropFormatDescript = GetLabel(LabelKeyDragDropFormatDescript);
            CaptionValueOnly = GetLabel(LabelKeyValueOnly);
            CaptionValueUom = GetLabel(LabelKeyValueUom);
            CaptionCapValueUom = GetLabel(LabelKeyCapValueUom);
            CaptionUomOnly = GetLabel(LabelKeyUomOnly);

            CaptionTemporaryFiles = GetLabel(LabelKeyTemporaryFiles);
            CaptionTemporaryFilesDescript = GetLabel(LabelKeyTemporaryFilesDescript);
            CaptionMaxDiskSpaceForTempFile = GetLabel(LabelKeyMaxDiskSpaceForTempFile);
        }

        /// <summary>
        /// Initial Advanced page
        /// </summary>
        private void InitAdvanced()
        {
            // When the service and the config disagree on the drag/drop format, the config value
            // wins and is pushed to the service.
            if (Service.VarDragDropType == SettingsSection.Settings.VarDragDropType)
            {
                VarDragDrop = Service.VarDragDropType;
            }
            else
            {
                Service.VarDragDropType = (short)SettingsSection.Settings.VarDragDropType;
                VarDragDrop = Service.VarDragDropType;
            }

            double temp = SettingsSection.Settings.TempDiskSpace;
            // A stored disk limit below 0 or above the maximum is replaced with 10.
            MaxDiskSpaceForTempFile = (temp >= 0.0 && temp <= MaxTempDiskSpace) ? temp : DefaultDiskSpace;
        }

        /// <summary>
        /// Save Advanced page.
        /// </summary>
        private void SaveAdvanced()
        {
            Service.VarDragDropType = (short)_VarDragDrop;
            SettingsSection.Settings.VarDragDropType = Service.VarDragDropType;
            // The same range rule is applied on save, so an out-of-range entry is stored as 10.
            SettingsSection.Settings.TempDiskSpace = (MaxDiskSpaceForTempFile >= 0.0 && MaxDiskSpaceForTempFile <= MaxTempDiskSpace) ? MaxDiskSpaceForTempFile : DefaultDiskSpace;

            // Controls that use the drag/drop format are refreshed so the new format applies right
            // away.
            EDRControlViewModel.DragDropFormat.Refresh();
        }

        /// <summary>
        /// The member for the CaptionDragDropFormat property.
        /// </summary>
        private string _CaptionDragDropFormat;

        public string CaptionDragDropFormat
        {
            get { return _CaptionDragDropFormat; }
            set
            {
                _CaptionDragDropFormat = value;
                Notify("CaptionDragDropFormat");
            }
        }

        /// <summary>
        /// The member for the CaptionDragDropFormatDescript property.
        /// </summary>
        private string _CaptionDragDropFormatDescript;

        public string CaptionDragDropFormatDescript
        {
            get { return _CaptionDragDropFormatDescript; }
            set
            {
                _CaptionDragDropFormatDescript = value;
                Notify("CaptionDragDropFormatDescript");
            }
        }

        /// <summary>
        /// The member for the VarDragDrop property.
        /// </summary>
        private int _VarDragDrop;

        public int VarDragDrop
        {
            get { return _VarDragDrop; }
            set
            {
                _VarDragDrop = value;
                Notify("VarDragDrop");
            }
        }

        /// <summary>
        /// The member for the CaptionValueOnly property.
        /// </summary>
        private string _CaptionValueOnly;

        public string CaptionValueOnly
        {
            get { return _CaptionValueOnly; }
            set
            {
                _CaptionValueOnly = value;
                Notify("CaptionValueOnly");
            }
        }

        /// <summary>
        /// The member for the CaptionValueUom property.
        /// </summary>
        private string _CaptionValueUom;

        public string CaptionValueUom
        {
            get { return _CaptionValueUom; }
            set
            {
                _CaptionValueUom = value;
                Notify("CaptionValueUom");
            }
        }

        /// <summary>
        /// The member for the CaptionCapValueUom property.
        /// </summary>
        private string _CaptionCapValueUom;

        public string CaptionCapValueUom
        {
            get { return _CaptionCapValueUom; }
            set
            {
                _CaptionCapValueUom = value;
                Notify("CaptionCapValueUom");
            }
        }

        /// <summary>
        /// The member for the CaptionUomOnly property.
        /// </summary>
        private string _CaptionUomOnly;

        public string CaptionUomOnly
        {
            get { return _CaptionUomOnly; }
            set
            {
                _CaptionUomOnly = value;
                Notify("CaptionUomOnly");
            }
        }

        /// <summary>
        /// The member for the CaptionTemporaryFiles property.
        /// </summary>
        private string _CaptionTemporaryFiles;

        public string CaptionTemporaryFiles
        {
            get { return _CaptionTemporaryFiles; }
            set
            {
                _CaptionTemporaryFiles = value;
                Notify("CaptionTemporaryFiles");
            }
        }

        /// <summary>
        /// The member for the CaptionTemporaryFilesDescript property.
        /// </summary>
        private string _CaptionTemporaryFilesDescript;

        public string CaptionTemporaryFilesDescript
        {
            get { return _CaptionTemporaryFilesDescript; }
            set
            {
                _CaptionTemporaryFilesDescript = value;
                Notify("CaptionTemporaryFilesDescript");
            }
        }

        /// <summary>
        /// The member for the CaptionMaxDiskSpaceForTempFile property.
        /// </summary>
        private string _CaptionMaxDiskSpaceForTempFile;

        public string CaptionMaxDiskSpaceForTempFile
        {
            get { return _CaptionMaxDiskSpaceForTempFile; }
            set
            {
                _CaptionMaxDiskSpaceForTempFile = value;
                Notify("CaptionMaxDiskSpaceForTempFile");
            }
        }

        /// <summary>
        /// The member for the MaxDiskSpaceForTempFile property.
        /// </summary>
        private double _MaxDiskSpaceForTempFile;

        public double MaxDiskSpaceForTempFile
        {
            get { return _MaxDiskSpaceForTempFile; }
            set
            {
                _MaxDiskSpaceForTempFile = value;
                Notify("MaxDiskSpaceForTempFile");
            }
        }

        /// <summary>
        /// The member for the CaptionMB property.
        /// </summary>
        private string _CaptionMB = "MB";

        public string CaptionMB
        {
            get { return _CaptionMB; }
            set
            {
                _CaptionMB = value;
                Notify("CaptionMB");
            }
        }

        /// <summary>
        /// The member for the CaptionClearTempFiles property.
        /// </summary>
        private string _CaptionClearTempFiles = "Clear Temporary Files";

        public string CaptionClearTempFiles
        {
            get { return _CaptionClearTempFiles; }
            set
            {
                _CaptionClearTempFiles = value;
                Notify("CaptionClearTempFiles");
            }
        }

        #endregion

        #region Start Page

        /// <summary>
        /// Constant value max feeds
        /// </summary>
        private const int _maxRSSFeeds = 6;

        /// <summary>
        /// The member for the Available property.
        /// </summary>
        private ObservableCollection<RSSFeed> _Available;

        public ObservableCollection<RSSFeed> Available
        {
            get { return _Available; }
            set
            {
                _Available = value;
                Notify("Available");
            }
        }

        /// <summary>
        /// The member for the Selected property.
        /// </summary>
        private ObservableCollection<RSSFeed> _Selected;

        public ObservableCollection<RSSFeed> Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                Notify("Selected");
            }
        }

        /// <summary>
        /// The member for the CurrentAvailable property.
        /// </summary>
        private int _CurrentAvailable;

        public int CurrentAvailable
        {
            get { return _CurrentAvailable; }
            set
            {
                _CurrentAvailable = value;
                Notify("CurrentAvailable");
            }
        }

        /// <summary>
        /// The member for the CurrentSelected property.
        /// </summary>
        private int _CurrentSelected;

        public int CurrentSelected
        {
            get { return _CurrentSelected; }
            set
            {
                _CurrentSelected = value;
                Notify("CurrentSelected");
            }
        }

        /// <summary>
        /// The member for the ShowStart property.
        /// </summary>
        private bool _ShowStart;

        public bool ShowStart
        {
            get { return _ShowStart; }
            set
            {
                _ShowStart = value;
                Notify("ShowStart");
            }
        }

        /// <summary>
        /// The member for the RSSspecified property.
        /// </summary>
        private bool _RSSspecified;

        public bool RSSspecified
        {
            get { return _RSSspecified; }
            set
            {
                _RSSspecified = value;
                Notify("RSSspecified");
            }
        }

        /// <summary>
        /// The member for the RSSfrequency property.
        /// </summary>
        private int _RSSfrequency;

        public int RSSfrequency
        {
            get { return _RSSfrequency; }
            set
            {
                _RSSfrequency = value;
                Notify("RSSfrequency");
            }
        }

        /// <summary>
        /// The member for the Add New Channel property.
        /// </summary>
        private RelayCommand _NewRSSChannelCommand;

        /// <summary>
        /// Gets the New RSS Channel command.
        /// </summary>
        /// <value>The New RSS Channel command.</value>
        public ICommand NewRSSChannelCommand
        {
            get
            {
                if (_NewRSSChannelCommand == null)
                {
                    _NewRSSChannelCommand = new RelayCommand(NewRSSChannelExecute);
                }

                return _NewRSSChannelCommand;
            }
        }

        /// <summary>
        /// Execution of New RSS Channel command
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        private void NewRSSChannelExecute(object param)
        {
            ObservableCollection<RSSFeed> change;
            // The command parameter names the list: "Available" picks that list, and anything else
            // means Selected. Each list holds at most six feeds.
            if (param.ToString().Equals("Available"))
            {
                if (_Available != null && _Available.Count == _maxRSSFeeds)
                {
                    return;
                }

                change = Available;
            }
            else
            {
                if (_Selected != null && _Selected.Count == _maxRSSFeeds)
                {
                    return;
                }

                change = Selected;
            }

            // Both lists are handed to the dialog so it can check the new entry against existing
            // feeds.
            FrmRSSdetails dialog = new FrmRSSdetails(true);

            dialog.AvaRSSFeeds = _Available;
            dialog.SelRSSFeeds = _Selected;

            // The feed is added only when the dialog returns true.
            if (dialog.ShowDialog().Value)
            {
                if (change == null)
                {
                    change = new ObservableCollection<RSSFeed>();
                }

                change.Add(new RSSFeed { Name = dialog.strName, Link = dialog.strLink });
            }
        }

        /// <summary>
        /// The member for the Edit property.
        /// </summary>
        private RelayCommand _EditRSSChannelCommand;

        /// <summary>
        /// Gets the Edit command.
        /// </summary>
        /// <value>The Edit command.</value>
        public ICommand EditRSSChannelCommand
        {
            get
            {
                if (_EditRSSChannelCommand == null)
                {
                    _EditRSSChannelCommand = new RelayCommand(EditRSSChannelExecute, CanEdit);
                }

                return _EditRSSChannelCommand;
            }
        }

        /// <summary>
        /// Execution of Edit RSS Channel command
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        private void EditRSSChannelExecute(object param)
        {
            // The current list index chooses which feed is edited.
            int index;
            ObservableCollection<RSSFeed> change;
            if (param.ToString().Equals("Available"))
            {
                change = Available;
                index = _CurrentAvailable;
            }
            else
            {
                change = Selected;
                index = _CurrentSelected;
            }

            FrmRSSdetails dialog = new FrmRSSdetails(false);

            dialog.AvaRSSFeeds = _Available;
            dialog.SelRSSFeeds = _Selected;

            // The dialog's fields and text boxes are preloaded with the existing name and link.
            dialog.txtName.Text = dialog.strName = change[index].Name;
            dialog.txtLink.Text = dialog.strLink = change[index].Link;

            if (dialog.ShowDialog().Value)
            {
                // The feed object is edited in place, and its own notifications update the list
                // display.
                change[index].Name = dialog.strName;
                change[index].Link = dialog.strLink;
            }
        }

        /// <summary>
        /// Can Edit validation
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        /// <returns>true, if able to edit</returns>
        private bool CanEdit(object param)
        {
            // An edit needs a non-empty list matching the parameter and a current index that
            // passes the check.
            return (_Available.Count > 0 && param.ToString().Equals("Available") && _CurrentAvailable >= 0) ||
                (_Selected.Count > 0 && param.ToString().Equals("Selected") && _CurrentSelected > 0);
        }

        /// <summary>
        /// The member for the Remove property.
        /// </summary>
        private RelayCommand _RemoveCommand;

        /// <summary>
        /// Gets the Remove command.
        /// </summary>
        /// <value>The Remove command.</value>
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    _RemoveCommand = new RelayCommand(RemoveExecute, CanRemove);
                }

                return _RemoveCommand;
            }
        }

        /// <summary>
        /// Execution of Remove RSS Channel command
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        private void RemoveExecute(object param)
        {
            ObservableCollection<RSSFeed> change;
            int index;
            if (param.ToString().Equals("Available"))
            {
                change = Available;
                index = _CurrentAvailable;
            }
            else
            {
                change = Selected;
                index = _CurrentSelected;
            }

            // The feed at the current index of the named list is removed.
            change.RemoveAt(index);
        }

        /// <summary>
        /// Can Remove validation
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        /// <returns>true, if able to remove</returns>
        private bool CanRemove(object param)
        {
            return (_Available.Count > 0 && param.ToString().Equals("Available") && _CurrentAvailable >= 0) ||
                (_Selected.Count > 0 && param.ToString().Equals("Selected") && _CurrentSelected > 0);
        }

        /// <summary>
        /// The member for the Up property.
        /// </summary>
        private RelayCommand _UpCommand;

        /// <summary>
        /// Gets the Up command.
        /// </summary>
        /// <value>The Up command.</value>
        public ICommand UpCommand
        {
            get
            {
                if (_UpCommand == null)
                {
                    _UpCommand = new RelayCommand(UpExecute, CanUp);
                }

                return _UpCommand;
            }
        }

        /// <summary>
        /// Execution of Up RSS Channel command
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        private void UpExecute(object param)
        {
            // Swaps the current feed with the one above it. CanUp blocks this at the top
            // positions.
            Selected.Move(_CurrentSelected, _CurrentSelected - 1);
        }

        /// <summary>
        /// Can Up validation
        /// </summary>
        /// <param name="param">parameter</param>
        /// <returns>true, if able to up</returns>
        private bool CanUp(object param)
        {
            return (_CurrentSelected > 1);
        }

        /// <summary>
        /// The member for the Down property.
        /// </summary>
        private RelayCommand _DownCommand;

        /// <summary>
        /// Gets the Down command.
        /// </summary>
        /// <value>The Down command.</value>
        public ICommand DownCommand
        {
            get
            {
                if (_DownCommand == null)
                {
                    _DownCommand = new RelayCommand(DownExecute, CanDown);
                }

                return _DownCommand;
            }
        }

        /// <summary>
        /// Execution of Down RSS Channel command
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        private void DownExecute(object param)
        {
            // Swaps with the one below. CanDown blocks this at the last position.
            Selected.Move(_CurrentSelected, _CurrentSelected + 1);
        }

        /// <summary>
        /// Can Down validation
        /// </summary>
        /// <param name="param">parameter</param>
        /// <returns>true, if able to Down</returns>
        private bool CanDown(object param)
        {
            return (_CurrentSelected > 0 && _CurrentSelected < _Selected.Count - 1);
        }

        /// <summary>
        /// The member for the MoveToSel property.
        /// </summary>
        private RelayCommand _MoveToSelCommand;

        /// <summary>
        /// Gets the MoveToSel command.
        /// </summary>
        /// <value>The MoveToSel command.</value>
        public ICommand MoveToSelCommand
        {
            get
            {
                if (_MoveToSelCommand == null)
                {
                    _MoveToSelCommand = new RelayCommand(MoveToSelExecute, CanMoveToSel);
                }

                return _MoveToSelCommand;
            }
        }

        /// <summary>
        /// Execution of MoveToSel RSS Channel command
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        private void MoveToSelExecute(object param)
        {
            // The same feed instance is added to Selected and then removed from Available, so its
            // name and link carry over.
            RSSFeed currentRSS = Available[_CurrentAvailable];
            Selected.Add(currentRSS);
            Available.Remove(currentRSS);
        }

        /// <summary>
        /// Can MoveToSel validation
        /// </summary>
        /// <param name="param">parameter</param>
        /// <returns>true, if able to MoveToSel</returns>
        private bool CanMoveToSel(object param)
        {
            // A move needs a current Available item and room in Selected, which holds up to six.
            return (_Available.Count > 0 && _CurrentAvailable >= 0 && _Selected.Count < _maxRSSFeeds);
        }

        /// <summary>
        /// The member for the MoveToAva property.
        /// </summary>
        private RelayCommand _MoveToAvaCommand;

        /// <summary>
        /// Gets the MoveToAva command.
        /// </summary>
        /// <value>The MoveToAva command.</value>
        public ICommand MoveToAvaCommand
        {
            get
            {
                if (_MoveToAvaCommand == null)
                {
                    _MoveToAvaCommand = new RelayCommand(MoveToAvaExecute, CanMoveToAva);
                }

                return _MoveToAvaCommand;
            }
        }

        /// <summary>
        /// Execution of MoveToAva RSS Channel command
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        private void MoveToAvaExecute(object param)
        {
            // This mirrors MoveToSelExecute in the other direction.
            RSSFeed currentRSS = Selected[_CurrentSelected];
            Available.Add(currentRSS);
            Selected.Remove(currentRSS);
        }

        /// <summary>
        /// Can MoveToAva validation
        /// </summary>
        /// <param name="param">parameter</param>
        /// <returns>true, if able to MoveToAva</returns>
        private bool CanMoveToAva(object param)
        {
            return (_CurrentSelected >= 0 && _Available.Count < _maxRSSFeeds);
        }

        /// <summary>
        /// The member for the Reset property.
        /// </summary>
        private RelayCommand _ResetCommand;

        /// <summary>
        /// Gets the Reset command.
        /// </summary>
        /// <value>The Reset command.</value>
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    _ResetCommand = new RelayCommand(ResetExecute);
                }

                return _ResetCommand;
            }
        }

        /// <summary>
        /// Execution of Reset RSS Channel command
        /// </summary>
        /// <param name="param">parameter indicating group</param>
        private void ResetExecute(object param)
        {
            // Reset replaces the selected feeds with two defaults and turns the start page and
            // feeds back on. Available feeds are not changed.
            Selected.Clear();

            Selected.Add(new RSSFeed { Name = "Product News", Link = "https://news.vendor.example/rss/edr.xml" });
            Selected.Add(new RSSFeed { Name = "My News", Link = "https://go.microsoft.com/fwlink/?linkid=87676&clcid=409" });
            ShowStart = true;
            RSSspecified = true;
            // The feed refresh frequency defaults to 60.
            RSSfrequency = 60;
        }

        /// <summary>
        /// Initial Start Page
        /// </summary>
        private void InitStartPage()
        {
            LoadRSSChannel();

            // FLAG.AVAILABLE means on. Any other stored value reads as off.
            ShowStart = SettingsSection.Settings.ShowStartPage.Equals((int)FLAG.AVAILABLE) ? true : false;

            RSSspecified = SettingsSection.Settings.RSSspecified.Equals((int)FLAG.AVAILABLE) ? true : false;

            RSSfrequency = SettingsSection.Settings.RSSfrequency;
        }

        /// <summary>
        /// Save Start Page
        /// </summary>
        private void SaveStartPage()
        {
            // There are six fixed slots per list. Slots past the list length are cleared to empty
            // strings, and the loader treats an empty name as the end of the list.
            int count = _Available.Count;
            SettingsSection.Settings.RSSAvailableName1 = count > 0 ? _Available[0].Name : string.Empty;
            SettingsSection.Settings.RSSAvailableLink1 = count > 0 ? _Available[0].Link : string.Empty;

            SettingsSection.Settings.RSSAvailableName2 = count > 1 ? _Available[1].Name : string.Empty;
            SettingsSection.Settings.RSSAvailableLink2 = count > 1 ? _Available[1].Link : string.Empty;

            SettingsSection.Settings.RSSAvailableName3 = count > 2 ? _Available[2].Name : string.Empty;
            SettingsSection.Settings.RSSAvailableLink3 = count > 2 ? _Available[2].Link : string.Empty;

            SettingsSection.Settings.RSSAvailableName4 = count > 3 ? _Available[3].Name : string.Empty;
            SettingsSection.Settings.RSSAvailableLink4 = count > 3 ? _Available[3].Link : string.Empty;

            SettingsSection.Settings.RSSAvailableName5 = count > 4 ? _Available[4].Name : string.Empty;
            SettingsSection.Settings.RSSAvailableLink5 = count > 4 ? _Available[4].Link : string.Empty;

            SettingsSection.Settings.RSSAvailableName6 = count > 5 ? _Available[5].Name : string.Empty;
            SettingsSection.Settings.RSSAvailableLink6 = count > 5 ? _Available[5].Link : string.Empty;

            // The selected list uses the same six-slot layout.
            count = _Selected.Count;
            SettingsSection.Settings.RSSSelectedName1 = count > 0 ? _Selected[0].Name : string.Empty;
            SettingsSection.Settings.RSSSelectedLink1 = count > 0 ? _Selected[0].Link : string.Empty;

            SettingsSection.Settings.RSSSelectedName2 = count > 1 ? _Selected[1].Name : string.Empty;
            SettingsSection.Settings.RSSSelectedLink2 = count > 1 ? _Selected[1].Link : string.Empty;

            SettingsSection.Settings.RSSSelectedName3 = count > 2 ? _Selected[2].Name : string.Empty;
            SettingsSection.Settings.RSSSelectedLink3 = count > 2 ? _Selected[2].Link : string.Empty;

            SettingsSection.Settings.RSSSelectedName4 = count > 3 ? _Selected[3].Name : string.Empty;
            SettingsSection.Settings.RSSSelectedLink4 = count > 3 ? _Selected[3].Link : string.Empty;

            SettingsSection.Settings.RSSSelectedName5 = count > 4 ? _Selected[4].Name : string.Empty;
            SettingsSection.Settings.RSSSelectedLink5 = count > 4 ? _Selected[4].Link : string.Empty;

            SettingsSection.Settings.RSSSelectedName6 = count > 5 ? _Selected[5].Name : string.Empty;
            SettingsSection.Settings.RSSSelectedLink6 = count > 5 ? _Selected[5].Link : string.Empty;

            // Flags are stored as FLAG values, not as 1 and 0.
            SettingsSection.Settings.ShowStartPage = ShowStart ? (int)FLAG.AVAILABLE : (int)FLAG.UNAVAILABLE;

            SettingsSection.Settings.RSSspecified = RSSspecified ? (int)FLAG.AVAILABLE : (int)FLAG.UNAVAILABLE;

            SettingsSection.Settings.RSSfrequency = RSSfrequency;
        }

        /// <summary>
        /// Load RSS Channel
        /// </summary>
        private void LoadRSSChannel()
        {
            // Initialize RSS
            _Available = new ObservableCollection<RSSFeed>();
            _Selected = new ObservableCollection<RSSFeed>();

            // Loading stops at the first empty name. If slots 1 and 2 are set and slot 3 is empty,
            // only two feeds load, even if slot 4 has a name.
            if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSAvailableName1))
            {
                _Available.Add(new RSSFeed { Name = SettingsSection.Settings.RSSAvailableName1, Link = SettingsSection.Settings.RSSAvailableLink1 });
                if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSAvailableName2))
                {
                    _Available.Add(new RSSFeed { Name = SettingsSection.Settings.RSSAvailableName2, Link = SettingsSection.Settings.RSSAvailableLink2 });
                    if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSAvailableName3))
                    {
                        _Available.Add(new RSSFeed { Name = SettingsSection.Settings.RSSAvailableName3, Link = SettingsSection.Settings.RSSAvailableLink3 });
                        if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSAvailableName4))
                        {
                            _Available.Add(new RSSFeed { Name = SettingsSection.Settings.RSSAvailableName4, Link = SettingsSection.Settings.RSSAvailableLink4 });
                            if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSAvailableName5))
                            {
                                _Available.Add(new RSSFeed { Name = SettingsSection.Settings.RSSAvailableName5, Link = SettingsSection.Settings.RSSAvailableLink5 });
                                if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSAvailableName6))
                                {
                                    _Available.Add(new RSSFeed { Name = SettingsSection.Settings.RSSAvailableName6, Link = SettingsSection.Settings.RSSAvailableLink6 });
                                }
                            }
                        }
                    }
                }
            }

            // The selected feeds follow the same stop-at-first-empty rule.
            if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSSelectedName1))
            {
                _Selected.Add(new RSSFeed { Name = SettingsSection.Settings.RSSSelectedName1, Link = SettingsSection.Settings.RSSSelectedLink1 });
                if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSSelectedName2))
                {
                    _Selected.Add(new RSSFeed { Name = SettingsSection.Settings.RSSSelectedName2, Link = SettingsSection.Settings.RSSSelectedLink2 });
                    if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSSelectedName3))
                    {
                        _Selected.Add(new RSSFeed { Name = SettingsSection.Settings.RSSSelectedName3, Link = SettingsSection.Settings.RSSSelectedLink3 });
                        if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSSelectedName4))
                        {
                            _Selected.Add(new RSSFeed { Name = SettingsSection.Settings.RSSSelectedName4, Link = SettingsSection.Settings.RSSSelectedLink4 });
                            if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSSelectedName5))
                            {
                                _Selected.Add(new RSSFeed { Name = SettingsSection.Settings.RSSSelectedName5, Link = SettingsSection.Settings.RSSSelectedLink5 });
                                if (!string.IsNullOrEmpty(SettingsSection.Settings.RSSSelectedName6))
                                {
                                    _Selected.Add(new RSSFeed { Name = SettingsSection.Settings.RSSSelectedName6, Link = SettingsSection.Settings.RSSSelectedLink6 });
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// The event for property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The notify function to update UI when property changes
        /// </summary>
        /// <param name="propName">Change property name</param>
        protected void Notify(string propName)
        {
            // The handler is read and checked here. Raising the event with no subscribers would
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion
    }
}
