/*
 * Parses an age range from short text such as "18+", "12-" or "12-18" into optional lower and
 * upper bounds, then answers whether an age falls inside them. The string constructor fills the
 * bounds and swaps them when they are reversed, Passes reads them, and serialization saves and
 * restores both under the keys "minAge" and "maxAge".
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class AgeLimit : ISerializable
    {
        /// <summary>
        /// Null means no lower bound; when maxAge is also null the limit is empty.
        /// </summary>
        private int? minAge;
        private int? maxAge;

        public AgeLimit(string ageLimit)
        {
            // A null or empty string leaves both bounds null, giving an empty limit.
            if (!string.IsNullOrEmpty(ageLimit))
            {
                ageLimit = ageLimit.Trim();

                try
                {
                    // "0" keeps the limit empty, in line with the later rule that a bare number
                    // counts only when above zero.
                    if (ageLimit.Equals("0"))
                    {
                    }
                    else if (ageLimit.EndsWith("+"))
                    {
                        // Strips the trailing sign, so "18+" gives "18" and minAge becomes 18; a
                        // non-numeric rest, as in a lone "+", leaves the limit empty.
                        string ageToParse = ageLimit.Substring(0, ageLimit.Length - 1);
                        int limit;

                        if (int.TryParse(ageToParse, out limit))
                        {
                            minAge = limit;
                        }
                    }
                    else if (ageLimit.EndsWith("-"))
                    {
                        // "12-" means up to 12 inclusive, so maxAge becomes 12.
                        string ageToParse = ageLimit.Substring(0, ageLimit.Length - 1);
                        int limit;

                        if (int.TryParse(ageToParse, out limit))
                        {
                            maxAge = limit;
                        }
                    }
                    else if (ageLimit.Contains("-"))
                    {
                        // "12-18" splits into "12" and "18"; text that does not split into exactly
                        // two parts, such as "1-2-3", or whose first part is not a number, such as
                        // "-5", sets nothing.
                        string[] ages = ageLimit.Split('-');

                        int limit;

                        if (ages.Length == 2 && int.TryParse(ages[0], out limit))
                        {
                            minAge = limit;

                            if (int.TryParse(ages[1], out limit))
                            {
                                maxAge = limit;
                            }
                            else
                            {
                                // A valid lower bound with a bad upper one, as in "12-x", clears
                                // both rather than keeping half a range.
                                maxAge = null;
                                minAge = null;
                            }
                        }
                    }
                    else if (int.TryParse(ageLimit, out int limit) && limit > 0)
                    {
                        // A bare number such as "21" is read as a minimum age.
                        minAge = limit;
                    }
                }
                catch (ApplicationException)
                {
                    minAge = null;
                    maxAge = null;
                }
            }

            // Reversed ranges are put right: "18-12" parses as min 18 and max 12 and ends as min
            // 12 and max 18.
            if (minAge != null && maxAge != null)
            {
                if (minAge > maxAge)
                {
                    int? temp = minAge;
                    minAge = maxAge;
                    maxAge = temp;
                }
            }
        }

        /// <summary>
        /// Reads the same keys GetObjectData writes, so renaming a key means changing both methods.
        /// </summary>
        public AgeLimit(SerializationInfo info, StreamingContext context)
        {
            minAge = (int?) info.GetValue("minAge", typeof (int?));
            maxAge = (int?) info.GetValue("maxAge", typeof (int?));
        }

        public bool IsEmpty()
        {
            return minAge == null && maxAge == null;
        }

        /// <summary>
        /// Bounds are inclusive: with min 12 and max 18, ages 12 and 18 pass and 19 fails. An empty
        /// limit passes any value, null included, while a non-empty limit fails a null age.
        /// </summary>
        public bool Passes(int? ageToCheck)
        {
            if (IsEmpty())
            {
                return true;
            }

            if (ageToCheck == null)
            {
                return false;
            }

            int age = (int) ageToCheck;

            if (minAge != null && minAge > age)
            {
                return false;
            }

            if (maxAge != null && maxAge < age)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The setters store values as given, without the swap the string constructor applies, so
        /// minAge can end up above maxAge, and then no age passes.
        /// </summary>
        public int? MinAge
        {
            get { return minAge; }
            set { minAge = value; }
        }

        public int? MaxAge
        {
            get { return maxAge; }
            set { maxAge = value; }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("minAge", minAge, typeof (int?));
            info.AddValue("maxAge", maxAge, typeof (int?));
        }

        public override String ToString()
        {
            return string.Format("[AgeLimit: minAge={0}, maxAge={1}]", minAge == null ? "null" : minAge.ToString(), maxAge == null ? "null" : maxAge.ToString());
        }
    }
}
