// Stand-in for the POS host's plug-in API (Resto.Front.Api), which no registry serves: only the
// members the plug-in calls, and the host's part in its plainest form. The log and notices go to
// the console, the data directory is a settable folder, and the host pushes kitchen order changes
// into Notifications.KitchenOrderChanged. Nothing checks or grants a licence.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Kitchen;

namespace Resto.Front.Api
{
    /// <summary>The class the host creates when it loads the plug-in, and disposes at shutdown.</summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static Log Log { get; } = new Log();
        public static Operations Operations { get; } = new Operations();
        public static Integration Integration { get; } = new Integration();
        public static Notifications Notifications { get; } = new Notifications();
    }

    public class Log
    {
        public void Info(string message) => Console.WriteLine("INFO: " + message);
        public void Error(string message) => Console.WriteLine("ERROR: " + message);
    }

    public class Operations
    {
        public void AddNotificationMessage(string message, string source) => Console.WriteLine($"NOTICE ({source}): {message}");
    }

    public class Integration
    {
        public string DataStorageDirectoryPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginData");

        public string GetDataStorageDirectoryPath() => Directory.CreateDirectory(DataStorageDirectoryPath).FullName;
    }

    public class Notifications
    {
        public Subject<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; } = new Subject<EntityChangedEventArgs<IKitchenOrder>>();
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public class EntityChangedEventArgs<TEntity>
    {
        public EntityChangedEventArgs(TEntity entity) => Entity = entity;

        public TEntity Entity { get; }
    }
}

namespace Resto.Front.Api.Data.Kitchen
{
    public interface IKitchenOrder
    {
        Guid BaseOrderId { get; }
        int Number { get; }
        OrderType OrderType { get; }
        IReadOnlyList<KitchenOrderItem> Items { get; }
    }

    /// <summary>A kitchen order as the host fills it in.</summary>
    public class HostKitchenOrder : IKitchenOrder
    {
        public Guid BaseOrderId { get; set; }
        public int Number { get; set; }
        public OrderType OrderType { get; set; }
        public IReadOnlyList<KitchenOrderItem> Items { get; set; }
    }

    public class OrderType
    {
        public string Name { get; set; }
    }

    public class KitchenOrderItem
    {
        public bool Deleted { get; set; }
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
    }

    public enum KitchenOrderItemProcessingStatus
    {
        Cooking,
        Served
    }
}
