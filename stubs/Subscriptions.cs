// Stand-in for the Brimeto Precision SDK (not the real SDK): subscriptions, written from what the driver calls.
using System;
using System.Collections.Generic;
using Brimeto.Ssi.Interfaces.Subscriptions;

namespace Brimeto.Ssi.Interfaces.Subscriptions
{
    /// <summary>A kind of subscription, equal to any other of the same name.</summary>
    public sealed class SubscriptionType : IEquatable<SubscriptionType>
    {
        public SubscriptionType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static bool operator ==(SubscriptionType left, SubscriptionType right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(SubscriptionType left, SubscriptionType right)
        {
            return !(left == right);
        }

        public bool Equals(SubscriptionType other)
        {
            return other is not null && other.Name == Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionType);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }

    public interface ISubscription
    {
        SubscriptionType Type { get; }
        DateTime Start { get; }
        DateTime Expiry { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Gnss.Subscriptions
{
    public static class SubscriptionTypeGnss
    {
        public static readonly SubscriptionType xFill = new SubscriptionType("xFill");
        public static readonly SubscriptionType RTX = new SubscriptionType("RTX");
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Subscriptions
{
    public abstract class SsiSubscriptionsBase : ISsiInterface
    {
        public abstract IEnumerable<SubscriptionType> ListSupportedSubscriptionTypes();

        public abstract bool HasSubscription(SubscriptionType subscriptionType);

        /// <summary>The subscription of that type, or null.</summary>
        public abstract ISubscription GetSubscription(SubscriptionType subscriptionType);
    }

    public class Subscription : ISubscription
    {
        public Subscription(SubscriptionType type, DateTime start, DateTime expiry, string description)
        {
            Type = type;
            Start = start;
            Expiry = expiry;
        }

        public SubscriptionType Type { get; }
        public DateTime Start { get; }
        public DateTime Expiry { get; }
    }
}
