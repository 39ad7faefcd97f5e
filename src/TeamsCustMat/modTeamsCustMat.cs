/*
 * Shows two modal WPF prompts on the UI thread and hands their results back to callers that may
 * run on other threads. modTeamsEditDlg asks for one value plus an abort flag. modTeamsCustMat
 * keeps the last values entered for each mechanical material number. GetTeamsMatSpec loads those
 * values into the UTILITIES app scalars, shows frmTeamsCustMat, and on OK reads the scalars back
 * into its ref arguments and the cache. The cache is built once by the static constructor from the
 * MatGeneric list and lasts for the life of the process.
 */
using ATVInterfacesVB;
using ATVUtility;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace BelneLia.EDR.Components.UtilityForms.TeamsCustMat
{
    /// <summary>
    /// Values of a custom mechanical material
    /// </summary>
    internal class CustomMaterial
    {
        /// <summary>
        /// Becomes true once an accepted entry has a non-zero value or a non-blank name; with the
        /// ShowSpecCustMat setting at 0, GetTeamsMatSpec then skips the dialog for this number.
        /// </summary>
        internal bool isSpecified;
        internal int MatChart;
        internal int MatClass;
        internal float MatCost;
        internal float MatDen;
        internal string MatName;
        internal int MatNum;
        internal int MatType;

        internal CustomMaterial(int MatNum)
        {
            this.MatNum = MatNum;
        }
    }

    /// <summary>
    /// Module to support the edit dialog for a value input
    /// </summary>
    public static class modTeamsEditDlg
    {
        /// <summary>
        /// Returns the typed text, or an empty string when there is no WPF application or the
        /// dialog fails; abortCalculation is assigned only when Application.Current exists and
        /// otherwise keeps the caller's value.
        /// </summary>
        public static string GetTeamsEdit(string editText, ref bool abortCalculation)
        {
            frmTeamsEditDlg frm = null;
            string ret = String.Empty;
            bool retAbortCalc = false;

            try
            {
			    // avoid issue where code is not called from the UI thread
            	if (Application.Current != null)
            	{
            		// Invoke blocks until the delegate has run, so ret and retAbortCalc are filled
            		// before the lines after it read them.
            		Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            try
                            {
                                frm = new frmTeamsEditDlg(editText);
                                frm.ShowDialog();
                                ret = frm.editValue.Text;
                                // If the checkbox is indeterminate, Value throws; the inner catch
                                // logs it and retAbortCalc stays false, while ret already holds
                                // the text.
                                retAbortCalc = frm.checkBox.IsChecked.Value;
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, "Aspen EDR", "modTeamsEditDlg.GetTeamsEdit(inside dispatcher)", true);
                            }
                        }
                    ));
                              
                    abortCalculation = retAbortCalc;
            	}
            }
            catch (Exception ex)
            {
                ExceptionHelper.Log(ex, "Aspen EDR", "modTeamsEditDlg.GetTeamsEdit(pre/post dispatcher)", true);
            }

            return (ret);
        }
    }

    /// <summary>
    /// Module to support user MaterialSpec interface for MAT Input
    /// </summary>
    public static class modTeamsCustMat
    {
        /// <summary>
        /// Keyed by material number; stays null if the static constructor failed.
        /// </summary>
        private static readonly Dictionary<int, CustomMaterial> customMaterials;
        private static IATVApp _utility;
        private static IATVService _service;

        static modTeamsCustMat()
        {
            bool listFound = false;

            try
            {
                // Any failure while building the list, such as no resolvable service or a missing
                // list, lands in the catch and leaves customMaterials null.
                IATVList materialList = Service.GetList("MatGeneric", Service.Language, ref listFound);
                List<int> materialNumbers = new List<int>();
                foreach (KeyValuePair<string, IATVItem> item in materialList)
                {
                    if (item.Value.Item.Contains("Mech. Material"))
                    {
                        materialNumbers.Add(item.Value.Key);
                    }
                }
                // ToDictionary throws on a repeated material number, which also ends in the catch
                // with customMaterials left null.
                customMaterials = materialNumbers.Select(x => new CustomMaterial(x)).ToDictionary(mat => mat.MatNum);
            }
            catch (Exception ex)
            {
                ExceptionHelper.Log(ex, "Aspen EDR", "modTeamsCustMat.static_ctor", true);
            }
        }

        private static IATVApp Utility
        {
            get
            {
                // Cached once found; while still null, each access tries the lookup again.
                if (_utility == null && Service != null)
                {
                    _utility = Service.GetAppByName("UTILITIES");
                }
                return _utility;
            }
        }

        private static IATVService Service
        {
            get
            {
                // Tries the container again on every access until it resolves a service, which is
                // then kept.
                if (_service == null && ContainerHelper.s_unityContainer != null)
                {
                    _service = ContainerHelper.s_unityContainer.Resolve<IATVService>();
                }
                return _service;
            }
        }

        /// <summary>
        /// Returns the entered name, or an empty string when the dialog is skipped, cancelled or
        /// fails; in those cases the ref arguments keep the caller's values.
        /// </summary>
        public static string GetTeamsMatSpec(string MatName, int MatNum, string MatPrice, string TubePrice, string MatDenUnit, ref int MatType, ref int MatClass, ref float MatCost, ref float MatDen, ref int MatChart)
        {
            CustomMaterial mat;
            frmTeamsCustMat frm = null;
            string ret = String.Empty;
            bool bResult = false;

            try
            {
                // For a number with no entry, or no dictionary because the static constructor
                // failed, the access below throws into the outer catch, which logs it and returns
                // an empty string.
                customMaterials.TryGetValue(MatNum, out mat);

                // The setting is written by frmTeamsCustMatViewModel.ShowSpecCustMat; a value of 0
                // suppresses the dialog only for numbers already marked specified.
                if (mat.isSpecified && BelneLia.EDR.Components.Configuration.ConfigHelper.GetConfigHeper().SettingsSection.Settings.ShowSpecCustMat == 0)
                {
                    return ret;
                }

                // avoid issue where code is not called from the UI thread
                if (Utility != null && Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            try
                            {
                                // The scalars are loaded before the view model is built, because
                                // its constructor clears the cached edit and combo box view models
                                // for Utility and creates new ones for these six variables; a
                                // number seen for the first time loads zeros and a null name.
                                Utility.Scalars["tMatType"].set_Value("", mat.MatType);
                                Utility.Scalars["tMatClass"].set_Value("", mat.MatClass);
                                Utility.Scalars["tMatCost"].set_Value("", mat.MatCost);
                                Utility.Scalars["tMatDen"].set_Value("", mat.MatDen);
                                Utility.Scalars["tMatChart"].set_Value("", mat.MatChart);
                                Utility.Scalars["tMatName"].set_Value("", mat.MatName);

                                frm = new frmTeamsCustMat();
                                frmTeamsCustMatViewModel viewModel = new frmTeamsCustMatViewModel(Utility);
                                viewModel.TeamsCustMatCaption = Service.GetLabel(frmTeamsCustMatViewModel.LabelKeyAppName, frmTeamsCustMatViewModel.LabelTeamsCustMat, Service.Language);
                                viewModel.BtnOKCaption = Service.GetLabel(frmTeamsCustMatViewModel.LabelKeyAppName, frmTeamsCustMatViewModel.LabelOK, Service.Language);
                                viewModel.BtnCancelCaption = Service.GetLabel(frmTeamsCustMatViewModel.LabelKeyAppName, frmTeamsCustMatViewModel.LabelCancel, Service.Language);
                                // For example, MatPrice "A" and TubePrice "B" give "A ( Tube B )",
                                // with Tube replaced by its translated label.
                                viewModel.LabelMaterialCost = MatPrice + " ( " + Service.GetLabel(frmTeamsCustMatViewModel.LabelKeyAppName, frmTeamsCustMatViewModel.LabelTube, Service.Language) + " " + TubePrice + " )";
                                viewModel.LabelMaterialDensity = MatDenUnit;
                                viewModel.LabelMaterialNumber = MatNum.ToString();
                                frm.DataContext = viewModel;
                                // GetValueOrDefault(false) treats a window closed without a result
                                // as cancel; an exception inside the delegate also leaves bResult
                                // false.
                                bResult = frm.ShowDialog().GetValueOrDefault(false);
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, "Aspen EDR", "modTeamsCustMat.GetTeamsMatSpec(inside dispatcher)", true);
                            }
                        }
                    ));

                    // Ref parameters cannot be used inside an anonymous delegate, so the results
                    // are read back here, after Invoke has returned.
                    if (bResult)
                    {
                        MatType = Convert.ToInt32(Utility.Scalars["tMatType"].get_Value(""));
                        MatClass = Convert.ToInt32(Utility.Scalars["tMatClass"].get_Value(""));
                        MatCost = Convert.ToSingle(Utility.Scalars["tMatCost"].get_Value(""));
                        MatDen = Convert.ToSingle(Utility.Scalars["tMatDen"].get_Value(""));
                        MatChart = Convert.ToInt32(Utility.Scalars["tMatChart"].get_Value(""));
                        ret = Utility.Scalars["tMatName"].szValue;

                        // Writing to mat updates the cached entry, so the next call for this
                        // number opens the dialog with these values.
                        mat.MatType = MatType;
                        mat.MatClass = MatClass;
                        mat.MatCost = MatCost;
                        mat.MatDen = MatDen;
                        mat.MatChart = MatChart;
                        mat.MatName = ret;

                        // The two conditions are exact opposites, so exactly one branch runs; for
                        // example, clearing every field and pressing OK marks the material
                        // unspecified, and the dialog shows again even with the setting at 0.
                        if (mat.MatType == 0 && mat.MatClass == 0 && mat.MatCost == 0f && mat.MatDen == 0f && mat.MatChart == 0 && string.IsNullOrWhiteSpace(mat.MatName))
                        {
                            mat.isSpecified = false;
                        }
                        else if (mat.MatType != 0 || mat.MatClass != 0 || mat.MatCost != 0f || mat.MatDen != 0f || mat.MatChart != 0 || !string.IsNullOrWhiteSpace(mat.MatName))
                        {
                            mat.isSpecified = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.Log(ex, "Aspen EDR", "modTeamsCustMat.GetTeamsMatSpec(pre/post dispatcher)", true);
            }

            return (ret);
        }
    }
}
