/*
 * Keeps a single process-wide highlight: either a set of control view models or the matching cells
 * of one ExcelSheet, together with the form and tab it belongs to. Each HighLight call first
 * clears the previous highlight, so only one highlight is active at a time. A non-null
 * FormViewModel means something is highlighted. A non-null _ExcelSheet tells ClearHighLight to
 * clear cells rather than controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using BelneLia.EDR.Components.ExcelSheet;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Infrastructure.CommonViewModel;

namespace BelneLia.EDR.Components.UtilityForms.SearchVariable
{
    public class HighLightControlHelper
    {
        /// <summary>
        /// Set only after a successful cell highlight; ClearHighLight uses it to choose between
        /// clearing cells and clearing controls.
        /// </summary>
        private static ExcelSheet.ExcelSheet _ExcelSheet;

        private static readonly List<EDRControlViewModel> _HighLightControls = new List<EDRControlViewModel>();

        public static Brush HighLightControlBorderBrush = new SolidColorBrush(Colors.Red);
        public static double HighLightControlBorderThickness = 2;

        public static FormViewModelBase FormViewModel { get; private set; }

        /// <summary>
        /// Null while nothing is highlighted, so the cleared state cannot be confused with tab 0.
        /// </summary>
        public static int? TabPosition { get; private set; }

        /// <summary>
        /// Counts highlighted controls only, and stays 0 while cells are highlighted; a control
        /// passed twice is counted twice.
        /// </summary>
        public static int HighLightControsCount
        {
            get
            {
                return _HighLightControls.Count;
            }
        }

        /// <summary>
        /// Invalid arguments return before ClearHighLight, so the existing highlight stays on
        /// screen.
        /// </summary>
        public static void HighLightControls(FormViewModelBase formViewModel, int tabPosition, List<EDRControlViewModel> controls)
        {
            if (formViewModel == null || tabPosition < 0 || controls == null || controls.Count < 1)
            {
                return;
            }

            ClearHighLight();

            FormViewModel = formViewModel;
            TabPosition = tabPosition;

            foreach (EDRControlViewModel controlViewModel in controls)
            {
                controlViewModel.IsHighLight = true;
                _HighLightControls.Add(controlViewModel);
            }
        }

        /// <summary>
        /// Highlights only if at least one sheet comment contains the variable as a case-sensitive
        /// substring; for example, "tMat" matches a comment holding "tMatCost".
        /// </summary>
        public static void HighLightCells(FormViewModelBase formViewModel, int tabPosition, ExcelSheet.ExcelSheet excelSheet, string variable)
        {
            if (formViewModel == null || tabPosition < 0 || excelSheet == null || string.IsNullOrEmpty(variable))
            {
                return;
            }

            // An earlier highlight of cells or controls is cleared even if this call then finds no
            // matching comment and highlights nothing.
            ClearHighLight();

            List<string> comments = excelSheet.GetComments();
            if (comments == null || comments.Count == 0)
            {
                return;
            }

            bool commentExist = false;
            foreach (string comment in comments)
            {
                if (comment.Contains(variable))
                {
                    commentExist = true;
                    break;
                }
            }

            if (!commentExist)
            {
                return;
            }

            excelSheet.HighLightCells(variable);
            
            // The state is recorded only after cells were actually highlighted; if nothing
            // matched, FormViewModel stays null and a later ClearHighLight does nothing.
            FormViewModel = formViewModel;
            TabPosition = tabPosition;
            _ExcelSheet = excelSheet;
        }

        public static void ClearHighLight()
        {
            // A null FormViewModel means nothing is highlighted, so there is nothing to undo.
            if (FormViewModel == null)
            {
                return;
            }

            if (_ExcelSheet == null)
            {
                ClearHighLightControls();
                return;
            }

            ClearHighLightCells();
        }

        private static void ClearHighLightControls()
        {
            FormViewModel = null;
            TabPosition = null;

            foreach (EDRControlViewModel controlViewModel in _HighLightControls)
            {
                if (controlViewModel.IsHighLight)
                {
                    controlViewModel.IsHighLight = false;
                }
            }

            // Emptying the list keeps controls from one highlight from being cleared again during
            // the next one.
            _HighLightControls.Clear();
        }

        private static void ClearHighLightCells()
        {
            if (_ExcelSheet == null)
            {
                return;
            }

            FormViewModel = null;
            TabPosition = null;

            _ExcelSheet.ClearHighLightCells();
            _ExcelSheet = null;
        }

    }
}
