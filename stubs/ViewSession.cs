// Stand-in for the view library that runs the plugin's WPF windows on the till; WPF does not run
// here, so it only tells the till log that the session opened and closed.
using Resto.Front.Api;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
            PluginContext.Log.Info("View session opened.");
        }

        public static void Shutdown()
        {
            PluginContext.Log.Info("View session closed.");
        }
    }
}
