/*
 * Tests drive the plug-in as the host would and check which phrases it speaks. Each test sends
 * console output into a StringWriter, points the data directory at a fresh temporary folder and
 * creates the plug-in. Change pushes one kitchen order through KitchenOrderChanged, and Spoken
 * reads back the lines the speech stub wrote. The console, PluginContext and Settings.Default are
 * static, so each test resets them in its constructor and Dispose.
 */
using System;
using System.IO;
using System.Linq;

using LormeDor.Front.Plugin.VoiceOrderStatus;
using LormeDor.Front.Plugin.VoiceOrderStatus.Properties;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Kitchen;
using Xunit;

/// <summary>
/// Drives the plug-in as the host does: pushes kitchen order changes and reads the console.
/// </summary>
public class PluginVoiceOrderStatusTests : IDisposable
{
    private const KitchenOrderItemProcessingStatus Cooking = KitchenOrderItemProcessingStatus.Cooking;
    private const KitchenOrderItemProcessingStatus Served = KitchenOrderItemProcessingStatus.Served;
    private const string Ready = "Takeaway order 12 is ready";

    private readonly StringWriter console = new StringWriter();
    private PluginVoiceOrderStatus plugin;

    public PluginVoiceOrderStatusTests()
    {
        Console.SetOut(console);
        // A new folder for each test keeps a stored entry from another test from holding back an
        // announcement.
        PluginContext.Integration.DataStorageDirectoryPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        plugin = new PluginVoiceOrderStatus();
    }

    public void Dispose()
    {
        plugin.Dispose();
        // Reload drops setting values a test changed in memory, such as ReplayTimeout or a cleared
        // OrderTypeNames, so the next test starts from the defaults.
        Settings.Default.Reload();
        Directory.Delete(PluginContext.Integration.DataStorageDirectoryPath, true);
    }

    private static KitchenOrderItem Item(KitchenOrderItemProcessingStatus status, bool deleted = false) =>
        new KitchenOrderItem { ProcessingStatus = status, Deleted = deleted };

    private static void Change(int number, string orderType, params KitchenOrderItem[] items) =>
        PluginContext.Notifications.KitchenOrderChanged.OnNext(new EntityChangedEventArgs<IKitchenOrder>(new HostKitchenOrder
        {
            BaseOrderId = new Guid(number, 0, 0, new byte[8]),
            Number = number,
            OrderType = orderType == null ? null : new OrderType { Name = orderType },
            Items = items
        }));

    /// <summary>
    /// "SPEECH (v, rate 0): Takeaway order 12 is ready\r" gives "Takeaway order 12 is ready", and
    /// Trim removes the carriage return left by splitting on '\n'.
    /// </summary>
    private string[] Spoken() => console.ToString().Split('\n')
        .Where(line => line.StartsWith("SPEECH"))
        .Select(line => line.Substring(line.IndexOf("): ") + 3).Trim())
        .ToArray();

    [Fact]
    public void Start_PostsNotice()
    {
        Assert.Contains("LormeDor.Front.Plugin.VoiceOrderStatus has been started!", console.ToString());
    }

    [Fact]
    public void ReadyOrder_IsSpokenOnce_AlsoAfterRestart()
    {
        Change(12, "Takeaway", Item(Served), Item(Cooking));
        // The cooking item is marked deleted here, leaving only served items.
        Change(12, "Takeaway", Item(Served), Item(Cooking, deleted: true));
        Change(12, "Takeaway", Item(Served));
        plugin.Dispose();
        // The new instance reads the same data folder, and the last change below must still not be
        // spoken.
        plugin = new PluginVoiceOrderStatus();
        Change(12, "Takeaway", Item(Served));

        Assert.Equal(new[] { Ready }, Spoken());
    }

    [Fact]
    public void RegressedOrder_IsAnnouncedAgain_ButNotWithinReplayTimeout()
    {
        Change(12, "Takeaway", Item(Served));
        Change(12, "Takeaway", Item(Cooking));
        Change(12, "Takeaway", Item(Served));
        Assert.Equal(new[] { Ready }, Spoken());

        // A timeout of zero closes the replay window, so the next served change is announced
        // again.
        Settings.Default[nameof(Settings.ReplayTimeout)] = 0;
        Change(12, "Takeaway", Item(Served));
        Assert.Equal(new[] { Ready, Ready }, Spoken());
    }

    [Fact]
    public void AfterDispose_NothingIsAnnounced()
    {
        plugin.Dispose();
        Change(12, "Takeaway", Item(Served));

        Assert.Empty(Spoken());
    }

    [Fact]
    public void OrdersWithoutTypeOrLiveItemsOrOfUnlistedType_AreNotSpoken()
    {
        Change(1, null, Item(Served));
        Change(2, "Takeaway", Item(Served, deleted: true));
        Change(3, "DineIn", Item(Served));

        Assert.Empty(Spoken());
    }

    [Fact]
    public void EmptyOrderTypeNames_LogsError()
    {
        Settings.Default.OrderTypeNames.Clear();
        Change(12, "Takeaway", Item(Served));

        Assert.Contains("ERROR: Fill in the array of order types in the config!", console.ToString());
        Assert.Empty(Spoken());
    }
}
