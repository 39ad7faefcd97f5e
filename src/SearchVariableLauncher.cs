/*
 * Keeps one shared search-variable dialog per process and opens it over a parent window on
 * request. The first Launch builds the view model, and later launches refresh that same model. A
 * new dialog window is only created when none is showing, and its Closed event resets the showing
 * flag. The Parent setter has to run before Launch for the dialog to get an owner and for closing
 * the parent to close the dialog with it.
 */
using System.ComponentModel;
using System.Windows;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.SearchVariable;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Resources;
using BelneLia.Visualisation.Controls.Support.Wpf.Extensions;
using Microsoft.Practices.Composite.Regions;
using Unity;


namespace BelneLia.EDR.Components.UtilityForms
{
    public class SearchVariableLauncher
    {
        /// <summary>
        /// Lazily created single instance handed out by GetSearchVariableLauncher. The constructor
        /// is private, so that method is the only way to obtain one.
        /// </summary>
        private static SearchVariableLauncher _SearchVariableLauncher;
        /// <summary>
        /// Survives dialog closes, so each later Launch reuses it through Refresh instead of
        /// rebuilding it.
        /// </summary>
        private SearchVariableViewModel _Model;
        private Window _Parent;
        private SearchVariableDlg _View;

        private SearchVariableLauncher()
        {
            IsViewShowing = false;
        }

        public bool IsViewShowing { get; private set; }

        public Window Parent
        {
            set { _Parent = value; }
        }

        /// <summary>
        /// The first call creates the instance, and every later call returns that same object.
        /// </summary>
        public static SearchVariableLauncher GetSearchVariableLauncher()
        {
            if (_SearchVariableLauncher == null)
                _SearchVariableLauncher = new SearchVariableLauncher();

            return _SearchVariableLauncher;
        }

        /// <summary>
        /// Each launch hooks the parent Closing event once, taking off an earlier hook first.
        /// </summary>
        public void Launch(IUnityContainer container, IATVApp app, IRegionManager regionManager)
        {
            if (_Parent != null)
            {
                _Parent.Closing -= _Parent_Closing;
                _Parent.Closing += _Parent_Closing;
            }

            // The regionManager argument is only used when the model is first built; later
            // launches pass only the app to Refresh.
            if (_Model == null)
            {
                _Model = new SearchVariableViewModel(app, regionManager);
            }
            else
            {
                _Model.Refresh(app);
            }

            // A window that is already open is left as is and simply shows the refreshed model. A
            // closed window is replaced, because a WPF window cannot be shown again once closed.
            if (_View == null || !IsViewShowing)
            {
                _View = new SearchVariableDlg(container);
                _View.DataContext = _Model;
                _View.Owner = _Parent;
                _View.Closed += View_Closed;

                // Set before Show, so a Launch triggered while the window is opening sees it as
                // showing.
                IsViewShowing = true;
                _View.Show();
            }
        }

        /// <summary>
        /// Lets the next Launch build a fresh window after this one was closed.
        /// </summary>
        private void View_Closed(object sender, System.EventArgs e)
        {
            IsViewShowing = false;
        }

        /// <summary>
        /// Closes the open dialog together with its owner. The parent's close itself is not
        /// cancelled.
        /// </summary>
        void _Parent_Closing(object sender, CancelEventArgs e)
        {
            if (IsViewShowing && _View != null)
            {
                _View.Close();
            }
        }

        public void LoadLanguage()
        {
            if (!IsViewShowing)
                return;

        }
    }
}
