// Stand-in for the host's ATV objects: a plain in-memory service, app, arrays, scalars, lists and units that a test or example fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using ATVInterfacesVB;
using ATVUtility;

namespace ATVInterfaces
{
    /// <summary>The host service: program path, temp path, labels, lists, units and the loaded apps.</summary>
    public class ATVService : IATVService
    {
        private readonly string _path;

        /// <param name="path">program folder; GetPath returns it with a trailing separator.</param>
        public ATVService(string path, string tempPath = null)
        {
            _path = path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
            TempPath = tempPath ?? Path.GetTempPath();
            foreach (var uom in new[]
            {
                new ATVUom("LengthShort", ("mm", 0.001), ("in", 0.0254)),
                new ATVUom("invLength", ("#/m", 1.0), ("#/in", 1 / 0.0254)),
                new ATVUom("AreaperUnit", ("m2/m", 1.0), ("ft2/ft", 0.3048)),
            })
                Uoms[uom.VType] = uom;
        }

        public string TempPath { get; set; }
        /// <summary>Texts of GetLabel, GetCaption, GetFormCaption and GetVocab by key; an absent key gives the key itself.</summary>
        public Dictionary<string, string> Labels { get; } = new Dictionary<string, string>();
        public Dictionary<string, ATVList> Lists { get; } = new Dictionary<string, ATVList>();
        public Dictionary<string, ATVUom> Uoms { get; } = new Dictionary<string, ATVUom>();
        /// <summary>GetNewUom: per quantity number, the names by unit index (0 = the quantity's VType, then the unit sets).</summary>
        public Dictionary<short, string[]> NewUoms { get; } = new Dictionary<short, string[]>();
        /// <summary>GetRecapDescription by "app|variable"; absent gives "".</summary>
        public Dictionary<string, string> RecapDescriptions { get; } = new Dictionary<string, string>();
        /// <summary>GetMaterialName by "kind|number"; absent gives "".</summary>
        public Dictionary<string, string> MaterialNames { get; } = new Dictionary<string, string>();
        public string MechDivision { get; set; } = "";
        public int[] ASMEMatYears { get; set; } = new int[0];
        public string SavedRecapPath { get; private set; }
        public object UpdatedApp { get; private set; }
        public int UomReloads { get; private set; }

        public short Language { get; set; }
        public Dictionary<string, IATVApp> Apps { get; } = new Dictionary<string, IATVApp>();
        public short DefaultUnits { get; set; }
        public short AutoSave { get; set; }
        public short SaveWhenStarts { get; set; }
        public short ExecutionControl { get; set; }
        public short ShowVarAttributes { get; set; }
        public short VarDragDropType { get; set; }
        public short NozzleSizeSpecType { get; set; }
        public bool ExpandedBrowser { get; set; }
        public int ASMEMatYear { get; set; }
        public int ASMEMatUnits { get; set; }
        public string PrintFontName { get; set; }
        public string UserCustomizedFilesPath { get; set; }
        public string Filename { get; set; }
        public bool AppUpdating { get; set; }
        public bool AppTransferring { get; set; }
        public ATVStartUpModes StartUpMode { get; set; }

        public string GetPath() => _path;

        public object GetTempPath() => TempPath;

        public string GetLabel(string app, string key, short language) => Labels.TryGetValue(key, out string text) ? text : key;

        public string GetCaption(string app, string variable, short language, bool withUnits) => GetLabel(app, variable, language);

        public string GetFormCaption(string form, short language) => GetLabel(null, form, language);

        public string GetVocab(string app, string word, short language) => GetLabel(app, word, language);

        public IATVList GetList(string name, short language)
        {
            bool found = false;
            return GetList(name, language, ref found);
        }

        public IATVList GetList(string name, short language, ref bool found)
        {
            found = Lists.TryGetValue(name, out ATVList list);
            return list ?? new ATVList();
        }

        public IATVApp GetAppByName(string name) => Apps.TryGetValue(name, out IATVApp app) ? app : null;

        public void LoadNewApp(string name, short language, int units) => Apps[name] = new ATVApp(this, name);

        public void UpdateApp(ref object app) => UpdatedApp = app;

        public IATVUOMCls GetUom(string vtype) => vtype != null && Uoms.TryGetValue(vtype, out ATVUom uom) ? uom : null;

        public string GetNewUom(short quantity, ref string uomName, ref short unitIndex)
            => uomName = NewUoms.TryGetValue(quantity, out string[] names) && unitIndex < names.Length ? names[unitIndex] : "";

        public string TrimNum(double value, object decimals) => value.ToString("F" + decimals);

        public string GetMaterialName(string number, short kind) => MaterialNames.TryGetValue(kind + "|" + number, out string name) ? name : "";

        public string GetMechDivision() => MechDivision;

        public int[] GetASMEMatYears() => ASMEMatYears;

        public string GetRecapDescription(string app, string variable, short language)
            => RecapDescriptions.TryGetValue(app + "|" + variable, out string text) ? text : "";

        public void SaveRecap(ref string path) => SavedRecapPath = path;

        public void ReloadUOM() => UomReloads++;

        /// <summary>Converts a value between two units of a vtype; no conversion when either unit is empty or unknown.</summary>
        internal object Convert(string vtype, object value, string from, string to)
        {
            if (vtype == null || !Uoms.TryGetValue(vtype, out ATVUom uom) || string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to) || from == to
                || uom.GetUOMIndex(from) < 0 || uom.GetUOMIndex(to) < 0 || !double.TryParse(value?.ToString(), out double number))
                return value;
            return uom.ConvertUnit(number, uom.GetUOMIndex(from), uom.GetUOMIndex(to));
        }
    }

    /// <summary>An app: its named arrays, scalars, result and recap arrays, objects and engine.</summary>
    public class ATVApp : IATVApp
    {
        private bool _isConnectedToSimulators;

        public ATVApp(ATVService service, string name)
        {
            ATVService = service;
            Name = name;
            Language = service?.Language ?? 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; }
        public short Language { get; set; }
        public object ATVService { get; }
        public bool IsConnectedToSimulators
        {
            get => _isConnectedToSimulators;
            set
            {
                _isConnectedToSimulators = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsConnectedToSimulators)));
            }
        }
        public bool HasResults { get; set; }
        public bool IsDirty { get; set; }
        public bool IsSelectedForOpen { get; set; }
        public int NumberOfStreams { get; set; }
        public string RecapFileNames { get; set; }
        public string ResultFormAfterRun { get; set; }
        public ATVCollection<IATVArray> Arrays { get; } = new ATVCollection<IATVArray>();
        public ATVCollection<IATVScalar> Scalars { get; } = new ATVCollection<IATVScalar>();
        public ATVCollection<IATVArray> ResultArrays { get; } = new ATVCollection<IATVArray>();
        public ATVCollection<IATVScalar> ResultScalars { get; } = new ATVCollection<IATVScalar>();
        public ATVCollection<IATVArray> RecapArrays { get; } = new ATVCollection<IATVArray>();
        public ATVObjects Objects { get; } = new ATVObjects();
        public IATVEngine Engine { get; } = new ATVEngine();
        /// <summary>Number of CheckData and AsyncCheckData calls.</summary>
        public int DataChecks { get; private set; }

        public void CheckData(bool showMessages) => DataChecks++;

        public void AsyncCheckData(bool showMessages) => DataChecks++;

        /// <summary>Creates an array of this app and puts it in Arrays.</summary>
        public ATVArray AddArray(string name, string vtype = "", string uom = "", params object[] values)
        {
            var array = new ATVArray((ATVService)ATVService, name, vtype, uom, values);
            Arrays.Add(name, array);
            return array;
        }

        /// <summary>Creates a scalar of this app and puts it in Scalars.</summary>
        public ATVScalar AddScalar(string name, object value = null, string vtype = "", string uom = "")
        {
            var scalar = new ATVScalar((ATVService)ATVService, name, vtype, uom) { Value = value };
            Scalars.Add(name, scalar);
            return scalar;
        }
    }

    /// <summary>The calculation engine; Stop records its mode.</summary>
    public class ATVEngine : IATVEngine
    {
        public int? StopMode { get; private set; }

        public void Stop(int mode) => StopMode = mode;
    }

    /// <summary>
    /// An array of values at 1-based positions. With several sets, set s (1-based) holds positions
    /// (s - 1) * SizePerSet + 1 to s * SizePerSet; set 0 means the current set.
    /// </summary>
    public class ATVArray : IATVArray
    {
        private readonly ATVService _service;
        private readonly List<object> _values;
        private readonly Dictionary<int, string> _texts = new Dictionary<int, string>();

        public ATVArray(ATVService service, string name, string vtype = "", string uom = "", params object[] values)
        {
            _service = service;
            Name = VName = name;
            VType = vtype;
            Uom = uom;
            _values = values.ToList();
        }

        public Dictionary<int, int> Params { get; } = new Dictionary<int, int>();
        public Dictionary<int, ATVDataSource> Sources { get; } = new Dictionary<int, ATVDataSource>();

        public string Name { get; }
        public string VName { get; set; }
        public string VType { get; set; }
        public string Uom { get; set; }
        public string Alias_Renamed { get; set; }
        public short Category { get; set; }
        public short CurrentSet { get; set; } = 1;
        public short Sets { get; set; } = 1;
        public short SizePerSet { get; set; }
        public bool Enabled { get; set; } = true;

        private int Position(int index, int set) => ((set <= 0 ? CurrentSet : set) - 1) * SizePerSet + index;

        private int SetLength => Sets > 1 ? SizePerSet : _values.Count;

        private object At(int position) => position >= 1 && position <= _values.Count ? _values[position - 1] ?? "" : "";

        private void Put(int position, object value)
        {
            while (_values.Count < position)
                _values.Add("");
            _values[position - 1] = value;
        }

        private static bool IsEmpty(object value) => string.IsNullOrEmpty(value?.ToString());

        public int GetSize() => _values.Count;

        public int GetNonEmptySize() => _values.FindLastIndex(v => !IsEmpty(v)) + 1;

        public int GetValidSize(ref short set)
        {
            int first = Position(1, set);
            int last = Math.Min(first + SetLength - 1, _values.Count);
            for (; last >= first; last--)
                if (!IsEmpty(At(last)))
                    break;
            return last - first + 1;
        }

        public void SetSize(short size, string value, bool notify)
        {
            while (_values.Count < size)
                _values.Add(value);
            if (_values.Count > size)
                _values.RemoveRange(size, _values.Count - size);
        }

        public void Clear() => _values.Clear();

        public void Clear(bool all, bool notify) => _values.Clear();

        public void ClearSet(ref short set, bool notify)
        {
            for (int i = 1, length = SetLength; i <= length; i++)
                if (Position(i, set) <= _values.Count)
                    Put(Position(i, set), "");
        }

        /// <summary>Index 0 appends; otherwise the value goes in before that position.</summary>
        public void Insert(string value, short index) => _values.Insert(index <= 0 ? _values.Count : index - 1, value);

        public void SetField(string value, int index) => Put(index, value);

        public void ConvertUom(string uom)
        {
            for (int i = 0; i < _values.Count; i++)
                _values[i] = _service.Convert(VType, _values[i], Uom, uom);
            Uom = uom;
        }

        public string get_szValues(int index) => At(index).ToString();

        public string get_szValues2(int index, int set) => At(Position(index, set)).ToString();

        public object get_Values(int index, string uom) => _service.Convert(VType, At(index), Uom, uom);

        public object get_Values2(int index, int set, string uom) => _service.Convert(VType, At(Position(index, set)), Uom, uom);

        public string get_Text2(int index, int set) => _texts.TryGetValue(Position(index, set), out string text) ? text : get_szValues2(index, set);

        public string get_VTypes(int index) => VType.Split(';')[index - 1];

        public int get_Param(int index) => Params.TryGetValue(index, out int value) ? value : 0;

        public void set_Values(int index, string uom, object value) => Put(index, _service.Convert(VType, value, uom, Uom));

        public void set_Values2(int index, int set, string uom, object value) => Put(Position(index, set), _service.Convert(VType, value, uom, Uom));

        public void set_Text(int index, string text) => _texts[index] = text;

        public void set_Text2(int index, int set, string text) => _texts[Position(index, set)] = text;

        public void set_Source(int index, ATVDataSource source) => Sources[index] = source;
    }

    /// <summary>A single value with its unit; Text is its display text (the value's text until set).</summary>
    public class ATVScalar : IATVScalar
    {
        private readonly ATVService _service;
        private string _text;

        public ATVScalar(ATVService service, string name, string vtype = "", string uom = "")
        {
            _service = service;
            Name = VName = name;
            VType = vtype;
            Uom = uom;
        }

        public object Value { get; set; }
        public Dictionary<int, int> Params { get; } = new Dictionary<int, int>();

        public string Name { get; }
        public string VName { get; set; }
        public string Text { get => _text ?? szValue; set => _text = value; }
        public string szValue { get => Value?.ToString() ?? ""; set => Value = value; }
        public string Uom { get; set; }
        public string VType { get; set; }

        public object get_Value(string uom) => _service.Convert(VType, Value, Uom, uom);

        public void set_Value(string uom, object value) => Value = _service.Convert(VType, value, uom, Uom);

        public void set_Param(int index, int value) => Params[index] = value;

        public void SetField(string value) => Value = value;
    }

    public class ATVItem : IATVItem
    {
        public ATVItem(int key, string item)
        {
            Key = key;
            Item = item;
        }

        public int Key { get; }
        public string Item { get; }
    }

    /// <summary>A host list: items at 0-based positions; GetListIndex gives the position of a key or text, or -30000.</summary>
    public class ATVList : IATVList
    {
        private readonly List<IATVItem> _items = new List<IATVItem>();

        public ATVList Add(int key, string item)
        {
            _items.Add(new ATVItem(key, item));
            return this;
        }

        public int Count => _items.Count;

        public IATVItem this[int index] => _items[index];

        public IATVItem get_Items(int index) => _items[index];

        public int GetListIndex(string text)
        {
            int index = _items.FindIndex(i => i.Key.ToString() == text || i.Item == text);
            return index < 0 ? -30000 : index;
        }

        public IEnumerator<KeyValuePair<string, IATVItem>> GetEnumerator()
            => _items.Select(i => new KeyValuePair<string, IATVItem>(i.Key.ToString(), i)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The units of one vtype: each unit is a name and its size in the base unit (plus an offset, for temperatures).</summary>
    public class ATVUom : IATVUOMCls
    {
        private readonly List<(string Name, double Factor, double Offset)> _units = new List<(string, double, double)>();

        public ATVUom(string vtype, params (string Name, double Factor)[] units)
        {
            VType = vtype;
            foreach (var unit in units)
                _units.Add((unit.Name, unit.Factor, 0));
        }

        public string VType { get; }

        /// <summary>Adds a unit whose value v is v * factor + offset in the base unit.</summary>
        public ATVUom Add(string name, double factor, double offset = 0)
        {
            _units.Add((name, factor, offset));
            return this;
        }

        public int Count => _units.Count;

        /// <summary>Row 0: factor, row 1: unit name, row 2: offset; one column per unit.</summary>
        public object Coef
        {
            get
            {
                var coef = new object[3, _units.Count];
                for (int i = 0; i < _units.Count; i++)
                {
                    coef[0, i] = _units[i].Factor;
                    coef[1, i] = _units[i].Name;
                    coef[2, i] = _units[i].Offset;
                }
                return coef;
            }
        }

        public int GetUOMIndex(string uom) => _units.FindIndex(u => u.Name == uom);

        public double ConvertUnit(double value, int from, int to)
            => (value * _units[from].Factor + _units[from].Offset - _units[to].Offset) / _units[to].Factor;

        public string Trim_Renamed(double value, int index, bool withUnit)
            => value.ToString(CultureInfo.CurrentCulture) + (withUnit ? " " + _units[index].Name : "");
    }
}
