/*
 * Stacks a vertical list of field objects into a scrolling column driven by the Flick and Slider
 * on the same object. Update waits until main loading has finished and every field's ShowSystem is
 * initialised. From then on, each frame it sets the slider offset from the flick value plus an
 * eased extra shift, and keeps calling GenerateLimits until layout succeeds. GenerateLimits
 * measures each field, places the fields top to bottom and sets the flick's scroll range.
 * RegenerateLimits resets this state so layout runs again, and BringFieldToView and
 * ReturnViewToNormal set the extra shift's target.
 */
using UnityEngine;
using System.Collections.Generic;

using TaldeVex.Core;
using TaldeVex.Core.Tools;


[RequireComponent(typeof(Flick))]
[RequireComponent(typeof(Slider))]
public class FieldManager : MonoBehaviour
{
	public GameObject[] fields;
	
	public float topPerc;
	public float bottomPerc;
	
	public float additionalGapPercentage;

	public bool useStartingPosition;

	/// <summary>
	/// The screen-height percentage that BringFieldToView measures a field's height against.
	/// </summary>
	public const float UPPER_FIELD_VIEW_POSITION_PERC_Y = 30;

	private float allFieldsSize;

	/// <summary>
	/// The first y seen for each field, kept so repeated layouts with useStartingPosition offset
	/// from the original position instead of compounding.
	/// </summary>
	private Dictionary<GameObject, float> fieldBaseY = new Dictionary<GameObject, float>();

	private Flick hFlick;
	private Slider hSlider;
	private bool initialised;
	
	private float targetOffsetShift = 0;
	public const float OFFSET_SHIFT_LERP = 0.035f;
	private float offsetShift = 0;

	private bool limitsSet;
	private const int DELAY_FOR_TEXT_RENDERING = 4;
	/// <summary>
	/// Counts down once per LateUpdate; GenerateLimits does not measure until it reaches zero,
	/// which gives text boxes this many frames after a reset.
	/// </summary>
	private int newTextRendered = DELAY_FOR_TEXT_RENDERING;
	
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

	public bool LimitsSet
	{
		get
		{
			return limitsSet;
		}
		set
		{
			limitsSet = value;
		}
	}
	
	// ****************
	
	void Start()
	{
		hFlick = GetComponent<Flick>();
		if (!hFlick)
		{
			CoreLogger.LogError(this, "Need a Flick component for field manager: " + name);
		}
		
		hSlider = GetComponent<Slider>();
		if (!hSlider)
		{
			CoreLogger.LogError(this, "Need a Slider component for field manager: " + name);
		}
	}
	
	// ****************

	void Update()
	{
		if (!initialised)
		{
			// Layout waits until finishedMainLoading reaches 1.
			if (Global.controlCOM.finishedMainLoading < 1)
			{
				return ;
			}
		
			if (fields == null)
			{
				initialised = true;
			}
			else
			{
				foreach (GameObject field in fields)
				{
					// A field whose ShowSystem is not ready defers initialisation to a later
					// frame.
					if (!field.GetComponent<ShowSystem>().Initialised)
					{
						return ;
					}
				}
		
				initialised = true;
			}
		}
		else
		{
			// Eases offsetShift toward its target by Global.FramerateLerp with factor 0.035, so a
			// view shift glides instead of jumping.
			offsetShift = Global.FramerateLerp(offsetShift, targetOffsetShift, OFFSET_SHIFT_LERP);

			Global.AddDebugText("FieldManager Offset: " + targetOffsetShift);
			
			hSlider.offset = (-hFlick.val.y) + offsetShift;
			
			// GenerateLimits returns early while text or fields are not ready or a field has zero
			// size, so it is retried each frame until it sets limitsSet.
			if (!limitsSet)
			{
				GenerateLimits();
			}
		}
	}
	
	public bool HitTest(RaycastHit hit)
	{
		// True only for hits strictly between the bottom and top percentage lines.
		return ((hit.point.y < PercentagePosition.GetPercentagePositionY(topPerc)) && (hit.point.y > PercentagePosition.GetPercentagePositionY(bottomPerc)));
	}

	public void BringFieldToView(GameObject target)
	{
		// For example, a field at y -2 with the line at 1 gives a shift of -3. Fields at or above
		// the line leave the target unchanged.
		float shiftHeight = (target.transform.position.y) - PercentagePosition.GetPercentagePositionY(UPPER_FIELD_VIEW_POSITION_PERC_Y);

		if (shiftHeight < 0.0f)
		{
			targetOffsetShift = shiftHeight;
		}
	}
	
	public void ReturnViewToNormal()
	{
		CoreLogger.LogDebug(this, "FieldManager: Returning to normal offset view");
		
		targetOffsetShift = 0;
	}

	///////////////////////////////////

	public void RegenerateLimits()
	{
		// Clearing initialised makes Update recheck loading and field readiness before layout runs
		// again.
		initialised = false;
		limitsSet = false;
		
		newTextRendered = DELAY_FOR_TEXT_RENDERING;
		
		hSlider.offset = 0;
		
		offsetShift = 0;
		targetOffsetShift = 0;

		hFlick.Reset();

		if (GetComponent<Slider>())
		{
			GetComponent<Slider>().ResetBase();
		}

		CoreLogger.LogDebug(this, "Regenerating limits on FieldManager: " + name);
	}

	public void LateUpdate()
	{
		if (newTextRendered > 0)
		{
			newTextRendered--;
		}
	}

	public void GenerateLimits()
	{
		// With no fields, the limits count as set and the flick range is not touched.
		if (fields == null || fields.Length == 0)
		{
			limitsSet = true;
			
			return;
		}
		
		float startY;
		
		if (useStartingPosition)
		{
			startY = PercentagePosition.GetPercentagePositionSize2Y(topPerc + (additionalGapPercentage / 2.0f));
		}
		else
		{
			startY = PercentagePosition.GetPercentagePosition2Y(topPerc + (additionalGapPercentage / 2.0f));
		}
		
		if (newTextRendered > 0)
		{
			return ;
		}
			
		allFieldsSize = 0;
		
		foreach (GameObject field in fields)
		{
			if (!field.GetComponent<ShowSystem>().Initialised)
			{
				return;
			}
		}
		
		for (int i = 0; i < fields.Length; i++)
		{
			float fieldSize = 0;
			float fieldOffset = 0;
			
			if (fields[i].GetComponent<FieldManagerFrame>())
			{
				SetBounds(fields[i].GetComponent<FieldManagerFrame>().GetFrame(), ref fieldSize, ref fieldOffset);
			}
			else
			{
				SetBounds(fields[i], ref fieldSize, ref fieldOffset);
			}

			// The gap size is subtracted from each measured height. The adjusted height is what
			// startY steps down by and what is summed into allFieldsSize.
			fieldSize = fieldSize - PercentagePosition.GetPercentagePositionSize2Y(additionalGapPercentage);
			
			// Adding the gap back recovers the measured height. A zero measurement stops layout
			// without setting limitsSet, so it is retried next frame; fields placed earlier keep
			// their new positions.
			if (fieldSize + PercentagePosition.GetPercentagePositionSize2Y(additionalGapPercentage) == 0)
			{
				CoreLogger.LogWarning(this, "No bounds set for field entry: " + fields[i].name + "   [" + name + "]");
				
				return;
			}
			
			if (useStartingPosition)
			{
				float baseY;
				if (!fieldBaseY.TryGetValue(fields[i], out baseY))
				{
					baseY = fields[i].transform.position.y;
					fieldBaseY[fields[i]] = baseY;
				}
				// Starting-position mode offsets each field's recorded original y by startY
				// instead of stacking by fieldOffset.
				fields[i].transform.position = new Vector3(fields[i].transform.position.x, baseY + startY, fields[i].transform.position.z);
			}
			else
			{
				// The pivot goes to startY minus the per-type offset that SetBounds reports.
				fields[i].transform.position = new Vector3(fields[i].transform.position.x, startY - fieldOffset, fields[i].transform.position.z);
			}
			
			// The next field starts this field's adjusted height further down.
			startY -= fieldSize;
			
			allFieldsSize += fieldSize;
		}
		
		limitsSet = true;
		
		// The visible height between the top and bottom lines.
		float viewVert = -(PercentagePosition.GetPercentagePositionSize2Y(bottomPerc) - PercentagePosition.GetPercentagePositionSize2Y(topPerc));
		
		// The scroll range runs from 0 to content minus view; e.g. 12 of content in an 8-high view
		// scrolls 0 to 4.
		hFlick.SetLimits(0.0f, (allFieldsSize - viewVert));
		
		CoreLogger.LogDebug(this, "FieldManager: Set Limits. Total= " + allFieldsSize + "   viewVert= " + viewVert);
	}
	
	private void SetBounds(GameObject tgtObj, ref float fieldSize, ref float fieldOffset)
	{
		// Measures by the first matching kind: TextBox, PatchGenerator, then any renderer. With no
		// match it logs an error and leaves both values at zero, apart from any crop.
		if (tgtObj.GetComponent<TextBox>())
		{
			fieldOffset = 0;
			// Extents are half-sizes, so they are doubled to get the full text height.
			fieldSize = tgtObj.GetComponent<TextBox>().GetExtents().y * 2.0f;
			
			CoreLogger.LogDebug(this, "FieldManager [" + tgtObj.name + "] Extents= " + tgtObj.GetComponent<TextBox>().GetExtents());
		}
		else if (tgtObj.GetComponent<PatchGenerator>())
		{
			Bounds patchBounds = new Bounds();
			
			Global.GetObjectsBounds(ref patchBounds, tgtObj.gameObject);
			
			// The offset is the distance from the pivot down to the bottom of the combined bounds.
			fieldOffset = tgtObj.transform.position.y - patchBounds.min.y;
			fieldSize = patchBounds.extents.y * 2.0f;
		}
		else if (tgtObj.renderer)
		{
			// localScale.y is the height, and the offset is half of it; e.g. a scale of 2 gives
			// size 2 and offset 1.
			fieldSize = tgtObj.transform.localScale.y;
			fieldOffset = fieldSize * 0.5f;
		}
		else
		{
			CoreLogger.LogError(this, "UNHANDLED TYPE for FieldManager object: " + tgtObj.name + "  Perhaps you need to use a FieldManagerFrame to define the size of the field.");
		}
				
		if (tgtObj.GetComponent<FieldManagerCrop>() != null)
		{
			// An attached FieldManagerCrop shortens the measured height by its percentage
			// converted to a size.
			fieldSize = fieldSize - PercentagePosition.GetPercentagePositionSize2Y(tgtObj.GetComponent<FieldManagerCrop>().relativeCropPercentage);
		}
	}
}
