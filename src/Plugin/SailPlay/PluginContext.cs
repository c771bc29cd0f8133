using Serilog;

namespace Plugin.SailPlay
{
    /// <summary>
    /// The loyalty context, started by EntryPoint right after the logger.
    /// </summary>
    public static class PluginContext
    {
        public static void Initialize()
        {
            // The till may have no restaurant; its name is then logged as null.
            var hostRestaurant = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
            Log.Information("Loyalty context started for {RestaurantName}", hostRestaurant?.Name);
        }
    }
}
