/*
 * Holds one game's configuration as read from XML: identifiers, pricing and access flags, a
 * schedule of window boundaries, user-facing messages, links, timing tolerances, presentation
 * settings and a nested XMLEndgame. Every time boundary, such as gameStart or payGameEnd, is
 * stored as unparsed text, while durations and tolerances are longs, so callers must convert and
 * compare them. Missing numeric or bool elements fall back to 0 or false, and a missing endgame
 * element leaves Endgame null.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLGlobalGameConfig 
	{ 
		/// <summary>
		/// These are three separate long ids. A missing element leaves 0 for each, so 0 cannot be
		/// told apart from an absent value.
		/// </summary>
		long gameGroupId;

		long gameConfigId;

		long gameId;

		/// <summary>
		/// Kept as text rather than as a number, unlike the other ids.
		/// </summary>
		string productId;

		/// <summary>
		/// Only the flag is read here; nothing in this class encrypts or decrypts anything.
		/// </summary>
		bool encrypted;

		long playerLimit;

		bool freeGame;

		/// <summary>
		/// The start and end strings for the game, join and pay windows are copied verbatim. No
		/// ordering between them is checked, so a gameEnd earlier than gameStart deserializes
		/// without error.
		/// </summary>
		string gameStart;

		string gameEnd;

		string joinGameStart;

		string joinGameEnd;

		string payGameStart;

		string payGameEnd;

		string tooLateToDownloadGame;

		string noGameScheduledMessage;

		string tooLateToPayMessage;

		string missedGameMessage;

		string shopUrl;

		string infoUrl;

		/// <summary>
		/// These five timing values are longs with no unit stated here, and the class applies none
		/// of them.
		/// </summary>
		long postAnswerExtraTimeAfter;

		long questionExtraTimeAfter;

		long preGameBlackout;

		long postGameBlackout;

		long preTimeWindowTolerance;

		string uleAccountMobiSite;

		long joinGameDuration;

		int pyramidsCount;

		/// <summary>
		/// HasEndgameSequence and Endgame are read independently. The flag can be true with no
		/// endgame element, which leaves Endgame null, or false with one present.
		/// </summary>
		bool hasEndgameSequence;

		/// <summary>
		/// Filled from a nested "endgame" element using XMLEndgame's own mappings. An absent
		/// element leaves it null, and ToString then prints it as empty.
		/// </summary>
		XMLEndgame endgame;

		long ondemandGameId;

		string gameType;

		string gameMode;

		string gameCategory;

		bool symmetric;

		/// <summary>
		/// XmlSerializer calls this before it sets any property; without a public parameterless
		/// constructor, no serializer can be created for the type.
		/// </summary>
		public XMLGlobalGameConfig() {}

		[XmlElement("gameGroupId")]
		public long GameGroupId{
			get {
				return gameGroupId;
			}
			set {
				gameGroupId = value;
			}
		}

		[XmlElement("gameConfigId")]
		public long GameConfigId{
			get {
				return gameConfigId;
			}
			set {
				gameConfigId = value;
			}
		}

		[XmlElement("gameId")]
		public long GameId{
			get {
				return gameId;
			}
			set {
				gameId = value;
			}
		}

		[XmlElement("productId")]
		public string ProductId{
			get {
				return productId;
			}
			set {
				productId = value;
			}
		}

		/// <summary>
		/// Accepts true, false, 1 or 0; other text throws during deserialization.
		/// </summary>
		[XmlElement("encrypted")]
		public bool Encrypted{
			get {
				return encrypted;
			}
			set {
				encrypted = value;
			}
		}

		/// <summary>
		/// A missing element gives 0, and the class treats 0 like any other value.
		/// </summary>
		[XmlElement("playerLimit")]
		public long PlayerLimit{
			get {
				return playerLimit;
			}
			set {
				playerLimit = value;
			}
		}

		[XmlElement("freeGame")]
		public bool FreeGame{
			get {
				return freeGame;
			}
			set {
				freeGame = value;
			}
		}

		[XmlElement("gameStart")]
		public string GameStart{
			get {
				return gameStart;
			}
			set {
				gameStart = value;
			}
		}

		[XmlElement("gameEnd")]
		public string GameEnd{
			get {
				return gameEnd;
			}
			set {
				gameEnd = value;
			}
		}

		[XmlElement("joinGameStart")]
		public string JoinGameStart{
			get {
				return joinGameStart;
			}
			set {
				joinGameStart = value;
			}
		}

		[XmlElement("joinGameEnd")]
		public string JoinGameEnd{
			get {
				return joinGameEnd;
			}
			set {
				joinGameEnd = value;
			}
		}

		[XmlElement("payGameStart")]
		public string PayGameStart{
			get {
				return payGameStart;
			}
			set {
				payGameStart = value;
			}
		}

		[XmlElement("payGameEnd")]
		public string PayGameEnd{
			get {
				return payGameEnd;
			}
			set {
				payGameEnd = value;
			}
		}

		[XmlElement("tooLateToDownloadGame")]
		public string TooLateToDownloadGame{
			get {
				return tooLateToDownloadGame;
			}
			set {
				tooLateToDownloadGame = value;
			}
		}

		[XmlElement("noGameScheduledMessage")]
		public string NoGameScheduledMessage{
			get {
				return noGameScheduledMessage;
			}
			set {
				noGameScheduledMessage = value;
			}
		}

		[XmlElement("tooLateToPayMessage")]
		public string TooLateToPayMessage{
			get {
				return tooLateToPayMessage;
			}
			set {
				tooLateToPayMessage = value;
			}
		}

		[XmlElement("missedGameMessage")]
		public string MissedGameMessage{
			get {
				return missedGameMessage;
			}
			set {
				missedGameMessage = value;
			}
		}

		[XmlElement("shopUrl")]
		public string ShopUrl{
			get {
				return shopUrl;
			}
			set {
				shopUrl = value;
			}
		}

		[XmlElement("infoUrl")]
		public string InfoUrl{
			get {
				return infoUrl;
			}
			set {
				infoUrl = value;
			}
		}

		[XmlElement("postAnswerExtraTimeAfter")]
		public long PostAnswerExtraTimeAfter{
			get {
				return postAnswerExtraTimeAfter;
			}
			set {
				postAnswerExtraTimeAfter = value;
			}
		}

		[XmlElement("questionExtraTimeAfter")]
		public long QuestionExtraTimeAfter{
			get {
				return questionExtraTimeAfter;
			}
			set {
				questionExtraTimeAfter = value;
			}
		}

		[XmlElement("preGameBlackout")]
		public long PreGameBlackout{
			get {
				return preGameBlackout;
			}
			set {
				preGameBlackout = value;
			}
		}

		[XmlElement("postGameBlackout")]
		public long PostGameBlackout{
			get {
				return postGameBlackout;
			}
			set {
				postGameBlackout = value;
			}
		}

		[XmlElement("preTimeWindowTolerance")]
		public long PreTimeWindowTolerance{
			get {
				return preTimeWindowTolerance;
			}
			set {
				preTimeWindowTolerance = value;
			}
		}

		[XmlElement("uleAccountMobiSite")]
		public string UleAccountMobiSite{
			get {
				return uleAccountMobiSite;
			}
			set {
				uleAccountMobiSite = value;
			}
		}

		/// <summary>
		/// A length kept as a long beside the joinGameStart and joinGameEnd strings; nothing here
		/// checks that it agrees with them.
		/// </summary>
		[XmlElement("joinGameDuration")]
		public long JoinGameDuration{
			get {
				return joinGameDuration;
			}
			set {
				joinGameDuration = value;
			}
		}

		[XmlElement("pyramidsCount")]
		public int PyramidsCount{
			get {
				return pyramidsCount;
			}
			set {
				pyramidsCount = value;
			}
		}

		[XmlElement("hasEndgameSequence")]
		public bool HasEndgameSequence{
			get {
				return hasEndgameSequence;
			}
			set {
				hasEndgameSequence = value;
			}
		}

		[XmlElement("endgame")]
		public XMLEndgame Endgame{
			get {
				return endgame;
			}
			set {
				endgame = value;
			}
		}

		/// <summary>
		/// A long separate from gameId; the class does not relate the two.
		/// </summary>
		[XmlElement("ondemandGameId")]
		public long OndemandGameId{
			get {
				return ondemandGameId;
			}
			set {
				ondemandGameId = value;
			}
		}

		/// <summary>
		/// gameType, gameMode and gameCategory are free text, and no set of allowed values is
		/// enforced here.
		/// </summary>
		[XmlElement("gameType")]
		public string GameType{
			get {
				return gameType;
			}
			set {
				gameType = value;
			}
		}

		[XmlElement("gameMode")]
		public string GameMode{
			get {
				return gameMode;
			}
			set {
				gameMode = value;
			}
		}

		[XmlElement("gameCategory")]
		public string GameCategory{
			get {
				return gameCategory;
			}
			set {
				gameCategory = value;
			}
		}

		[XmlElement("symmetric")]
		public bool Symmetric{
			get {
				return symmetric;
			}
			set {
				symmetric = value;
			}
		}

		/// <summary>
		/// Prints 34 values at indexes 0 through 33 in field declaration order, and endgame is
		/// rendered by XMLEndgame.ToString. Adding a field needs both a placeholder and an
		/// argument, because an index with no matching argument throws FormatException.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLGlobalGameConfig: gameGroupId={0}, gameConfigId={1}, gameId={2}, productId={3}, encrypted={4}, playerLimit={5}, freeGame={6}, gameStart={7}, gameEnd={8}, joinGameStart={9}, joinGameEnd={10}, payGameStart={11}, payGameEnd={12}, tooLateToDownloadGame={13}, noGameScheduledMessage={14}, tooLateToPayMessage={15}, missedGameMessage={16}, shopUrl={17}, infoUrl={18}, postAnswerExtraTimeAfter={19}, questionExtraTimeAfter={20}, preGameBlackout={21}, postGameBlackout={22}, preTimeWindowTolerance={23}, uleAccountMobiSite={24}, joinGameDuration={25}, pyramidsCount={26}, hasEndgameSequence={27}, endgame={28}, ondemandGameId={29}, gameType={30}, gameMode={31}, gameCategory={32}, symmetric={33}]", gameGroupId, gameConfigId, gameId, productId, encrypted, playerLimit, freeGame, gameStart, gameEnd, joinGameStart, joinGameEnd, payGameStart, payGameEnd, tooLateToDownloadGame, noGameScheduledMessage, tooLateToPayMessage, missedGameMessage, shopUrl, infoUrl, postAnswerExtraTimeAfter, questionExtraTimeAfter, preGameBlackout, postGameBlackout, preTimeWindowTolerance, uleAccountMobiSite, joinGameDuration, pyramidsCount, hasEndgameSequence, endgame, ondemandGameId, gameType, gameMode, gameCategory, symmetric);
		}
	}
} 
