/*
 * Holds the full description of one game session: its identifiers, time windows, user messages,
 * links, timing values, and its content arrays of wakeups, themes and questions, along with its
 * format values (type, mode, category). Nearly every field is exposed through a plain get/set
 * property, and no check ties any field to another. Custom ISerializable code writes each field
 * under a named key and reads it back in the same form; the three runtime-only fields
 * (ondemandGameId, gameJoined, serverAddress) are left out, so they come back as null, false and
 * null after deserialization. ToString writes every field, runtime ones included, into one line.
 */
using TaldeVex.Core.Tools;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class GameInstance : ISerializable
    {
        private long gameGroupId;

        private long gameConfigId;

        private long gameId;

        private string productId;

        private bool encrypted;

        private long playerLimit;

        private bool freeGame;

        /// <summary>
        /// The six time-window DateTime fields, from gameStartTime down to payGameEndTime, start as
        /// DateTime.MinValue and are set only through setters or deserialization; nothing here
        /// checks that start comes before end.
        /// </summary>
        private System.DateTime gameStartTime;

        private System.DateTime gameEndTime;

        private System.DateTime joinGameStartTime;

        private System.DateTime joinGameEndTime;

        private System.DateTime payGameStartTime;

        private System.DateTime payGameEndTime;

        private string tooLateToDownloadGame;

        private string noGameScheduledMessage;

        private string tooLateToPayMessage;

        private string missedGameMessage;

        private string shopUrl;

        private string infoUrl;

        /// <summary>
        /// These long timing values are stored and round-tripped as given; this class applies no
        /// unit or range to them.
        /// </summary>
        private long postAnswerExtraTimeAfter;

        private long questionExtraTimeAfter;

        private long preGameBlackout;

        private long postGameBlackout;

        private long preTimeWindowTolerance;

        private string uleAccountMobiSite;

        private long joinGameDuration;

        private int pyramidsCount;

        private bool hasEndgameSequence;

        private string themeUrl;

        /// <summary>
        /// The endgame and the three arrays are written to the stream as whole object graphs, so
        /// Endgame, Wakeup, Theme and Question must be serializable for GetObjectData to succeed.
        /// </summary>
        private Endgame endgame;

        /// <summary>
        /// The property getters and setters hand out and store the same array reference, so a
        /// change a caller makes to an element shows up in this instance.
        /// </summary>
        private Wakeup[] wakeups;

        private Theme[] themes;

        private Question[]  questions;
        
        /// <summary>
        /// Because the class uses ISerializable, what gets saved is decided by GetObjectData, not
        /// by this attribute; the field stays unsaved only because GetObjectData leaves it out.
        /// </summary>
        [NonSerialized]
        private long? ondemandGameId;

        private GameType gameType;

        private GameMode gameMode;

        private GameCategory gameCategory;

        /// <summary>
        /// Starts as true for a newly built instance; the deserializing constructor overwrites it
        /// with the stored value.
        /// </summary>
        private bool symmetric = true;

        /// <summary>
        /// Serialized as a nested object, so it goes through GameInstanceId's own key pair.
        /// </summary>
        private GameInstanceId gameInstanceId;

        /// <summary>
        /// Defaults to true, like symmetric, unless it is set or restored from the stream.
        /// </summary>
        private bool timeSyncRequired = true;

        /// <summary>
        /// Runtime-only join state; it is false again after any round trip through serialization.
        /// </summary>
        [NonSerialized]
        private bool gameJoined;

        private bool joiningRequired;

        /// <summary>
        /// Runtime-only, like gameJoined; it is null after deserialization until a caller sets it
        /// again.
        /// </summary>
        [NonSerialized]
        private string serverAddress;

        private System.DateTime gameStartTimeForDecryption;

        /// <summary>
        /// Field initializers still run here, so a new instance has symmetric and timeSyncRequired
        /// set to true and every other field at its type default.
        /// </summary>
        public GameInstance()
        {
        }

        /// <summary>
        /// Reads every key that GetObjectData writes, 41 in all; SerializationInfo.GetValue throws
        /// if a key is missing, so a stream that lacks any of them can't be restored. The three
        /// runtime-only fields keep their defaults.
        /// </summary>
        public GameInstance(SerializationInfo info, StreamingContext context)
        {
            gameGroupId = (long)info.GetValue("gameGroupId", typeof(long));
            gameConfigId = (long)info.GetValue("gameConfigId", typeof(long));
            gameId = (long)info.GetValue("gameId", typeof(long));
            productId = (string)info.GetValue("productId", typeof(string));
            encrypted = (bool)info.GetValue("encrypted", typeof(bool));
            playerLimit = (long)info.GetValue("playerLimit", typeof(long));
            freeGame = (bool)info.GetValue("freeGame", typeof(bool));
            gameStartTime = (System.DateTime)info.GetValue("gameStartTime", typeof(System.DateTime));
            gameEndTime = (System.DateTime)info.GetValue("gameEndTime", typeof(System.DateTime));
            joinGameStartTime = (System.DateTime)info.GetValue("joinGameStartTime", typeof(System.DateTime));
            joinGameEndTime = (System.DateTime)info.GetValue("joinGameEndTime", typeof(System.DateTime));
            payGameStartTime = (System.DateTime)info.GetValue("payGameStartTime", typeof(System.DateTime));
            payGameEndTime = (System.DateTime)info.GetValue("payGameEndTime", typeof(System.DateTime));
            tooLateToDownloadGame = (string)info.GetValue("tooLateToDownloadGame", typeof(string));
            noGameScheduledMessage = (string)info.GetValue("noGameScheduledMessage", typeof(string));
            tooLateToPayMessage = (string)info.GetValue("tooLateToPayMessage", typeof(string));
            missedGameMessage = (string)info.GetValue("missedGameMessage", typeof(string));
            shopUrl = (string)info.GetValue("shopUrl", typeof(string));
            infoUrl = (string)info.GetValue("infoUrl", typeof(string));
            postAnswerExtraTimeAfter = (long)info.GetValue("postAnswerExtraTimeAfter", typeof(long));
            questionExtraTimeAfter = (long)info.GetValue("questionExtraTimeAfter", typeof(long));
            preGameBlackout = (long)info.GetValue("preGameBlackout", typeof(long));
            postGameBlackout = (long)info.GetValue("postGameBlackout", typeof(long));
            preTimeWindowTolerance = (long)info.GetValue("preTimeWindowTolerance", typeof(long));
            uleAccountMobiSite = (string)info.GetValue("uleAccountMobiSite", typeof(string));
            joinGameDuration = (long)info.GetValue("joinGameDuration", typeof(long));
            pyramidsCount = (int)info.GetValue("pyramidsCount", typeof(int));
            hasEndgameSequence = (bool)info.GetValue("hasEndgameSequence", typeof(bool));
            themeUrl = (string)info.GetValue("themeUrl", typeof(string));
            endgame = (Endgame)info.GetValue("endgame", typeof(Endgame));
            wakeups = (Wakeup[])info.GetValue("wakeups", typeof(Wakeup[]));
            themes = (Theme[])info.GetValue("themes", typeof(Theme[]));
            questions = (Question[])info.GetValue("questions", typeof(Question[]));

            timeSyncRequired = (bool)info.GetValue("timeSyncRequired", typeof(bool));
            // The enums were stored as ints by the explicit (int) casts in GetObjectData; the
            // reads here must keep asking for int to match.
            gameType = (GameType)info.GetValue("gameType", typeof(int));
            gameMode = (GameMode)info.GetValue("gameMode", typeof(int));
            gameCategory = (GameCategory)info.GetValue("gameCategory", typeof(int));
            symmetric = (bool)info.GetValue("symmetric", typeof(bool));

            // A null stored here comes back as null; otherwise GameInstanceId's own deserializing
            // constructor rebuilds it.
            gameInstanceId = (GameInstanceId)info.GetValue("gameInstanceId", typeof(GameInstanceId));
            joiningRequired = (bool)info.GetValue("joiningRequired", typeof(bool));
            gameStartTimeForDecryption = (System.DateTime)info.GetValue("gameStartTimeForDecryption", typeof(System.DateTime));
        }

        public long GameGroupId
        {
            get { return gameGroupId; }
            set { gameGroupId = value; }
        }

        public long GameConfigId
        {
            get { return gameConfigId; }
            set { gameConfigId = value; }
        }

        public long GameId
        {
            get { return gameId; }
            set { gameId = value; }
        }

        public string ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        public bool Encrypted
        {
            get { return encrypted; }
            set { encrypted = value; }
        }

        public long PlayerLimit
        {
            get { return playerLimit; }
            set { playerLimit = value; }
        }

        public bool FreeGame
        {
            get { return freeGame; }
            set { freeGame = value; }
        }

        public System.DateTime GameStartTime
        {
            get { return gameStartTime; }
            set { gameStartTime = value; }
        }

        public System.DateTime GameEndTime
        {
            get { return gameEndTime; }
            set { gameEndTime = value; }
        }

        public System.DateTime JoinGameStartTime
        {
            get { return joinGameStartTime; }
            set { joinGameStartTime = value; }
        }

        public System.DateTime JoinGameEndTime
        {
            get { return joinGameEndTime; }
            set { joinGameEndTime = value; }
        }

        public System.DateTime PayGameStartTime
        {
            get { return payGameStartTime;}
            set { payGameStartTime = value; }
        }

        public System.DateTime PayGameEndTime
        {
            get { return payGameEndTime; }
            set { payGameEndTime = value; }
        }

        public string TooLateToDownloadGame
        {
            get { return tooLateToDownloadGame; }
            set { tooLateToDownloadGame = value; }
        }

        public string NoGameScheduledMessage
        {
            get { return noGameScheduledMessage; }
            set { noGameScheduledMessage = value; }
        }

        public string TooLateToPayMessage
        {
            get { return tooLateToPayMessage; }
            set { tooLateToPayMessage = value; }
        }

        public string MissedGameMessage
        {
            get { return missedGameMessage; }
            set { missedGameMessage = value; }
        }

        public string ShopUrl
        {
            get { return shopUrl; }
            set { shopUrl = value; }
        }

        public string InfoUrl
        {
            get { return infoUrl; }
            set { infoUrl = value; }
        }

        public long PostAnswerExtraTimeAfter
        {
            get { return postAnswerExtraTimeAfter; }
            set { postAnswerExtraTimeAfter = value; }
        }

        public long QuestionExtraTimeAfter
        {
            get { return questionExtraTimeAfter; }
            set { questionExtraTimeAfter = value; }
        }

        public long PreGameBlackout
        {
            get { return preGameBlackout; }
            set { preGameBlackout = value; }
        }

        public long PostGameBlackout
        {
            get { return postGameBlackout; }
            set { postGameBlackout = value; }
        }

        public long PreTimeWindowTolerance
        {
            get { return preTimeWindowTolerance; }
            set { preTimeWindowTolerance = value; }
        }

        public string UleAccountMobiSite
        {
            get { return uleAccountMobiSite;}
            set { uleAccountMobiSite = value; }
        }

        public long JoinGameDuration
        {
            get { return joinGameDuration; }
            set { joinGameDuration = value; }
        }

        public int PyramidsCount
        {
            get { return pyramidsCount; }
            set { pyramidsCount = value; }
        }

        public bool HasEndgameSequence
        {
            get { return hasEndgameSequence; }
            set { hasEndgameSequence = value; }
        }

        public string ThemeUrl
        {
            get { return themeUrl; }
            set { themeUrl = value; }
        }

        public Endgame Endgame
        {
            get { return endgame; }
            set { endgame = value; }
        }

        public Wakeup[] Wakeups
        {
            get { return wakeups; }
            set { wakeups = value; }
        }

        public Theme[] Themes
        {
            get { return themes; }
            set { themes = value; }
        }

        public Question[] Questions
        {
            get { return questions; }
            set { questions = value; }
        }

        public bool TimeSyncRequired
        {
            get { return timeSyncRequired; }
            set { timeSyncRequired = value; }
        }

        /// <summary>
        /// Takes a zero-based index and returns null when there are no questions or the index is at
        /// or past the end. For example, with three questions, index 2 returns the last one and
        /// index 3 returns null.
        /// </summary>
        public Question GetQuestion(int questionSequenceNumber)
        {
            if (questions != null && (questions.Length > questionSequenceNumber))
            {
                return questions[questionSequenceNumber];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads questions.Length directly, so questions must be set before calling; GetQuestion,
        /// by contrast, allows it to be null.
        /// </summary>
        public int GetQuestionsCount()
        {
            return questions.Length;
        }

        /// <summary>
        /// Null means no on-demand id is set; being runtime-only, it is always null right after
        /// deserialization.
        /// </summary>
        public long? OndemandGameId
        {
            get { return ondemandGameId; }
            set { ondemandGameId = value; }
        }

        public GameType GameType
        {
            get { return gameType; }
            set { gameType = value; }
        }

        public GameMode GameMode
        {
            get { return gameMode; }
            set { gameMode = value; }
        }

        public GameCategory GameCategory
        {
            get { return gameCategory; }
            set { gameCategory = value; }
        }
        public bool Symmetric
        {
            get { return symmetric; }
            set { symmetric = value; }
        }

        public GameInstanceId GameInstanceId
        {
            get { return gameInstanceId; }
            set { gameInstanceId = value; }
        }

        public bool GameJoined
        {
            get { return gameJoined; }
            set { gameJoined = value; }
        }

        /// <summary>
        /// Set at runtime, for example from a JoinGameData's ServerAddress; it isn't saved with the
        /// instance.
        /// </summary>
        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; }
        }

        public bool JoiningRequired
        {
            get { return joiningRequired; }
            set { joiningRequired = value; }
        }

        public DateTime GameStartTimeForDecryption
        {
            get
            {
                return gameStartTimeForDecryption;
            }

            set
            {
                gameStartTimeForDecryption = value;
            }
        }

        /// <summary>
        /// Writes every field except the three runtime-only ones. The enums are cast to int so the
        /// deserializing constructor can read them back as int. Any field added later needs a
        /// matching key both here and in that constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("gameGroupId", gameGroupId, typeof(long));
            info.AddValue("gameConfigId", gameConfigId, typeof(long));
            info.AddValue("gameId", gameId, typeof(long));
            info.AddValue("productId", productId, typeof(string));
            info.AddValue("encrypted", encrypted, typeof(bool));
            info.AddValue("playerLimit", playerLimit, typeof(long));
            info.AddValue("freeGame", freeGame, typeof(bool));
            info.AddValue("gameStartTime", gameStartTime, typeof(System.DateTime));
            info.AddValue("gameEndTime", gameEndTime, typeof(System.DateTime));
            info.AddValue("joinGameStartTime", joinGameStartTime, typeof(System.DateTime));
            info.AddValue("joinGameEndTime", joinGameEndTime, typeof(System.DateTime));
            info.AddValue("payGameStartTime", payGameStartTime, typeof(System.DateTime));
            info.AddValue("payGameEndTime", payGameEndTime, typeof(System.DateTime));
            info.AddValue("tooLateToDownloadGame", tooLateToDownloadGame, typeof(string));
            info.AddValue("noGameScheduledMessage", noGameScheduledMessage, typeof(string));
            info.AddValue("tooLateToPayMessage", tooLateToPayMessage, typeof(string));
            info.AddValue("missedGameMessage", missedGameMessage, typeof(string));
            info.AddValue("shopUrl", shopUrl, typeof(string));
            info.AddValue("infoUrl", infoUrl, typeof(string));
            info.AddValue("postAnswerExtraTimeAfter", postAnswerExtraTimeAfter, typeof(long));
            info.AddValue("questionExtraTimeAfter", questionExtraTimeAfter, typeof(long));
            info.AddValue("preGameBlackout", preGameBlackout, typeof(long));
            info.AddValue("postGameBlackout", postGameBlackout, typeof(long));
            info.AddValue("preTimeWindowTolerance", preTimeWindowTolerance, typeof(long));
            info.AddValue("uleAccountMobiSite", uleAccountMobiSite, typeof(string));
            info.AddValue("joinGameDuration", joinGameDuration, typeof(long));
            info.AddValue("pyramidsCount", pyramidsCount, typeof(int));
            info.AddValue("hasEndgameSequence", hasEndgameSequence, typeof(bool));
            info.AddValue("themeUrl", themeUrl, typeof(string));
            info.AddValue("endgame", endgame, typeof(Endgame));
            info.AddValue("wakeups", wakeups, typeof(Wakeup[]));
            info.AddValue("themes", themes, typeof(Theme[]));
            info.AddValue("questions", questions, typeof(Question[]));
            info.AddValue("timeSyncRequired", timeSyncRequired, typeof(bool));
            info.AddValue("gameType", (int)gameType, typeof(int));
            info.AddValue("gameMode", (int)gameMode, typeof(int));
            info.AddValue("gameCategory", (int)gameCategory, typeof(int));
            info.AddValue("symmetric", symmetric, typeof(bool));
            info.AddValue("gameInstanceId", gameInstanceId, typeof(GameInstanceId));
            info.AddValue("joiningRequired", joiningRequired, typeof(bool));
            info.AddValue("gameStartTimeForDecryption", gameStartTimeForDecryption, typeof(System.DateTime));
        }

        /// <summary>
        /// Unlike GetObjectData, this includes the runtime-only fields. The arrays print as their
        /// type names, not their contents, because string.Format calls ToString on each argument.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[GameInstance: gameGroupId={0}, gameConfigId={1}, gameId={2}, productId={3}, encrypted={4}, playerLimit={5}, freeGame={6}, gameStartTime={7}, gameEndTime={8}, joinGameStartTime={9}, joinGameEndTime={10}, payGameStartTime={11}, payGameEndTime={12}, tooLateToDownloadGame={13}, noGameScheduledMessage={14}, tooLateToPayMessage={15}, missedGameMessage={16}, shopUrl={17}, infoUrl={18}, postAnswerExtraTimeAfter={19}, questionExtraTimeAfter={20}, preGameBlackout={21}, postGameBlackout={22}, preTimeWindowTolerance={23}, uleAccountMobiSite={24}, joinGameDuration={25}, pyramidsCount={26}, hasEndgameSequence={27}, themeUrl={28}, endgame={29}, wakeups={30}, themes={31}, questions={32}, ondemandGameId={33}, gameType={34}, gameMode={35}, gameCategory={36}, symmetric={37}, gameInstanceId={38}, timeSyncRequired={39}, gameJoined={40}, serverAddress={41}, joiningRequired{42}, gameStartTimeForDecryption={43}]", gameGroupId, gameConfigId, gameId, productId, encrypted, playerLimit, freeGame, gameStartTime, gameEndTime, joinGameStartTime, joinGameEndTime, payGameStartTime, payGameEndTime, tooLateToDownloadGame, noGameScheduledMessage, tooLateToPayMessage, missedGameMessage, shopUrl, infoUrl, postAnswerExtraTimeAfter, questionExtraTimeAfter, preGameBlackout, postGameBlackout, preTimeWindowTolerance, uleAccountMobiSite, joinGameDuration, pyramidsCount, hasEndgameSequence, themeUrl, endgame, wakeups, themes, questions, ondemandGameId, gameType, gameMode, gameCategory, symmetric, gameInstanceId, timeSyncRequired, gameJoined, serverAddress, joiningRequired, gameStartTimeForDecryption);
        }
    }
}
