// Stands in for the host's BelneLia.EDR.Infrastructure.Helper.AppViewsHelper and DataAccess.NavigatorDataManager.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ATVInterfacesVB;
using Unity;

namespace BelneLia.EDR.Infrastructure.Helper
{
    public static class AppViewsHelper
    {
        private static readonly Dictionary<string, AppViews> _appViews = new Dictionary<string, AppViews>();

        /// <summary>The views of an app, one object per app name.</summary>
        public static AppViews GetAppViews(IATVApp app, IUnityContainer container)
        {
            if (!_appViews.TryGetValue(app.Name, out AppViews views))
            {
                views = new AppViews();
                _appViews.Add(app.Name, views);
            }
            return views;
        }
    }

    /// <summary>The form tree of an app.</summary>
    public class AppViews
    {
        /// <summary>Re-evaluates the enabled status of the app's form nodes; the stand-in has no form tree to refresh.</summary>
        public void SetNodeStatus()
        {
        }
    }
}

namespace BelneLia.EDR.Infrastructure.DataAccess
{
    /// <summary>
    /// The navigator index: which form, place (parent) and tab shows each variable of each app. The host fills
    /// Index with rows of the columns App, Variable, Form, Parent, Caption and TabPosition.
    /// </summary>
    public class NavigatorDataManager
    {
        public static readonly DataTable Index = CreateIndex();

        private static DataTable CreateIndex()
        {
            var table = new DataTable("Navigator");
            table.Columns.Add("App");
            table.Columns.Add("Variable");
            table.Columns.Add("Form");
            table.Columns.Add("Parent");
            table.Columns.Add("Caption");
            table.Columns.Add("TabPosition", typeof(int));
            return table;
        }

        public NavigatorDataManager(IATVService service)
        {
        }

        /// <summary>The form, place and tab of the app's variable; false when the index has no row for it.</summary>
        public bool GetFormInfoByVariable(string appName, string variable, out string formName, out string relativeLocation, out int tabPosition)
        {
            DataRow row = Index.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["App"] == appName && (string)r["Variable"] == variable);
            formName = row?["Form"].ToString();
            relativeLocation = row?["Parent"].ToString();
            tabPosition = row == null ? -1 : (int)row["TabPosition"];
            return row != null;
        }

        /// <summary>The app's rows whose caption or variable name contains the text, ignoring case.</summary>
        public void GetFormInfoBySearchCriteria(string appName, string text, out DataSet result)
        {
            DataTable table = Index.Clone();
            foreach (DataRow row in Index.Rows)
            {
                if ((string)row["App"] == appName
                    && (row["Caption"].ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                        || row["Variable"].ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    table.ImportRow(row);
                }
            }
            result = new DataSet();
            result.Tables.Add(table);
        }
    }
}
