using System;
using System.Runtime.Serialization;
using TaldeVex.Core.Tools;
using System.Collections.Generic;

namespace TaldeVex.Domain.Model
{
  /// <summary>
  /// Represents a Player
  /// </summary>
  [Serializable]
  public class Player : ISerializable
  {
    /// <summary>
    /// The format of the serialization data for this class.
    /// 
    /// Version 1 = Initial Release
    /// Version 2 = Added Gender
    /// </summary>
    public const int BINARY_SERIALIZATION_VERSION = 2;
    
    #region Fields

    /// <summary>
    /// Saved and restored, so a blackout end survives a restart. DateTime.MinValue is the value a
    /// newly constructed player starts with.
    /// </summary>
    private DateTime blackoutEnd = DateTime.MinValue;
    private long gameConfigId;
    private long currentGameId;
    private long serverOffset;
    private string emailAddress;
    private DateTime dob = DateTime.MinValue;
    /// <summary>
    /// A new player starts at -1. That -1 is saved and restored like any other age until something
    /// sets it.
    /// </summary>
    private int age = -1;
    private bool activated = false;
    private bool dataMigrated;
    private string migrationData;
    /// <summary>
    /// Starts true for a constructed player. A restored player takes whatever value was saved
    /// instead.
    /// </summary>
    private bool newPlayer = true;

    private ClientUpdateState gameClientUpdated;
    private string gameClientUrl;
    private string gameClientUpdateMessage;

    /// <summary>
    /// GetObjectData does not write the NonSerialized fields from here on. After a restore they
    /// come back as 0, false, null or DateTime.MinValue and must be filled in again.
    /// </summary>
    [NonSerialized]
    private long gameGroupId;
    [NonSerialized]
    private ApplicationIds applicationIds;
    [NonSerialized]
    private int balance;

    [NonSerialized]
    private bool registeredForFreeGame;
    [NonSerialized]
    private string smsShortCode;
    [NonSerialized]
    private string smsKeyword;
    [NonSerialized]
    private string smsMessageBody;
    [NonSerialized]
    private string smsIOSMessageBody;

    [NonSerialized]
    private bool nextGameAvailable;
    [NonSerialized]
    private bool timeSyncRequired;

    [NonSerialized]
    private int syncHttpTimeoutInMillis;

    [NonSerialized]
    private int maxNetworkLatencyInMillis;

    [NonSerialized]
    private string applicationUrl;
    
    [NonSerialized]
    private int checkSuccessPercent;
    [NonSerialized]
    private int postAnswerPercent;
    [NonSerialized]
    private decimal randomValue;
    /// <summary>
    /// Unlike its neighbours this field is saved. The whole dictionary, including the Answer
    /// values, goes into the save data, so Answer must stay serializable.
    /// </summary>
    private ConcurrentDictionary<string, Answer> playerAnswers = new ConcurrentDictionary<string, Answer>();

    [NonSerialized]
    private bool inSample;
    /// <summary>
    /// Not saved, unlike blackoutEnd. A restored player has default(DateTime) here, which is
    /// DateTime.MinValue.
    /// </summary>
    [NonSerialized]
    private DateTime joinGameEnd;

    [NonSerialized]
    private bool syncWithServer;

    /// <summary>
    /// The possible genders of the player
    /// 
    /// version 2
    /// </summary>
    [Serializable]
    public enum GenderChoice
    {
      /// <summary>
      /// Gender is saved as its int value, so these numbers must not change. Renumbering would make
      /// old saves read back as a different choice. UNSET is -1, so it cannot clash with FEMALE at
      /// 0.
      /// </summary>
      UNSET = -1,
      FEMALE = 0,
      MALE = 1,
      SKIPPED = 2
    }

    /// <summary>
    /// Stores the selected gender for the player.
    /// 
    /// version 2
    /// </summary>
    [OptionalField(VersionAdded = 2)]
    private GenderChoice _gender = GenderChoice.UNSET;
    #endregion

    #region Constructors

    /// <summary>
    /// Creates a Player.
    /// </summary>
    public Player()
    {
    }

    /// <summary>
    /// Creates a Player from Binary Deserialization
    /// </summary>
    public Player(SerializationInfo info, StreamingContext context)
    {
      // A save without a binarySerializationVersion entry is treated as version 1. GetValue throws
      // for a missing name, and the catch turns any failure here into 1.
      int binarySerializiationVersion;
      try
      {
        binarySerializiationVersion = (Int32)info.GetValue("binarySerializationVersion", typeof(Int32));
      }
      catch
      {
        binarySerializiationVersion = 1;
      }

      // Every version reads these fields with no guard, so each name must be present. A missing
      // one throws out of the constructor and the restore fails. Reads go by key, so their order
      // need not match GetObjectData.
      if (binarySerializiationVersion >= 1)
      {
        blackoutEnd = (DateTime)info.GetValue("blackoutEnd", typeof(DateTime));
        gameConfigId = (long)info.GetValue("gameConfigId", typeof(long));
        currentGameId = (long)info.GetValue("currentGameId", typeof(long));
        serverOffset = (long)info.GetValue("serverOffset", typeof(long));
        // The stored dictionary replaces the empty one made by the field initializer. It is not
        // merged into it.
        playerAnswers = (ConcurrentDictionary<string,Answer>)info.GetValue("playerAnswers", typeof(ConcurrentDictionary<string,Answer>));
        emailAddress = (String)info.GetValue("emailAddress", typeof(String));
        activated = (Boolean)info.GetValue("activated", typeof(Boolean));
        age = (int)info.GetValue("age", typeof(int));
        dob = (DateTime)info.GetValue("dob", typeof(DateTime));
        dataMigrated = (Boolean)info.GetValue("dataMigrated", typeof(Boolean));
        migrationData = (String)info.GetValue("migrationData", typeof(String));
        newPlayer = (Boolean)info.GetValue("newPlayer", typeof(Boolean));
        // Stored as an int. The cast back does not check that the number is a defined
        // ClientUpdateState.
        gameClientUpdated = (ClientUpdateState)(int)info.GetValue("gameClientUpdated", typeof(int));
        gameClientUpdateMessage = (String)info.GetValue("gameClientUpdateMessage", typeof(String));
        gameClientUrl = (String)info.GetValue("gameClientUrl", typeof(String));
        // From here on out, all variables are optional
      }

      // Fields added after version 1 are read only inside version blocks like this one. For a
      // version-1 save this block is skipped and _gender keeps UNSET, because field initializers
      // also run in this constructor.
      if (binarySerializiationVersion >= 2)
      {
        // Read under the key "gender", not the field name. The key must match the one in
        // GetObjectData.
        _gender = (GenderChoice)(int)info.GetValue("gender", typeof(int));
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the game group Id
    /// </summary>
    public long GameGroupId
    {
      get { return gameGroupId; }
      set { gameGroupId = value; }
    }

    /// <summary>
    /// Gets or sets the application Ids
    /// </summary>
    public ApplicationIds ApplicationIds
    {
      get { return applicationIds; }
      set { applicationIds = value; }
    }

    /// <summary>
    /// Gets or sets whether the player is activated for premiums
    /// </summary>
    public bool Activated
    {
      get { return activated; }
      set { activated = value; }
    }

    /// <summary>
    /// Gets or sets the blackout end
    /// </summary>
    public DateTime BlackoutEnd
    {
      get { return blackoutEnd; }
      set { blackoutEnd = value; }
    }

    /// <summary>
    /// Gets or sets the server offset
    /// </summary>
    public long ServerOffset
    {
      get { return serverOffset; }
      set { serverOffset = value; }
    }

    /// <summary>
    /// Gets or sets the game config Id
    /// </summary>
    public long GameConfigId
    {
      get { return gameConfigId; }
      set { gameConfigId = value; }
    }

    /// <summary>
    /// Gets or sets the current game Id
    /// </summary>
    public long CurrentGameId
    {
      get { return currentGameId; }
      set { currentGameId = value; }
    }

    /// <summary>
    /// Gets or sets the player's balance
    /// </summary>
    public int Balance
    {
      get { return balance; }
      set { balance = value; }
    }

    /// <summary>
    /// Gets or sets whether the user has registered for free games
    /// </summary>
    public bool RegisteredForFreeGame
    {
      get { return registeredForFreeGame; }
      set { registeredForFreeGame = value; }
    }

    /// <summary>
    /// Gets or sets the Sms short code
    /// </summary>
    public string SmsShortCode
    {
      get { return smsShortCode; }
      set { smsShortCode = value; }
    }

    /// <summary>
    /// Gets or sets the Sms keyword
    /// </summary>
    public string SmsKeyword
    {
      get { return smsKeyword; }
      set { smsKeyword = value; }
    }

    /// <summary>
    /// Gets or sets the sms message body
    /// </summary>
    public string SmsMessageBody
    {
      get { return smsMessageBody; }
      set { smsMessageBody = value; }
    }

    /// <summary>
    /// Gets or sets whether the next game is available
    /// </summary>
    public bool NextGameAvailable
    {
      get { return nextGameAvailable; }
      set { nextGameAvailable = value; }
    }

    /// <summary>
    /// Gets or sets whether the time is sync required
    /// </summary>
    public bool TimeSyncRequired
    {
      get { return timeSyncRequired; }
      set { timeSyncRequired = value; }
    }

    /// <summary>
    /// Gets or sets the Sync HTTP timeout (in milliseconds)
    /// </summary>
    public int SyncHttpTimeoutInMillis
    {
      get { return syncHttpTimeoutInMillis; }
      set { syncHttpTimeoutInMillis = value; }
    }

    /// <summary>
    /// Gets or sets the max network latency (in milliseconds)
    /// </summary>
    public int MaxNetworkLatencyInMillis
    {
      get { return maxNetworkLatencyInMillis; }
      set { maxNetworkLatencyInMillis = value; }
    }

    /// <summary>
    /// Gets or sets the game client updated flags
    /// </summary>
    public ClientUpdateState GameClientUpdated
    {
      get { return gameClientUpdated; }
      set { gameClientUpdated = value; }
    }

    /// <summary>
    /// Gets or sets the game client url
    /// </summary>
    public string GameClientUrl
    {
      get { return gameClientUrl; }
      set { gameClientUrl = value; }
    }

    /// <summary>
    /// Gets or sets the game client update message
    /// </summary>
    public string GameClientUpdateMessage
    {
      get { return gameClientUpdateMessage; }
      set { gameClientUpdateMessage = value; }
    }

    /// <summary>
    /// Gets or sets the application url
    /// </summary>
    public string ApplicationUrl
    {
      get { return applicationUrl; }
      set { applicationUrl = value; }
    }

    /// <summary>
    /// Gets or sets the check success percent
    /// </summary>
    public int CheckSuccessPercent
    {
      get { return checkSuccessPercent; }
      set { checkSuccessPercent = value; }
    }

    /// <summary>
    /// Gets or sets the post answer percent
    /// </summary>
    public int PostAnswerPercent
    {
      get { return postAnswerPercent; }
      set { postAnswerPercent = value; }
    }

    /// <summary>
    /// Gets or sets the random value
    /// </summary>
    public decimal RandomValue
    {
      get { return randomValue; }
      set { randomValue = value; }
    }

    /// <summary>
    /// Gets or sets in sample
    /// </summary>
    public bool InSample
    {
      get { return inSample; }
      set { inSample = value; }
    }

    /// <summary>
    /// Gets or sets the point where the user does not want to
    /// be counted as the person who wins the game.
    /// </summary>
    public DateTime JoinGameEnd
    {
      get { return joinGameEnd; }
      set { joinGameEnd = value; }
    }

    /// <summary>
    /// Gets or sets whether to sync with the server before
    /// processing the state queue stuff
    /// </summary>
    public bool SyncWithServer
    {
      get { return syncWithServer; }
      set { syncWithServer = value; }
    }

    /// <summary>
    /// Gets or sets the iOS message body to send the shortcode
    /// </summary>
    public string SmsIOSMessageBody
    {
      get { return smsIOSMessageBody; }
      set { smsIOSMessageBody = value; }
    }

    /// <summary>
    /// Gets or sets the player answers. The ConcurrentDictionary class is probably overkill(in terms of threadsafeness
    /// because updates to this field are synchronous, but I got tired of comparing Dictionary to ConcurrentDictionary generics.
    /// </summary>
    public ConcurrentDictionary<string, Answer> PlayerAnswers
    {
      get { return playerAnswers; }
      // Assigning null here is saved as null and restored as null. The empty dictionary from the
      // initializer does not come back.
      set { playerAnswers = value; }
    }

    /// <summary>
    /// Gets or sets the emailAddress
    /// </summary>
    public string EmailAddress
    {
      get { return emailAddress; }
      set { emailAddress = value; }
    }

    /// <summary>
    /// Gets or sets the age
    /// </summary>
    public int Age
    {
      get { return age; }
      set { age = value; }
    }

    /// <summary>
    /// Gets or sets the date of birth
    /// </summary>
    public DateTime Dob
    {
      get { return dob; }
      set { dob = value; }
    }

    /// <summary>
    /// Gets or sets whether data was migrated
    /// </summary>
    public bool DataMigrated
    {
      get { return dataMigrated; }
      set { dataMigrated = value; }
    }

    /// <summary>
    /// User name from old registration to use to migrate
    /// </summary>
    public string MigrationData
    {
      get { return migrationData; }
      set { migrationData = value; }
    }

    /// <summary>
    /// Gets or sets whether the player is new
    /// </summary>
    public bool NewPlayer
    {
      get { return newPlayer; }
      set { newPlayer = value; }
    }

    /// <summary>
    /// Gets or sets the selected gender of the player
    /// </summary>
    public GenderChoice Gender
    {
      get { return _gender; }
      set { _gender = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Populates a SerializationInfo with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
    /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Always writes the current constant. To save a new field, raise
      // BINARY_SERIALIZATION_VERSION, add its AddValue here, and read it in the constructor only
      // under a matching version check, so older saves still load.
      info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(Int32));
      // Each key written here must match, letter for letter, the name the constructor reads.
      info.AddValue("blackoutEnd", blackoutEnd, typeof(DateTime));
      info.AddValue("gameConfigId", gameConfigId, typeof(long));
      info.AddValue("currentGameId", currentGameId, typeof(long));
      info.AddValue("serverOffset", serverOffset, typeof(long));
      info.AddValue("playerAnswers", playerAnswers, typeof(ConcurrentDictionary<string,Answer>));
      info.AddValue("emailAddress", emailAddress, typeof(String));
      info.AddValue("activated", activated, typeof(Boolean));
      info.AddValue("age", age, typeof(int));
      info.AddValue("dob", dob, typeof(DateTime));
      info.AddValue("dataMigrated", dataMigrated, typeof(Boolean));
      info.AddValue("migrationData", migrationData, typeof(String));
      info.AddValue("newPlayer", newPlayer, typeof(Boolean));
      // Enums are written as int, so the saved form is the number, not the name.
      info.AddValue("gameClientUpdated", (int)gameClientUpdated, typeof(int));
      info.AddValue("gameClientUpdateMessage", gameClientUpdateMessage, typeof(String));
      info.AddValue("gameClientUrl", gameClientUrl, typeof(String));
      // Written in every save, while the constructor reads it only for version 2 and above.
      info.AddValue("gender", (int) _gender, typeof(int));
    }

    /// <summary>
    /// Converts this object to a string representation.
    /// </summary>
    public override string ToString()
    {
      // string.Concat prints null arguments as empty text, so fields passed without
      // StringUtils.GetStringValue show nothing when null. NonSerialized fields are included, so
      // after a restore the output shows their reset values.
      return string.Concat("Player [gameConfigId=", gameConfigId, ", currentGameId=", currentGameId,
        ", serverOffset=", serverOffset, ", gameGroupId=", gameGroupId,
        ", activated=", activated,
        ", gender=", _gender,
        ", balance=", balance, ", applicationIds=", StringUtils.GetStringValue(applicationIds),
        ", registeredForFreeGame=", registeredForFreeGame, ", smsShortCode=", StringUtils.GetStringValue(smsShortCode),
        ", smsKeyword=", StringUtils.GetStringValue(smsKeyword), ", smsMessageBody=",
        StringUtils.GetStringValue(smsMessageBody), ", smsIOSMessageBody=", StringUtils.GetStringValue(smsIOSMessageBody), ", nextGameAvailable=",
        nextGameAvailable, ", timeSyncRequired=", timeSyncRequired, ", syncHttpTimeoutInMillis=",
        syncHttpTimeoutInMillis, ", maxNetworkLatencyInMillis=", maxNetworkLatencyInMillis,
        ", gameClientUpdated=", StringUtils.GetStringValue(gameClientUpdated), ", gameClientUrl=",
        StringUtils.GetStringValue(gameClientUrl), ", gameClientUpdateMessage=",
        StringUtils.GetStringValue(gameClientUpdateMessage), ", applicationUrl=",
        StringUtils.GetStringValue(applicationUrl), ", checkSuccessPercent=", checkSuccessPercent,
        ", postAnswerPercent=", postAnswerPercent, ", joinGameEnd=", StringUtils.GetStringValue(joinGameEnd),
          ", blackoutEnd=", StringUtils.GetStringValue(blackoutEnd), ", syncWithServer=", syncWithServer,
        ", emailAddress=", emailAddress, ", dataMigrated=", dataMigrated,
        ", migrationData=", migrationData, ", newPlayer=", newPlayer, ", inSample=", inSample, "]");
    }

    #endregion
  }
}
