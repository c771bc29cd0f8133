/*
 * Compile-time constants shared by the plugin: the license module id used by the attribute on
 * EntryPoint, the logging endpoints, and release metadata added to log events.
 */
using Resto.Front.Api.Attributes;

namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";
        public const string ElkUrl = "https://elk.example";
        public const string ReleaseVersion = "10.13.70";
        public const string ReleaseType = "official";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
