/*
 * Defines a small fixed set of shared, read-only game formats, each pairing a GameType, a GameMode
 * and an optional GameCategory. Outside code can't build new instances; it gets the shared objects
 * through the static properties, or through GetGameFormat, which maps a category to its preset.
 * Instances can also be rebuilt by serialization through the GetObjectData and constructor pair,
 * which must use the same three keys. GameFormat doesn't override Equals, so two formats with
 * equal values are still distinct objects when compared.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [Serializable]
	public class GameFormat : ISerializable
	{

        private GameType gameType;

        private GameMode gameMode;

        /// <summary>
        /// Null means the format has no category; Default, Revolution and CSLive are built with
        /// null here.
        /// </summary>
        private GameCategory? gameCategory;

        /// <summary>
        /// Private, so the static presets below are the only instances made directly; with no
        /// setters, their values can't change after construction.
        /// </summary>
        private GameFormat(GameType gameType, GameMode gameMode, GameCategory? gameCategory) 
		{
			this.gameType = gameType;
			this.gameMode = gameMode;
            this.gameCategory = gameCategory;
		}
        
        /// <summary>
        /// Restores a format from the three keys written by GetObjectData; it builds a new object
        /// rather than handing back one of the shared presets.
        /// </summary>
        public GameFormat(SerializationInfo info, StreamingContext context) 
		{
            gameType = (GameType)info.GetValue("gameType", typeof(int));
            gameMode = (GameMode)info.GetValue("gameMode", typeof(int));
            // The category is read as a plain object so a stored null comes back as null; any
            // other value goes through Convert.ToInt32 before the enum cast.
            object category = info.GetValue("gameCategory", typeof(object));
            gameCategory = category == null ? (GameCategory?)null : (GameCategory)Convert.ToInt32(category);
        }

        private readonly static GameFormat _Default = new GameFormat(GameType.SCHEDULED, GameMode.None, null);
        public static GameFormat Default { get { return _Default; } }

        /// <summary>
        /// Model.GameCategory names the enum in full because, inside this class, GameCategory
        /// refers to the property of that name.
        /// </summary>
        private readonly static GameFormat _SymmetricPracticeGame = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.SymmetricPracticeGame);
        private readonly static GameFormat _AsymmetricPracticeGame = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.AsymmetricPracticeGame);

        private readonly static GameFormat _Revolution = new GameFormat(GameType.ORCHESTRATED, GameMode.PreRecorded, null);
        public static GameFormat Revolution { get { return _Revolution; } }

        /// <summary>
        /// Holds the same three values as Revolution but is a separate object, so reference
        /// comparisons tell the two apart.
        /// </summary>
        private readonly static GameFormat _CSLive = new GameFormat(GameType.ORCHESTRATED, GameMode.PreRecorded, null);
        public static GameFormat CSLive { get { return _CSLive; } }

        private readonly static GameFormat _CSChallenge = new GameFormat(GameType.ONDEMAND, GameMode.Dynamic, Model.GameCategory.CSChallenge);
        public static GameFormat CSChallenge { get { return _CSChallenge; } }

        private readonly static GameFormat _CSCompetition = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.CSCompetition);
        public static GameFormat CSCompetition { get { return _CSCompetition; } }

        private readonly static GameFormat _ElvatorCompetition = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.CinimeCompetition);
        public static GameFormat ElvatorCompetition { get { return _ElvatorCompetition; } }

        private readonly static GameFormat _ElvatorOndemand = new GameFormat(GameType.ONDEMAND, GameMode.Static, Model.GameCategory.CinimeOndemand);
        public static GameFormat ElvatorOndemand { get { return _ElvatorOndemand; } }

        public static GameFormat SymmetricPracticeGame { get { return _SymmetricPracticeGame; } }
        public static GameFormat AsymmetricPracticeGame { get { return _AsymmetricPracticeGame; } }

        /// <summary>
        /// Maps each of six categories to its preset object. For example, CinimeOndemand returns
        /// the ElvatorOndemand preset. Any other category returns null, so callers must handle
        /// null; Default, Revolution and CSLive can't be reached this way.
        /// </summary>
        public static GameFormat GetGameFormat(GameCategory gameCategory)
        {
            switch (gameCategory)
            {
                case Model.GameCategory.CSChallenge:
                    return GameFormat.CSChallenge;

                case Model.GameCategory.CSCompetition:
                    return GameFormat.CSCompetition;

                case Model.GameCategory.CinimeOndemand:
                    return GameFormat.ElvatorOndemand;

                case Model.GameCategory.CinimeCompetition:
                    return GameFormat.ElvatorCompetition;

                case Model.GameCategory.SymmetricPracticeGame:
                    return GameFormat.SymmetricPracticeGame;

                case Model.GameCategory.AsymmetricPracticeGame:
                    return GameFormat.AsymmetricPracticeGame;

                default:
                    return null;
            }
        }

        public GameType GameType
        {
            get { return gameType; }
        }

        public GameMode GameMode
        {
            get { return gameMode; }
        }

        public GameCategory? GameCategory
        {
            get { return gameCategory; }
        }
        /// <summary>
        /// The key names must stay the same as the ones the deserializing constructor reads, or
        /// restoring the object fails.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("gameType", gameType, typeof(int));
            info.AddValue("gameMode", gameMode, typeof(int));
            info.AddValue("gameCategory", gameCategory, typeof(int));
        }
    }
}
