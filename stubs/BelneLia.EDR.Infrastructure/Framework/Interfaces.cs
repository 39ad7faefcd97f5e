// Stands in for the host's BelneLia.EDR.Infrastructure.Interfaces and BelneLia.Visualisation.CommonShell.IShellApplication.
using System.Windows.Input;

namespace BelneLia.EDR.Infrastructure.Interfaces
{
    /// <summary>The open case document of the host.</summary>
    public interface IEDRDocument
    {
        ICommand CloseCommand { get; }

        /// <summary>Closes the case file; false when the user aborted.</summary>
        bool DoCloseFile();

        /// <summary>Creates the applications named in its comma-separated string parameter.</summary>
        ICommand ApplicationCommand { get; }
    }

    /// <summary>Marks the run-mode ribbon content (the host's members on it are not called here).</summary>
    public interface IRunModeContent
    {
    }
}

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>The host's shell, registered in its container (no member is called here).</summary>
    public interface IShellApplication
    {
    }
}
