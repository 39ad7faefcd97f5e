/*
 * Chemical-database model tied to one component set of the application. It reads either one
 * stream's slice of the component arrays or, when the stream is zero or negative, the arrays as a
 * whole. Construction fills the database list, then the application's current components, then the
 * selected list, which matches each current component to the chemical database by case-insensitive
 * name. SaveChanges writes the selected components back, taking composition, family and source
 * from the matching current component. Arrays are used by position: 0 name, 1 composition, 2
 * family, and 3 source when present.
 */
using System.Collections.Generic;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;
using BelneLia.EDR.Components.Configuration;

namespace BelneLia.EDR.Components.UtilityForms.SearchChemDB
{
    /// <summary>
    /// This class is the model of chemical database window. 
    /// From this class, you can start the window.
    /// It provides all the methods for interact with the database.
    /// </summary>
    public class ChemDB : SearchChemDBModelBase
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="app">reference to the ATV application</param>
        /// <param name="stream">stream number</param>
        /// <param name="symbolList">current component list</param>
        public ChemDB(IATVApp app,
                      short stream,
                      List<string> symbolList)
            : base(app)
        {
            // The base constructor has already run and, through virtual dispatch, called the
            // InitDBList override below before these fields are set. InitSelectedCompList compares
            // against _BJACDBList, so InitBJCDBList must run first; if loading fails, that list is
            // empty and nothing gets selected.
            _Stream = stream;
            _SymbolList = symbolList;

            // get the chemical database list
            InitBJCDBList();

            // get the current component list
            InitPreSelectedCompList();

            // get the selected component list
            InitSelectedCompList();
        }

        /// <summary>
        /// Initializes the data bank list.
        /// </summary>
        protected override void InitDBList()
        {
            // The base adds the chemical and user database labels first, so the frequent database
            // lands at index 2, the value that UpdateCurrentCompList and the view model treat as
            // the frequent list.
            base.InitDBList();

            _DataBankList.Add(GetLabel(C_FreqDBName));
        }

        /// <summary>
        /// Initializes the preselected component list.
        /// </summary>
        protected override void InitPreSelectedCompList()
        {
            // build the current component list arraies list
            string symbol;
            for (int i = 0; i < _SymbolList.Count - 1; i++)
            {
                symbol = _SymbolList[i];
                // Each symbol names an application array, and its position in the list decides its
                // meaning in the reads and writes below.
                _AppCompDataList.Add(_App.Arrays[symbol]);
            }

            // construct the current component list
            if (_Stream > 0)
            {
                // For a stream, rows come from that stream's set, and a row is skipped when its
                // name cell is empty. Positions are 1-based, so j = 0 reads entry 1.
                int prodSize = _AppCompDataList[0].GetValidSize(ref _Stream);
                for (short j = 0; j < prodSize; j++)
                {
                    if (string.IsNullOrEmpty(_AppCompDataList[0].get_szValues2((short)(j + 1), _Stream)) == false)
                    {
                        int? family = null;
                        if (!string.IsNullOrEmpty(_AppCompDataList[2].get_szValues2((short)(j + 1), _Stream)))
                        {
                            // int.Parse throws FormatException when the family text is not an
                            // integer; an empty cell leaves Family null.
                            family = int.Parse(_AppCompDataList[2].get_szValues2((short)(j + 1), _Stream));
                        }

                        // Source is filled only when a fourth array exists; otherwise it is an
                        // empty string.
                        _PreSelectedCompList.Add(
                            new CompInfo()
                            {
                                CommonName = _AppCompDataList[0].get_szValues2((short)(j + 1), _Stream),
                                Composition = _AppCompDataList[1].get_szValues2((short)(j + 1), _Stream),
                                Family = family,
                                Source = _AppCompDataList.Count > 3
                                                ? _AppCompDataList[3].get_szValues2((short)(j + 1), _Stream)
                                                : string.Empty
                            }
                        );
                    }
                }
            }
            else
            {
                // Without a stream, the arrays are read as a whole, up to the non-empty size
                // reported by the name array.
                int prodSize = _AppCompDataList[0].GetNonEmptySize();
                for (short j = 0; j < prodSize; j++)
                {
                    if (_AppCompDataList[0].get_szValues((short)(j + 1)) != string.Empty)
                    {
                        int? family = null;
                        if (_AppCompDataList[2].get_szValues((short)(j + 1)) != string.Empty)
                        {
                            family = int.Parse(_AppCompDataList[2].get_szValues((short)(j + 1)));
                        }

                        _PreSelectedCompList.Add(
                            new CompInfo()
                            {
                                CommonName = _AppCompDataList[0].get_szValues((short)(j + 1)),
                                Composition = _AppCompDataList[1].get_szValues((short)(j + 1)),
                                Family = family,
                                Source = _AppCompDataList.Count > 3
                                            ? _AppCompDataList[3].get_szValues((short)(j + 1))
                                            : string.Empty
                            }
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the selected component list.
        /// </summary>
        protected override void InitSelectedCompList()
        {
            // For each current component, only the first database entry with the same upper-cased
            // name is taken. Components absent from the database are not selected, and the order
            // follows the current list.
            foreach (CompInfo prodInfo in _PreSelectedCompList)
            {
                foreach (CompInfo bjInfo in _BJACDBList)
                {
                    if (bjInfo.CommonName.ToUpper() == prodInfo.CommonName.ToUpper())
                    {
                        _SelectedCompList.Add(bjInfo);

                        // if successfully added to _SelectedCompList then
                        // get out.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the changes to the system.
        /// </summary>
        internal override void SaveChanges()
        {
            // Each array is cleared for the stream first, and it is grown only when the stream is
            // the last set, to the selected count plus all earlier sets. For example, SizePerSet
            // 20, stream 3 and 5 selected components need a size of 5 + 2 × 20 = 45.
            if (_Stream > 0)
            {
                foreach (IATVArray arr in _AppCompDataList)
                {
                    arr.ClearSet(ref _Stream, false);
                    if (_Stream == arr.Sets)
                    {
                        if (arr.GetSize() < _SelectedCompList.Count + ((_Stream - 1) * arr.SizePerSet))
                        {
                            arr.SetSize((short)(_SelectedCompList.Count + ((_Stream - 1) * arr.SizePerSet)), string.Empty, false);
                        }
                    }
                }
            }
            else
            {
                foreach (IATVArray arr in _AppCompDataList)
                {
                    // Without a stream, every array is cleared and grown when it is shorter than
                    // the selected list; it is never shrunk here.
                    arr.Clear(false, false);
                    if (arr.GetSize() < _SelectedCompList.Count)
                    {
                        arr.SetSize((short)_SelectedCompList.Count, string.Empty, true);
                    }
                }
            }

            if (_Stream > 0)
            {
                // Names are written to positions 1..n in the order of the selected list. Other
                // columns are copied from the first current component with the same upper-cased
                // name, so a component with no such match gets only its name.
                for (int i = 0; i < _SelectedCompList.Count; i++)
                {
                    // set common component name
                    _AppCompDataList[0].set_Values2((short)(i + 1), _Stream, string.Empty, _SelectedCompList[i].CommonName);

                    // set other data
                    foreach (CompInfo prodInfo in _PreSelectedCompList)
                    {
                        if (_SelectedCompList[i].CommonName.ToUpper() == prodInfo.CommonName.ToUpper())
                        {
                            _AppCompDataList[1].set_Values2((short)(i + 1), _Stream, string.Empty, prodInfo.Composition);
                            // Here Family is passed as the nullable int itself, while the branch
                            // without a stream writes its text.
                            _AppCompDataList[2].set_Values2((short)(i + 1), _Stream, string.Empty, prodInfo.Family);
                            if (_AppCompDataList.Count > 3)
                            {
                                _AppCompDataList[3].set_Values2((short)(i + 1), _Stream, string.Empty, prodInfo.Source);
                            }

                            // if successfully added then
                            // get out.
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < _SelectedCompList.Count; i++)
                {
                    // set common component name
                    _AppCompDataList[0].SetField(_SelectedCompList[i].CommonName, (short)(i + 1));

                    // set other data
                    foreach (CompInfo prodInfo in _PreSelectedCompList)
                    {
                        if (_SelectedCompList[i].CommonName.ToUpper() == prodInfo.CommonName.ToUpper())
                        {
                            _AppCompDataList[1].SetField(prodInfo.Composition, (short)(i + 1));
                            // A null Family becomes an empty string through Nullable ToString.
                            _AppCompDataList[2].SetField(prodInfo.Family.ToString(), (short)(i + 1));
                            if (_AppCompDataList.Count > 3)
                            {
                                _AppCompDataList[3].SetField(prodInfo.Source, (short)(i + 1));
                            }

                            // if successfully added then
                            // get out.
                            break;
                        }
                    }
                }
            }
        }
    }
}
