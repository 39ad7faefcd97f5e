/*
 * View model for the variable explorer that fills a bindable list with the property items of one
 * form and supplies localised title and column headers. The constructor and the public Refresh
 * share one private Refresh. Construction loads the header labels, while a refresh first clears
 * the list. Labels come from the app's ATV service in the app's current language, and the title
 * joins the variable-list label and the form name.
 */
using System.Collections.ObjectModel;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Infrastructure.BasicDataTypes;
using BelneLia.EDR.Infrastructure;
using ATVInterfacesVB;

namespace BelneLia.EDR.Components.UtilityForms.VariableExplorer
{
    public class VarExplorer : Base.NotifiableBase
    {
        private IATVApp _App;
        private FormViewModelBase _Form;
        private IATVService _Service;

        /// <summary>
        /// Readonly and never replaced, so the view's binding holds the same collection; refreshes
        /// change its contents.
        /// </summary>
        private readonly ObservableCollection<VarPropertyItem> _VarList = new ObservableCollection<VarPropertyItem>();
        private string _DescriptionHeader = string.Empty;
        private string _NameHeader = string.Empty;
        private string _Title = string.Empty;
        private string _TypeHeader = string.Empty;
        private static readonly string _Name = "Name";
        private static readonly string _Type = "Type";
        private static readonly string _Value = "Value";
        private static readonly string _Description = "Description";
        private string _ValueHeader = string.Empty;
        private static readonly string _VariableList = "VariableList";
        private static readonly string _Connector = " - ";
        
        private const string _ElementInArray = "ElementInArray";
        private const string _EDRMaterialViewModel = "EDRMaterialViewModel";
        private const string _EDREditLstViewModel = "EDREditLstViewModel";
        private const string _EDRPQEditListViewModel = "EDRPQEditListViewModel";
        private const string _EDREditViewModel = "EDREditViewModel";
        private const string _EDRPQEditViewModel = "EDRPQEditViewModel";
        private const string _EDRComboBoxViewModel = "EDRComboBoxViewModel";
        private const string _EDROptionBoxViewModel = "EDROptionBoxViewModel";
        private const string _EDRCheckBoxViewModel = "EDRCheckBoxViewModel";
        private const string _EDRGridViewModel = "EDRGridViewModel";
        private const string _EDRResultGridViewModel = "EDRResultGridViewModel";
        private const string _EDRMessageTabsViewModel = "EDRMessageTabsViewModel";
        
        public VarExplorer(IATVApp app, FormViewModelBase form, string formName)
        {
            Refresh(app, form, formName, true);
        }

        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                Notify("Title");
            }
        }

        public string NameHeader
        {
            get { return _NameHeader; }
            set
            {
                _NameHeader = value;
                Notify("NameHeader");
            }
        }

        public string TypeHeader
        {
            get { return _TypeHeader; }
            set
            {
                _TypeHeader = value;
                Notify("TypeHeader");
            }
        }

        public string ValueHeader
        {
            get { return _ValueHeader; }
            set
            {
                _ValueHeader = value;
                Notify("ValueHeader");
            }
        }

        public string DescriptionHeader
        {
            get { return _DescriptionHeader; }
            set
            {
                _DescriptionHeader = value;
                Notify("DescriptionHeader");
            }
        }

        /// <summary>
        /// Plain property without change notification; the window reads its Key when starting a
        /// drag.
        /// </summary>
        public VarPropertyItem CurrentVar { get; set; }

        public ObservableCollection<VarPropertyItem> VarList
        {
            get { return _VarList; }
        }

        public void Refresh(IATVApp app, FormViewModelBase form, string formName)
        {
            Refresh(app, form, formName, false);
        }

        private void Refresh(IATVApp app, FormViewModelBase form, string formName, bool isInit)
        {
            // On construction the list is already empty; on later refreshes the old rows are
            // removed here.
            if (!isInit)
            {
                _VarList.Clear();
            }

            // A null app or form on refresh leaves the list empty and keeps the earlier app,
            // service, form and title.
            if (app == null || form == null)
            {
                return;
            }
            _App = app;
            _Service = app.ATVService as IATVService;
            _Form = form;

            // Headers are only loaded here on construction; afterwards they change through
            // LoadLanguage.
            if (isInit)
            {
                LoadLanguage();
            }

            FillList();
            
            // Set after the list is filled. For example a label "L" and form name "Main" give "L -
            // Main".
            Title = _Service.GetLabel(string.Empty, _VariableList, _App.Language) + _Connector + formName;
        }

        /// <summary>
        /// Sets the headers through their properties, so an open window shows the new text.
        /// </summary>
        public void LoadLanguage()
        {
            NameHeader = _Service.GetLabel(string.Empty, _Name, _App.Language);
            TypeHeader = _Service.GetLabel(string.Empty, _Type, _App.Language);
            ValueHeader = _Service.GetLabel(string.Empty, _Value, _App.Language);
            DescriptionHeader = _Service.GetLabel(string.Empty, _Description, _App.Language);
        }

        /// <summary>
        /// Appends the form's property list in the order GetPropertyList(false) returns it.
        /// </summary>
        private void FillList()
        {
            foreach (VarPropertyItem item in _Form.GetPropertyList(false))
            {
                _VarList.Add(item);
            }
        }
    }
}
