/*
 * Builds three carousels for picking a date of birth and reads the picked date back. SetCarousels,
 * reached through InitialiseDOBEntry, must run before GetDate. It fills year pages for the
 * yearRange years before the current year, twelve month-key pages and 31 day pages. GetDate turns
 * the three carousel indices back into a DateTime and returns null when they do not form a real
 * date.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Tools;

public class DOBEntryManager : MonoBehaviour
{
	#region Interface Variables
	public CarouselManager carouselYear;
	public CarouselManager carouselMonth;
	public CarouselManager carouselDay;
	
	#endregion
	#region Local Variables
	
	private string[] months = {
		"#MONTH_01", "#MONTH_02", "#MONTH_03", "#MONTH_04", "#MONTH_05", "#MONTH_06",
		"#MONTH_07", "#MONTH_08", "#MONTH_09", "#MONTH_10", "#MONTH_11", "#MONTH_12" };
			
	private CarouselManager.CarouselPage[] yearEntries;
	private CarouselManager.CarouselPage[] monthEntries;
	private CarouselManager.CarouselPage[] dayEntries; 
	
	#endregion
	
	#region Public functions
	public int yearRange = 100;
	public int typicalAge = 21;
	
	public DOBEntryManager()
	{
	}
	void Awake()
	{
		if (LocalGlobal.dobEntryManager != null)
		{
			DestroyObject (this.gameObject);
			return;
		}
		LocalGlobal.dobEntryManager = this;
	}
	
	public void InitialiseDOBEntry()
	{
		SetCarousels();
	}
	
	public void SetCarousels()
	{
		
		DateTime now = DateTime.Now;
		int fullWidthYear = now.Year;
		
		// Generate Year
		yearEntries = new CarouselManager.CarouselPage[yearRange];
		for (int entry = 0; entry < yearRange; entry ++)
		{
			yearEntries[entry] = new CarouselManager.CarouselPage();
			yearEntries[entry].textFields = new string[1];	
			// Entry 0 is yearRange years before now and the last entry is last year. With current
			// year Y and the defaults, the pages run from Y-100 to Y-1, and the carousel opens at
			// index yearRange - typicalAge, which is year Y-21.
			yearEntries[entry].textFields[0] = (fullWidthYear - yearRange + entry).ToString("0000");
		}
		
		// Set with page + carousel position
		carouselYear.SetPageData(yearEntries, yearRange - typicalAge);
		
		// Generate Month
		monthEntries = new CarouselManager.CarouselPage[months.Length];
		for (int month = 0; month < months.Length; month ++)
		{
			monthEntries[month] = new CarouselManager.CarouselPage();
			monthEntries[month].textFields = new string[1];
			monthEntries[month].textFields[0] = months[month];
		}
		carouselMonth.SetPageData(monthEntries);
		
		// Generate Days
		dayEntries = new CarouselManager.CarouselPage[31];
		// All 31 days are offered for every month; impossible dates are caught only in GetDate.
		for (int day = 0; day < 31; day ++)
		{
			dayEntries[day] = new CarouselManager.CarouselPage();
			dayEntries[day].textFields = new string[1];
			dayEntries[day].textFields[0] = (day + 1).ToString();
		}
		carouselDay.SetPageData(dayEntries);
	}
	
	public DateTime? GetDate()
	{
        try
        {
            DateTime now = DateTime.Now;
            int fullWidthYear = now.Year;

            CoreLogger.LogDebug(this, "Year= " + fullWidthYear + "   yearRange= " + yearRange + "    caro=" + carouselYear.GetValue());

            // This inverts the year mapping, so index i gives Y - yearRange + i. The month and day
            // indices start at zero, so each gets one added.
            int YYYY = (int)carouselYear.GetValue() + fullWidthYear - yearRange;
            int MM = (int)carouselMonth.GetValue() + 1;
            int DD = (int)carouselDay.GetValue() + 1;

            CoreLogger.LogWarning(this,
                "Date: YYYY=" + YYYY + "   MM= " + MM + "   DD= " + DD);

            // A day past the month's end, such as day index 30 with month index 1, makes the
            // constructor throw. The catch turns that into null, so callers must handle a missing
            // date.
            return new System.DateTime(YYYY, MM, DD);
        }
        catch
        {
            return null;
        }
	}
	#endregion
}
