/*
 * Carries endgame settings and persists them by key through ISerializable. The six fields are a
 * next pull delay, a flag for whether an endgame exists, its start time, a winningPyramid value
 * and two durations. GetObjectData and the deserialization constructor use the same six keys with
 * no version entry. Every key must therefore be present when reading, and a new field needs
 * handling in both places.
 */
using System;


namespace TaldeVex.Domain.Model
{		
	[Serializable]
    public class Endgame : System.Runtime.Serialization.ISerializable
    {

        // FIELDS
     
        private long nextPullDelay = 0;
        
        /// <summary>
        /// hasEndgame is a separate flag; nothing here links it to the time or duration values,
        /// which keep whatever was set.
        /// </summary>
        private bool hasEndgame = false;
        
        /// <summary>
        /// Starts at DateTime.MinValue until it is set or deserialized.
        /// </summary>
        private DateTime endgameStartTime = DateTime.MinValue;
        
        /// <summary>
        /// winningPyramid starts at 0; no range is checked on set or on deserialization.
        /// </summary>
        private int winningPyramid = 0;
        
        private long endgameFinalPageDuration = 0;                                 
        private long endgameDuration = 0;
        
                
		// CONSTRUCTORS

        public Endgame()
        {
        }

        /// <summary>
        /// Reads by key. GetValue throws SerializationException if any of the six keys is missing,
        /// so data written without a field cannot be read once that field is added here.
        /// </summary>
        public Endgame (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            this.nextPullDelay = (long)info.GetValue("nextPullDelay", typeof(long));
            this.hasEndgame = (bool)info.GetValue("hasEndgame", typeof(bool));
            this.endgameStartTime = (DateTime)info.GetValue("endgameStartTime", typeof(DateTime));
            this.winningPyramid = (int)info.GetValue("winningPyramid", typeof(int));
            this.endgameFinalPageDuration = (long)info.GetValue("endgameFinalPageDuration", typeof(long));
            this.endgameDuration = (long)info.GetValue("endgameDuration", typeof(long));
        }
        
		// PROPERTIES
		
		public long NextPullDelay
        {
            get { return nextPullDelay; }
            set { nextPullDelay = value; }
        }

        public bool HasEndgame
        {
            get { return hasEndgame; }
            set { hasEndgame = value; }
        }

        public DateTime EndgameStartTime
        {
            get { return endgameStartTime; }
            set { endgameStartTime = value; }
        }

        public int WinningPyramid
        {
            get { return winningPyramid; }
            set { winningPyramid = value; }
        }

        public long EndgameFinalPageDuration
        {
            get { return endgameFinalPageDuration; }
            set { endgameFinalPageDuration = value; }
        }

        public long EndgameDuration
        {
            get { return endgameDuration; }
            set { endgameDuration = value; }
        }

        #region ISerializable implementation

        /// <summary>
        /// Writes the same six keys the constructor reads, with types matching the casts there.
        /// </summary>
        public void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("nextPullDelay", this.nextPullDelay, typeof(long));
            info.AddValue("hasEndgame", this.hasEndgame, typeof(bool));
            info.AddValue("endgameStartTime", this.endgameStartTime, typeof(DateTime));
            info.AddValue("winningPyramid", this.winningPyramid, typeof(int));
            info.AddValue("endgameFinalPageDuration", this.endgameFinalPageDuration, typeof(long));
            info.AddValue("endgameDuration", this.endgameDuration, typeof(long));
        }

        #endregion

        public override string ToString()
        {
            // Formats through the properties, which return the fields unchanged.
            return string.Format("[Endgame: NextPullDelay={0}, HasEndgame={1}, EndgameStartTime={2}, WinningPyramid={3}, EndgameFinalPageDuration={4}, EndgameDuration={5}]", NextPullDelay, HasEndgame, EndgameStartTime, WinningPyramid, EndgameFinalPageDuration, EndgameDuration);
        }

    }
}
