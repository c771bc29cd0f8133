// Stand-in for the till's plugin API (Resto.Front.Api), which no registry serves: only what the
// plugin calls. The till itself, and its licence check, are not rebuilt.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        /// <summary>
        /// The till's plugin log; this stand-in writes one line per call to standard output.
        /// </summary>
        public static PluginLog Log { get; } = new PluginLog();

        /// <summary>
        /// Set by the host before it creates the plugin.
        /// </summary>
        public static HostOperations Operations { get; set; }
    }

    public sealed class PluginLog
    {
        public void Info(string message)
        {
            Write("INFO", message, null);
        }

        public void Warn(string message)
        {
            Write("WARN", message, null);
        }

        public void Error(string message)
        {
            Write("ERROR", message, null);
        }

        public void Error(string message, Exception exception)
        {
            Write("ERROR", message, exception);
        }

        private static void Write(string level, string message, Exception exception)
        {
            Console.WriteLine(exception == null
                ? $"{level} {message}"
                : $"{level} {message} {exception.GetType().FullName}: {exception.Message}");
        }
    }

    /// <summary>
    /// Returns what the host gave it, or null where it gave none.
    /// </summary>
    public sealed class HostOperations
    {
        private readonly HostTerminal terminal;
        private readonly HostTerminalsGroup terminalsGroup;
        private readonly HostRestaurant restaurant;

        public HostOperations(HostTerminal terminal, HostTerminalsGroup terminalsGroup, HostRestaurant restaurant)
        {
            this.terminal = terminal;
            this.terminalsGroup = terminalsGroup;
            this.restaurant = restaurant;
        }

        public HostTerminal GetHostTerminal()
        {
            return terminal;
        }

        public HostTerminalsGroup GetHostTerminalsGroup()
        {
            return terminalsGroup;
        }

        public HostRestaurant GetHostRestaurant()
        {
            return restaurant;
        }
    }

    public sealed class HostTerminal
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public sealed class HostTerminalsGroup
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public sealed class HostRestaurant
    {
        public string Name { get; set; }
        public string DepartmentCode { get; set; }
        public string CompanyName { get; set; }
        public Guid DepartmentId { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Only holds the id; the till checks the licence, and nothing here grants one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
