// Stand-in for the Google Analytics v4 plug-in: the tracker prints one line for each hit it is sent
// (events, screens, items).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    /// <summary>
    /// This stub sends no hit to Google Analytics, unlike the plug-in, which dispatches each event,
    /// screen and item hit. Here every hit is only written to the console as its name and fields.
    /// </summary>
    public void LogEvent(EventHitBuilder builder) => Record("event", builder.Fields);
    public void LogScreen(string title) => Record("screen", new Dictionary<string, object> { { "screen", title } });
    public void LogItem(ItemHitBuilder builder) => Record("item", builder.Fields);

    private static void Record(string name, Dictionary<string, object> fields)
    {
        Console.WriteLine("google analytics: " + name + " {" +
            string.Join(", ", fields.Select(f => f.Key + "=" + Convert.ToString(f.Value, CultureInfo.InvariantCulture))) + "}");
    }
}

public class EventHitBuilder
{
    internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

    public EventHitBuilder SetEventCategory(string category) => Set("category", category);
    public EventHitBuilder SetEventAction(string action) => Set("action", action);
    public EventHitBuilder SetEventLabel(string label) => Set("label", label);
    public EventHitBuilder SetCustomDimension(int index, string value) => Set("dimension" + index, value);
    public EventHitBuilder SetCustomMetric(int index, float value) => Set("metric" + index, value);

    private EventHitBuilder Set(string key, object value)
    {
        Fields[key] = value;
        return this;
    }
}

public class ItemHitBuilder
{
    internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

    public ItemHitBuilder SetTransactionID(string transactionId) => Set("transactionID", transactionId);
    public ItemHitBuilder SetSKU(string sku) => Set("sku", sku);
    public ItemHitBuilder SetName(string name) => Set("name", name);
    public ItemHitBuilder SetPrice(double price) => Set("price", price);
    public ItemHitBuilder SetQuantity(long quantity) => Set("quantity", quantity);
    public ItemHitBuilder SetCurrencyCode(string currencyCode) => Set("currencyCode", currencyCode);

    private ItemHitBuilder Set(string key, object value)
    {
        Fields[key] = value;
        return this;
    }
}
