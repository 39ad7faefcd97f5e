using System;
using Microsoft.Win32;
using System.Windows.Forms;
using ATVInterfacesVB;
using System.IO;


namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB
{
    /// <summary>
    /// Registry helpers, plus the existence and write check for the frequently used components
    /// database.
    /// </summary>
    public class RegHelper
    {
        public RegHelper()
        {
        }

        private const string TopKeyName = @"Software\BelneLia\B-JAC\";
        private static readonly RegistryKey HKCU = Registry.CurrentUser;

        /// <summary>
        /// Read registry value. 
        /// The parameter subKeyName is a relative path under "HKEY Current User"
        /// </summary>
        public static string ReadValue(string subKeyName, string valueName)
        {
            return ReadValue(RegistryHive.CurrentUser, subKeyName, valueName);
        }

        /// <summary>
        /// Read registry value. 
        /// </summary>         
        public static string ReadValue(RegistryHive root, string path, string valueName)
        {
            object v = null;

            // Reads always use the 64-bit registry view. A missing key or value gives an empty
            // string, never null.
            RegistryView view = RegistryView.Registry64;
            RegistryKey regKey = RegistryKey.OpenBaseKey(root, view);
            regKey = regKey.OpenSubKey(path);
            if (regKey != null)
            {
                v = regKey.GetValue(valueName);
                regKey.Close();
            }
            
            if (v != null)
            {
                return v.ToString();
            }

            return string.Empty;
        }
        /// <summary>
        /// Write registry key.   
        /// subKeyName is a relative path under HKEY_CURRENT_USER\Software\BelneLia\B-JAC\ 
        /// </summary>
        public static void WriteValue(string subKeyName, string valueName, string keyValue)
        {
            // The subkey is created if it does not exist, then the value is written under
            // TopKeyName + subKeyName.
            RegistryView view = RegistryView.Registry64;
            subKeyName = TopKeyName + subKeyName;
            RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view);
            RegistryKey regkey = baseKey.CreateSubKey(subKeyName);
            regkey.SetValue(valueName, keyValue);
            regkey.Close();
        }

        /// <summary>
        /// Get combined value of: [HKCU]"Software\BelneLia\B-JAC\Common\Settings"CustomizedDatabaseFolder
        /// </summary>
        public static string GetCustomizedDBFolder()
        {
            string sCustomizedDBFolder = ReadValue(@"Software\BelneLia\B-JAC\Common\Settings", "CustomizedDatabaseFolder");
            if (string.IsNullOrEmpty(sCustomizedDBFolder)) //if no entry found or empty string
            {
                sCustomizedDBFolder = string.Empty;  // return empty string
            }
            else
            {
                // The value is trimmed before use. A folder that does not exist is created. If
                // creation fails, the result is empty and the installation folder is used instead.
                sCustomizedDBFolder = sCustomizedDBFolder.Trim();
                if (!Directory.Exists(sCustomizedDBFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(sCustomizedDBFolder);
                    }

                    catch
                    {
                        //if there is issue with folder creation, reset sCustomizedDBFolder to empty string
                        //in this case, system will use product installation folder
                        sCustomizedDBFolder = string.Empty;
                    }
                }
            }
            return sCustomizedDBFolder;
        }


        /// <summary>
        /// Read from Registry in HKLM "Software\BelneLia\Setup\Products\EDR{version number}\Destinations".
        /// </summary>
        public static string GetWorkingDir()
        {
            // The first version component plus "0" gives the key suffix: "38" + "0" = "380", so
            // the key read is ...\Products\EDR380\Destinations.
            string sVersionNumber = "38.0.0.380".Split('.')[0] + "0";
            string sValue = ReadValue(RegistryHive.LocalMachine, @"Software\BelneLia\Setup\Products\EDR" + sVersionNumber + @"\Destinations", "HTFSPLUSWORKDIR");
            if (string.IsNullOrEmpty(sValue)) //if no entry found or empty string
            {
                sValue = string.Empty;  // return empty string
            }
            else
            {
                sValue = sValue.Trim();
                if (!Directory.Exists(sValue))
                {
                    try
                    {
                        Directory.CreateDirectory(sValue);
                    }

                    catch
                    {
                        sValue = string.Empty;
                    }
                }
            }
            return sValue;
        }

        /// <summary>
        /// Returns the path only when a file exists there, otherwise an empty string.
        /// </summary>
        public static string CheckDir(string sPathName)
        {
            if (!System.IO.File.Exists(sPathName))
            {
                return "";
            }

            return sPathName;
        }
        /// <summary>
        /// Checks that the frequently used components database exists and is writable.
        /// </summary>
        /// <returns>0: normal; 1: missing; 2: write-protected</returns>
        public static int CheckFreqUseData(IATVService pSer)
        {

            string sCustomizedDBFolder=string.Empty;
            //check customized databse folder
            string sPathName = string.Empty;
            string sLogFile = string.Empty;
            sCustomizedDBFolder = BelneLia.EDR.Components.Configuration.ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;
            // A non-empty customized folder takes precedence over the installation copy under
            // DAT\MDF.
            if (sCustomizedDBFolder.Length>0)
            {
                sLogFile=sCustomizedDBFolder+"\\FrequentUseComponents_log.ldf";
                sCustomizedDBFolder=sCustomizedDBFolder+"\\FrequentUseComponents.MDF";
                // The .MDF and its log are copied together, and only when the .MDF is absent; an
                // old log there is replaced.
                // pSer.GetPath() is joined without a separator, so it must end with one.
                if (!System.IO.File.Exists(sCustomizedDBFolder))  //if customized file not exist, then create a copy of it
                {
                    System.IO.File.Copy(pSer.GetPath()+"DAT\\MDF\\FrequentUseComponents.MDF", sCustomizedDBFolder);
                    System.IO.File.Copy(pSer.GetPath()+"DAT\\MDF\\FrequentUseComponents_log.ldf", sLogFile, true);                    
                }

                //clear the read-only flag of the files
                System.IO.File.SetAttributes(sCustomizedDBFolder, FileAttributes.Normal);
                if (System.IO.File.Exists(sLogFile))
                    System.IO.File.SetAttributes(sLogFile, FileAttributes.Normal);
                
            }
            else
            {
                sCustomizedDBFolder = pSer.GetPath()+"DAT\\MDF\\FrequentUseComponents.MDF";
            }


            bool bREADONLY = false;
            int retInt;

            // Returns 1 after reporting a missing file to the user.
            if (!System.IO.File.Exists(sCustomizedDBFolder))
            {
                string strMessage = sCustomizedDBFolder +" " + pSer.GetLabel("Other", "IsMissing", pSer.Language);
                BelneLia.EDR.Infrastructure.ErrorReporter.ErrorReporter .ReportError("Aspen Exchanger Design & Rating", BelneLia.EDR.Infrastructure.ErrorReporter.ErrorLevel.UserError, strMessage, true, true, true);
                return 1;
            }

            // In the customized-folder case the read-only flag has just been cleared, so code 2
            // can only come from the installation-folder file.
            System.IO.FileInfo file = new System.IO.FileInfo(sCustomizedDBFolder);
            if (file.IsReadOnly)
            {
                bREADONLY = true;
            }
            if (bREADONLY)
            {

                string strMessage = sCustomizedDBFolder +" "+ pSer.GetLabel("Other", "ReadOnly", pSer.Language);
                BelneLia.EDR.Infrastructure.ErrorReporter.ErrorReporter.ReportError("Aspen Exchanger Design & Rating", BelneLia.EDR.Infrastructure.ErrorReporter.ErrorLevel.UserError, strMessage, true, true, true);
                retInt= 2;
            }
            else
            {
                retInt= 0;
            }
            return retInt;
        }
    }
}
