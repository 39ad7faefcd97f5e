// Stand-in for the host's ATV object model interfaces (COM interop ATVInterfacesVB, ATVINTERFACESLib, ATVUtility).
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace ATVInterfacesVB
{
    /// <summary>
    /// Declares the host's application, variable, list and unit interfaces without implementing
    /// them, and adds three small dictionary-backed classes. ATVCollection and ATVObjects look
    /// items up by name and give null for a name that is absent. Adding under a name that is
    /// already present replaces the earlier entry. ATVObjects.Add keeps only the name, type and
    /// object, and ignores its app, notify and flags arguments. ATVRecap stores string properties
    /// the same way, and GetProperty gives null for a property that was never set.
    /// </summary>
    public enum ATVDataSource { ATVCustomized }

    public enum ATVStartUpModes { Standard, Premium }

    public interface IATVService
    {
        short Language { get; }
        Dictionary<string, IATVApp> Apps { get; }
        short DefaultUnits { get; set; }
        short AutoSave { get; set; }
        short SaveWhenStarts { get; set; }
        short ExecutionControl { get; set; }
        short ShowVarAttributes { get; set; }
        short VarDragDropType { get; set; }
        short NozzleSizeSpecType { get; set; }
        bool ExpandedBrowser { get; set; }
        int ASMEMatYear { get; set; }
        int ASMEMatUnits { get; set; }
        string PrintFontName { get; set; }
        string UserCustomizedFilesPath { get; set; }
        string Filename { get; }
        bool AppUpdating { get; }
        bool AppTransferring { get; }
        ATVStartUpModes StartUpMode { get; }
        string GetPath();
        object GetTempPath();
        string GetLabel(string app, string key, short language);
        string GetCaption(string app, string variable, short language, bool withUnits);
        string GetFormCaption(string form, short language);
        string GetVocab(string app, string word, short language);
        IATVList GetList(string name, short language);
        IATVList GetList(string name, short language, ref bool found);
        IATVApp GetAppByName(string name);
        void LoadNewApp(string name, short language, int units);
        void UpdateApp(ref object app);
        IATVUOMCls GetUom(string vtype);
        string GetNewUom(short quantity, ref string uomName, ref short unitIndex);
        string TrimNum(double value, object decimals);
        string GetMaterialName(string number, short language);
        string GetMechDivision();
        int[] GetASMEMatYears();
        string GetRecapDescription(string app, string variable, short language);
        void SaveRecap(ref string path);
        void ReloadUOM();
    }

    public interface IATVApp : INotifyPropertyChanged
    {
        string Name { get; }
        short Language { get; }
        object ATVService { get; }
        bool IsConnectedToSimulators { get; }
        bool HasResults { get; }
        bool IsDirty { get; set; }
        bool IsSelectedForOpen { set; }
        int NumberOfStreams { get; }
        string RecapFileNames { get; }
        string ResultFormAfterRun { set; }
        ATVCollection<IATVArray> Arrays { get; }
        ATVCollection<IATVScalar> Scalars { get; }
        ATVCollection<IATVArray> ResultArrays { get; }
        ATVCollection<IATVScalar> ResultScalars { get; }
        ATVCollection<IATVArray> RecapArrays { get; }
        ATVObjects Objects { get; }
        IATVEngine Engine { get; }
        void CheckData(bool showMessages);
        void AsyncCheckData(bool showMessages);
    }

    public interface IATVEngine
    {
        void Stop(int mode);
    }

    public interface IATVArray
    {
        string Name { get; }
        string VName { get; }
        string VType { get; set; }
        string Uom { get; set; }
        string Alias_Renamed { get; set; }
        short Category { get; }
        short CurrentSet { set; }
        short Sets { get; }
        short SizePerSet { get; }
        bool Enabled { set; }
        int GetSize();
        int GetNonEmptySize();
        int GetValidSize(ref short set);
        void SetSize(short size, string value, bool keep);
        void Clear();
        void Clear(bool all, bool notify);
        void ClearSet(ref short set, bool notify);
        void Insert(string value, short index);
        void SetField(string value, int index);
        void ConvertUom(string uom);
        string get_szValues(int index);
        string get_szValues2(int index, int set);
        object get_Values(int index, string uom);
        object get_Values2(int index, int set, string uom);
        string get_Text2(int index, int set);
        string get_VTypes(int index);
        int get_Param(int index);
        void set_Values(int index, string uom, object value);
        void set_Values2(int index, int set, string uom, object value);
        void set_Text(int index, string text);
        void set_Text2(int index, int set, string text);
        void set_Source(int index, ATVDataSource source);
    }

    public interface IATVScalar
    {
        string Name { get; }
        string VName { get; }
        string Text { get; set; }
        string szValue { get; set; }
        string Uom { get; set; }
        string VType { get; set; }
        object get_Value(string uom);
        void set_Value(string uom, object value);
        void set_Param(int index, int value);
        void SetField(string value);
    }

    public interface IATVList : IEnumerable<KeyValuePair<string, ATVUtility.IATVItem>>
    {
        int Count { get; }
        ATVUtility.IATVItem this[int index] { get; }
        ATVUtility.IATVItem get_Items(int index);
        int GetListIndex(string text);
    }

    public interface IATVUOMCls
    {
        int Count { get; }
        object Coef { get; }
        int GetUOMIndex(string uom);
        double ConvertUnit(double value, int from, int to);
        string Trim_Renamed(double value, int index, bool withUnit);
    }

    public interface IATVObjectVB
    {
        string VName { get; }
        string VType { get; }
        ATVINTERFACESLib.ATVObject Value { get; }
    }

    /// <summary>Named items of an app (arrays, scalars): indexer by name (null when absent), Count, foreach over the items.</summary>
    public class ATVCollection<T> : IEnumerable<T> where T : class
    {
        private readonly Dictionary<string, T> _items = new Dictionary<string, T>();

        public T this[string name] => _items.TryGetValue(name, out T item) ? item : null;

        public int Count => _items.Count;

        public void Add(string name, T item) => _items[name] = item;

        public IEnumerator<T> GetEnumerator() => _items.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The app's named objects (recap profiles).</summary>
    public class ATVObjects
    {
        private class Entry : IATVObjectVB
        {
            public string VName { get; set; }
            public string VType { get; set; }
            public ATVINTERFACESLib.ATVObject Value { get; set; }
        }

        private readonly Dictionary<string, IATVObjectVB> _items = new Dictionary<string, IATVObjectVB>();

        public IATVObjectVB this[string name] => _items.TryGetValue(name, out IATVObjectVB item) ? item : null;

        public IEnumerable<KeyValuePair<string, IATVObjectVB>> ObjectDictionary => _items;

        public void Add(IATVApp app, ref ATVINTERFACESLib.ATVObject obj, string name, string vtype, bool notify, int flags)
            => _items[name] = new Entry { VName = name, VType = vtype, Value = obj };

        public void Remove(string name) => _items.Remove(name);
    }
}

namespace ATVUtility
{
    public interface IATVItem
    {
        int Key { get; }
        string Item { get; }
    }
}

namespace ATVINTERFACESLib
{
    public interface IATVObject
    {
        object GetProperty(string name);
        void SetProperty(string name, string value);
    }

    public interface ATVObject : IATVObject
    {
    }
}

namespace ATVRecapProfile
{
    /// <summary>A recap profile object: named string properties (RecapName, RecapVariables).</summary>
    public class ATVRecap : ATVINTERFACESLib.ATVObject
    {
        private readonly System.Collections.Generic.Dictionary<string, string> _props = new System.Collections.Generic.Dictionary<string, string>();

        public object GetProperty(string name) => _props.TryGetValue(name, out string value) ? value : null;

        public void SetProperty(string name, string value) => _props[name] = value;
    }
}
