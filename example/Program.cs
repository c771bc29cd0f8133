// Does the till's part for this example: gives the plugin the host's identity, loads it, waits
// for Enter and unloads it. The till's licence check (PluginLicenseModuleId) is the till's own and
// not part of it.
using System;
using Plugin;
using Resto.Front.Api;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Arguments: terminal name, terminals group name, restaurant name, department code,
        /// company name. A terminal, group or restaurant whose name is left out is not given.
        /// </summary>
        public static void Main(string[] args)
        {
            PluginContext.Operations = new HostOperations(
                args.Length > 0 ? new HostTerminal { Id = Guid.NewGuid(), Name = args[0] } : null,
                args.Length > 1 ? new HostTerminalsGroup { Id = Guid.NewGuid(), Name = args[1] } : null,
                args.Length > 2
                    ? new HostRestaurant
                    {
                        Name = args[2],
                        DepartmentCode = args.Length > 3 ? args[3] : null,
                        CompanyName = args.Length > 4 ? args[4] : null,
                        DepartmentId = Guid.NewGuid()
                    }
                    : null);

            IFrontPlugin plugin = new EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }
    }
}
