/*
 * Tests load and unload EntryPoint against a host built in each test, then check the till log and
 * what reaches Sentry. Each test must set PluginContext.Operations before it creates the plugin.
 * The till log is whatever was written to standard output after the constructor redirected it. The
 * last test builds its own logger to check the till sink on its own.
 */
using System;
using System.IO;
using System.Linq;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// One class, because the plugin's state is static: Serilog's logger, the Sentry SDK and the
    /// till's PluginContext. The till log is read from standard output.
    /// </summary>
    public class EntryPointTests
    {
        /// <summary>
        /// This line appears only when the start gets this far, so the later tests use it to tell a
        /// full start from a failed one.
        /// </summary>
        private const string StartWarning = "WARN Start project:\"iiko-sailplay\", version:\"10.13.70\", env:\"official\"";

        private readonly StringWriter tillLog = new StringWriter();

        public EntryPointTests()
        {
            // xUnit makes a new instance for each test, and Console.SetOut is process-wide, so
            // each test reads only what was written after its own constructor ran.
            Console.SetOut(tillLog);
        }

        private string[] TillLogLines()
        {
            // The final WriteLine leaves an empty tail, which RemoveEmptyEntries drops: "INFO
            // a\nINFO b\n" gives two lines.
            return tillLog.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void LoadAndUnloadWriteTheTillLogAndSendTaggedEventsToSentry()
        {
            var terminal = new HostTerminal { Id = Guid.NewGuid(), Name = "Till 1" };
            var group = new HostTerminalsGroup { Id = Guid.NewGuid(), Name = "Hall" };
            var restaurant = new HostRestaurant
            {
                Name = "Cafe", DepartmentCode = "001", CompanyName = "Company", DepartmentId = Guid.NewGuid()
            };
            PluginContext.Operations = new HostOperations(terminal, group, restaurant);
            SentryEvent sent = null;

            // The processor is added only after the plugin is created, because the Sentry sink's
            // constructor is what calls SentrySdk.Init.
            IFrontPlugin plugin = new EntryPoint();
            // The event is kept here and dropped before it is sent: the DSN's host is not reached.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e =>
            {
                sent = e;
                return null;
            }));
            // This one Warning has to show up both as a WARN line in the till log and as the
            // Sentry event kept above.
            Log.Warning("Order {Number} not paid", 7);
            plugin.Dispose();

            // The order shows unload reversing load: the run ends before the view session closes,
            // and "Plugin stopped." comes last.
            Assert.Equal(
                new[]
                {
                    "INFO Loyalty context started for \"Cafe\"",
                    "INFO View session opened.",
                    "INFO Run \"iiko-sailplay\" \"10.13.70\" (\"official\")",
                    StartWarning,
                    "WARN Order 7 not paid",
                    "INFO Stopping",
                    "INFO Run ended",
                    "INFO View session closed.",
                    "INFO Plugin stopped."
                },
                TillLogLines());
            Assert.Equal("Order 7 not paid", sent.Message.Message);
            // The tags copy the host identity set above, with the terminal's Guid as a string.
            Assert.Equal(terminal.Id.ToString(), sent.Tags["TerminalId"]);
            Assert.Equal("Till 1", sent.Tags["TerminalName"]);
            Assert.Equal("Hall", sent.Tags["TerminalsGroupName"]);
            Assert.Equal("Cafe", sent.Tags["RestaurantName"]);
            Assert.Equal("001", sent.Tags["DepartmentCode"]);
            Assert.Equal("Company", sent.Tags["CompanyName"]);
        }

        [Fact]
        public void LoadWithoutTerminalsGroupOrRestaurantStillStartsAndStops()
        {
            PluginContext.Operations = new HostOperations(
                new HostTerminal { Id = Guid.NewGuid(), Name = "Till 1" }, null, null);

            // The null restaurant reaches PluginContext.Initialize, which logs its name as null.
            new EntryPoint().Dispose();

            var lines = TillLogLines();
            Assert.DoesNotContain(lines, line => line.StartsWith("ERROR"));
            Assert.Contains("INFO Loyalty context started for null", lines);
            Assert.Contains(StartWarning, lines);
            Assert.Equal("INFO Plugin stopped.", lines.Last());
        }

        [Fact]
        public void FailedLoadIsLoggedAndUnloadStillEnds()
        {
            // With no Operations, Initialize throws NullReferenceException while loading; the test
            // expects it to be logged as an error, the start warning to be absent, and unload to
            // still finish.
            PluginContext.Operations = null;

            var plugin = new EntryPoint();
            plugin.Dispose();

            var lines = TillLogLines();
            // The exception is created here only to get the runtime's default message, the same
            // text the failed load logs.
            Assert.Contains(lines, line => line.StartsWith("ERROR " + new NullReferenceException().Message));
            Assert.DoesNotContain(StartWarning, lines);
            Assert.Equal("INFO Plugin stopped.", lines.Last());
        }

        [Fact]
        public void IikoSinkWritesEachLevelToTheTillLog()
        {
            // This is a separate logger, so the global Log and the Sentry sink take no part.
            var logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.IikoSink().CreateLogger();

            logger.Error(new InvalidOperationException("card declined"), "Error {Code}", 1);
            logger.Error("Error {Code}", 2);
            logger.Information("Information");
            logger.Warning("Warning");
            logger.Fatal("Fatal");
            logger.Debug("Debug");

            // Fatal and Debug come out as WARN, and only the call with an exception has the type
            // and message appended.
            Assert.Equal(
                new[]
                {
                    "ERROR Error 1 System.InvalidOperationException: card declined",
                    "ERROR Error 2",
                    "INFO Information",
                    "WARN Warning",
                    "WARN Fatal",
                    "WARN Debug"
                },
                TillLogLines());
        }
    }
}
