/*
 * Finds database files for the models that derive from this class, starting from the path the
 * service reports. GetDBPath searches upward for a DAT folder. GetCustomizedDBPath prefers a
 * configured folder, and the first time a database is asked for there it copies in the installed
 * database and its log.
 */
using ATVInterfacesVB;
using BelneLia.EDR.Components.Configuration;
using System;
using System.IO;

namespace BelneLia.EDR.Components.UtilityForms.Base
{
    public class ModelBase
    {
        public IATVService Service { get; set; }

        /// <summary>
        /// Walks from the service path up through each parent, checking only immediate subfolders
        /// for one named DAT in any letter case, so the nearest match wins. For example, starting
        /// in App\Bin with a sibling App\DAT, Bin has no DAT child but App does, giving
        /// App\DAT\MDF\ plus dbName.
        /// </summary>
        protected string GetDBPath(string dbName)
        {
            var folder = new DirectoryInfo(Service.GetPath());
            DirectoryInfo datFolder = null;
            for (; folder != null; folder = folder.Parent)
            {
                foreach (DirectoryInfo subFolder in folder.GetDirectories())
                {
                    if (subFolder.Name.ToUpper() == "DAT")
                    {
                        datFolder = subFolder;
                        break;
                    }
                }

                if (datFolder != null)
                {
                    break;
                }
            }

            if (datFolder == null)
            {
                throw new ApplicationException("Fail to find the database");
            }

            return datFolder.FullName + "\\MDF\\" + dbName;
        }

        protected string GetCustomizedDBPath(string dbName)
        {
            string customFolder = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;
            string dbPath = string.Empty;
            string logPath = string.Empty;
            if (customFolder != "")
            {
                dbPath = Path.Combine(customFolder, dbName);
                // The log name is the upper-cased database name with .MDF replaced, so chem.mdf
                // gives CHEM_log.ldf.
                logPath = Path.Combine(customFolder, dbName.ToUpper().Replace(".MDF", "_log.ldf"));
                if (!File.Exists(dbPath))
                {
                    string sourceDbPath = Path.Combine(Service.GetPath(), "DAT\\MDF\\" + dbName);
                    string sourceLogPath = Path.Combine(Service.GetPath(), "DAT\\MDF\\" + dbName.ToUpper().Replace(".MDF", "_log.ldf"));
                    // If the installed copy is also missing, a message says so and the installed
                    // path is returned anyway.
                    if (!File.Exists(sourceDbPath))
                    {
                        dbPath = sourceDbPath;
                        System.Windows.Forms.MessageBox.Show(dbPath + " " + Service.GetLabel("Other", "IsMissing", Service.Language));
                    }
                    else
                    {
                        File.Copy(sourceDbPath, dbPath);
                        // An old log left in the folder is replaced; a missing source log is not copied.
                        if (File.Exists(sourceLogPath))
                            File.Copy(sourceLogPath, logPath, true);
                        // Setting the attributes to Normal clears flags such as read-only that the
                        // copies carry over from the installed files.
                        File.SetAttributes(dbPath, FileAttributes.Normal);
                        if (File.Exists(logPath))
                            File.SetAttributes(logPath, FileAttributes.Normal);
                    }
                }
            }
            else
            {
                dbPath = Service.GetPath() + "DAT\\MDF\\" + dbName;
            }

            return dbPath;
        }
    }
}
