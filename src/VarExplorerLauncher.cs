/*
 * Keeps one shared variable-explorer window per process and shows it over a parent window. The
 * first Launch builds a VarExplorer model, and later launches refresh it with the new app, form
 * and form name. A window is only created when none is showing, and closing it clears the flag so
 * the next Launch builds another. Set Parent before Launch so the window gets an owner and closes
 * along with the parent.
 */
using System.ComponentModel;
using System.Windows;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.VariableExplorer;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Resources;
using BelneLia.Visualisation.Controls.Support.Wpf.Extensions;


namespace BelneLia.EDR.Components.UtilityForms
{
    public class VarExplorerLauncher
    {
        /// <summary>
        /// Created on the first GetVarExplorerLauncher call and shared from then on.
        /// </summary>
        private static VarExplorerLauncher _VarExplorerLauncher;
        private VarExplorer _Model;
        private Window _Parent;
        private FrmVarExplorer _View;

        private VarExplorerLauncher()
        {
            IsViewShowing = false;
        }

        public bool IsViewShowing { get; private set; }

        public Window Parent
        {
            set { _Parent = value; }
        }

        public static VarExplorerLauncher GetVarExplorerLauncher()
        {
            if (_VarExplorerLauncher == null)
                _VarExplorerLauncher = new VarExplorerLauncher();

            return _VarExplorerLauncher;
        }

        public void Launch(IATVApp app, FormViewModelBase form, string formName)
        {
            if (_Parent != null)
            {
                // An earlier subscription is taken off first, so one parent close runs the
                // handler once.
                _Parent.Closing -= _Parent_Closing;
                _Parent.Closing += _Parent_Closing;
            }

            if (_Model == null)
            {
                _Model = new VarExplorer(app, form, formName);
            }
            else
            {
                _Model.Refresh(app, form, formName);
            }

            // An open window keeps showing the refreshed model. Once closed, a WPF window cannot
            // be reopened, so a new one is built.
            if (_View == null || !IsViewShowing)
            {
                _View = new FrmVarExplorer();
                _View.DataContext = _Model;
                _View.Owner = _Parent;
                _View.Closed += View_Closed;

                IsViewShowing = true;
                _View.Show();
            }
        }

        /// <summary>
        /// Clears the flag so LoadLanguage stops forwarding and the next Launch builds a new
        /// window.
        /// </summary>
        private void View_Closed(object sender, System.EventArgs e)
        {
            IsViewShowing = false;
        }

        /// <summary>
        /// Closes the explorer with its owner without cancelling the owner's close.
        /// </summary>
        void _Parent_Closing(object sender, CancelEventArgs e)
        {
            if (IsViewShowing && _View != null)
            {
                _View.Close();
            }
        }

        /// <summary>
        /// Forwards to the model only while the window is open. The model's Refresh relabels the
        /// title but not the column headers.
        /// </summary>
        public void LoadLanguage()
        {
            if (!IsViewShowing)
                return;

            _Model.LoadLanguage();
        }


    }
}
