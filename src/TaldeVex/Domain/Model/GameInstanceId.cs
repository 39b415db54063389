/*
 * Names a game by a numeric id plus a GameType, with mutable properties and a custom ISerializable
 * key pair that stores the type as an int. Equality depends on the id alone, and the hash code is
 * the same constant for every instance.
 */
using System;
using System.Runtime.Serialization;
using TaldeVex.Core.Tools;

namespace TaldeVex.Domain.Model
{
    [Serializable]
	public class GameInstanceId : ISerializable 
	{
		private long gameId;
        private GameType gameType;
		
		/// <summary>
		/// Leaves gameType at its enum default, the value 0.
		/// </summary>
		public GameInstanceId (long gameId)
		{
			this.gameId = gameId;
		}

        public GameInstanceId(long gameId, GameType gameType)
        {
            this.gameId = gameId;
            this.gameType = gameType;
        }

        public GameInstanceId(SerializationInfo info, StreamingContext context)
        {
            gameId = (long)info.GetValue("gameId", typeof(long));
            gameType = (GameType)info.GetValue("gameType", typeof(int));
        }
		
		public long GameId
		{
			get
			{ 
				return gameId;
			}

			set
			{ 
				gameId = value;
			}
		}

        public GameType GameType
        {
            get
            {
                return gameType;
            }

            set
            {
                gameType = value;
            }
        }

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("gameId", gameId, typeof(long));
			info.AddValue("gameType", (int)gameType, typeof(int));
		}

        /// <summary>
        /// Two ids are equal when their gameId values match, whatever their gameType. The exact
        /// type check means a subclass instance is never equal to a GameInstanceId.
        /// </summary>
        public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != typeof(GameInstanceId))
			{
				return false;
			}
			GameInstanceId other = (GameInstanceId)obj;
			return gameId == other.gameId;
		}

		/// <summary>
		/// Every instance returns 1, so ids that Equals calls equal always hash alike, even after
		/// gameId is changed through its setter.
		/// </summary>
		public override int GetHashCode ()
        {
            return 1;
        }

        public override string ToString()
        {
            return string.Format("[GameInstanceId: gameId={0}, gameType={1}]", gameId, gameType);
        }
    }
}
