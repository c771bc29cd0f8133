/*
 * Startup and teardown object for the host. The constructor configures Serilog with a Sentry sink
 * and an iiko sink, initializes the SailPlay plugin context and the view session, then hands a
 * subscription stack to Main.Run. Any startup exception is written to the host log and swallowed,
 * so construction itself never throws. Dispose undoes startup: it stops Main, pops and disposes
 * subscriptions, shuts down the view session, and finally flushes Serilog. Each teardown step has
 * its own try block, so one failure does not skip the steps after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Sentry.Serilog;
using Plugin.Extensions;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Passed to Main.Run, which can push disposables onto it. Dispose pops them, so the most
        /// recently added is released first.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            try
            {
                // Must run first: the logger has to exist before later steps call Log, and
                // SailPlay's context is initialized before Main.Run uses it.
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Logged at Warning so it reaches Sentry's MinimumEventLevel and is sent as an
                // event, not only kept as a breadcrumb.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType
                );
            }
            catch (Exception e)
            {
                // Writes to the host log directly, because Serilog may not be configured if
                // startup failed early.
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(
                    options =>
                    {
                        options.Dsn = Consts.SentryDsn;
                        options.SendDefaultPii = true;
                        options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                        options.MaxBreadcrumbs = 200;
                        options.Environment = Consts.ReleaseType;
                        options.Release = Consts.ReleaseVersion;
                        // Information and above are kept as breadcrumbs; Warning and above are
                        // sent to Sentry as events.
                        options.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                        options.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                        AddIikoTags(options);
                    }
                )
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions options)
        {
            var hostTerminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            // When the host returns no terminal, the null-conditional gives a null tag value
            // instead of throwing.
            options.DefaultTags.Add("TerminalId", hostTerminal?.Id.ToString());
            options.DefaultTags.Add("TerminalName", hostTerminal?.Name);

            var hostTerminalsGroup = Resto.Front.Api.PluginContext.Operations.GetHostTerminalsGroup();
            options.DefaultTags.Add("TerminalsGroupId", hostTerminalsGroup?.Id.ToString());
            options.DefaultTags.Add("TerminalsGroupName", hostTerminalsGroup?.Name);


            var hostRestaurant = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", hostRestaurant?.Name);
            options.DefaultTags.Add("DepartmentCode", hostRestaurant?.DepartmentCode);
            options.DefaultTags.Add("CompanyName", hostRestaurant?.CompanyName);
            options.DefaultTags.Add("DepartmentId", hostRestaurant?.DepartmentId.ToString());
        }


        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored silently here and below. Other exceptions
                // are logged and teardown continues.
                Main.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }

            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }

            // Runs after every other step so their Serilog output is flushed. The final message
            // uses the host log because Serilog is closed by then.
            Log.CloseAndFlush();
            Resto.Front.Api.PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
