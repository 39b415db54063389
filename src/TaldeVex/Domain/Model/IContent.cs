/*
 * Declares, as an abstract class with no fields or logic, the set of properties that every content
 * item must expose: identity and text, media assets, availability dates, reminders, prize and
 * coupon details, and audience limits. Subclasses supply all storage and behavior.
 */
using System;

namespace TaldeVex.Domain.Model
{
    /// <summary>
    /// Because it is an abstract class rather than an interface, an implementing type must derive
    /// from it and override each of the abstract properties, every one with both a getter and a
    /// setter.
    /// </summary>
    public abstract class IContent
    {
        public abstract long Id { get; set; }
        public abstract string Title { get; set; }
        public abstract string Description { get; set; }
        public abstract ContentType ContentType { get; set; }
        /// <summary>
        /// ContentData, Logo and ContentImage are all typed as Asset, so one content item can refer
        /// to three separate assets.
        /// </summary>
        public abstract Asset ContentData { get; set; }
        public abstract bool Sharable { get; set; }
        public abstract PlayBackType PlayBackType { get; set; }
        public abstract ActionType ActionType { get; set; }
        public abstract int UnlockAfterInMin { get; set; }
        public abstract bool RedemptionRequired { get; set; }
        /// <summary>
        /// StartDate and EndDate are non-nullable DateTime values, so an implementation can't mark
        /// them as missing with null.
        /// </summary>
        public abstract DateTime StartDate { get; set; }
        public abstract DateTime EndDate { get; set; }
        public abstract Asset Logo { get; set; }
        public abstract bool RegistrationRequired { get; set; }
        public abstract bool SetCalendarReminder { get; set; }
        public abstract Asset ContentImage { get; set; }
        public abstract string TermsAndConditions { get; set; }
        public abstract string PrizeCode { get; set; }
        public abstract bool AllowMultiple { get; set; }
        public abstract AgeLimit AgeLimit { get; set; }
        public abstract GenderType GenderGroup { get; set; }
        public abstract PrizeAwardingGroupType PrizeAwardingGroup { get; set; }
        public abstract RepresentationFormat RepresentationFormat { get; set; }
        public abstract long CampaignId { get; set; }
        public abstract int NotificationDelay { get; set; }
        public abstract string NotificationMessage { get; set; }
        public abstract CouponRedemptionFlow CouponRedemptionFlow { get; set; }
    }
}
