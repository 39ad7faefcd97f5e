/*
 * Lists the choices for where a variable search looks (All, Input or Results), with Undefined as
 * the zero default.
 */
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Infrastructure.BasicDataTypes;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using Unity;
using BelneLia.EDR.Components.UtilityForms.SearchEnhancements;
using System.Timers;

namespace BelneLia.EDR.Components.UtilityForms.SearchVariable
{
    public enum SearchInOption
    {
        Undefined = 0,
        All = 1,
        Input = 2,
        Results = 3
    }
}
