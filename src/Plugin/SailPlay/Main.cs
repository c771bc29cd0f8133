using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    /// <summary>
    /// The plugin's main run, started and stopped by EntryPoint.
    /// </summary>
    public static class Main
    {
        /// <summary>
        /// Pushes the run's subscriptions in start order; EntryPoint releases them last-in first-out.
        /// </summary>
        public static void Run(
            Stack<IDisposable> subscriptions,
            string projectName,
            string releaseType,
            string releaseVersion)
        {
            Log.Information(
                "Run {ProjectName} {ReleaseVersion} ({ReleaseType})",
                projectName,
                releaseVersion,
                releaseType
            );
            subscriptions.Push(new RunSubscription());
        }

        public static void Stop()
        {
            Log.Information("Stopping");
        }

        private sealed class RunSubscription : IDisposable
        {
            public void Dispose()
            {
                Log.Information("Run ended");
            }
        }
    }
}
