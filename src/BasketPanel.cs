/*
 * Fills one list row from raw values and tracks whether the row is read. SetPanel sets the icon,
 * title, body, footer text, stripe frame and button index. SetPanelReadStatus later toggles only
 * the unread overlay.
 */
using UnityEngine;

public class BasketPanel : MonoBehaviour
{
	public GameObject icon;
	public GameObject unreadOverlayIcon;
	public GameObject background;

	public TextBox titleText;
	public TextBox bodyText;
	public TextBox expiryText;

	bool read;

	public void SetPanel(Texture srcIcon, string srcTitleText, string srcBodyText, string srcExpiryText, string srcBlockingText, bool srcRead, int index)
	{
		read = srcRead;

		if (srcIcon != null)
		{
			icon.renderer.materials[0].SetTexture("_MainTex", srcIcon);
		}
		else
		{
			// A null icon falls back to the shared default avatar, so the material is always
			// reassigned.
			icon.renderer.materials[0].SetTexture("_MainTex", LocalGlobal.localData.defaultAvatar);
		}

		titleText.SetText(srcTitleText);
		bodyText.SetText(srcBodyText);

		// Non-empty blocking text takes the footer slot in place of the expiry text.
		if (string.IsNullOrEmpty(srcBlockingText))
		{
			expiryText.SetText(srcExpiryText);
		}
		else
		{
			expiryText.SetText(srcBlockingText);
		}

		// Alternates background frames by index parity, e.g. index 4 gives frame 0 and index 5
		// gives frame 1.
		background.GetComponent<AnimatedTextureExtendedUV>().SetFrame(index & 1);

		unreadOverlayIcon.GetComponent<ShowSystem>().LocalShow(!read);
		// Hands the row index to the button's release script as its first float variable.
		background.GetComponent<Button>().releasedScript.varFloat[0] = index;
	}

	public void SetPanelReadStatus(bool srcRead)
	{
		read = srcRead;
		unreadOverlayIcon.GetComponent<ShowSystem>().LocalShow(!read);
	}
}
