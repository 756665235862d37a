/*
 * Reports which GNSS subscription types this mock supports and which ones it holds. Two types are
 * listed as supported, but only RTX counts as held. GetSubscription relies on HasSubscription: a
 * held type gets a placeholder subscription that runs from now until thirty days later, and any
 * other type gets null.
 */
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon.Interfaces.Subscriptions;
using Brimeto.Ssi.Interfaces.Gnss.Subscriptions;
using Brimeto.Ssi.Interfaces.Subscriptions;

namespace Brimeto.Ssi.Driver.MockGnss.Features
{
    /// <summary>
    /// An example implementation of <see cref="ISsiSubscriptions"/> 
    /// </summary>
    public class SsiSubscriptions : SsiSubscriptionsBase
    {
        /// <inheritdoc />
        public override IEnumerable<SubscriptionType> ListSupportedSubscriptionTypes()
        {
            yield return SubscriptionTypeGnss.xFill;
            yield return SubscriptionTypeGnss.RTX;
        }

        /// <inheritdoc />
        public override bool HasSubscription(SubscriptionType subscriptionType)
        {
            // xFill is listed as supported but falls through to false here, so GetSubscription
            // returns null for it.
            if (subscriptionType == SubscriptionTypeGnss.RTX) return true;

            // ignore others
            return false;
        }

        /// <inheritdoc />
        public override ISubscription GetSubscription(SubscriptionType subscriptionType)
        {
            if (HasSubscription(subscriptionType))
            {
                // return a dummy subscription, valid for the next 30 days
                return new Subscription(subscriptionType, System.DateTime.Now, System.DateTime.Now.AddDays(30),"");
            }

            return null;
        }
    }
}
