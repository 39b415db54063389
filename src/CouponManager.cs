/*
 * Shows one coupon on screen and reports it to analytics. Awake keeps a single instance registered
 * in LocalGlobal.couponManager. StartCoupon first clears both texts and hides the barcode. It then
 * either writes an alphanumeric code, or loads, sizes and shows a barcode texture. Last, it sends
 * an open-page event and a coupon event that carries the couponWasSuccessful flag set by the
 * chosen branch.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using TaldeVex.Backend.Com;

public class CouponManager : MonoBehaviour
{

	public GameObject couponCodeText;
	public GameObject barcodeText;
	public GameObject couponBarcode;
	public float barcodeScaleFactor;
    public string analyticBreadcrumb;
    private Boolean couponWasSuccessful;
    Texture2D tex;
    void Awake()
    {
        // The first instance to wake registers itself; any later one destroys its own GameObject
        // and returns before registering.
        if (LocalGlobal.couponManager != null)
        {
            GameObject.DestroyObject(this.gameObject);
            return;
        }
        LocalGlobal.couponManager = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    public bool StartCoupon(TaldeVex.Domain.Model.Coupon cp)
    {
		couponBarcode.GetComponent<ShowSystem>().Show(false);
		couponBarcode.GetComponent<ShowSystem>().useLocalShow = true;
		couponCodeText.GetComponent<TextBox>().SetText(string.Empty);
		barcodeText.GetComponent<TextBox>().SetText(string.Empty);
		switch(cp.RepresentationFormat)
		{
			case RepresentationFormat.ALPHA_NUMERIC:
				couponCodeText.GetComponent<TextBox>().SetText(cp.CouponCode);
                // A null or empty code counts as failed, but the method still sends analytics and
                // returns true.
                couponWasSuccessful = cp.CouponCode != null && cp.CouponCode.Length > 0;
				break;
			case RepresentationFormat.CODE_128:
			default:
				tex = null;
				if (cp.Barcode != null) {
					tex = cp.Barcode.AsTexture2D();
					if(tex != null) {
                        couponWasSuccessful = true;
                    }
				}
				// With no barcode or no texture, the method returns false before any analytics
				// event is sent.
				if (tex == null) {
					couponWasSuccessful = false;
					CoreLogger.LogWarning(this, "Texture not available for barcode. May be bad coupon code: " + cp);
					return false;
				}	
				tex.filterMode = FilterMode.Point; // Its a code image - don't blur it
				couponBarcode.renderer.material.SetTexture("_MainTex", tex);
				// Both operands are int, so the division truncates. For example, height 1080 and
				// width 300 give 3. A texture wider than the screen height gives 0, which is then
				// clamped to 1.
				float scale = Screen.height/tex.width;
				CoreLogger.LogDebug(this, "Screen["+Screen.height+"]/texture["+tex.width+"] ratio: " + scale);
				scale = (int)scale;
				if (scale < 1) scale = 1;
				// This is float math: 300 * 3 / 1080 * 100 is about 83.3, so the X position is
				// 50.5 - 41.7, about 8.8, which centres the barcode.
				float newHeightPerc  = ( ( tex.width * scale ) / Screen.height ) * 100;
				CoreLogger.LogDebug(this, "newHeightPerc: " + newHeightPerc);
				couponBarcode.transform.parent.transform.rotation = Quaternion.identity;
				couponBarcode.GetComponent<PercentagePosition>().SetNewPosition(
					50.5f - (newHeightPerc * 0.5f),														// New X position
					25.5f,																				// The Y - position is not really given but estimated
					newHeightPerc,
					35f) ;
				// The parent is positioned while unrotated, then turned 270 degrees about Z, which
				// lays the texture width along the screen height; that is why width is measured
				// against Screen.height.
				couponBarcode.transform.parent.transform.rotation = Quaternion.Euler(new Vector3(0,0,270));
				couponBarcode.GetComponent<ShowSystem>().useLocalShow = false;
				couponBarcode.GetComponent<ShowSystem>().Show(true);
				barcodeText.GetComponent<TextBox>().SetText(cp.CouponCode);
				break;
		}
        analyticBreadcrumb = "/MainMenu/Goodies/ContentStatus/Coupon";
        COMRepository.GetAnalyticsCOMInstance().SendOpenCouponPage(analyticBreadcrumb, Global.basketManager.activeBasketId, cp.CouponCode);
        COMRepository.GetAnalyticsCOMInstance().SendCouponEvent(analyticBreadcrumb, Global.basketManager.activeBasketId, cp.CouponCode, couponWasSuccessful);
        return true;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
