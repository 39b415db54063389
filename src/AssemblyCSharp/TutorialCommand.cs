/*
 * Holds two long values for the tutorial, a question sequence number and a game id, and exposes
 * Continue, which takes the time taken.
 */
using TaldeVex.Domain.Command;
using TaldeVex.Core.Controller;

namespace AssemblyCSharp {
  public class TutorialCommand {
       private long questionSeqNo;
        private long gameId;

        public TutorialCommand() {
        }

        public void Continue(long timeTaken) {
        }

    }

} 
