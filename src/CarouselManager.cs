/*
 * Builds a ring of numberOfScreens copies of baseScreen around this object and maps a list of
 * pages onto them as a Flick controller turns the ring. Start places the screens and sets the
 * flick notch to one screen's arc. SetPageData must then supply pages; it builds breadcrumbs and
 * sets Initialised. After that, each Update rotates the ring to the flick value, reassigns pages
 * to screen slots relative to the front index and lights the breadcrumb of the current page.
 * Because pages are reassigned every frame, there can be more pages than screens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using TaldeVex.Domain.Model;

using TaldeVex.Core;
using TaldeVex.Core.Tools;


public class CarouselManager : MonoBehaviour
{
	/// <summary>
	/// A page's images and texts are matched by index to a CarouselScreen's images and textFields.
	/// </summary>
	[Serializable]
	public class CarouselPage
	{
		public Texture[] images;

		public string[] textFields;
	}

	public int numberOfScreens;
	public GameObject baseScreen;

	public GameObject breadcrumbPrefab;
	public float breadcrumbSpacingPerc;
	public int maxBreadcrumbs;

	public Flick flickController;

	public bool clampRange = false;
	public bool reverseFlow = false;

	public GameObject[] screens;
	public GameObject[] breadcrumbs;

	private List<AssetItem> carouselAssets;

	/// <summary>
	/// The current ring angle in degrees, read from the flick axis in use.
	/// </summary>
	private float carouselAngle;
	
	private bool initialised;

	private CarouselPage[] carouselPageData;
	private CarouselPage carouselBlankPage;

	private bool autoRoll = true;
	public float flickScale = 1.0f;
	/// <summary>
	/// Seconds of flick idleness before the ring auto-advances one notch; zero or less turns
	/// auto-advance off.
	/// </summary>
	public float idleTimeToAutoTurn = 2.0f;

	public bool Initialised
	{
		get
		{
			return initialised;
		}
		set
		{
			initialised = value;
		}
	}

	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
		screens = new GameObject[numberOfScreens];
		
		Quaternion carouselRotation;
		
		for (int i = 0; i < numberOfScreens; i++)
		{
			// With 4 screens the angles are 360, 270, 180 and 90; reverseFlow turns them into 0,
			// 90, 180 and 270.
			float angle = 360 - (i * (360.0f / numberOfScreens));
			
			if (reverseFlow)
			{
				angle = 360 - angle;
			}
			
			if (flickController.verticalFlick)
			{
				carouselRotation = Quaternion.Euler(angle, 0, 0);
			}
			else
			{
				carouselRotation = Quaternion.Euler(0, angle, 0);
			}
		
			screens[i] = Instantiate(baseScreen, gameObject.transform.position, carouselRotation) as GameObject;
			screens[i].transform.parent = gameObject.transform;
		}
		
		// With 8 screens the notch is 45 degrees, so one notch moves the ring by one screen.
		flickController.notchSize = 360.0f / numberOfScreens;
		flickController.flickScale = flickScale;
	}
	
	public float GetValue()
	{
		return flickController.GetValue();
	}
	
	void Update()
	{
		if (Initialised)
		{
			UpdateCarousel();
		}
	}

	public void SetPageData(CarouselPage[] entries)
	{
		SetPageData(entries, -1);
	}

	public void SetPageData(CarouselPage[] entries, int startingPage)
	{
		carouselPageData = entries;
		carouselBlankPage = new CarouselPage();
		// entries needs at least one element, because entries[0] sizes the blank page. The blank
		// page's arrays have matching lengths but null entries.
		carouselBlankPage.images = (entries[0].images != null) ? new Texture[entries[0].images.Length] : null;
		carouselBlankPage.textFields = (entries[0].textFields != null) ? new string[entries[0].textFields.Length] : null;

		InitialiseBreadcrumbs();

		if (clampRange)
		{
			// With 5 pages and a 45-degree notch the range is 0 to 180. startingPage 2 starts at
			// 90, and a negative startingPage starts at 0.
			flickController.SetLimits(0.0f, ((entries.Length - 1) * flickController.notchSize), (startingPage >= 0) ? startingPage * flickController.notchSize : 0.0f);
		}
		
		Initialised = true;
	}

	public void InitialiseBreadcrumbs()
	{
		if (breadcrumbPrefab == null)
		{
			return;
		}
		
		if (breadcrumbs != null && breadcrumbs.Length > 0)
		{
			Global.DestroyArray(ref breadcrumbs);
		}

		// At most maxBreadcrumbs are made, even when there are more pages.
		int spawnBreadcrumbs = Mathf.Min(maxBreadcrumbs, carouselPageData.Length);

		breadcrumbs = new GameObject[spawnBreadcrumbs];

		Rect rect = breadcrumbPrefab.GetComponent<PercentagePosition>().percentagePosition;

		for (int i = 0; i < spawnBreadcrumbs; i++)
		{
			breadcrumbs[i] = Instantiate(breadcrumbPrefab, breadcrumbPrefab.transform.position, breadcrumbPrefab.transform.rotation) as GameObject;
			breadcrumbs[i].transform.parent = gameObject.transform.parent;

			// Centres the row on rect.x. For example, 3 crumbs with spacing 5 at x 50 are placed
			// at 45, 50 and 55.
			breadcrumbs[i].GetComponent<PercentagePosition>().SetNewPosition(rect.x - (((float) spawnBreadcrumbs - 1) * 0.5f * breadcrumbSpacingPerc) + (i * breadcrumbSpacingPerc), rect.y, rect.width, rect.height);
		
			// New crumbs appear at once if the carousel is already showing; otherwise they wait
			// for Show.
			if (GetComponent<ShowSystem>().Showing)
			{
				breadcrumbs[i].GetComponent<ShowSystem>().Show(true);
			}
		}
	}

	public void ResetScreenIndex(bool results)
	{
		flickController.AngleWrap();
		// When results is true the target is the notch half a ring away (notch 3 for 6 screens);
		// otherwise it is notch 0.
		flickController.SetNotchTarget((results) ? (numberOfScreens / 2) : 0);
	}
	
	public void ShowTexture(bool show, Texture tex, bool fade)
	{
		CoreLogger.LogDebug(this, "ShowTexture: show=" + show + ",   tex=" + tex + ",   fade=" + fade);

		for (int i = 0; i < numberOfScreens; i++)
		{
			screens[i].GetComponent<CarouselScreen>().ShowAuxScreen(show, tex, fade);
		}
	}

	//---
	
	private void UpdateCarousel()
	{
		if (flickController.verticalFlick)
		{
			carouselAngle = flickController.val.y;
		}
		else
		{
			carouselAngle = flickController.val.x;
		}
		
		//---
		
		if (autoRoll && idleTimeToAutoTurn > 0 && flickController.IdleTime > idleTimeToAutoTurn && flickController.flickEnabled)
		{
			// This request repeats every frame while the idle condition holds.
			flickController.SetNextNotchTarget(-1);
		}

		if (flickController.verticalFlick)
		{
			transform.rotation = Quaternion.Euler(carouselAngle, 0, 0);
		}
		else
		{
			// The horizontal rotation uses the negated angle, while the vertical one does not.
			transform.rotation = Quaternion.Euler(0, -carouselAngle, 0);
		}
		
		// Adding the main camera's wrapped yaw makes the front index follow the camera's heading
		// as well as the flick.
		float adjustedAngle = carouselAngle + (Global.AngleWrap(Global.mainCamera.transform.rotation.eulerAngles.y));

		// With 8 screens (45 degrees each), an adjusted angle of 100 gives 2.22, which rounds to
		// index 2.
		int mainIndex = Mathf.RoundToInt(adjustedAngle / (360.0f / numberOfScreens));

		int screenIndex;
		int screenPageIndex;
		
		 
		// Covers offsets from -n/2 to n/2-1, e.g. -4 to 3 for 8 screens, so every slot of an even
		// ring is refreshed.
		for (int i = -(numberOfScreens / 2); i < (numberOfScreens / 2); i++)
		{
			// The ring slot is passed through Global.AnyWrap against numberOfScreens.
			screenIndex = (int) Global.AnyWrap(mainIndex + i, numberOfScreens);
			
			if (clampRange)
			{
				// In clamped mode the page index is not wrapped, so slots before the first page or
				// past the last page get the blank page.
				screenPageIndex = mainIndex + i;
			}
			else
			{
				screenPageIndex = (int) Global.AnyWrap(mainIndex + i, carouselPageData.Length);
			}
			
			if (screenPageIndex >= 0 && screenPageIndex < carouselPageData.Length)
			{
				screens[screenIndex].GetComponent<CarouselScreen>().SetScreen(carouselPageData[screenPageIndex]);
			}
			else
			{
				screens[screenIndex].GetComponent<CarouselScreen>().SetScreen(carouselBlankPage);
			}
		}

		// ***

		UpdateBreadcrumbs((int) Global.AnyWrap(mainIndex, carouselPageData.Length));
	}

	private void UpdateBreadcrumbs(int activePage)
	{
		if (breadcrumbPrefab == null)
		{
			return;
        }

		// Mirrors the page for reversed rings, e.g. page 1 of 5 becomes 3.
		if (reverseFlow)
		{
			activePage = (carouselPageData.Length - 1) - activePage;
		}

		// A page at or beyond the breadcrumb count lights no crumb.
		for (int i = 0; i < breadcrumbs.Length; i++)
		{
			breadcrumbs[i].GetComponent<AnimatedTextureExtendedUV>().SetFrame((i == activePage) ? 1 : 0);
		}
	}

	public void Show(bool show, float time)
	{
		// Passes the show state to the manager itself, every screen and every breadcrumb.
		GetComponent<ShowSystem>().Show(show, time);

		foreach (GameObject screen in screens)
		{
			screen.GetComponent<ShowSystem>().Show(show, time);
		}

		for (int i = 0; i < breadcrumbs.Length; i++)
		{
			breadcrumbs[i].GetComponent<ShowSystem>().Show(show, time);
		}
	}
}
