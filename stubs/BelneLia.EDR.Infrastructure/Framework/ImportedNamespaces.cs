// Stands in for host namespaces that the code only imports: each holds one internal placeholder so that its using compiles.

namespace DynamicPropertyControl
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Basic.WPF.ViewModel
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.TableManager
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Components.MaterialDB.ViewModelHelper
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Components.XmlManager
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Utilities
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Infrastructure.Tools
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Infrastructure.Utilities
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Infrastructure.BasicBOStates
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Infrastructure.EDRModelManager.ModelManager
{
    internal static class ImportedOnly { }
}

namespace BelneLia.EDR.Infrastructure.EDRModelManager.RealModel
{
    internal static class ImportedOnly { }
}

namespace BelneLia.Visualisation.Controls.Support.Wpf.Extensions
{
    internal static class ImportedOnly { }
}
