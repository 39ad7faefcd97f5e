// Stands in for the COM thermo package: the components of its databank, reached through the connection the host configures.
using System;
using System.Collections.Generic;

namespace COMThermo
{
    /// <summary>A component of the package databank.</summary>
    public class ThermoComponent
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Formula { get; set; }
        public double MW { get; set; }
    }

    /// <summary>The host's connection to the package: the host puts in its components before the first use.</summary>
    public static class ThermoConnection
    {
        public static List<ThermoComponent> Components { get; set; }
    }

    /// <summary>The package databank. Its type initialisation fails when no connection is configured.</summary>
    public static class ThermoDatabank
    {
        private static readonly List<ThermoComponent> _components =
            ThermoConnection.Components ?? throw new InvalidOperationException("No COM thermo connection is configured.");

        public static IEnumerable<ThermoComponent> Components => _components;
    }
}
