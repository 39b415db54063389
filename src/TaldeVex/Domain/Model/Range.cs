/*
 * Holds an integer low/high pair used as a membership test, parsed from text of the form "n" or
 * "n,m". A pair of zeros counts as empty and matches nothing, and a high of zero means there is no
 * upper bound.
 */
namespace TaldeVex.Domain.Model {

	/// <summary>
	/// Range.
	/// </summary>
	[System.Serializable]
	public class Range {

		private int low;
		private int high;

		public Range ()
		{
		}

		public Range (int low, int high)
		{
			this.low = low;
			this.high = high;
		}

		/// <summary>
		/// rangeText must not be null, since Split is called on it directly. One value gives
		/// (value, 0), so "7" matches 7 and above, while "0" gives the empty (0, 0). Three or more
		/// parts, or any non-integer part, return false with range null.
		/// </summary>
		public static bool TryParseRange (string rangeText, out Range range)
		{
			var rangeTextValues = rangeText.Split (new char[]{ ',' });
			if (rangeTextValues.Length == 1) {
				int val1;
				var result1 = int.TryParse (rangeTextValues [0], out val1);
				if (result1) {
					range = new Range (val1, 0);
					return true;
				}
			}
			if (rangeTextValues.Length == 2) {
				int val1, val2;
				var result1 = int.TryParse (rangeTextValues [0], out val1);
				if (result1) {
					var result2 = int.TryParse (rangeTextValues [1], out val2);
					if (result2) {
						range = new Range (val1, val2);
						return true;
					}
				}
			}
			range = null;
			return false;
		}

		public int Low {
			get {
				return this.low;
			}
			set {
				low = value;
			}
		}

		public int High {
			get {
				return this.high;
			}
			set {
				high = value;
			}
		}

		public bool IsEmpty ()
		{
			return (this.low == 0 && this.high == 0);
		}

		/// <summary>
		/// When high is nonzero, low is exclusive and high is inclusive: for (5, 10), 5 gives false
		/// and 10 gives true. When high is 0, low becomes inclusive, so (5, 0) matches 5.
		/// </summary>
		public bool IsInRange (int val)
		{
			if (IsEmpty ()) {
				return false;
			}
			if (high == 0) {
				if (val >= low) {
					return true;
				} else {
					return false;
				}
			}
			if ((val > low) && (val <= high)) {
				return true;
			} else {
				return false;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[Range: Low={0}, High={1}]", Low, High);
		}
	
	}
}
