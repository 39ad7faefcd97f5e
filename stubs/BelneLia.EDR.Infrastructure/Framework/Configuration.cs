// Stands in for the host's BelneLia.EDR.Components.Configuration: the program settings, kept as XML in a settings file.
using System.IO;
using System.Xml.Serialization;

namespace BelneLia.EDR.Components.Configuration
{
    /// <summary>
    /// Holds the program settings. They are read from ProgSettings.xml under SettingsFolder on first use,
    /// and Save writes them back there.
    /// </summary>
    public class ConfigHelper
    {
        private const string FileName = "ProgSettings.xml";
        private static string _settingsFolder;
        private static ConfigHelper _instance;

        /// <summary>
        /// The folder of the settings file, set by the host. Setting it drops the loaded settings, so the
        /// next GetConfigHeper reads them from this folder.
        /// </summary>
        public static string SettingsFolder
        {
            get { return _settingsFolder; }
            set
            {
                _settingsFolder = value;
                _instance = null;
            }
        }

        public static ConfigHelper GetConfigHeper()
        {
            return _instance ?? (_instance = new ConfigHelper());
        }

        private ConfigHelper()
        {
            string file = SettingsFolder == null ? null : Path.Combine(SettingsFolder, FileName);
            if (file != null && File.Exists(file))
            {
                using (var stream = File.OpenRead(file))
                {
                    SettingsSection = (ProgSettingsConfigSection)new XmlSerializer(typeof(ProgSettingsConfigSection)).Deserialize(stream);
                }
            }
            else
            {
                SettingsSection = new ProgSettingsConfigSection();
            }
        }

        public ProgSettingsConfigSection SettingsSection { get; private set; }

        public void Save()
        {
            Directory.CreateDirectory(SettingsFolder);
            using (var stream = File.Create(Path.Combine(SettingsFolder, FileName)))
            {
                new XmlSerializer(typeof(ProgSettingsConfigSection)).Serialize(stream, SettingsSection);
            }
        }
    }

    public class ProgSettingsConfigSection
    {
        public SettingsElement Settings { get; set; } = new SettingsElement();

        public ExcelTemplatesElement ExcelTemplates { get; set; } = new ExcelTemplatesElement();
    }

    /// <summary>The general program settings; flags are stored as 0 or 1.</summary>
    public class SettingsElement
    {
        public int InitialImportPropPoints { get; set; }
        public int CloseStatusForm { get; set; }
        public int ShowSpecCustMat { get; set; }
        public int ShowDialogueToSelectApplications { get; set; }
        public int ShowTrailingZeros { get; set; }
        public int UseSuperscriptedCharacters { get; set; }
        public int ShowVariableAttributes { get; set; }
        public int ExpandedBrowser { get; set; }
        public int ExecutionControl { get; set; }
        public int AutoSave { get; set; }
        public int SaveWhenStarts { get; set; }
        public int DefaultUnits { get; set; }
        public int NozzleSizeSpecType { get; set; }
        public int StartIn { get; set; }
        public int DefaultMessageView { get; set; }
        public int RunStateAuto { get; set; }
        public int CompNameSize { get; set; }
        public int TRACE { get; set; }
        public int LogAppend { get; set; }
        public int ExceptHandle { get; set; }
        public int UseRTF { get; set; }
        public int VarDragDropType { get; set; }
        public int ShowStartPage { get; set; }
        public int RSSspecified { get; set; }
        public int RSSfrequency { get; set; }
        public double TempDiskSpace { get; set; }
        public string CustomizedDatabaseFolder { get; set; } = "";
        public string Logo { get; set; } = "";
        public string PrintFontName { get; set; } = "";
        public string TascResultFormAfterRun { get; set; } = "";
        public string TeamsResultFormAfterRun { get; set; } = "";
        public string AcolResultFormAfterRun { get; set; } = "";
        public string FireResultFormAfterRun { get; set; } = "";
        public string ApleResultFormAfterRun { get; set; } = "";
        public string PlateFinResultFormAfterRun { get; set; } = "";
        public string CoilWoundResultFormAfterRun { get; set; } = "";
        public string RSSAvailableName1 { get; set; } = "";
        public string RSSAvailableName2 { get; set; } = "";
        public string RSSAvailableName3 { get; set; } = "";
        public string RSSAvailableName4 { get; set; } = "";
        public string RSSAvailableName5 { get; set; } = "";
        public string RSSAvailableName6 { get; set; } = "";
        public string RSSAvailableLink1 { get; set; } = "";
        public string RSSAvailableLink2 { get; set; } = "";
        public string RSSAvailableLink3 { get; set; } = "";
        public string RSSAvailableLink4 { get; set; } = "";
        public string RSSAvailableLink5 { get; set; } = "";
        public string RSSAvailableLink6 { get; set; } = "";
        public string RSSSelectedName1 { get; set; } = "";
        public string RSSSelectedName2 { get; set; } = "";
        public string RSSSelectedName3 { get; set; } = "";
        public string RSSSelectedName4 { get; set; } = "";
        public string RSSSelectedName5 { get; set; } = "";
        public string RSSSelectedName6 { get; set; } = "";
        public string RSSSelectedLink1 { get; set; } = "";
        public string RSSSelectedLink2 { get; set; } = "";
        public string RSSSelectedLink3 { get; set; } = "";
        public string RSSSelectedLink4 { get; set; } = "";
        public string RSSSelectedLink5 { get; set; } = "";
        public string RSSSelectedLink6 { get; set; } = "";
    }

    /// <summary>The Excel template file of each application; empty means the default template.</summary>
    public class ExcelTemplatesElement
    {
        public string Teams { get; set; } = "";
        public string Tasc { get; set; } = "";
        public string AirCooler { get; set; } = "";
        public string Aple { get; set; } = "";
        public string Fire { get; set; } = "";
        public string PlateFin { get; set; } = "";
        public string CoilWound { get; set; } = "";
    }

    /// <summary>Settings.StartIn: the folder the file dialogs open in.</summary>
    public enum StartIn
    {
        WindowsDefault = 0,
        LastFolder = 1
    }

    /// <summary>The on/off values of Settings.ShowStartPage and Settings.RSSspecified.</summary>
    public enum FLAG
    {
        UNAVAILABLE = 0,
        AVAILABLE = 1
    }

    /// <summary>The bits of Settings.ExceptHandle.</summary>
    [System.Flags]
    public enum ExceptionType
    {
        DividedByZero = 1,
        InvalidOperation = 2
    }

    /// <summary>
    /// The unit sets of IATVService.DefaultUnits: 1 US, 2 SI, 3 Metric (4 to 6 are the user sets Set1 to Set3).
    /// The Streams values are not shown by the code; they follow the user sets.
    /// </summary>
    public enum UOMSystem
    {
        US = 1,
        SI = 2,
        Metric = 3,
        StreamsUS = 7,
        StreamsSI = 8,
        StreamsMetric = 9
    }
}
