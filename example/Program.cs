using System;
using System.Linq;

using LormeDor.Front.Plugin.VoiceOrderStatus;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Kitchen;

/// <summary>
/// Does the host's part on the stand-in of stubs/: creates the plug-in, pushes one kitchen order change
/// per input line "number;order type;items" and disposes the plug-in at the end of the input.
/// </summary>
internal static class Program
{
    private static void Main()
    {
        using (new PluginVoiceOrderStatus())
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var fields = line.Split(';');
                var number = int.Parse(fields[0]);
                PluginContext.Notifications.KitchenOrderChanged.OnNext(new EntityChangedEventArgs<IKitchenOrder>(new HostKitchenOrder
                {
                    BaseOrderId = new Guid(number, 0, 0, new byte[8]),
                    Number = number,
                    OrderType = fields[1] == "" ? null : new OrderType { Name = fields[1] },
                    Items = fields[2].Split(',').Select(item => new KitchenOrderItem
                    {
                        Deleted = item.StartsWith("-"),
                        ProcessingStatus = (KitchenOrderItemProcessingStatus)Enum.Parse(typeof(KitchenOrderItemProcessingStatus), item.TrimStart('-'))
                    }).ToList()
                }));
            }
        }
    }
}
