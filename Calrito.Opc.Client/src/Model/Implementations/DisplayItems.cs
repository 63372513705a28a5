namespace Calrito.Opc.Client.Model.Implementations
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// A session of the project: the server endpoint it connects to and its subscriptions.
    /// </summary>
    public class SessionDisplayItem : BaseDisplayItem
    {
        public SessionDisplayItem()
        {
            Subscriptions = new ObservableCollection<SubscriptionDisplayItem>();
        }

        public string EndpointUrl { get; set; }

        public ObservableCollection<SubscriptionDisplayItem> Subscriptions { get; private set; }
    }

    /// <summary>
    /// A subscription of a session and the monitored and event items it holds.
    /// </summary>
    public class SubscriptionDisplayItem : BaseDisplayItem
    {
        public SubscriptionDisplayItem()
        {
            ChildrenItems = new ObservableCollection<BaseDisplayItem>();
        }

        public double PublishingInterval { get; set; }

        public ObservableCollection<BaseDisplayItem> ChildrenItems { get; private set; }
    }

    /// <summary>
    /// A node whose value changes the subscription monitors.
    /// </summary>
    public class MonitoredItemDisplayItem : BaseDisplayItem
    {
        public string NodeId { get; set; }
    }

    /// <summary>
    /// A node whose events the subscription monitors.
    /// </summary>
    public class EventItemDisplayItem : BaseDisplayItem
    {
        public string NodeId { get; set; }
    }
}
