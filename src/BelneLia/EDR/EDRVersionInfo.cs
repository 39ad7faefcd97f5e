using System;

namespace BelneLia.EDR
{
    /// <summary>
    /// This is EDR version info file.
    /// </summary>
    internal class EDRVersionInfo
    {
        #region Public Constant Fields

        public const string CompanyName = "Northwind Engineering Ltd.";
        public const string LegalTrademark = "BelneLia is a registered trademark of Northwind Engineering Ltd.";
        public const string LegalCopyright = "Copyright © Northwind Engineering Ltd. 2008-2020";
        public const string ProductName = "Northwind Exchanger Design & Rating";
        public const string VisibleVersionName = "V12";
        /// <summary>
        /// Numeric copy of the year span written in LegalCopyright; keep both in step.
        /// </summary>
        public const short CopyrightFrom = 2008;
        public const short CopyrightTo = 2020;
        public const string FileVersion = "38.0.0.380";
        public const string registryKeyPath = @"Software\BelneLia\B-JAC\13.2";
        public const string InternalVersion = "38.0"; //Version number in the registry

        #endregion


    }
}
