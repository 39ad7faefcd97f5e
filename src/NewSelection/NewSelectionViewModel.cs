/*
 * Lets the user create new document objects from a panel of checkboxes. CreateCommand is enabled
 * only when a box is checked. Running it first asks the document to close its file where closing
 * applies. It then joins the Parameter values of the checked boxes with commas and passes them to
 * the document's ApplicationCommand. Last, it unchecks every box.
 */
using System.Windows.Controls;
using System.Windows.Input;
using BelneLia.EDR.Infrastructure.ApplicationMenuControls;
using BelneLia.Visualisation.Controls.Support.Commands;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Infrastructure.Commands;
using BelneLia.EDR.Infrastructure.Interfaces;

#nullable enable
namespace BelneLia.EDR.Components.UtilityForms.NewSelection
{
    public class NewSelectionViewModel : NotifiableBase
    {
        public NewSelectionViewModel(IEDRDocument doc)
        {
            this.EDRDocument = doc;
        }

        public IEDRDocument EDRDocument { get; private set; }

        #region create new EDR object

        private EDRCommand<object>? _createCommand;

        public ICommand CreateCommand
        {
            get
            {
                // Built once on first read and cached, so every binding gets the same command
                // instance.
                if (_createCommand is null)
                {
                    _createCommand = new EDRCommand<object>
                    (
                        this.ExecuteCreateCommand,
                        this.CanExecuteCreateCommand
                    );
                }
                return _createCommand;
            }
        }

        public void ExecuteCreateCommand(object? args)
        {
            StackPanel? checkBoxPanel = args as StackPanel;
            if (checkBoxPanel is null)
            {
                return;
            }

            // Creation stops only when closing is allowed and DoCloseFile returns false; if
            // closing cannot execute, DoCloseFile is not called and creation goes on.
            if (this.EDRDocument.CloseCommand.CanExecute(true) && !this.EDRDocument.DoCloseFile())
            {
                return;
            }

            string parameter = string.Empty;
            // The loop casts each child, so a child that is not an EDRApplicationMenuCheckBox
            // throws. For example, checked parameters "A" and "B" build "A,B,", and the trailing
            // comma is cut below to "A,B".
            foreach (EDRApplicationMenuCheckBox item in checkBoxPanel.Children)
            {
                if (item.IsChecked)
                {
                    parameter = parameter + item.Parameter + ",";
                }
            }

            // With nothing checked, Substring(0, -1) throws; the empty catch swallows that, as
            // well as any failure of the cast or the command.
            try
            {
                ((RelayActionCommand<string>)EDRDocument.ApplicationCommand).Execute(parameter.Substring(0, parameter.Length - 1));
            }
            catch
            {
            }

            // Boxes are unchecked whether or not the command threw, so the panel starts blank next
            // time.
            foreach (var item in checkBoxPanel.Children)
            {
                ((EDRApplicationMenuCheckBox)item).IsChecked = false;
            }
        }

        /// <summary>
        /// Returns true at the first checked box; it returns false for a null or non-panel
        /// argument, or when no box is checked.
        /// </summary>
        private bool CanExecuteCreateCommand(object? args)
        {
            StackPanel? checkBoxPanel = args as StackPanel;
            if (checkBoxPanel is null)
            {
                return false;
            }

            foreach (var item in checkBoxPanel.Children)
            {
                if (((EDRApplicationMenuCheckBox)item).IsChecked)
                {
                    return true;
                }

            }
            return false;
        }

        #endregion
    }
}
