/*
 * Backs the run-status window. Messages pushed through AddMessage collect in an observable list
 * that the window shows, while bound properties carry the title, the stop-button state and the
 * close-form preference. The constructor needs a service and an application name, and Init then
 * reads the title label and the stored close-form flag from configuration and shows the stop
 * button for three application names. Closing writes the flag back to configuration, and Stop asks
 * the engine of the application given through Application to stop. Printing lays a header and all
 * messages out in a FlowDocument and sends it to a printer the user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.Base;
using System.Windows.Input;
using System.Drawing.Printing;
using BelneLia.EDR.Components.Configuration;
using System.Windows;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Infrastructure.Commands;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace BelneLia.EDR.Components.UtilityForms.RunStatus
{
    /// <summary>
    /// RunStatusViewModel provide methods and informations for RunStatusWindow
    /// </summary>
    public class RunStatusViewModel : NotifiableBase, IPrintSupport
    {
        /// <summary>
        /// _Service property interaction window and ATV service object
        /// </summary>
        private readonly IATVService _Service;

        /// <summary>
        /// _Messages property store messages
        /// </summary>
        private readonly ObservableCollection<string> _Messages = new ObservableCollection<string>();
        
        /// <summary>
        /// Backing fields for the bindable properties below; each setter raises a change
        /// notification with the property name so the window refreshes.
        /// </summary>
        private string _WinTitle;
        private bool _CloseStatusForm;
        private bool _CloseEnabled;
        private bool _StopEnabled;
        private bool _StopVisible;
        /// <summary>
        /// Set only through the write-only Application property; while it is null, StopExecute does
        /// nothing and the recap names read while printing are null.
        /// </summary>
        private IATVApp _App;
        private string _AppName;
        /// <summary>
        /// Each command is created on the first read of its property and the same instance is
        /// returned afterwards.
        /// </summary>
        private RelayCommand _CloseCommand;
        private RelayCommand _StopCommand;
        private RelayCommand _StatusWindowPrintCommand;

        public RunStatusViewModel(IATVService service, string appName, EDRCommand<string> printCommand)
        {
            // With a null service or an empty name the constructor returns before storing
            // anything, so PrintCommand, the title and the stop visibility keep their defaults and
            // Init is not run.
            if (service == null || string.IsNullOrEmpty(appName)) return;

            PrintCommand = printCommand;

            _Service = service;
            _AppName = appName;

            // Init must run after _Service and _AppName are stored, since it reads both of them.
            Init();
        }

        /// <summary>
        /// Gets PrintCommand
        /// </summary>
        public EDRCommand<string> PrintCommand { get; private set; }
        #region private function
        /// <summary>
        /// Init the default properties
        /// </summary>
        private void Init()
        {
            // get the title of the window from label
            _WinTitle = _Service.GetLabel("Other", "ProgramStatus", _Service.Language);
            // Configuration keeps the flag as an integer: 0 gives false and any other value gives
            // true; CloseExecute writes it back as 1 or 0.
            _CloseStatusForm = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CloseStatusForm == 0 ? false : true;

            // window with stop button
            StopVisible = (_AppName == "Acol" || _AppName == "Tasc" || _AppName == "PlateFin" ? true : false);
        }

        /// <summary>
        /// Add message item to the string collection
        /// </summary>
        /// <param name="msg">message content</param>
        public void AddMessage(string msg)
        {
            // Null or empty messages are dropped; each accepted one is appended and raises
            // CollectionChanged, which the window uses to scroll to the newest line.
            if (string.IsNullOrEmpty(msg)) return;

            // commit messages
            _Messages.Add(msg);
        }
        #endregion

        /// <summary>
        /// Notified for messages
        /// </summary>
        public ObservableCollection<string> Messages 
        {
            get { return _Messages; }
        }
        
        /// <summary>
        /// Get or set run status windows title
        /// </summary>
        public string WinTitle
        {
            get { return _WinTitle; }
            set 
            { 
                _WinTitle = value;
                Notify("WinTitle");
            }
        }
        
        /// <summary>
        /// Get or set the close run status form mark.
        /// </summary>
        public bool CloseStatusForm 
        {
            get { return _CloseStatusForm; }
            set
            {
                _CloseStatusForm = value;
                Notify("CloseStatusForm");
            }
        }

        public bool CloseEnabled
        {
            get { return _CloseEnabled; }
            set
            {
                _CloseEnabled = value;
                Notify("CloseEnabled");
            }
        }

        public bool StopEnabled
        {
            get { return _StopEnabled; }
            set
            {
                _StopEnabled = value;
                Notify("StopEnabled");
            }
        }

        public bool StopVisible
        {
            get { return _StopVisible; }
            set
            {
                _StopVisible = value;
                Notify("StopVisible");
            }
        }

        /// <summary>
        /// Write-only: the application is kept for StopExecute and for the recap names read while
        /// printing.
        /// </summary>
        public IATVApp Application
        {
            set
            {
                _App = value;
                Notify("Application");
            }
        }

        public string ApplName
        {
            get { return _AppName; }
            set
            {
                _AppName = value;
                Notify("ApplName");
            }
        }

        #region command
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    // The parameter is ignored and the close-form setting is saved; the window
                    // runs this command from OnClosing whenever it closes with this view model as
                    // its data context.
                    _CloseCommand = new RelayCommand((param) =>
                    {
                        this.CloseExecute();
                    });
                }

                return _CloseCommand;
            }
        }

        /// <summary>
        /// Execute Close command
        /// </summary>
        private void CloseExecute()
        {
            // save the setting
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CloseStatusForm = (_CloseStatusForm ? 1 : 0);
            // Save is called right after the assignment so the flag written above is stored.
            ConfigHelper.GetConfigHeper().Save();
        }

        /// <summary>
        /// Gets stop command
        /// </summary>
        public ICommand StopCommand
        {
            get
            {
                if (_StopCommand == null)
                {
                    _StopCommand = new RelayCommand((param) =>
                    {
                        this.StopExecute();
                    });
                }

                return _StopCommand;
            }
        }

        /// <summary>
        /// Execute Stop Command
        /// </summary>
        private void StopExecute()
        {
            // Without an application set through Application there is no engine to stop, so the
            // command returns without doing anything.
            if (_App == null) return;

            // stop the engine
            // the long way
            _App.Engine.Stop(1);
        }

        public ICommand StatusWindowPrintCommand
        {
            get
            {
                if (_StatusWindowPrintCommand == null)
                {
                    // Runs DoCustomPrint and discards its true or false result.
                    _StatusWindowPrintCommand = new RelayCommand((param) =>
                    {
                        this.StatusWindowPrintExecute();
                    });
                }

                return _StatusWindowPrintCommand;
            }
        }

        private void StatusWindowPrintExecute()
        {
            DoCustomPrint();
        }

        private bool CanStatusWindowPrintExecute()
        {
            return CanPrint;
        }
        #endregion

        #region IPrintSupport
        /// <summary>
        /// Printing is always offered, while print preview is not.
        /// </summary>
        public bool CanPrint
        {
            get { return true; }
        }

        public bool CanPrintPreview
        {
            get { return false; }
        }

        public bool DoCustomPrint()
        {
            // With no printer installed the user gets a message and nothing is built or printed.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageBox.Show(BelneLia.EDR.Resources.Localization.UtilityForms.No_Printer_Installed, "Aspen EDR");
                return false;
            }

            StringBuilder allText = new StringBuilder();

            FlowDocument flowDoc = new FlowDocument();
            flowDoc.FontFamily = new FontFamily("Courier New");
            flowDoc.FontSize = 12;
            // Setting ColumnWidth equal to MaxPageWidth keeps the text in a single column; the
            // 100-unit padding applies on all four sides.
            flowDoc.MaxPageWidth = 820;
            flowDoc.ColumnWidth = flowDoc.MaxPageWidth;
            flowDoc.PagePadding = new Thickness(100);
            flowDoc.TextAlignment = TextAlignment.Left;

            // Literal runs of spaces separate the fixed heading from the application name, so the
            // header layout depends on these strings.
            string title = "Heat Exchanger Mechanical Design" + "                                 " + _AppName + " 8.8" + "         ";
            string filename = "File: " + _Service.Filename;
            string recapfile;
            // _App stays null unless Application was set; the names are then null.
            recapfile = _App?.RecapFileNames;

            // The date uses the short date pattern and the time uses the long time pattern of the
            // current culture.
            string current = "Date: " + DateTime.Now.Date.ToShortDateString() + "           Time: " + DateTime.Now.ToLongTimeString();

            Paragraph titlePara = new Paragraph(new Run(title) { FontSize = 16.0, FontFamily = new FontFamily("Segoe UI"), FontWeight = FontWeights.Bold, FontStyle = FontStyles.Normal, TextDecorations = TextDecorations.Underline });
            flowDoc.Blocks.Add(titlePara);

            Paragraph filenames = new Paragraph(new Run(filename + "                      " + current) { FontSize = 16.0, FontFamily = new FontFamily("Segoe UI"), FontWeight = FontWeights.Normal, FontStyle = FontStyles.Normal });
            flowDoc.Blocks.Add(filenames);

            Paragraph status = new Paragraph(new Run("\nProgram Status\n") { FontSize = 12.0, FontFamily = new FontFamily("Segoe UI"), FontWeight = FontWeights.Bold, FontStyle = FontStyles.Normal });
            flowDoc.Blocks.Add(status);

            // Each message ends with a newline, so three messages give three lines inside one
            // paragraph.
            foreach (string str in Messages)
            {
                allText.Append(str);
                allText.Append("\n");
            }

            // When there are no messages, the document holds only the title, the file and date
            // line, and the Program Status heading.
            if (allText.Length > 0)
            {
                Paragraph messagePara = new Paragraph(new Run(allText.ToString()));
                flowDoc.Blocks.Add(messagePara);
            }

            PrintDialog print = new PrintDialog();

            // The user may pick a page range; cancelling or closing the dialog returns false
            // without printing.
            print.UserPageRangeEnabled = true;
            if (print.ShowDialog() != true)
            {
                return false;
            }

            // The FlowDocument is paginated by its own paginator, and the service's file name
            // becomes the print job description.
            print.PrintDocument(((IDocumentPaginatorSource)flowDoc).DocumentPaginator, _Service.Filename);

            return true;
        }

        /// <summary>
        /// Setup and preview report success without doing any work, and GeneratePrintPages returns
        /// null.
        /// </summary>
        public bool DoCustomPrintSetup()
        {
            return true;
        }

        public bool DoCustomPrintPreview()
        {
            return true;
        }

        public IEnumerable<FrameworkElement> GeneratePrintPages(Size availablePrintSize)
        {
            return null;
        }
        #endregion
    }
}
