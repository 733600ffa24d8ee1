/*
 * Announces by voice when a kitchen order becomes fully served, once per order. Two subscriptions
 * split kitchen order change events. The first fires when every non-deleted item is Served and the
 * order id is not in the served cache. The second fires when some non-deleted item is not Served
 * and the id is cached. The first handler caches the id and speaks for configured order types,
 * while the second drops the id and records the time, so a return to Served within the replay
 * timeout is not announced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using Common.Cache;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Kitchen;

namespace LormeDor.Front.Plugin.VoiceOrderStatus
{
    [PluginLicenseModuleId(21016318)]
    public class PluginVoiceOrderStatus : IFrontPlugin
    {
        #region private readonly fields

        /// <summary>
        /// Holds both subscriptions so Dispose ends them together.
        /// </summary>
        private readonly CompositeDisposable kitchenOrderSubscribes = new CompositeDisposable();
        /// <summary>
        /// Keys are base order ids as strings, and only key presence matters: it marks an order as
        /// already handled.
        /// </summary>
        private SerializableCache<string, object> servedOrdersCache = new SerializableCache<string, object>(
            Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "KitchenOrdersCache.json"));

        /// <summary>
        /// Maps a base order id to the local time it last left the served state; entries are
        /// replaced, never pruned.
        /// </summary>
        private readonly Dictionary<Guid, DateTime> removedKitchenOrders = new Dictionary<Guid, DateTime>();

        #endregion

        public PluginVoiceOrderStatus()
        {
            PluginContext.Operations.AddNotificationMessage("LormeDor.Front.Plugin.VoiceOrderStatus has been started!",
                "LormeDor.Front.Plugin.VoiceOrderStatus");

            #region Subscriptions

            // Добиваемся того, чтобы объявление о готовности заказа быть сделано только один раз.
            // После голосового объявления о нем - добавляем его заношение в кэш.
            // --------------------------------------------------------------------------
            // Заказ считается готовым, когда все его блюда выбывают в состояние Served.
            // Т.е. фильтруем блюда, которые НЕ были удалены и смотрим, что все они находятся в Served.
            // --------------------------------------------------------------------------
            kitchenOrderSubscribes.Add(PluginContext.Notifications.KitchenOrderChanged
                .Where(k => !servedOrdersCache.Contains(k.Entity.BaseOrderId.ToString())
                            && k.Entity.Items.Where(i => !i.Deleted)
                                .All(i => i.ProcessingStatus == KitchenOrderItemProcessingStatus.Served))
                .Subscribe(o =>
                {
                    OnKitchenOrderChangeToProcessed(o.Entity);
                }));

            // Если заказ ранее в статусе готово - удаляем его из кэша.
            kitchenOrderSubscribes.Add(PluginContext.Notifications.KitchenOrderChanged
                .Where(k => k.Entity.Items.Where(i => !i.Deleted).Any(i =>
                                    i.ProcessingStatus != KitchenOrderItemProcessingStatus.Served)
                                && servedOrdersCache.Contains(k.Entity.BaseOrderId.ToString()))
                .Subscribe(o =>
                {
                    OnKitchenOrderChangeToNotProcessed(o.Entity);
                }));

            #endregion
        }

        #region Subscribe handlers

        private void OnKitchenOrderChangeToNotProcessed(IKitchenOrder kitchenOrder)
        {
            // overwriting previous item
            if (removedKitchenOrders.ContainsKey(kitchenOrder.BaseOrderId))
            {
                removedKitchenOrders.Remove(kitchenOrder.BaseOrderId);
            }
            // Add throws on an existing key, hence the removal above.
            removedKitchenOrders.Add(kitchenOrder.BaseOrderId, DateTime.Now);

            // Dropping the id lets the first subscription pass this order again once it is served.
            servedOrdersCache.Delete(kitchenOrder.BaseOrderId.ToString());
        }

        private void OnKitchenOrderChangeToProcessed(IKitchenOrder kitchenOrder)
        {
            if (kitchenOrder.OrderType == null)
            {
                return;
            }

            // The subscription filter passes an order whose items are all deleted, since All over
            // no items is true; this check stops it.
            var notAnyCookingItems = kitchenOrder.Items.All(i => i.Deleted);
            if (notAnyCookingItems)
            {
                return;
            }

            // prevent repeat announcement within the replay timeout
            DateTime lastRemovedTime;
            // With ReplayTimeout 30, an order that left Served at t=0 and is served again at t=20
            // is skipped (30 > 20) and left uncached, so a served change at t=40 announces it.
            if (removedKitchenOrders.TryGetValue(kitchenOrder.BaseOrderId, out lastRemovedTime))
            {
                if (lastRemovedTime.AddSeconds(Properties.Settings.Default.ReplayTimeout) > DateTime.Now)
                {
                    return;
                }
            }

            // Cached before the type check, so orders of unlisted types are also marked handled.
            servedOrdersCache.AddOrUpdate(kitchenOrder.BaseOrderId.ToString(), string.Empty);
            
            // голос!!!
            var orderTypesToAnnounce = Properties.Settings.Default.OrderTypeNames;
            // An empty list only logs; the loop then speaks nothing.
            if (orderTypesToAnnounce.Count <= 0)
            {
                PluginContext.Log.Error("Fill in the array of order types in the config!");
            }

            foreach (var orderType in orderTypesToAnnounce)
            {
                // Exact, case-sensitive match; a name listed twice is spoken twice.
                if (kitchenOrder.OrderType.Name == orderType)
                {
                    // The notification handler waits here until the phrase has been spoken.
                    OrderSpeaker.Speak(
                        $"{orderType} order {kitchenOrder.Number} is ready");

                    PluginContext.Log.Info(
                        $"{orderType} order {kitchenOrder.Number} is ready");
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                kitchenOrderSubscribes.Dispose();
            }
            catch (Exception e)
            {
                // Disposal errors are only logged, so plugin shutdown continues.
                PluginContext.Log.Error(e.Message ?? "");
            }
        }

        #endregion
    }
}
