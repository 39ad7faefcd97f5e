/*
 * Declares an empty internal class with only a parameterless constructor and no members.
 */
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CAdvancedSearch;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CGeneralSearchControl;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.Helper
{
    class GetArrayList
    {
        public GetArrayList()
        { 
        }
    }
}
