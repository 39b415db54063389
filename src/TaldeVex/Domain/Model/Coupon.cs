/*
 * Holds a coupon code with its representation format, redemption status and redemption flow, and
 * builds a barcode image for the code lazily, the first time Barcode is read. It persists itself
 * through ISerializable with the same versioning scheme as Content. A version number is written
 * first, and the deserialization constructor reads only the keys that version had, leaving the
 * redemption flow unset for version 1 data. A failed barcode build clears the code and resets the
 * status, so reading Barcode can change the coupon itself.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

using TaldeVex.Core.Barcode;

namespace TaldeVex.Domain.Model
{
    [System.Serializable]
    public class Coupon : ISerializable
    {
        public const int BINARY_SERIALIZATION_VERSION = 2;

		// FIELDS
        
        private string couponCode;    
        /// <summary>
        /// There is no initializer, so a new coupon starts at the value 0 of RepresentationFormat.
        /// </summary>
        private RepresentationFormat representationFormat;
        private RedeemStatus redeemStatus = RedeemStatus.ABSENT;

        // Barcode of the coupon that is generated on demand.
        private Asset barcode;

        /// <summary>
        /// There is no initializer, so new coupons and version 1 data both leave it at the value 0
        /// of CouponRedemptionFlow.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        private CouponRedemptionFlow _redemptionFlow;


		// CONSTRUCTORS

        public Coupon()
        {
        }

        public Coupon (SerializationInfo info, StreamingContext context)
        {
            // Versioning for when new fields are added
            int binarySerializationVersion;
            // A missing version key makes GetValue throw, and the catch treats such data as
            // version 1.
            try
            {
                binarySerializationVersion = (int) info.GetValue("binarySerializationVersion", typeof(int));
            }
            catch
            {
                binarySerializationVersion = 1;
            }

            if (binarySerializationVersion >= 1)
            {
                this.couponCode = (string) info.GetValue ("couponCode", typeof(string));
                this.representationFormat = (RepresentationFormat) (int) info.GetValue ("representationFormat", typeof(int));
                this.redeemStatus = (RedeemStatus) (int) info.GetValue ("redeemStatus", typeof(int));
                // A barcode that was already built is stored and restored as well, so a
                // deserialized coupon with one does not rebuild it.
                this.barcode = (Asset) info.GetValue ("barcode", typeof(Asset));
            }

            if (binarySerializationVersion >= 2)
            {
                this._redemptionFlow = (CouponRedemptionFlow) (int) info.GetValue ("redemptionFlow", typeof(int));
            }
        }


        // PROPERTIES

        public string CouponCode
        {
            get { return couponCode; }
            set { couponCode = value; }
        }

        public RepresentationFormat RepresentationFormat
        {
            get { return representationFormat; }
            set { representationFormat = value; }
        }
        
        public RedeemStatus RedeemStatus
        {
            get { return redeemStatus; }
            set { redeemStatus = value; }
        }
        
        public Asset Barcode
        {
            get
            {
                // Builds only when there is a code and no cached image. With a null or empty code,
                // the field is returned as it stands.
                if (!String.IsNullOrEmpty(couponCode) &&
                    barcode == null)
                {
                    try
                    {
                        // The assignment goes through the setter, so the result is cached in
                        // barcode and later reads skip BarcodeManager.
                        Barcode = BarcodeManager.GetInstance(ConvertToBarcodeType (representationFormat)).GetBarcode(couponCode);
                    }
                    catch (System.Exception)
                    {                        
                        // The coupon code could not be turned into a barcode, so the coupon is invalid
                        couponCode = null;
                        // Any exception ends here. Because couponCode is now null, later reads
                        // return the null barcode without retrying.
                        redeemStatus = RedeemStatus.ABSENT;

                        return null;
                    }
                }

                return barcode;
            }

            set{ barcode = value;}
        }

        private BarcodeType ConvertToBarcodeType(RepresentationFormat representationFormat)
        {
            // This is a plain numeric cast, so each RepresentationFormat value must equal the
            // number of the matching BarcodeType member.
            return (BarcodeType) representationFormat;
        }

        public CouponRedemptionFlow RedemptionFlow
        {
            get { return _redemptionFlow; }
            set { _redemptionFlow = value; }
        }

        #region ISerializable implementation

        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            // See binarySerializationVersion in the deserialization constructor for the reason why this is here
            info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));

            info.AddValue("couponCode", this.couponCode, typeof(string));
            info.AddValue("representationFormat", (int) this.representationFormat, typeof(int));            
            info.AddValue("redeemStatus", (int) this.redeemStatus, typeof(int));           
            info.AddValue("barcode", this.barcode, typeof(Asset));
            // Written as int to match the cast in the deserialization constructor.
            info.AddValue("redemptionFlow", (int)this._redemptionFlow, typeof(int));
        }

        #endregion

        public override string ToString()
        {
            return string.Format("[Coupon: couponCode={0}, representationFormat={1}, redeemStatus={2}, barcode={3}, redemptionFlow={4}]", couponCode, representationFormat, redeemStatus, barcode, _redemptionFlow);
        }
    }
}
