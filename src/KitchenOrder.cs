namespace LormeDor.Front.Plugin.VoiceOrderStatus
{
    /// <summary>
    /// Holds no members and is not referenced by the plugin logic shown.
    /// </summary>
    internal class KitchenOrder
    {
    }
}
