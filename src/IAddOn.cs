namespace Abide_AddOn_API
{
    /// <summary>
    /// The map types an AddOn can be written for.
    /// </summary>
    public enum MapVersion
    {
        Halo_2,
        Halo_2b
    }

    /// <summary>
    /// Implemented by the host editor that loads AddOns.
    /// </summary>
    public interface IAddOnHost
    {
        /// <summary>
        /// Answers a command sent by an AddOn, such as "GetMap", "GetDebugXbox",
        /// "GetCurrentIndexEntry", "GetCurrentPlugin" or "GetPlugin".
        /// </summary>
        object SendCommand(string Command, IAddOn AddOn, params object[] Arguments);
    }

    /// <summary>
    /// Implemented by each AddOn.
    /// </summary>
    public interface IAddOn
    {
        /// <summary>
        /// Gets the map type the AddOn works on.
        /// </summary>
        MapVersion HaloMapVersion { get; }

        /// <summary>
        /// Called when the selected tag changes.
        /// </summary>
        void OnTagChanged(TagChangedEventArgs e);

        /// <summary>
        /// Called when the selected Xbox changes.
        /// </summary>
        void OnXboxChanged(XboxChangedEventArgs e);
    }
}
