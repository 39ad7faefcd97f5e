/*
 * Holds an application name, a file name and a default file as nullable strings, each raising a
 * change notification when set so bound views update.
 */
using BelneLia.EDR.Components.UtilityForms.Base;

#nullable enable
namespace BelneLia.EDR.Components.UtilityForms.ProgramSettings
{
    public class AppFileItem : NotifiableBase
    {
        #region [Private variables]
        private string? _AppName;

        private string? _DefaultFile;

        private string? _FileName;
        #endregion

        #region [Public Properties]
        public string? AppName
        {
            get { return _AppName; }
            set
            {
                _AppName = value;
                // Notify fires on every set, and its string must match the property name exactly,
                // or bound views miss the change.
                Notify("AppName");
            }
        }

        public string? FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                Notify("FileName");
            }
        }

        public string? DefaultFile
        {
            get { return _DefaultFile; }
            set
            {
                _DefaultFile = value;
                Notify("DefaultFile");
            }
        }
        #endregion
    }
}
