/*
 * Holds endgame timing and outcome values read from XML; XMLGlobalGameConfig nests it through its
 * "endgame" element.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLEndgame 
	{
		long nextPullDelay;
		
		/// <summary>
		/// This is only a flag: the other values are filled independently, so they may be set or
		/// zero whatever it says.
		/// </summary>
		bool hasEndgame;
		
		/// <summary>
		/// The start is kept as unparsed text, unlike the numeric durations.
		/// </summary>
		string endgameStart;
		
		int winningPyramid;
		
		long endgameFinalPageDuration;
		
		long endgameDuration;
		
		public XMLEndgame() {}

		[XmlElement("nextPullDelay")]
		public long NextPullDelay{
			get {
				return nextPullDelay;
			}
			set {
				nextPullDelay = value;
			}
		}
		
		[XmlElement("hasEndgame")]
		public bool HasEndgame{
			get {
				return hasEndgame;
			}
			set {
				hasEndgame = value;
			}
		}
		
		[XmlElement("endgameStart")]
		public string EndgameStart {
			get {
				return endgameStart;
			}
			set {
				endgameStart = value;
			}
		}
		
		[XmlElement("winningPyramid")]
		public int WinningPyramid {
			get {
				return winningPyramid;
			}
			set {
				winningPyramid = value;
			}
		}
		
		[XmlElement("endgameFinalPageDuration")]
		public long EndgameFinalPageDuration{
			get {
				return endgameFinalPageDuration;
			}
			set {
				endgameFinalPageDuration = value;
			}
		}
		
		[XmlElement("endgameDuration")]
		public long EndgameDuration{
			get {
				return endgameDuration;
			}
			set {
				endgameDuration = value;
			}
		}

		/// <summary>
		/// Reads through the properties rather than the fields; the result is the same, because
		/// each property just returns its field.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLEndgame: NextPullDelay={0}, HasEndgame={1}, EndgameStart={2}, WinningPyramid={3}, EndgameFinalPageDuration={4}, EndgameDuration={5}]", NextPullDelay, HasEndgame, EndgameStart, WinningPyramid, EndgameFinalPageDuration, EndgameDuration);
		}
	}
} 
