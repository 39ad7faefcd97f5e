// Stands in for the host's string resources BelneLia.EDR.Resources.Localization; each text is its own resource key.
namespace BelneLia.EDR.Resources.Localization
{
    public static class ShellApp
    {
        public static string tb_ChangeModeText => "tb_ChangeModeText";
        public static string btn_NewSimulation => "btn_NewSimulation";
        public static string btn_NewRating => "btn_NewRating";
        public static string tb_ConfigureModeText => "tb_ConfigureModeText";
        public static string tb_SimulatorChangeModeText => "tb_SimulatorChangeModeText";
        public static string checkbox_Cleanup => "checkbox_Cleanup";
        public static string tb_ChangeModelDialog => "tb_ChangeModelDialog";
        public static string tb_ChangeModelDialog1 => "tb_ChangeModelDialog1";
        public static string tb_TeamsTascChangeModelDialog => "tb_TeamsTascChangeModelDialog";
    }

    public static class ProgramSettings
    {
        public static string tab_General => "tab_General";
        public static string tab_UIOptions1 => "tab_UIOptions1";
        public static string tab_UIOptions2 => "tab_UIOptions2";
        public static string tab_HeadingDrawing => "tab_HeadingDrawing";
        public static string tab_Files => "tab_Files";
        public static string tab_Execution => "tab_Execution";
        public static string tab_Advanced => "tab_Advanced";
        public static string lbl_ClearLogo => "lbl_ClearLogo";
        public static string txt_ASMEDBCaption => "txt_ASMEDBCaption";
        public static string txt_ASMEUnitsCaption => "txt_ASMEUnitsCaption";
        public static string txt_Default => "txt_Default";
        public static string txt_Metric => "txt_Metric";
        public static string txt_USCustomary => "txt_USCustomary";
        public static string title_New => "title_New";
        public static string title_Edit => "title_Edit";
        public static string msg_Caption => "msg_Caption";
        public static string msg_NameRepeat => "msg_NameRepeat";
        public static string msg_SpecifyName => "msg_SpecifyName";
        public static string msg_SpecifyURL => "msg_SpecifyURL";
        public static string msg_URLValid => "msg_URLValid";
    }

    public static class UtilityForms
    {
        public static string ChemView_Name => "ChemView_Name";
        public static string ChemView_Formula => "ChemView_Formula";
        public static string ChemView_ID => "ChemView_ID";
        public static string ChemView_Synonym => "ChemView_Synonym";
        public static string No_Printer_Installed => "No_Printer_Installed";
        public static string lbl_AbortCalculation => "lbl_AbortCalculation";
        public static string lbl_MaterialNumber => "lbl_MaterialNumber";
        public static string lbl_ShowSpecCustMat => "lbl_ShowSpecCustMat";
    }

    public static class TeamsViews
    {
        public static string col_SelectedMaterial => "col_SelectedMaterial";
    }
}
