namespace Abide_AddOn_API.Meta
{
    /// <summary>
    /// A tag plugin, created by the host and handed to AddOns through the API.
    /// </summary>
    public class HaloPlugin
    {
    }
}
