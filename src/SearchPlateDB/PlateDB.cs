/*
 * Reads plate data for the plate databank dialog from two sources: the default databank and an
 * optional user file, PlateUserDB.MDF, in the configured customized database folder.
 * FillManufacturers and FillPlates fill the dialog's lists, then FillResult copies one plate's
 * dimensions, unit system and chevron angles into a SearchPlateDBResult. Entries from the user
 * file carry a leading "*" in the lists and values, and each lookup strips that marker again
 * before querying. The marker is therefore how a chosen item is traced back to its source. The
 * user file's path is set only by the constructor, and every query goes through
 * DatabaseHelper2.Instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.Base;
using DatabaseManager;
using BelneLia.EDR.Components.Configuration;

namespace BelneLia.EDR.Components.UtilityForms.SearchPlateDB
{
    public class PlateDB : ModelBase
    {
        internal static readonly string LabelKey_OK = "OK";
        internal static readonly string LabelKey_Cancel = "Cancel";
        internal static readonly string DefCaption_PlateDatabank = "Plate Databank";
        internal static readonly string DefCaption_Manufacturer = "Manufacturer";
        internal static readonly string DefCaption_Plate = "Plate";
        internal static readonly string DefCaption_ChevronAngle = "Chevron Angle";
        internal static readonly string DefCaption_OtherAngle = "Other Chevron Angle";
        internal static readonly string DefCaption_HorizontalDistance = "Horizontal Port Centre Distance";
        internal static readonly string DefCaption_VerticalDistance = "Vertical Port Centre Distance";
        internal static readonly string DefCaption_PlateThickness = "Plate Thickness";
        internal static readonly string DefCaption_CompPitch = "Compressed Plate Pitch";
        internal static readonly string DefCaption_PortDiameter = "Port Diameter";
        internal static readonly string DefCaption_FlowWidth = "Flow Width Between Gaskets";
        internal static readonly string DefCaption_PlateArea = "Plate Area";
        internal static readonly string DefCaption_NoPlatesArea = "Number of Plates for Area";
        /// <summary>
        /// LongUnit1Key and AreaUnit1Key pair up for unit system 1, and the 2 keys serve any other
        /// system; FillUnitSystem picks between them.
        /// </summary>
        internal static readonly string LongUnit1Key = "in"; // Unit system 1
        internal static readonly string AreaUnit1Key = "ft2";
        internal static readonly string LongUnit2Key = "mm"; // Unit system 2
        internal static readonly string AreaUnit2Key = "m2";
        private readonly IATVApp _App;
        /// <summary>
        /// Full path of the user databank file. It stays null when no app is given, and File.Exists
        /// then returns false, so every user-file branch is skipped.
        /// </summary>
        private string plateUserDataBase;
        public bool isuser { get; set; }
        /// <summary>
        /// A null app leaves _App, Service and the user path unset; GetLabel then returns empty
        /// strings and only the default databank is read.
        /// </summary>
        public PlateDB(IATVApp app)
        {
            if (app == null)
                return;
            _App = app;
            // Service is inherited rather than declared here; the as-cast gives null if the app's
            // service is not an IATVService, which GetLabel checks for.
            Service = _App.ATVService as IATVService;
            var folder = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;
            plateUserDataBase = Path.Combine(folder,"PlateUserDB.MDF");
        }

        #region Public methods
        /// <summary>
        /// Looks the key up for the app's name and current language; a missing service or an empty
        /// key gives an empty string without calling the service.
        /// </summary>
        public string GetLabel(string labelKey)
        {
            if (Service == null || string.IsNullOrEmpty(labelKey))
                return string.Empty;
            return Service.GetLabel(_App.Name, labelKey, _App.Language);
        }

        /// <summary>
        /// Appends to the given list without clearing it. Default names go in as they are (the ""
        /// path argument reads the default databank), and user-file names go in with a leading "*".
        /// A user name already listed from the default databank is not added again, so a maker
        /// present in both appears once, unmarked.
        /// </summary>
        public void FillManufacturers(ObservableCollection<string> manufacturers)
        {
            // Default DB can never be blank so this will always retrieve info
            foreach (DataRow row in DatabaseHelper2.Instance.GetEntireDataTable("Manufacturers", "").Rows)
            {
                var s = Convert.ToString(row["ManufacturerName"]);
                if (!string.IsNullOrEmpty(s) && !manufacturers.Contains(s))
                {
                    manufacturers.Add(s);
                }
            }
            // If the Plate User DB exists then also conduct a user DB search (in addition to the Default DB)
            // MDF will always exist - however, if blank it wont have any data, so Manufacturer rows will be 0 
            if (File.Exists(plateUserDataBase))
            {
                foreach (DataRow row in DatabaseHelper2.Instance.GetOrderedDataTable("Manufacturers", "ManufacturerID", plateUserDataBase).Rows)
                {
                    var s = Convert.ToString(row["ManufacturerName"]);
                    if (!string.IsNullOrEmpty(s) && !manufacturers.Contains(s))
                    {
                        manufacturers.Add("*" + s);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the plate list for one manufacturer name. If the name is found in the default
        /// databank, its default plates are listed by its ID, then user plates of a maker with the
        /// same name are appended with "*". Otherwise the name is taken as a user maker: for
        /// "*Acme" the default lookup finds nothing, the marker is trimmed, and the plates of
        /// "Acme" in the user file are listed with "*". A null list is ignored.
        /// </summary>
        public void FillPlates(string manufacturername, ObservableCollection<string> plates)
        {
            if (plates == null)
                return;
            // Cleared first, so plates of a previously chosen manufacturer never stay in the list.
            plates.Clear();
            var mdfTable = DatabaseHelper2.Instance.GetFilteredDataTable("Manufacturers", "ManufacturerName", manufacturername, "");
            if (mdfTable.Rows.Count > 0)
            {
                var manufacturerID = Convert.ToInt32(mdfTable.Rows[0]["ManufacturerID"]);
               
                var conditions = new List<KeyValuePair<string, object>>();
                conditions.Add(new KeyValuePair<string, object>("@manufacturerID", manufacturerID));

                // Default DB can never be blank so this will always retrieve info
                foreach (DataRow platerow in DatabaseHelper2.Instance.GetDataTableUsingParameters("Plates", @"SELECT * FROM Plates WHERE ManufacturerID=@manufacturerID order by PlateID", conditions, "").Rows)
                {
                    var s = Convert.ToString(platerow["PlateCode"]);
                    if (!string.IsNullOrEmpty(s) && !plates.Contains(s))
                    {
                        plates.Add(s);
                    }
                }

                // If the Plate User DB exists then also conduct a user DB search (in addition to the Default DB)
                // MDF will always exist - however, if blank it wont have any data, so Manufacturer rows will be 0
                if (File.Exists(plateUserDataBase))
                {
                    // The user databank numbers its manufacturers itself, so its plates are found by
                    // the manufacturer's name.
                    conditions = new List<KeyValuePair<string, object>>();
                    conditions.Add(new KeyValuePair<string, object>("@manufacturerName", manufacturername));

                    foreach (DataRow platerow in DatabaseHelper2.Instance.GetDataTableUsingParameters("Plates", @"SELECT * FROM Plates WHERE ManufacturerID IN (SELECT ManufacturerID FROM Manufacturers WHERE ManufacturerName=@manufacturerName) order by PlateID", conditions, plateUserDataBase).Rows)
                    {
                        var s = Convert.ToString(platerow["PlateCode"]);
                        // A user plate whose code is already listed from the default databank is
                        // skipped, since the check uses the code without the marker.
                        if (!string.IsNullOrEmpty(s) && !plates.Contains(s))
                        {
                            plates.Add("*"+s);
                        }
                    }
                }
            }
            #region Both Default MDF and UserPlateDB exist
            // A manufacturer of the default databank has its user plates listed above already.
            if (mdfTable.Rows.Count == 0 && File.Exists(plateUserDataBase))
            {
                // The * marker is removed, allowing the plate database to correctly display user
                // plates as well as default plates
                manufacturername = manufacturername.TrimStart('*');
                // The trimmed name is looked up in the user file; a name found in neither source
                // leaves the list empty.
                mdfTable = DatabaseHelper2.Instance.GetFilteredDataTable("Manufacturers", "ManufacturerName", manufacturername, plateUserDataBase);
                if (mdfTable.Rows.Count != 0)
                {
                    var manufacturerID = Convert.ToInt32(mdfTable.Rows[0]["ManufacturerID"]);
                    var conditions = new List<KeyValuePair<string, object>>();
                    conditions.Add(new KeyValuePair<string, object>("@manufacturerID", manufacturerID));

                    foreach (DataRow platerow in DatabaseHelper2.Instance.GetDataTableUsingParameters("Plates", @"SELECT * FROM Plates WHERE ManufacturerID=@manufacturerID order by PlateID", conditions, plateUserDataBase).Rows)
                    {
                        var s = Convert.ToString(platerow["PlateCode"]);
                        if (!string.IsNullOrEmpty(s) && !plates.Contains(s))
                        {
                            plates.Add("*" + s);
                        }
                    }

                }
            }
            #endregion

        }

        /// <summary>
        /// Finds the plate by code and manufacturer name, trying the default databank first and the
        /// user file only when that finds no row, and reports through isUser which source answered.
        /// Values from the user file are stored with a leading "*". The unit system and angles are
        /// filled last, from the same row's UnitSystem and PlateID.
        /// </summary>
        public void FillResult(int manufacturerID, string plate, SearchPlateDBResult result, ref bool isUser)
        {
            // manufacturerID only guards this call; the plate is looked up by its code among the
            // plates of the manufacturer named in the result.
            if (manufacturerID < 1 || string.IsNullOrEmpty(plate) || result == null)
                return;

            var isuserdb = false;
            // The * marker is removed, allowing the plate database to correctly display user plates
            // as well as default plates
            plate = plate.TrimStart('*');
            var conditions = new List<KeyValuePair<string, object>>();
            conditions.Add(new KeyValuePair<string, object>("@plateCode", plate));
            // The manufacturer name is trimmed the same way, so "*Acme" and "Acme" both query
            // "Acme"; a null manufacturer stays null through the ?. call.
            conditions.Add(new KeyValuePair<string, object>("@manufacturerName", result.Manufacturer?.TrimStart('*')));
            const string plateQuery = @"SELECT * FROM Plates WHERE PlateCode=@plateCode AND ManufacturerID IN (SELECT ManufacturerID FROM Manufacturers WHERE ManufacturerName=@manufacturerName)";
            var plateTable = DatabaseHelper2.Instance.GetDataTableUsingParameters("Plates", plateQuery, conditions, "");
            //If when doing the normal database search no results are found, then the plate is a user plate
            //In which case the search needs to be conducted on the userDB - hence the below if statement
            if (plateTable.Rows.Count == 0)
            {
                // The same query and parameters run against the user file, and isuserdb is set
                // whether or not this finds a row.
                plateTable = DatabaseHelper2.Instance.GetDataTableUsingParameters("Plates", plateQuery, conditions, plateUserDataBase);
                isuserdb = true;
            }
            isUser = isuserdb;
            var plateRow = plateTable.Rows[0];
            if (isuserdb == false)
            {
                result.HorizontalPortCentreDistance = Convert.ToString(plateRow["HorPortdistance"]);
                result.VerticalPortCentreDistance = Convert.ToString(plateRow["VertPortDistance"]);
                result.PlateThickness = Convert.ToString(plateRow["PlateThickness"]);
                result.CompressedPlatePitch = Convert.ToString(plateRow["CompPlatePitch"]);
                result.PortDiameter = Convert.ToString(plateRow["PortDiameter"]);
                result.FlowWidthBetweenGaskets = Convert.ToString(plateRow["FlowWidthBetweengaskets"]);
                result.PlateArea = Convert.ToString(plateRow["Areaofplates"]);
                result.NumberOfPlatesForArea = Convert.ToString(plateRow["NoOfPlatesForArea"]);
            }
            else
            {
                // Each user value is marked so the dialog shows its source; a DBNull column gives
                // "*" alone, since Convert.ToString of DBNull is empty.
                result.HorizontalPortCentreDistance = "*"+(Convert.ToString(plateRow["HorPortdistance"]));
                result.VerticalPortCentreDistance = "*"+(Convert.ToString(plateRow["VertPortDistance"]));
                result.PlateThickness = "*"+(Convert.ToString(plateRow["PlateThickness"]));
                result.CompressedPlatePitch = "*"+(Convert.ToString(plateRow["CompPlatePitch"]));
                result.PortDiameter = "*"+(Convert.ToString(plateRow["PortDiameter"]));
                result.FlowWidthBetweenGaskets = "*"+(Convert.ToString(plateRow["FlowWidthBetweengaskets"]));
                result.PlateArea = "*"+(Convert.ToString(plateRow["Areaofplates"]));
                result.NumberOfPlatesForArea = "*"+(Convert.ToString(plateRow["NoOfPlatesForArea"]));
               }
            // A zero or negative unit system leaves UnitsSystem, LongUnit and AreaUnit unchanged
            // on the result.
            var unitSystem = Convert.ToInt32(plateRow["UnitSystem"]);
            if (unitSystem > 0)
                FillUnitSystem(unitSystem, result);

            var plateID = Convert.ToInt32(plateRow["PlateID"]);
            FillAngles(plateID, isuserdb, result);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Swaps the databank's 1 and 2 and passes any other value through. For example, a stored 1
        /// becomes UnitsSystem 2 and gives "mm" and "m2", while a stored 2 becomes 1 with "in" and
        /// "ft2". Any value other than 1 after the swap, such as 3, gets the system-2 keys.
        /// </summary>
        private void FillUnitSystem(int unitSystem, SearchPlateDBResult result)
        {
            switch (unitSystem)
            {
                case 1:
                     result.UnitsSystem = 2;
                    break;
                case 2:
                     result.UnitsSystem = 1;
                    break;
                default:
                    result.UnitsSystem = unitSystem;
                    break;
            }
            result.LongUnit = result.UnitsSystem == 1 ? LongUnit1Key : LongUnit2Key; //british = 1
            result.AreaUnit = result.UnitsSystem == 1 ? AreaUnit1Key : AreaUnit2Key;
        }

        /// <summary>
        /// Rebuilds both angle lists from the ChevronAngles rows of one plate. Default angles go
        /// into Angles and otherangles alike; user angles get a "*" and go into Angles only,
        /// leaving otherangles empty for the view model to fill. Each value is read through
        /// CIntlSafeConversion.CIntlSafeDbl2 and written back in the current culture, so 27.5 may
        /// show as "27,5".
        /// </summary>
        private void FillAngles(int plateID, bool isuserdb, SearchPlateDBResult result)
        {
            // A missing result or Angles list ends the call before anything is cleared.
            if (result == null || result.Angles == null)
                return;
            result.Angles.Clear();
            result.otherangles.Clear();
            // The path argument picks the source: the user file for user plates and "" for the
            // default databank, matching the other lookups here.
            var table = DatabaseHelper2.Instance.GetFilteredDataTable("ChevronAngles","PlateID", plateID, isuserdb ? plateUserDataBase : "");
            foreach (DataRow row in table.Rows)
            {
                var chevronAngle = CIntlSafeConversion.CIntlSafeDbl2(Convert.ToString(row["ChevronAngle"]));
                if (isuserdb == false)
                {
                    result.Angles.Add(chevronAngle.ToString(CultureInfo.CurrentCulture));
                    result.otherangles.Add(chevronAngle.ToString(CultureInfo.CurrentCulture));
                }
                else
                {
                    result.Angles.Add("*" + chevronAngle.ToString(CultureInfo.CurrentCulture));
                }
            }
        }           
        #endregion
    }
}
