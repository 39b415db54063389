/*
 * Connects basket work in the core controller with the UI event scripts. Initialize must run
 * before InitBasketSynch, because it fetches the core controller that InitBasketSynch calls. A
 * basket command that arrives later is stored in Global.basketCommand on success, and it picks the
 * default or the error script. Coupon requests are built in a waiting-for-server state, executed,
 * and handed back to the caller.
 */
using System;

using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using TaldeVex.Backend.Domain.Entities;

namespace TaldeVex.Backend.Com
{
    public class BasketCOM : BaseCOM, IBasketCOM
    {
        private enum eEventScripts
        {
            EES_DEFAULT = 0,
            EES_ERROR
        }

        public BasketCOM()
        {
        }

        private CoreController coreController;

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing Basket COM");
            coreController = ControllerRepository.GetCoreControllerInstance();
        }

        public void InitBasketSynch()
        {
            coreController.InitBasketSynch();
        }

        public void PerformBasketUpdateFlow(TaldeVex.Domain.Command.BasketCommand basketCommand)
        {
            // A null command is dropped silently, with no log and no script.
            if (null != basketCommand)
            {
                if (basketCommand.HasException())
                {
                    CoreLogger.LogDebug(this, "BasketCommand: Exception");
                    RunEventScript((int)eEventScripts.EES_ERROR);
                }
                else
                {
                    // Only a successful command replaces the stored basket; a failed one leaves
                    // the previous value in place.
                    Global.basketCommand = basketCommand;
                    CoreLogger.LogDebug(this, "BasketCommand: Success");
                    RunEventScript((int)eEventScripts.EES_DEFAULT);
                }
            }
        }

        public DeliverCouponRequest RequestDeliverCoupon(BasketItemCacheId basketItemId)
        {
            DeliverCouponRequest req = new DeliverCouponRequest(basketItemId, DeliverCouponRequest.EStatus.WAITING_FOR_SERVER);
            req.Execute();
            return req;
        }

        public DeliverAndRedeemCouponRequest RequestDeliverAndRedeemCoupon(BasketItemCacheId basketItemId,
                                                                    string redemptionKey)
        {
            DeliverAndRedeemCouponRequest req = new DeliverAndRedeemCouponRequest(basketItemId, redemptionKey, DeliverAndRedeemCouponRequest.EStatus.WAITING_FOR_SERVER);
            req.Execute();
            return req;
        }
    }
}
