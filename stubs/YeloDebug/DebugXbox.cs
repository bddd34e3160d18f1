// Stand-in for the YeloDebug library's DebugXbox, its connection to an Xbox development kit.
// The device is not rebuilt here: this library only passes the object between the host and its
// add-ons, so the class has no members.
namespace YeloDebug
{
    /// <summary>
    /// Stands in for a connection to a debug Xbox.
    /// </summary>
    public class DebugXbox
    {
    }
}
