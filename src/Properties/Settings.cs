using System.Collections.Specialized;
using System.Configuration;

namespace LormeDor.Front.Plugin.VoiceOrderStatus.Properties
{
    /// <summary>
    /// Application-scoped settings with defaults; a deployment overrides them in the host's config file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public int SpeechRate => (int)this[nameof(SpeechRate)];

        /// <summary>Seconds after an order goes back to unfinished during which it is not announced again.</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("30")]
        public int ReplayTimeout => (int)this[nameof(ReplayTimeout)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>Takeaway</string><string>Delivery</string></ArrayOfString>")]
        public StringCollection OrderTypeNames => (StringCollection)this[nameof(OrderTypeNames)];
    }
}
