/*
 * Holds one chemical component's descriptive data for binding. Only Name, Formula and Synonym
 * raise change notifications when set; ID, SearchName, CommonName, DataEntry and EntryInfo are
 * plain auto-properties whose changes bound views are not told about.
 */
using BelneLia.EDR.Components.UtilityForms.Base;
using System;

namespace BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance
{
    public class ComponentInfo : NotifiableBase
    {
        private string _formula;

        private string _name;

        private string _synonym;

        /// <summary>
        /// Starts with a null ID and empty Name and Formula, which already raises two
        /// notifications; Synonym stays null.
        /// </summary>
        public ComponentInfo()
        {
            ID = null;
            Name = string.Empty;
            Formula = string.Empty;
        }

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

        public string Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                _formula = value;
                Notify("Formula");
            }
        }

        public string ID { get; set; }

        public string Synonym
        {
            get
            {
                return _synonym;
            }
            set
            {
                _synonym = value;
                Notify("Synonym");
            }
        }

        public string SearchName { get; set; }

        public string CommonName { get; set; }

        public DateTime DataEntry { get; set; }

        public int EntryInfo { get; set; }
    }
}
