/*
 * Drives a material search built from three attribute boxes, each paired with a value box, and
 * turns their choices into SQL text that the model runs. Choosing an attribute builds a grouped
 * query that lists that column's distinct values, narrowed by LIKE conditions from the other two
 * boxes, and the model's answer becomes the paired value list. Choosing a value reruns a SELECT *
 * query that ANDs every active condition and caches the rows in m_MatchListItems, updating the
 * count and the Show Matches flag. Show Matches publishes that cache to the bound list, and New
 * Search resets all choices and raises an event for the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CAdvancedSearch
{
    /// <summary>
    /// Index -1 in every Selected*Item field means nothing chosen. Every SQL builder tests for it
    /// before it looks up a field name or a value, so -1 is the only safe "empty" marker.
    /// </summary>
    internal class CAdvancedSearchViewModel : Base.NotifiableBase
    {
        /// <summary>
        /// Supplies the column names, attribute lists, division and database name, and runs every
        /// query built here. When it is null the constructor stops early.
        /// </summary>
        private readonly CAdvancedSearchModel model;
        /// <summary>
        /// Maps an attribute index, as chosen in any of the three attribute boxes, to the column
        /// name put between brackets in the SQL. It stays null when the model is null.
        /// </summary>
        private readonly Dictionary<int, string> _FieldNamesForSQL;

        /// <summary>
        /// Order matters here: the WHERE prefix is rewritten before any builder can use it, and
        /// _None is filled before a setter can hand it out. With a null model nothing after the
        /// check runs, so the database name stays empty and no captions or column heads are set.
        /// </summary>
        public CAdvancedSearchViewModel(CAdvancedSearchModel Model)
        {
            model = Model;
            if (model is null)
            {
                return;
            }

            // Replace swaps every "1" in the prefix for model.Division. For example, Division "2"
            // turns the prefix into " WHERE [LimitsVIII2]>0 AND [". Every later WHERE clause
            // starts from this text.
            CS_Where_Condition = CS_Where_Condition.Replace("1", model.Division);
            _FieldNamesForSQL = model.FieldNamesForSQL();
            // _None becomes the single entry {0: "(none)"}. It is offered as the value list when
            // an attribute repeats another box, and AttributesSearchForSQL recognises it by
            // reference.
            _None.Add(0, CS_None);
            // mDatabaseName is readonly, so the constructor is its only place to be set; it is the
            // table name written after FROM and FROM.
            mDatabaseName = model.DatabaseName;
            // Column heads are set through their properties and raise notifications. SetCaption,
            // called next, writes backing fields, so the captions raise none.
            SetColumnHeadValue();
            SetCaption();
        }

        /// <summary>
        /// Raised from the SelectedMatchListItem setter, only when a different, non-null row is
        /// set.
        /// </summary>
        public event EventHandler<EventArgs> SelectionItemChanged;
        /// <summary>
        /// Raised last in NewSearchExcecute, after every selection, list and count has been reset.
        /// </summary>
        public event EventHandler<EventArgs> NewSearchButtonClicked;

        public string SearchCombText
        {
            get { return _SearchCombText; }
            set
            {
                _SearchCombText = value;
                Notify("SearchCombText");
            }
        }
        public string SearchAndOneCombText
        {
            get { return _SearchAndOneCombText; }
            set
            {
                _SearchAndOneCombText = value;
                Notify("SearchAndOneCombText");
            }
        }
        public string SearchAndTwoCombText
        {
            get { return _SearchAndTwoCombText; }
            set
            {
                _SearchAndTwoCombText = value;
                Notify("SearchAndTwoCombText");
            }
        }
        /// <summary>
        /// Both captions read the model on every get and keep no local copy.
        /// </summary>
        public string CaptionSearch
        {
            get { return model.CaptionSearch; }
        }
        public string CaptionItem
        {
            get { return model.CaptionItem; }
        }

        public string SearchCaption
        {
            get { return _SearchCaption; }
            set
            {
                _SearchCaption = value;
                Notify("SearchCaption");
            }
        }
        public string AndCaption
        {
            get { return _AndCaption; }
            set
            {
                _AndCaption = value;
                Notify("AndCaption");
            }
        }

        public string LikeCaption
        {
            get { return _LikeCaption; }
            set
            {
                _LikeCaption = value;
                Notify("LikeCaption");
            }
        }

        public string NewSearchCommandCaption
        {
            get { return _NewSearchCommandCaption; }
            set
            {
                _NewSearchCommandCaption = value;
                Notify("NewSearchCommandCaption");
            }
        }

        public string ShowMatchCommandCaption
        {
            get { return _ShowMatchCommandCaption; }
            set
            {
                _ShowMatchCommandCaption = value;
                Notify("ShowMatchCommandCaption");
            }
        }

        public string CurrentMatchCommandCaption
        {
            get { return _CurrentMatchCommandCaption; }
            set
            {
                _CurrentMatchCommandCaption = value;
                Notify("CurrentMatchCommandCaption");
            }
        }



        /// <summary>
        /// Turned on by a value choice that finds at least one row, and turned off again by Show
        /// Matches and New Search.
        /// </summary>
        public bool ShowMatchedIsEnabled
        {
            get { return _ShowMatchedIsEnabled; }
            set
            {
                _ShowMatchedIsEnabled = value;
                Notify("ShowMatchedIsEnabled");
            }
        }

        public int MatchedCount
        {
            get { return _MatchedCount; }
            set
            {
                _MatchedCount = value;
                Notify("MatchedCount");
            }
        }

        /// <summary>
        /// The list the view shows. It receives the cached m_MatchListItems instance itself when
        /// Show Matches runs.
        /// </summary>
        public ObservableCollection<MatchesItem> MatchListItems
        {
            get { return _MatchListItems; }
            set
            {
                _MatchListItems = value;
                Notify("MatchListItems");
            }
        }
        /// <summary>
        /// Setting null or the same row raises no event, yet Notify fires on every set.
        /// </summary>
        public MatchesItem SelectedMatchListItem
        {
            get
            {
                return _SelectedMatchListItem;
            }
            set
            {
                if (_SelectedMatchListItem != value)
                {
                    _SelectedMatchListItem = value;
                    if(!(SelectionItemChanged is null) && !(_SelectedMatchListItem is null))
                    {
                        SelectionItemChanged(this, new EventArgs());
                    }
                }
                Notify("SelectedMatchListItem");
            }
        }
        /// <summary>
        /// Each read calls model.GetComboBoxData again, so each attribute box gets its own fresh
        /// dictionary. Its keys are the indices later looked up in _FieldNamesForSQL.
        /// </summary>
        public Dictionary<int, string> SearchComboBoxFrom_Search
        {
            get { return model.GetComboBoxData(); }
        }
        public int SelectedSearchItem
        {
            get { return _SelectedSearchItem; }
            set
            {
                _SelectedSearchItem = value;
                // A repeated attribute gets the _None list instead of a query. Two -1 values also
                // compare equal, so clearing this box while another attribute box is empty also
                // yields _None.
                if (_SelectedSearchItem == SelectedAndOneItem || _SelectedSearchItem == SelectedAndTwoItem)
                    SearchComboBoxFor_LikeOne = _None;
                else
                    SearchComboBoxFor_LikeOne = model.GetSearchForData(SetSearchForOneSQL());

                // The old value choice is dropped through the property, so the cached matches,
                // their count and Show Matches follow the boxes still chosen.
                SelectedLikeOneItem = -1;
            }
        }

        /// <summary>
        /// Same source as the first box. The chosen key feeds SetSearchForTwoSQL.
        /// </summary>
        public Dictionary<int, string> SearchComboBoxFrom_AndOne
        {
            get { return model.GetComboBoxData(); }
        }

        /// <summary>
        /// Same flow as SelectedSearchItem, for the second attribute box and its LikeTwo value
        /// list.
        /// </summary>
        public int SelectedAndOneItem
        {
            get { return _SelectedAndOneItem; }
            set
            {
                _SelectedAndOneItem = value;
                // Compared with the other two attribute boxes; a repeat or a shared -1 gives the
                // _None list.
                if (_SelectedAndOneItem == SelectedSearchItem || _SelectedAndOneItem == SelectedAndTwoItem)
                    SearchComboBoxFor_LikeTwo = _None;
                else
                    SearchComboBoxFor_LikeTwo = model.GetSearchForData(SetSearchForTwoSQL());

                // Going through the property reruns the match query and resets the count and Show
                // Matches for the new combination.
                SelectedLikeTwoItem = -1;
            }
        }

        /// <summary>
        /// Same source as the first box. The chosen key feeds SetSearchForThreeSQL.
        /// </summary>
        public Dictionary<int, string> SearchComboBoxFrom_AndTwo
        {
            get { return model.GetComboBoxData(); }
        }

        /// <summary>
        /// Same flow as SelectedSearchItem, for the third attribute box and its LikeThree value
        /// list.
        /// </summary>
        public int SelectedAndTwoItem
        {
            get { return _SelectedAndTwoItem; }
            set
            {
                _SelectedAndTwoItem = value;
                if (_SelectedAndTwoItem == SelectedSearchItem || _SelectedAndTwoItem == SelectedAndOneItem)
                    SearchComboBoxFor_LikeThree = _None;
                else
                    SearchComboBoxFor_LikeThree = model.GetSearchForData(SetSearchForThreeSQL());

                // As in the other attribute setters, the stale value is dropped through the
                // property so the cached matches are rebuilt.
                SelectedLikeThreeItem = -1;
            }
        }

        /// <summary>
        /// Holds the model's answer to the grouped query, _None for a repeated attribute, or null
        /// after New Search.
        /// </summary>
        public Dictionary<int, string> SearchComboBoxFor_LikeOne
        {
            get { return _SearchComboBoxFor_LikeOne; }
            set
            {
                _SearchComboBoxFor_LikeOne = value;
                Notify("SearchComboBoxFor_LikeOne");
            }
        }

        /// <summary>
        /// Every set, -1 included, rebuilds the match cache from all three value boxes, not only
        /// this one.
        /// </summary>
        public int SelectedLikeOneItem
        {
            get { return _SelectedLikeOneItem; }
            set
            {
                _SelectedLikeOneItem = value;
                // Clear empties the old collection in place. After Show Matches that same instance
                // is MatchListItems, so the shown list empties too.
                if (!(m_MatchListItems is null))
                    m_MatchListItems.Clear();

                // AttributesSearchForSQL returns null when no box adds a condition. That null is
                // handed to the model unchanged.
                m_MatchListItems = model.GetMatchedData(AttributesSearchForSQL());
                // A null result counts as zero matches and leaves Show Matches off.
                if (!(m_MatchListItems is null))
                {
                    MatchedCount = m_MatchListItems.Count;
                    if (m_MatchListItems.Count > 0)
                        ShowMatchedIsEnabled = true;
                    else
                        ShowMatchedIsEnabled = false;
                }
                else
                {
                    MatchedCount = 0;
                    ShowMatchedIsEnabled = false;
                }
                Notify("SelectedLikeOneItem");
            }
        }

        public Dictionary<int, string> SearchComboBoxFor_LikeTwo
        {
            get { return _SearchComboBoxFor_LikeTwo; }
            set
            {
                _SearchComboBoxFor_LikeTwo = value;
                Notify("SearchComboBoxFor_LikeTwo");
            }
        }

        /// <summary>
        /// Same flow as SelectedLikeOneItem: clear the cache, requery with all active conditions,
        /// update count and flag.
        /// </summary>
        public int SelectedLikeTwoItem
        {
            get { return _SelectedLikeTwoItem; }
            set
            {
                _SelectedLikeTwoItem = value;
                if (!(m_MatchListItems is null))
                    m_MatchListItems.Clear();

                m_MatchListItems = model.GetMatchedData(AttributesSearchForSQL());
                if (!(m_MatchListItems is null))
                {
                    MatchedCount = m_MatchListItems.Count;
                    if (m_MatchListItems.Count > 0)
                        ShowMatchedIsEnabled = true;
                    else
                        ShowMatchedIsEnabled = false;
                }
                else
                {
                    MatchedCount = 0;
                    ShowMatchedIsEnabled = false;
                }
                Notify("SelectedLikeTwoItem");
            }
        }

        public Dictionary<int, string> SearchComboBoxFor_LikeThree
        {
            get { return _SearchComboBoxFor_LikeThree; }
            set
            {
                _SearchComboBoxFor_LikeThree = value;
                Notify("SearchComboBoxFor_LikeThree");
            }
        }

        /// <summary>
        /// Same flow as SelectedLikeOneItem, triggered from the third value box.
        /// </summary>
        public int SelectedLikeThreeItem
        {
            get { return _SelectedLikeThreeItem; }
            set
            {
                _SelectedLikeThreeItem = value;
                if (!(m_MatchListItems is null))
                    m_MatchListItems.Clear();

                m_MatchListItems = model.GetMatchedData(AttributesSearchForSQL());
                if (!(m_MatchListItems is null))
                {
                    MatchedCount = m_MatchListItems.Count;
                    if (m_MatchListItems.Count > 0)
                        ShowMatchedIsEnabled = true;
                    else
                        ShowMatchedIsEnabled = false;
                }
                else
                {
                    MatchedCount = 0;
                    ShowMatchedIsEnabled = false;
                }
                Notify("SelectedLikeThreeItem");
            }
        }

        /// <summary>
        /// Header texts, filled once by SetColumnHeadValue from the CS_ constants.
        /// </summary>
        public string ColumnHeadTable
        {
            get { return _ColumnHeadTable; }
            set
            {
                _ColumnHeadTable = value;
                Notify("ColumnHeadTable");
            }
        }
        public string ColumnHeadComposition
        {
            get { return _ColumnHeadComposition; }
            set
            {
                _ColumnHeadComposition = value;
                Notify("ColumnHeadComposition");
            }
        }
        public string ColumnHeadProductForm
        {
            get { return _ColumnHeadProductForm; }
            set
            {
                _ColumnHeadProductForm = value;
                Notify("ColumnHeadProductForm");
            }
        }
        public string ColumnHeadSpecNo
        {
            get { return _ColumnHeadSpecNo; }
            set
            {
                _ColumnHeadSpecNo = value;
                Notify("ColumnHeadSpecNo");
            }
        }
        public string ColumnHeadTypeGrade
        {
            get { return _ColumnHeadTypeGrade; }
            set
            {
                _ColumnHeadTypeGrade = value;
                Notify("ColumnHeadTypeGrade");
            }
        }
        public string ColumnHeadAlloyDesig
        {
            get { return _ColumnHeadAlloyDesig; }
            set
            {
                _ColumnHeadAlloyDesig = value;
                Notify("ColumnHeadAlloyDesig");
            }
        }
        public string ColumnHeadClass
        {
            get { return _ColumnHeadClass; }
            set
            {
                _ColumnHeadClass = value;
                Notify("ColumnHeadClass");
            }
        }
        public string ColumnHeadSize
        {
            get { return _ColumnHeadSize; }
            set
            {
                _ColumnHeadSize = value;
                Notify("ColumnHeadSize");
            }
        }
        public string ColumnHeadPNo
        {
            get { return _ColumnHeadPNo; }
            set
            {
                _ColumnHeadPNo = value;
                Notify("ColumnHeadPNo");
            }
        }
        public string ColumnHeadGroupNo
        {
            get { return _ColumnHeadGroupNo; }
            set
            {
                _ColumnHeadGroupNo = value;
                Notify("ColumnHeadGroupNo");
            }
        }
        public string ColumnHeadMinTensile
        {
            get { return _ColumnHeadMinTensile; }
            set
            {
                _ColumnHeadMinTensile = value;
                Notify("ColumnHeadMinTensile");
            }
        }
        public string ColumnHeadMinYield
        {
            get { return _ColumnHeadMinYield; }
            set
            {
                _ColumnHeadMinYield = value;
                Notify("ColumnHeadMinYield");
            }
        }
        public string ColumnHeadMeanStress
        {
            get { return _ColumnHeadMeanStress; }
            set
            {
                _ColumnHeadMeanStress = value;
                Notify("ColumnHeadMeanStress");
            }
        }
        public string ColumnHeadExternalPressureChart
        {
            get { return _ColumnHeadExternalPressureChart; }
            set
            {
                _ColumnHeadExternalPressureChart = value;
                Notify("ColumnHeadExternalPressureChart");
            }
        }
        public string ColumnHeadNotes
        {
            get { return _ColumnHeadNotes; }
            set
            {
                _ColumnHeadNotes = value;
                Notify("ColumnHeadNotes");
            }
        }
        public string ColumnHeadPageNo
        {
            get { return _ColumnHeadPageNo; }
            set
            {
                _ColumnHeadPageNo = value;
                Notify("ColumnHeadPageNo");
            }
        }
        public string ColumnHeadLineNo
        {
            get { return _ColumnHeadLineNo; }
            set
            {
                _ColumnHeadLineNo = value;
                Notify("ColumnHeadLineNo");
            }
        }
        public string ColumnHeadAddenda
        {
            get { return _ColumnHeadAddenda; }
            set
            {
                _ColumnHeadAddenda = value;
                Notify("ColumnHeadAddenda");
            }
        }
        public string ColumnHeadBJACNo
        {
            get { return _ColumnHeadBJACNo; }
            set
            {
                _ColumnHeadBJACNo = value;
                Notify("ColumnHeadBJACNo");
            }
        }
        public string ColumnHeadBJACMatClass
        {
            get { return _ColumnHeadBJACMatClass; }
            set
            {
                _ColumnHeadBJACMatClass = value;
                Notify("ColumnHeadBJACMatClass");
            }
        }
        public string ColumnHeadBJACMatType
        {
            get { return _ColumnHeadBJACMatType; }
            set
            {
                _ColumnHeadBJACMatType = value;
                Notify("ColumnHeadBJACMatType");
            }
        }
        public string ColumnHeadBJACMatName
        {
            get { return _ColumnHeadBJACMatName; }
            set
            {
                _ColumnHeadBJACMatName = value;
                Notify("ColumnHeadBJACMatName");
            }
        }

        #region Methods

        /// <summary>
        /// Doubles each single quote so a value can sit inside '...' in the SQL, e.g. A'B becomes
        /// A''B. Null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value is null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the grouped query for the first box, filtered by the second and third boxes. With
        /// field F, second field G and value A'B, database D and Division 2, it yields "SELECT
        /// ([F]) AS [NewFieldName], Count([F]) AS NumberOfDups From D WHERE [LimitsVIII2]&gt;0 AND
        /// [G] LIKE 'A''B' GROUP BY [F] HAVING Count([F])&gt;0;".
        /// </summary>
        private string SetSearchForOneSQL()
        {
            string StrInputParameter = string.Empty;
            string SQL = string.Empty;
            string StrWhereField = "";
            string SearchOneField = string.Empty;
            string SearchAndOneField = string.Empty;
            string SearchAndTwoField = string.Empty;
            string SearchLikeTwo = string.Empty;
            string SearchLikeThree = string.Empty;

            // Each non -1 index must be a key of _FieldNamesForSQL or of the matching value list,
            // or the indexer throws.
            if (SelectedSearchItem != -1)
                SearchOneField = _FieldNamesForSQL[SelectedSearchItem];
            if (SelectedAndOneItem != -1)
                SearchAndOneField = _FieldNamesForSQL[SelectedAndOneItem];
            if (SelectedAndTwoItem != -1)
                SearchAndTwoField = _FieldNamesForSQL[SelectedAndTwoItem];
            if (SelectedLikeOneItem != -1)
                _ = SearchComboBoxFor_LikeOne[SelectedLikeOneItem];
            if (SelectedLikeTwoItem != -1)
                SearchLikeTwo = EscapeSqlLiteral(SearchComboBoxFor_LikeTwo[SelectedLikeTwoItem]);
            if (SelectedLikeThreeItem != -1)
                SearchLikeThree = EscapeSqlLiteral(SearchComboBoxFor_LikeThree[SelectedLikeThreeItem]);

            // Only the other two boxes filter. The listed field is never filtered by its own
            // value.
            if (SelectedSearchItem != -1)
            {
                StrInputParameter = CS_SELECT_First + SearchOneField + CS_AS_Count + SearchOneField + CS_AS_NumberOfDups
                    + CS_From + mDatabaseName;
                // The GROUP BY tail turns the rows into one row per distinct value, with its count
                // in NumberOfDups.
                SQL = CS_GROUP_BY_Bracket + SearchOneField + CS_HAVING_Count + SearchOneField + CS_MoreThan;

                // An empty value or "(none)" adds no condition, so StrWhereField stays "" and no
                // WHERE is written.
                if (SelectedAndOneItem > -1)
                {
                    if (SearchLikeTwo.Length == 0 || SearchLikeTwo == CS_None)
                        StrWhereField = "";
                    else
                        StrWhereField = CS_Where_Condition + SearchAndOneField + CS_LIKE_RightBracket + SearchLikeTwo + "'";
                }

                // A third-box condition opens the WHERE prefix if nothing came before it,
                // otherwise it is appended with " AND [". An empty or "(none)" value keeps
                // whatever the second box added.
                if (SelectedAndTwoItem > -1)
                {
                    if (SearchLikeThree.Length == 0 || SearchLikeThree == CS_None)
                        StrWhereField = StrWhereField ?? "";
                    else if (StrWhereField == "")
                        StrWhereField = CS_Where_Condition + SearchAndTwoField + CS_LIKE_RightBracket + SearchLikeThree + "'";
                    else
                        StrWhereField = StrWhereField + CS_AND_LeftBracket + SearchAndTwoField + CS_LIKE_RightBracket + SearchLikeThree + "'";
                }
            }
            // With the first box at -1 all three parts are still empty, so the result is "". The
            // division filter lives in the WHERE prefix, so it appears only when a LIKE condition
            // is added.
            StrInputParameter = StrInputParameter + StrWhereField + SQL;
            return StrInputParameter;
        }

        /// <summary>
        /// Mirror of SetSearchForOneSQL, with the second box's column listed and grouped. The first
        /// and third boxes filter it, in that order.
        /// </summary>
        private string SetSearchForTwoSQL()
        {
            string StrInputParameter = string.Empty;
            string SQL = string.Empty;
            string StrWhereField = "";
            string SearchOneField = string.Empty;
            string SearchAndOneField = string.Empty;
            string SearchAndTwoField = string.Empty;
            string SearchLikeOne = string.Empty;
            string SearchLikeThree = string.Empty;

            if (SelectedSearchItem != -1)
                SearchOneField = _FieldNamesForSQL[SelectedSearchItem];
            if (SelectedAndOneItem != -1)
                SearchAndOneField = _FieldNamesForSQL[SelectedAndOneItem];
            if (SelectedAndTwoItem != -1)
                SearchAndTwoField = _FieldNamesForSQL[SelectedAndTwoItem];
            if (SelectedLikeOneItem != -1)
                SearchLikeOne = EscapeSqlLiteral(SearchComboBoxFor_LikeOne[SelectedLikeOneItem]);
            if (SelectedLikeTwoItem != -1)
                _ = SearchComboBoxFor_LikeTwo[SelectedLikeTwoItem];
            if (SelectedLikeThreeItem != -1)
                SearchLikeThree = EscapeSqlLiteral(SearchComboBoxFor_LikeThree[SelectedLikeThreeItem]);

            // Nothing is built unless the second attribute box is set; otherwise the result is "".
            if (SelectedAndOneItem != -1)
            {
                StrInputParameter = CS_SELECT_First + SearchAndOneField + CS_AS_Count + SearchAndOneField + CS_AS_NumberOfDups
                    + CS_From + mDatabaseName;
                SQL = CS_GROUP_BY_Bracket + SearchAndOneField + CS_HAVING_Count + SearchAndOneField + CS_MoreThan;

                // The first box's value opens the WHERE prefix when it is neither empty nor
                // "(none)".
                if (SelectedSearchItem > -1)
                {
                    if (SearchLikeOne.Length == 0 || SearchLikeOne == CS_None)
                        StrWhereField = "";
                    else
                        StrWhereField = CS_Where_Condition + SearchOneField + CS_LIKE_RightBracket + SearchLikeOne + "'";
                }


                // The third box's condition appends with " AND [" or opens the prefix itself, as
                // in SetSearchForOneSQL.
                if (SelectedAndTwoItem > -1)
                {
                    if (SearchLikeThree.Length == 0 || SearchLikeThree == CS_None)
                        StrWhereField = StrWhereField ?? "";
                    else if (StrWhereField == "")
                        StrWhereField = CS_Where_Condition + SearchAndTwoField + CS_LIKE_RightBracket + SearchLikeThree + "'";
                    else
                        StrWhereField = StrWhereField + CS_AND_LeftBracket + SearchAndTwoField + CS_LIKE_RightBracket + SearchLikeThree + "'";
                }
            }
            StrInputParameter = StrInputParameter + StrWhereField + SQL;
            return StrInputParameter;
        }

        /// <summary>
        /// Mirror of SetSearchForOneSQL, with the third box's column listed and grouped. The
        /// filters are written second box first, then first box, so the WHERE order differs from
        /// the other builders.
        /// </summary>
        private string SetSearchForThreeSQL()
        {
            string StrInputParameter = string.Empty;
            string SQL = string.Empty;
            string StrWhereField = "";
            string SearchOneField = string.Empty;
            string SearchAndOneField = string.Empty;
            string SearchAndTwoField = string.Empty;
            string SearchLikeOne = string.Empty;
            string SearchLikeTwo = string.Empty;


            if (SelectedSearchItem != -1)
                SearchOneField = _FieldNamesForSQL[SelectedSearchItem];
            if (SelectedAndOneItem != -1)
                SearchAndOneField = _FieldNamesForSQL[SelectedAndOneItem];
            if (SelectedAndTwoItem != -1)
                SearchAndTwoField = _FieldNamesForSQL[SelectedAndTwoItem];
            if (SelectedLikeOneItem != -1)
                SearchLikeOne = EscapeSqlLiteral(SearchComboBoxFor_LikeOne[SelectedLikeOneItem]);
            if (SelectedLikeTwoItem != -1)
                SearchLikeTwo = EscapeSqlLiteral(SearchComboBoxFor_LikeTwo[SelectedLikeTwoItem]);
            if (SelectedLikeThreeItem != -1)
                _ = SearchComboBoxFor_LikeThree[SelectedLikeThreeItem];

            // Nothing is built unless the third attribute box is set; otherwise the result is "".
            if (SelectedAndTwoItem != -1)
            {
                StrInputParameter = CS_SELECT_First + SearchAndTwoField + CS_AS_Count + SearchAndTwoField + CS_AS_NumberOfDups
                    + CS_From + mDatabaseName;
                SQL = CS_GROUP_BY_Bracket + SearchAndTwoField + CS_HAVING_Count + SearchAndTwoField + CS_MoreThan;

                if (SelectedAndOneItem > -1)
                {
                    if (SearchLikeTwo.Length == 0 || SearchLikeTwo == CS_None)
                        StrWhereField = "";
                    else
                        StrWhereField = CS_Where_Condition + SearchAndOneField + CS_LIKE_RightBracket + SearchLikeTwo + "'";
                }
                // The first box's condition appends after the second box's, or opens the WHERE
                // prefix when the second added none.
                if (SelectedSearchItem > -1)
                {
                    if (SearchLikeOne.Length == 0 || SearchLikeOne == CS_None)
                        StrWhereField = StrWhereField ?? "";
                    else if (StrWhereField == "")
                        StrWhereField = CS_Where_Condition + SearchOneField + CS_LIKE_RightBracket + SearchLikeOne + "'";
                    else
                        StrWhereField = StrWhereField + CS_AND_LeftBracket + SearchOneField + CS_LIKE_RightBracket + SearchLikeOne + "'";
                }
            }
            StrInputParameter = StrInputParameter + StrWhereField + SQL;
            return StrInputParameter;
        }

        /// <summary>
        /// Set text for comumn heads
        /// </summary>
        private void SetColumnHeadValue()
        {
            // Each assignment goes through its property, so bound headers refresh even when this
            // runs after binding.
            ColumnHeadTable = CS_Table;
            ColumnHeadComposition = CS_NormalComposition;
            ColumnHeadProductForm = CS_Product_Form;
            ColumnHeadSpecNo = CS_Spec_No;
            ColumnHeadTypeGrade = CS_Type_Grade;
            ColumnHeadAlloyDesig = CS_Alloy_Desig_UNS_No;
            ColumnHeadClass = CS_Class_Cond_Temper;
            ColumnHeadSize = CS_Size_Thickness;
            ColumnHeadPNo = CS_P_No;
            ColumnHeadGroupNo = CS_Group_No;
            ColumnHeadMinTensile = CS_Min_Tensile;
            ColumnHeadMinYield = CS_Min_Yield;
            ColumnHeadMeanStress = CS_Mean_Stress;
            ColumnHeadExternalPressureChart = CS_External_Pressure_Chart;
            ColumnHeadNotes = CS_Notes;
            ColumnHeadPageNo = CS_Page_No;
            ColumnHeadLineNo = CS_Line_No;
            ColumnHeadAddenda = CS_Addenda;
            ColumnHeadBJACNo = CS_BJACNo;
            ColumnHeadBJACMatClass = CS_BJACMatClass;
            ColumnHeadBJACMatType = CS_BJACMatType;
            ColumnHeadBJACMatName = CS_BJACMatName;
        }

        /// <summary>
        /// Writes backing fields without notifications, so it only takes effect on the view when
        /// run before binding, as in the constructor.
        /// </summary>
        private void SetCaption()
        {
            _SearchCaption = CS_SEARCH;
            _AndCaption = CS_AND;
            _LikeCaption = CS_LIKE;
            _NewSearchCommandCaption = CS_New_Search;
            _ShowMatchCommandCaption = CS_Show_Matches;
            _CurrentMatchCommandCaption =  CS_Current_Matches;
        }

        /// <summary>
        /// Builds the query that fetches matching rows, e.g. "SELECT * FROM D WHERE
        /// [LimitsVIII2]&gt;0 AND [F] LIKE 'x' AND [G] LIKE 'y';". It returns null when no box
        /// qualifies.
        /// </summary>
        private string AttributesSearchForSQL()
        {
            string StrInputParameter = string.Empty;
            string SearchOneField = string.Empty;
            string SearchAndOneField = string.Empty;
            string SearchAndTwoField = string.Empty;
            string SearchLikeOne = string.Empty;
            string SearchLikeTwo = string.Empty;
            string SearchLikeThree = string.Empty;

            if (SelectedSearchItem != -1)
                SearchOneField = _FieldNamesForSQL[SelectedSearchItem];

            if (SelectedAndOneItem != -1)
                SearchAndOneField = _FieldNamesForSQL[SelectedAndOneItem];

            if (SelectedAndTwoItem != -1)
                SearchAndTwoField = _FieldNamesForSQL[SelectedAndTwoItem];

            // The lookup needs the index to be a key of the current LikeOne list, since it runs
            // before any check on that list.
            if (SelectedLikeOneItem != -1)
            {
                SearchLikeOne = EscapeSqlLiteral(SearchComboBoxFor_LikeOne[SelectedLikeOneItem]);

                // A box qualifies only when its attribute is set, its escaped value is non-empty,
                // and its list is not the _None instance. The != on dictionaries compares
                // references.
                if (SelectedSearchItem != -1 && !string.IsNullOrEmpty(SearchLikeOne) && SearchComboBoxFor_LikeOne != _None)
                {
                    // The "(none)" of a repeated attribute (_None) adds no condition, as in the
                    // Set*SQL builders. The "(none)" of blank values becomes LIKE ''.
                    if (SearchLikeOne == CS_None)
                        SearchLikeOne = "";

                    // The first qualifying box opens the statement, whichever box it is. Later
                    // ones append with " AND [".
                    if (string.IsNullOrEmpty(StrInputParameter))
                        StrInputParameter = CS_Select_From + mDatabaseName + CS_Where_Condition + SearchOneField + CS_LIKE_RightBracket + SearchLikeOne + "'";
                    else
                        StrInputParameter = StrInputParameter + CS_AND_LeftBracket + SearchOneField + CS_LIKE_RightBracket + SearchLikeOne + "'";
                }
            }

            // Same rules as the first box, for the second attribute column.
            if (SelectedLikeTwoItem != -1)
            {
                SearchLikeTwo = EscapeSqlLiteral(SearchComboBoxFor_LikeTwo[SelectedLikeTwoItem]);
                if (SelectedAndOneItem != -1 && !string.IsNullOrEmpty(SearchLikeTwo) && SearchComboBoxFor_LikeTwo != _None)
                {
                    if (SearchLikeTwo == CS_None)
                        SearchLikeTwo = "";

                    if (string.IsNullOrEmpty(StrInputParameter))
                        StrInputParameter = CS_Select_From + mDatabaseName + CS_Where_Condition + SearchAndOneField + CS_LIKE_RightBracket + SearchLikeTwo + "'";
                    else
                        StrInputParameter = StrInputParameter + CS_AND_LeftBracket + SearchAndOneField + CS_LIKE_RightBracket + SearchLikeTwo + "'";

                }
            }

            // Same rules, for the third attribute column. With only this box qualifying the
            // statement reads "SELECT * FROM D WHERE [LimitsVIII2]>0 AND [H] LIKE 'x';".
            if (SelectedLikeThreeItem != -1)
            {
                SearchLikeThree = EscapeSqlLiteral(SearchComboBoxFor_LikeThree[SelectedLikeThreeItem]);
                if (SelectedAndTwoItem != -1 && !string.IsNullOrEmpty(SearchLikeThree) && SearchComboBoxFor_LikeThree != _None)
                {
                    if (SearchLikeThree == CS_None)
                        SearchLikeThree = "";

                    if (string.IsNullOrEmpty(StrInputParameter))
                        StrInputParameter = CS_Select_From + mDatabaseName + CS_Where_Condition + SearchAndTwoField + CS_LIKE_RightBracket + SearchLikeThree + "'";
                    else
                        StrInputParameter = StrInputParameter + CS_AND_LeftBracket + SearchAndTwoField + CS_LIKE_RightBracket + SearchLikeThree + "'";

                }
            }

            // An empty result means no condition, so null is returned and no semicolon is added.
            if (string.IsNullOrEmpty(StrInputParameter))
                return null;
            else
                StrInputParameter = StrInputParameter + ";";
            return StrInputParameter;
        }

        #endregion Methods

        #region Commands

        /// <summary>
        /// Created on first read and cached, so the view always binds the same command.
        /// NewSearchCan returns true, so it is always enabled.
        /// </summary>
        public ICommand NewSearchCommand
        {
            get
            {
                if (_NewSearchCommand == null)
                    _NewSearchCommand = new Base.RelayCommand(param => this.NewSearchExcecute(), param => this.NewSearchCan());
                return _NewSearchCommand;
            }
        }

        private bool NewSearchCan()
        {
            return true;
        }

        /// <summary>
        /// Resets every box, list and count, then tells the view through NewSearchButtonClicked.
        /// </summary>
        private void NewSearchExcecute()
        {
            //Reset GUI 
            SearchCombText = "";
            SearchAndOneCombText = "";
            SearchAndTwoCombText = "";
            // Writing the backing fields skips the setters, so no attribute or match query runs
            // during the reset.
            _SelectedLikeOneItem = -1;
            _SelectedLikeTwoItem = -1;
            _SelectedLikeThreeItem = -1;
            _SelectedAndOneItem = -1;
            _SelectedAndTwoItem = -1;
            _SelectedSearchItem = -1;
            // Null value lists are safe for the builders, because every value index is now -1 and
            // is never looked up.
            SearchComboBoxFor_LikeOne = null;
            SearchComboBoxFor_LikeTwo = null;
            SearchComboBoxFor_LikeThree = null;

            // MatchListItems may be the same instance as the match cache after Show Matches, and
            // clearing it then empties the cache too.
            if (!(MatchListItems is null))
                MatchListItems.Clear();
            MatchedCount = 0;
            ShowMatchedIsEnabled = false;
            if (!(NewSearchButtonClicked is null))
            {
                NewSearchButtonClicked(this, new EventArgs());
            }
        }

        /// <summary>
        /// Lazily created and cached like NewSearchCommand, and always enabled.
        /// </summary>
        public ICommand MathedCommand
        {
            get
            {
                if (_MathedCommand == null)
                    _MathedCommand = new Base.RelayCommand(param => this.MathedExcecute(), param => this.MathedCan());
                return _MathedCommand;
            }
        }

        private bool MathedCan()
        {
            return true;
        }

        /// <summary>
        /// Publishes the cached matches and selects the first row. Show Matches stays off until a
        /// value choice runs a new query.
        /// </summary>
        private void MathedExcecute()
        {
            // The cache instance itself is assigned, so later clears of m_MatchListItems also
            // empty the shown list.
            MatchListItems = m_MatchListItems;
            if (!(MatchListItems is null) && MatchListItems.Count > 0)
            {
                // Going through the property raises SelectionItemChanged when the first row
                // differs from the current one.
                SelectedMatchListItem = MatchListItems[0];
            }

            ShowMatchedIsEnabled = false;
        }
        #endregion Commands

        #region Fields

        /// <summary>
        /// Filled only in the constructor. Its identity marks a "repeated attribute" list, so it is
        /// never replaced.
        /// </summary>
        private readonly Dictionary<int, string> _None = new Dictionary<int, string>();

        //Attached database file name
        private readonly string mDatabaseName = string.Empty;
        /// <summary>
        /// Header texts used by SetColumnHeadValue.
        /// </summary>
        private readonly string CS_NormalComposition = "Normal Composition";
        private readonly string CS_Product_Form = "Product Form";
        private readonly string CS_Spec_No = "Spec No";
        private readonly string CS_Type_Grade = "Type/Grade";
        private readonly string CS_Alloy_Desig_UNS_No = "Alloy Desig/UNS No";
        private readonly string CS_Class_Cond_Temper = "Class/Cond/Temper";
        private readonly string CS_Size_Thickness = "Size/Thickness";
        private readonly string CS_P_No = "P-No";
        private readonly string CS_Group_No = "Group No";
        private readonly string CS_Ext_Pres_Chart = "Ext. Pres. Chart";
        private readonly string CS_Stress_Table = "Stress Table";
        private readonly string CS_Page_No = "Page No";
        private readonly string CS_Line_No = "Line No";
        private readonly string CS_Table = "Table";
        private readonly string CS_BJACMatName = "BJACMatName";
        private readonly string CS_BJACMatType = "BJACMatType";
        private readonly string CS_BJACMatClass = "BJACMatClass";
        private readonly string CS_BJACNo = "BJACNo";
        private readonly string CS_Addenda = "Addenda";
        private readonly string CS_Notes = "Notes";
        private readonly string CS_Min_Tensile = "Min Tensile";
        private readonly string CS_Min_Yield = "Min Yield";
        private readonly string CS_Mean_Stress = "Mean Stress";
        private readonly string CS_External_Pressure_Chart = "External Pressure Chart";

        /// <summary>
        /// Caption texts copied into the backing fields by SetCaption.
        /// </summary>
        private readonly string CS_SEARCH = "SEARCH:";
        private readonly string CS_AND = "AND:";
        private readonly string CS_LIKE = "LIKE:";
        private readonly string CS_New_Search = "New Search";
        private readonly string CS_Show_Matches = "Show Matches";
        private readonly string CS_Current_Matches = "Current Matches";


        /// <summary>
        /// Fragments of the SELECT * query and the LIKE conditions. Each value is inserted between
        /// "] LIKE '" and a closing quote.
        /// </summary>
        private readonly string CS_AND_LeftBracket = " AND [";
        private readonly string CS_Select_From = "SELECT * FROM ";
        private readonly string CS_LIKE_RightBracket = "] LIKE '";
        /// <summary>
        /// Shown as a value choice; an exact match adds no condition in the grouped builders and
        /// becomes LIKE '' in AttributesSearchForSQL.
        /// </summary>
        private readonly string CS_None = "(none)";
        /// <summary>
        /// Fragments of the grouped value-list query, joined as SELECT, From, optional WHERE, then
        /// GROUP BY and HAVING.
        /// </summary>
        private readonly string CS_SELECT_First = "SELECT ([";
        private readonly string CS_AS_Count = "]) AS [NewFieldName], Count([";
        private readonly string CS_AS_NumberOfDups = "]) AS NumberOfDups ";
        private readonly string CS_From = "From ";
        private readonly string CS_GROUP_BY_Bracket = " GROUP BY [";
        private readonly string CS_HAVING_Count = "] HAVING Count([";
        private readonly string CS_MoreThan = "])>0;";
        /// <summary>
        /// Not readonly, since the constructor rewrites it with the model's division before any
        /// query is built.
        /// </summary>
        private string CS_Where_Condition = " WHERE [LimitsVIII1]>0 AND [";

        //Caption for search data items
        private string _SearchCaption = string.Empty;
        private string _AndCaption = string.Empty;
        private string _LikeCaption = string.Empty;
        private string _NewSearchCommandCaption = string.Empty;
        private string _ShowMatchCommandCaption = string.Empty;
        private string _CurrentMatchCommandCaption = string.Empty;

        /// <summary>
        /// Attribute data selected from SELECT statement
        /// </summary>
        private ObservableCollection<MatchesItem> m_MatchListItems = new ObservableCollection<MatchesItem>();

        /// <summary>
        /// Back the texts of the three attribute boxes; New Search sets them to "".
        /// </summary>
        public string _SearchCombText;
        public string _SearchAndOneCombText;
        public string _SearchAndTwoCombText;

        /// <summary>
        /// Starts empty and is replaced by the cache instance when Show Matches runs.
        /// </summary>
        private ObservableCollection<MatchesItem> _MatchListItems = new ObservableCollection<MatchesItem>();

        /// <summary>
        /// Start with no matches, and Show Matches off.
        /// </summary>
        private bool _ShowMatchedIsEnabled = false;
        private int _MatchedCount = 0;
        /// <summary>
        /// All attribute boxes start unchosen (-1), matching the state New Search restores.
        /// </summary>
        private int _SelectedSearchItem = -1;
        private int _SelectedAndOneItem = -1;
        private int _SelectedAndTwoItem = -1;
        /// <summary>
        /// Value lists start empty, are replaced by each attribute choice, and become null after
        /// New Search.
        /// </summary>
        private Dictionary<int, string> _SearchComboBoxFor_LikeOne = new Dictionary<int, string>();
        /// <summary>
        /// -1 means no value chosen. Reset whenever the attribute in the same box changes.
        /// </summary>
        private int _SelectedLikeOneItem = -1;
        private Dictionary<int, string> _SearchComboBoxFor_LikeTwo = new Dictionary<int, string>();
        private int _SelectedLikeTwoItem = -1;
        private Dictionary<int, string> _SearchComboBoxFor_LikeThree = new Dictionary<int, string>();
        private int _SelectedLikeThreeItem = -1;
        private string _ColumnHeadTable;
        private string _ColumnHeadComposition;
        private string _ColumnHeadProductForm;
        private string _ColumnHeadSpecNo;
        private string _ColumnHeadTypeGrade;
        private string _ColumnHeadAlloyDesig;
        private string _ColumnHeadClass;
        private string _ColumnHeadSize;
        private string _ColumnHeadPNo;
        private string _ColumnHeadGroupNo;
        private string _ColumnHeadMinTensile;
        private string _ColumnHeadMinYield;
        private string _ColumnHeadMeanStress;
        private string _ColumnHeadExternalPressureChart;
        private string _ColumnHeadNotes;
        private string _ColumnHeadPageNo;
        private string _ColumnHeadLineNo;
        private string _ColumnHeadAddenda;
        private string _ColumnHeadBJACNo;
        private string _ColumnHeadBJACMatClass;
        private string _ColumnHeadBJACMatType;
        private string _ColumnHeadBJACMatName;
        /// <summary>
        /// The row last set through SelectedMatchListItem; it is compared with each new value
        /// before the event is raised.
        /// </summary>
        private MatchesItem _SelectedMatchListItem;
        /// <summary>
        /// Both commands are created lazily by their properties and kept for the lifetime of the
        /// view model.
        /// </summary>
        private Base.RelayCommand _NewSearchCommand;
        private Base.RelayCommand _MathedCommand;
        #endregion Fields
    }
}
