using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows and hides an object and its children. Renderers are switched on or off at once
/// (ERS_BASIC) or have their material alpha faded over a time (ERS_FADE). Renderers of children
/// without a ShowSystem belong to this one; children with their own ShowSystem are passed the
/// same Show, unless they use local show: those only show while their localShow is set.
/// </summary>
public class ShowSystem : MonoBehaviour
{
	/// <summary>
	/// Scripts parse these names from their strings (ESC_SHOW, ESC_SHOW_LOCAL), so names must not
	/// change.
	/// </summary>
	public enum eRevealStyle
	{
		ERS_FADE = 0,		// Alpha faded over the time
		ERS_BASIC = 1,		// On or off straight away
	}

	public const float DEFAULT_REVEAL_TIME = 0.5f;

	public bool useLocalShow = false;		// Ignore the parent's Show and follow localShow instead (hides at start)
	public bool localShow = false;			// Local state, used while useLocalShow is set

	private bool showing = true;
	private bool initialised = false;
	private bool shownBeforeStart = false;

	private float visibility = 1.0f;		// 0 hidden, 1 fully shown; scales the material alpha while fading
	private bool fading = false;
	private float fadeFrom;
	private float fadeTime;
	private float fadeDuration;
	private List<Renderer> renderers = new List<Renderer>();
	private List<ShowSystem> childSystems = new List<ShowSystem>();
	private Dictionary<Material, float> baseAlpha = new Dictionary<Material, float>();

	public bool Initialised
	{
		get { return initialised; }
	}

	/// <summary>
	/// The state asked for last, true from the call on even while a fade is still running.
	/// </summary>
	public bool Showing
	{
		get { return showing; }
	}

	/// <summary>
	/// A local show object that is not locally shown starts hidden, as does one under a hidden
	/// parent, unless a Show came before Start.
	/// </summary>
	void Start()
	{
		if (!shownBeforeStart && ((useLocalShow && !localShow) || !ParentShowing()))
		{
			Show(false);
		}
		initialised = true;
	}

	void Update()
	{
		if (!fading)
		{
			return;
		}
		fadeTime += Time.deltaTime;
		float lerp = fadeTime >= fadeDuration ? 1.0f : fadeTime / fadeDuration;
		visibility = Mathf.Lerp(fadeFrom, showing ? 1.0f : 0.0f, lerp);
		if (lerp >= 1.0f)
		{
			// The end restores every material's own alpha; a hidden object has its renderers off.
			fading = false;
		}
		Apply();
	}

	public void Show(bool show)
	{
		Show(show, eRevealStyle.ERS_BASIC, false, 0.0f);
	}

	/// <summary>
	/// A time above zero fades, zero shows or hides at once.
	/// </summary>
	public void Show(bool show, float time)
	{
		Show(show, eRevealStyle.ERS_FADE, false, time);
	}

	public void ShowTimed(bool show, eRevealStyle style)
	{
		Show(show, style, false, DEFAULT_REVEAL_TIME);
	}

	public void ShowTimed(bool show, eRevealStyle style, float time)
	{
		Show(show, style, false, time);
	}

	/// <summary>
	/// Only this object's own renderers; child ShowSystems are left as they are.
	/// </summary>
	public void ShowSingle(bool show, bool fade)
	{
		Show(show, fade ? eRevealStyle.ERS_FADE : eRevealStyle.ERS_BASIC, true, DEFAULT_REVEAL_TIME);
	}

	/// <summary>
	/// single keeps the Show from child ShowSystems. A child using local show shows only if its
	/// localShow is set, but always hides with its parent.
	/// </summary>
	public void Show(bool show, eRevealStyle style, bool single, float time)
	{
		if (!initialised)
		{
			shownBeforeStart = true;
		}
		showing = show;
		Collect();

		if (style == eRevealStyle.ERS_BASIC || time <= 0.0f)
		{
			fading = false;
			visibility = show ? 1.0f : 0.0f;
		}
		else
		{
			fadeFrom = visibility;
			fadeTime = 0.0f;
			fadeDuration = time;
			fading = true;
		}
		Apply();

		if (!single)
		{
			foreach (ShowSystem child in childSystems)
			{
				child.Show(show && (!child.useLocalShow || child.localShow), style, false, time);
			}
		}
	}

	public void LocalShow(bool show)
	{
		LocalShow(show, eRevealStyle.ERS_BASIC, 0.0f);
	}

	public void LocalShow(bool show, float time)
	{
		LocalShow(show, eRevealStyle.ERS_FADE, time);
	}

	public void LocalShow(bool show, eRevealStyle style)
	{
		LocalShow(show, style, DEFAULT_REVEAL_TIME);
	}

	/// <summary>
	/// Sets localShow and shows or hides this object with its children. Under a hidden parent a
	/// local show is only kept, to be shown along with the parent.
	/// </summary>
	public void LocalShow(bool show, eRevealStyle style, float time)
	{
		localShow = show;
		if (!show || ParentShowing())
		{
			Show(show, style, false, time);
		}
	}

	/// <summary>
	/// Sets useLocalShow on this and every ShowSystem below it. Nothing is shown or hidden until
	/// the next Show.
	/// </summary>
	public void SetLocalShowRecursive(bool useLocal)
	{
		foreach (ShowSystem showSys in GetComponentsInChildren<ShowSystem>(true))
		{
			showSys.useLocalShow = useLocal;
		}
	}

	bool ParentShowing()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			ShowSystem showSys = t.GetComponent<ShowSystem>();
			if (showSys != null)
			{
				return showSys.Showing;
			}
		}
		return true;
	}

	/// <summary>
	/// Gathered on every Show, as children can be added later (text objects, fields).
	/// </summary>
	void Collect()
	{
		renderers.Clear();
		childSystems.Clear();
		if (renderer != null)
		{
			renderers.Add(renderer);
		}
		CollectChildren(transform);
	}

	void CollectChildren(Transform parent)
	{
		foreach (Transform child in parent)
		{
			ShowSystem showSys = child.GetComponent<ShowSystem>();
			if (showSys != null)
			{
				childSystems.Add(showSys);
				continue;
			}
			if (child.renderer != null)
			{
				renderers.Add(child.renderer);
			}
			CollectChildren(child);
		}
	}

	/// <summary>
	/// Renderers stay on while shown or still fading out. The alpha of each material is taken when
	/// a fade starts and written back when it ends, so tints set outside a fade are kept.
	/// </summary>
	void Apply()
	{
		foreach (Renderer r in renderers)
		{
			if (r == null)
			{
				continue;
			}
			r.enabled = showing || visibility > 0.0f;
			foreach (Material mat in r.materials)
			{
				if (fading && !baseAlpha.ContainsKey(mat))
				{
					baseAlpha[mat] = mat.color.a;
				}
				float alpha;
				if (baseAlpha.TryGetValue(mat, out alpha))
				{
					Color col = mat.color;
					col.a = fading ? alpha * visibility : alpha;
					mat.color = col;
				}
			}
		}
		if (!fading)
		{
			baseAlpha.Clear();
		}
	}
}
