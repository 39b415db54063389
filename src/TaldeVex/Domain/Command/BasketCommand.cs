/*
 * Gives the receiver a view of the basket. Three values are fixed when the command is built:
 * whether the basket was updated, whether new items were unlocked, and the list of new item ids.
 * Every method instead forwards to the basket controller at call time, covering item lookups, read
 * and consumed state, deletion, competition entry, registration, opening links and server time.
 * Items are addressed by BasketItemCacheId throughout.
 */
using System;
using TaldeVex.Core.Controller;
using System.Collections.Generic;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
	public class BasketCommand : BaseCommand
	{
        readonly BasketController basketController;
        readonly bool basketUpdated;
		readonly bool newItemsUnlocked;
		/// <summary>
		/// NewBasketItems hands out this list reference as is, so changes by one caller are seen by
		/// anyone else holding this command.
		/// </summary>
		readonly List<BasketItemCacheId> newBasketItems;
        public BasketCommand(BasketController basketController, bool basketUpdated, bool newItemsUnlocked, List<BasketItemCacheId> newBasketItems)
        {
            this.basketController = basketController;
            this.basketUpdated = basketUpdated;
            this.newItemsUnlocked = newItemsUnlocked;
            this.newBasketItems = newBasketItems;
		}
		public bool BasketUpdated
		{
    		get { return basketUpdated; }
		}
        public bool NewItemsUnlocked
        {
            get { return newItemsUnlocked; }
        }
        public List<BasketItemCacheId> NewBasketItems
        {
            get { return newBasketItems; }
        }
        /// <summary>
        /// The controller builds the ordering on each call, and the result is not kept here.
        /// </summary>
        public List<BasketItemCacheId> GetBasketItemsList()
		{
            return basketController.GetOrderedBasketItemsList();
        }
        public IContent GetContent(BasketItemCacheId basketItemId)
        {
            return basketController.GetContent(basketItemId);
        }
        /// <summary>
        /// Always passes true as the controller's second argument, and returns the controller's
        /// result unchanged.
        /// </summary>
        public bool DeleteBasketItem(BasketItemCacheId basketItemId)
        {
            return basketController.DeleteBasketItem(basketItemId, true);
        }
        public bool IsRead(BasketItemCacheId basketItemId)
        {
            return basketController.IsRead(basketItemId);
        }
        public bool SetRead(BasketItemCacheId basketItemId)
        {
            return basketController.SetRead(basketItemId);
        }
        public bool IsConsumed(BasketItemCacheId basketItemId)
        {
            return basketController.IsConsumed(basketItemId);
        }
        public bool IsCoupon(BasketItemCacheId basketItemId)
        {
            return basketController.IsCoupon(basketItemId);
        }
        public long GetBlockingDuration(BasketItemCacheId basketItemId)
        {
            return basketController.GetBlockingDuration(basketItemId);
        }
        public BasketItemStatus GetStatus(BasketItemCacheId basketItemId)
        {
            return basketController.GetStatus(basketItemId);
        }
        public Coupon GetBasketItemCoupon(BasketItemCacheId basketItemId)
        {
            return basketController.GetBasketItemCoupon(basketItemId);
        }
        public DateTime GetExpiryDate(BasketItemCacheId basketItemId)
        {
            return basketController.GetExpiryDate(basketItemId);
        }
        public DateTime GetEntryTimeStamp(BasketItemCacheId basketItemId)
        {
            return basketController.GetEntryTimeStamp(basketItemId);
        }
        /// <summary>
        /// The email address goes to the controller as given; no format check happens here.
        /// </summary>
        public bool EnterCompetition(BasketItemCacheId basketItemId, string emailAddress)
        {
            return basketController.EnterCompetition(basketItemId, emailAddress);
        }
        public bool IsRegistered()
        {
            return basketController.IsRegistered();
        }
		public string GetEmailAddress()
        {
            return basketController.GetEmailAddress();
        }
        /// <summary>
        /// optIn is nullable and forwarded unchanged, so a null reaches the controller too, along
        /// with isSigningIn.
        /// </summary>
        public bool RegisterWithEmail(string emailAddress, string password, bool? optIn, bool isSigningIn)
        {
            return basketController.RegisterWithEmail(emailAddress, password, optIn, isSigningIn);
        }
		public bool OpenURL(string url)
		{
            return basketController.OpenURL(url);
        }
        /// <summary>
        /// The controller sets serverTime through the out parameter; the returned ServerTimeFormat
        /// comes from the same call.
        /// </summary>
        public ServerTimeFormat TryGetServerTime(DateTime? dateTime, out DateTime serverTime)
        {
            return basketController.TryGetServerTime(dateTime, out serverTime);
        }
	}
}
