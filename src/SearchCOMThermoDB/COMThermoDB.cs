using System.Collections.Generic;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;
using COMThermo;

namespace BelneLia.EDR.Components.UtilityForms.SearchCOMThermoDB
{
    /// <summary>
    /// This class is the model of the COM thermo databank window.
    /// It lists the components of the COM thermo package and writes the chosen ones to the app.
    /// </summary>
    public class COMThermoDB : SearchComponentModelBase
    {
        /// <summary>
        /// The components of the COM thermo package.
        /// </summary>
        private CompInfoList _ThermoCompList = new CompInfoList();
        private bool _IsHS;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="app">reference to the ATV application</param>
        /// <param name="symbolList">arrays of the current components: names, then IDs</param>
        /// <param name="isHS">true for the hot side</param>
        public COMThermoDB(IATVApp app,
                           List<string> symbolList,
                           bool isHS)
        {
            _App = app;
            Service = _App.ATVService as IATVService;
            _SymbolList = symbolList;
            _IsHS = isHS;

            // get the package components; without a COM thermo connection the package fails to
            // initialise and a TypeInitializationException leaves here
            foreach (ThermoComponent comp in ThermoDatabank.Components)
            {
                _ThermoCompList.Add(new CompInfo() { ID = comp.ID, CommonName = comp.Name, Formula = comp.Formula, MW = comp.MW });
            }

            // initialize all the items on the window
            InitFromService();

            // get the current component list
            InitPreSelectedCompList();

            // get the selected component list
            InitSelectedCompList();
        }

        /// <summary>
        /// Initialize all the labels on the window
        /// </summary>
        protected override void InitLabel()
        {
            this._SelectedCaption = GetLabel(_IsHS ? C_HSSelected : C_CSSelected);
        }

        /// <summary>
        /// Initializes the preselected component list from the name array.
        /// </summary>
        protected override void InitPreSelectedCompList()
        {
            foreach (string symbol in _SymbolList)
            {
                _AppCompDataList.Add(_App.Arrays[symbol]);
            }

            int prodSize = _AppCompDataList[0].GetNonEmptySize();
            for (short j = 0; j < prodSize; j++)
            {
                if (_AppCompDataList[0].get_szValues((short)(j + 1)) != string.Empty)
                {
                    _PreSelectedCompList.Add(new CompInfo() { CommonName = _AppCompDataList[0].get_szValues((short)(j + 1)) });
                }
            }
        }

        /// <summary>
        /// Initializes the selected component list.
        /// </summary>
        protected override void InitSelectedCompList()
        {
            // As in ChemDB, each current component is replaced by its package entry, found by name
            // ignoring case; components the package does not have are dropped.
            foreach (CompInfo prodInfo in _PreSelectedCompList)
            {
                foreach (CompInfo thermoInfo in _ThermoCompList)
                {
                    if (thermoInfo.CommonName.ToUpper() == prodInfo.CommonName.ToUpper())
                    {
                        _SelectedCompList.Add(thermoInfo);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Lists the package components that contain the text in the search-by column, the
        /// earliest matches first. The package is the only databank.
        /// </summary>
        internal override void UpdateCurrentCompList(int dataBankIndex, int searchByIndex, string lookingForText)
        {
            CurrentCompList.Clear();
            CurrentCompList.AddMultipleComponents(_ThermoCompList.GetMatch(lookingForText, searchByIndex));
        }

        /// <summary>
        /// Saves the changes to the system.
        /// </summary>
        internal override void SaveChanges()
        {
            foreach (IATVArray arr in _AppCompDataList)
            {
                arr.Clear(false, false);
                if (arr.GetSize() < _SelectedCompList.Count)
                {
                    arr.SetSize((short)_SelectedCompList.Count, string.Empty, true);
                }
            }

            // Each selected component is written at slot i + 1: its name, and its ID when an ID
            // array was named.
            for (int i = 0; i < _SelectedCompList.Count; i++)
            {
                _AppCompDataList[0].SetField(_SelectedCompList[i].CommonName, (short)(i + 1));
                if (_AppCompDataList.Count > 1)
                {
                    _AppCompDataList[1].SetField(_SelectedCompList[i].ID.ToString(), (short)(i + 1));
                }
            }
        }
    }
}
