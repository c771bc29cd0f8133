// Small replacement for the Sentry.Serilog sink, which no registry here serves: it hands each log
// event on to the Sentry SDK, as an event or as a breadcrumb by its level.
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    /// <summary>
    /// Unlike Sentry.Serilog, which puts the message template in Message and the rendered text in
    /// Formatted, this stub gives the event the rendered text as its only message.
    /// </summary>
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(
            this LoggerSinkConfiguration loggerConfiguration,
            Action<SentrySerilogOptions> configureOptions)
        {
            var options = new SentrySerilogOptions();
            configureOptions(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }

    public sealed class SentrySink : ILogEventSink, IDisposable
    {
        // Indexed by LogEventLevel: Verbose, Debug, Information, Warning, Error, Fatal.
        private static readonly SentryLevel[] EventLevels =
        {
            SentryLevel.Debug, SentryLevel.Debug, SentryLevel.Info,
            SentryLevel.Warning, SentryLevel.Error, SentryLevel.Fatal
        };

        private static readonly BreadcrumbLevel[] BreadcrumbLevels =
        {
            BreadcrumbLevel.Debug, BreadcrumbLevel.Debug, BreadcrumbLevel.Info,
            BreadcrumbLevel.Warning, BreadcrumbLevel.Error, BreadcrumbLevel.Fatal
        };

        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
                {
                    Message = message,
                    Level = EventLevels[(int)logEvent.Level]
                });
            }
            else if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: BreadcrumbLevels[(int)logEvent.Level]);
            }
        }

        public void Dispose()
        {
            _sdk.Dispose();
        }
    }
}
