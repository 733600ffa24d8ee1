namespace LormeDor.Front.Plugin.VoiceOrderStatus
{
    /// <summary>
    /// Holds no members; nothing references it.
    /// </summary>
    internal class KitchenOrder
    {
    }
}
