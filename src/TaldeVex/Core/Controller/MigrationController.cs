/*
 * Reads a delimited text of unlocked assets from MigrationManager, stores it on the player
 * controller, and later turns it into TriggerEvent objects sent to the trigger services
 * controller. Migrate splits the text into records, and GetMigrationData parses each record into a
 * MigrationData whose cue details come from MapTriggerDetails. GetUniqueTriggerEvents then picks
 * which records become events, using each record's Marked flag as state shared across the whole
 * list. Each event wraps a MigrationEvent carrying answers, coupon code and expiry. The calls run
 * in order: Initialize, then InitMigrationProcess to fill the data, then Migrate to consume it.
 */
using System;
using System.Collections.Generic;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Native.Migration;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// One parsed migration record; it is mutable so parsing can fill it in stages and the
	/// selection pass can flip Marked on records it has handled or skipped.
	/// </summary>
	public class MigrationData
	{
		private string triggerId;
		private TriggerType triggerType;
		private string triggerCueId;
		private DateTime triggerTimeStamp;
		private string couponCode;
		//Adding below values to Trigger Event
		private List<Answer> playerAnswers;
		//Adding below values to make sure that same trigger is not sent for processing
		private bool marked;
		/// <summary>
		/// MinValue stays when the record has no usable expiry field, and that value is passed on
		/// into the MigrationEvent.
		/// </summary>
		private DateTime expiryDate = DateTime.MinValue;

		public MigrationData ()
		{
		}

		public String TriggerId {
			get {
				return triggerId;
			}
			set {
				triggerId = value;
			}
		}

		public TriggerType TriggerType {
			get {
				return triggerType;
			}
			set {
				triggerType = value;
			}
		}

		public String TriggerCueId {
			get {
				return triggerCueId;
			}
			set {
				triggerCueId = value;
			}
		}

		public DateTime TriggerTimeStamp {
			get {
				return triggerTimeStamp;
			}
			set {
				triggerTimeStamp = value;
			}
		}

		public String CouponCode {
			get {
				return couponCode;
			}
			set {
				couponCode = value;
			}
		}

		public List<Answer>PlayerAnswers {
			get {
				return playerAnswers;
			}
			set {
				playerAnswers = value;
			}
		}

		public Boolean Marked {
			get {
				return marked;
			}
			set {
				marked = value;
			}
		}

		public DateTime ExpiryDate {
			get {
				return expiryDate;
			}
			set {
				expiryDate = value;
			}
		}

		/// <summary>
		/// PlayerAnswers is left out of this text, which appears in the controller's log lines.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[MigrationData: triggerId={0}, triggerType={1}, triggerCueId={2}, triggerTimeStamp={3}, couponCode={4}, marked={5}, expiryDate={6}]", triggerId, triggerType, triggerCueId, triggerTimeStamp, couponCode, marked, expiryDate);
		}
	}

	// Migration Event Class
	public class MigrationEvent : IEvent
	{
		//Adding below values to Trigger Event
		private List<Answer> playerAnswers;
		private String couponCode;
		private DateTime expiryDate;

		/// <summary>
		/// Becomes TriggerEvent.ActualEvent in CreateTriggerEvent; the answer list is stored by
		/// reference, so it is the same list instance held by the MigrationData it came from.
		/// </summary>
		public MigrationEvent (List<Answer> playerAnswers, String couponCode, DateTime expiryDate)
		{
			this.playerAnswers = playerAnswers;
			this.couponCode = couponCode;
			this.expiryDate = expiryDate;
		}

		public List<Answer>PlayerAnswers {
			get {
				return playerAnswers;
			}
			set {
				playerAnswers = value;
			}
		}

		public String CouponCode {
			get {
				return couponCode;
			}
			set {
				couponCode = value;
			}
		}

		public DateTime ExpiryDate {
			get {
				return expiryDate;
			}
			set {
				expiryDate = value;
			}
		}
	}

	public class MigrationController : BaseController
	{
		/// <summary>
		/// Records in the migration text are separated by "||" and the five fields inside a record
		/// by a single '|'; a field holding the literal "NULL" is treated like an empty one.
		/// </summary>
		private const String DEFAULT_LINE_SPLIT = "||";
		private const Char DEFAULT_TOKEN_SPLIT = '|';
		private const String NULL_TEXT = "NULL";
		private const String TRIGGER_TYPE_INTRASONIC = "intrasonics";
		private const String TRIGGER_TYPE_IMAGE = "image";
		private const String TRIGGER_TYPE_APP = "app";
		/// <summary>
		/// Both controllers are null until Initialize assigns them, so calling InitMigrationProcess
		/// or Migrate before that throws NullReferenceException.
		/// </summary>
		private PlayerController playerController;
		private TriggerServicesController triggerServicesController; 

		public MigrationController () : base()
		{
		}
		
		public override void Initialize ()
		{
			CoreLogger.LogInfo (this, "Initializing Migrationcontroller");
			playerController = ControllerRepository.GetPlayerControllerInstance ();
			triggerServicesController = ControllerRepository.GetTriggerServicesControllerInstance ();
		}
		
		public void InitMigrationProcess ()
		{
			CoreLogger.LogInfo (this, "Initializing the Migration Process");
			Boolean? skipMigration = false;
			if (skipMigration != null && !skipMigration.Value) {
				MigrationManager instance = MigrationManager.GetInstance ();
				String playerData = instance.GetUnlockedAssets ();
				// The raw text is stored even when null or empty, replacing any earlier value;
				// DataMigrated is set here only when there is text, and Migrate sets it again
				// after processing.
				playerController.MigrationData = playerData;
				if (playerData != null && !String.IsNullOrEmpty (playerData)) {
					playerController.DataMigrated = true;
				}
				CoreLogger.LogInfo (this, "Data [" + (playerData == null ? "null" : playerData) + "] received from  old application");
			}
		}
		
		/// <summary>
		/// Returns true when stored text existed and was processed, even if no record produced an
		/// event; clearing MigrationData afterwards makes a second call return false.
		/// </summary>
		public Boolean Migrate ()
		{
			CoreLogger.LogInfo (this, "Migrating the data");
			String migrateData = playerController.MigrationData;
			if (!String.IsNullOrEmpty (migrateData)) {
				
				// A null result (no valid records) or an empty list simply sends no events.
				List<TriggerEvent> triggerEventsList = ParseMigrationData (migrateData);
				if (triggerEventsList != null && triggerEventsList.Count > 0) {

					foreach (TriggerEvent te in triggerEventsList) {
						if (te != null)
							triggerServicesController.EventTriggered (te);
					}
				}
				
				playerController.MigrationData = null;
				playerController.DataMigrated = true;
				
				return true;
			}
			
			return false;
		}
		
		private List<TriggerEvent> ParseMigrationData (String migrationData)
		{
			CoreLogger.LogInfo (this, "Trying to parse migration data [" + migrationData + "]");
			if (String.IsNullOrEmpty (migrationData)) {
				return null;
			}
			// StringSplitOptions.None keeps empty pieces, e.g. "a||||b" gives "a", "", "b";
			// GetMigrationData returns null for the empty piece, so it is dropped.
			String[] migratedDataArray = migrationData.Split (new String[] { DEFAULT_LINE_SPLIT }, StringSplitOptions.None);
			if (migratedDataArray != null && migratedDataArray.Length > 0) {

				List<MigrationData> migrationDataList = null;
				foreach (String migratedData in migratedDataArray) {
					MigrationData migrationTempData = GetMigrationData (migratedData);
					if (migrationTempData != null) {
						if (migrationDataList == null) {
							migrationDataList = new List<MigrationData> ();
						}
						
						migrationDataList.Add (migrationTempData);
					}
				}
				
				// When no record parses, migrationDataList is still null here and
				// GetUniqueTriggerEvents returns null.
				return GetUniqueTriggerEvents (migrationDataList);

			}
			
			return null;
		}
		
		/// <summary>
		/// Walks the records in order and emits an event for each unmarked record whose id is one
		/// of the eight emitting cases; "0006_t1", "0001_t3" and unknown ids are marked and
		/// dropped. Only "0013_t1" is thinned: each emitted one also marks one further unmarked
		/// "0013_t1", so three such records give two events (first emitted, second marked, third
		/// emitted). Duplicates of other ids each emit.
		/// </summary>
		private List<TriggerEvent> GetUniqueTriggerEvents (List<MigrationData> migrationDataList)
		{
			CoreLogger.LogInfo (this, "Trying to generate Trigger Even List");
			List<TriggerEvent> triggerEventList = null;
			
			if (migrationDataList != null) {
				foreach (MigrationData migrationData in migrationDataList) {
					// The list is created on the first record, so a null or empty input returns
					// null while a non-empty input returns a list, possibly empty.
					if (triggerEventList == null) {
						triggerEventList = new List<TriggerEvent> ();
					}
					
					if (migrationData.Marked) {
						continue;
					}

					switch (migrationData.TriggerId) {
					case "0013_t1":
						// Marking before MarkItemsWithTriggerId matters: the search then skips the
						// current record, so the extra mark lands on a different one.
						migrationData.Marked = true;
						triggerEventList.Add (CreateTriggerEvent (migrationData));
						MarkItemsWithTriggerId ("0013_t1", 1, migrationDataList);
						break;
					case "0012_t1":
						migrationData.Marked = true;
						triggerEventList.Add (CreateTriggerEvent (migrationData));
						break;
					case "0011_t1":
						migrationData.Marked = true;
						triggerEventList.Add (CreateTriggerEvent (migrationData));
						break;
					case "0010_t1":
						migrationData.Marked = true;
						triggerEventList.Add (CreateTriggerEvent (migrationData));
						break;
					case "0008_t1":
						migrationData.Marked = true;
						triggerEventList.Add (CreateTriggerEvent (migrationData));
						break;
					case "0006_t1":
						migrationData.Marked = true;
						break;
					case "0001_t3":
						migrationData.Marked = true;
						break;
					case "0003_t1":
						migrationData.Marked = true;
						triggerEventList.Add (CreateTriggerEvent (migrationData));
						break;
					case "0004_t1":
						migrationData.Marked = true;
						triggerEventList.Add (CreateTriggerEvent (migrationData));
						break;
					case "0005_t1":
						migrationData.Marked = true;
						triggerEventList.Add (CreateTriggerEvent (migrationData));
						break;
					default:
						migrationData.Marked = true;
						break;
					}
				}
			}
			
			return triggerEventList;
		}
		
		/// <summary>
		/// Marks up to numberOfItems unmarked records with the given id, searching from the start
		/// of the list and stopping once the count reaches zero; records already marked are neither
		/// marked nor counted.
		/// </summary>
		private void MarkItemsWithTriggerId (String triggerId, int numberOfItems, List<MigrationData> migrationDataList)
		{
			CoreLogger.LogInfo (this, "Mark Items with triggerId [" + triggerId + "] numberOfItems [" + numberOfItems + "]");
			if (migrationDataList != null && !String.IsNullOrEmpty (triggerId) && numberOfItems > 0) {
				foreach (MigrationData migrationData in migrationDataList) {
					// TriggerId is non-null here because GetMigrationData only builds records
					// whose first field is non-empty, and MapTriggerDetails copies that field in.
					if (migrationData.TriggerId.Equals (triggerId) && !migrationData.Marked) {
						migrationData.Marked = true;
						numberOfItems--;
					}
					
					if (numberOfItems == 0) {
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Copies cue id, type and timestamp onto the TriggerEvent and packs answers, coupon and
		/// expiry into a MigrationEvent as its ActualEvent.
		/// </summary>
		private TriggerEvent CreateTriggerEvent (MigrationData migrationData)
		{
			CoreLogger.LogInfo (this, "Trying to generate triggerEvent using migrationData [" + migrationData + "]");
			TriggerEvent triggerEvent = null;
			if (migrationData != null) {
				triggerEvent = new TriggerEvent ();
				triggerEvent.ActualEvent = new MigrationEvent (migrationData.PlayerAnswers, migrationData.CouponCode, migrationData.ExpiryDate);
				triggerEvent.TriggerCueId = migrationData.TriggerCueId;
				triggerEvent.TriggerType = migrationData.TriggerType;
				triggerEvent.TriggerTimeStamp = migrationData.TriggerTimeStamp;
			}
			
			return triggerEvent;
		}
		
		/// <summary>
		/// Example: "0004_t1|a|b|NULL|X_recycled" has five fields, so it yields id "0004_t1",
		/// coupon "X", timestamp now and a MinValue expiry. Any other field count, or an empty or
		/// "NULL" value in fields 0 to 2, yields null; fields 1 and 2 are checked but not stored.
		/// </summary>
		private MigrationData GetMigrationData (String migratedData)
		{
			CoreLogger.LogInfo (this, "Trying to generate MigrationData using migratedData [" + migratedData + "]");
			MigrationData migrationData = null;
			if (!String.IsNullOrEmpty (migratedData)) {
				String[] dataAssets = migratedData.Split (new char[] { DEFAULT_TOKEN_SPLIT });
				if (dataAssets != null && dataAssets.Length == 5) {
					if (String.IsNullOrEmpty (dataAssets [0]) || NULL_TEXT.Equals (dataAssets [0]) || String.IsNullOrEmpty (dataAssets [1]) || NULL_TEXT.Equals (dataAssets [1]) || String.IsNullOrEmpty (dataAssets [2]) || NULL_TEXT.Equals (dataAssets [2])) {
						return null;
					}
					migrationData = new MigrationData ();

					if (!String.IsNullOrEmpty (dataAssets [4]) && !NULL_TEXT.Equals (dataAssets [4])) {
						String couponCode = dataAssets [4];
						// Replace removes every occurrence of "_recycled", not only the trailing
						// one, e.g. "A_recycled_recycled" becomes "A".
						if (couponCode.EndsWith ("_recycled")) {
							couponCode = couponCode.Replace ("_recycled", String.Empty);
						}
						migrationData.CouponCode = couponCode;
					}

					if (!String.IsNullOrEmpty (dataAssets [3]) && !NULL_TEXT.Equals (dataAssets [3])) {
						long expiryDateL;
						// If the expiry text is not a whole number, both ExpiryDate and
						// TriggerTimeStamp keep their MinValue defaults instead of falling back to
						// now.
						Boolean result = Int64.TryParse (dataAssets [3], out expiryDateL);
						if (result) {
							expiryDateL *= 1000;
							DateTime expiryDate = DateTimeUtils.GetDateTimeFromEpoch (expiryDateL);
							migrationData.ExpiryDate = expiryDate;
							if (expiryDate < DateTime.Now) {
								//If data is expired then set the time stamp to a month before the expiry date.
								migrationData.TriggerTimeStamp = expiryDate.AddMonths (-1);
							} else {
								//If data is not expired then set the time stamp to 1 day before.
								migrationData.TriggerTimeStamp = DateTime.Now.AddDays (-1);
							}
						}
					} else {
						migrationData.TriggerTimeStamp = DateTime.Now;
					}

					MapTriggerDetails (dataAssets [0], migrationData);
					
				}
				// else data is invalid, ignore it.
			}

			return migrationData;
		}
		
		/// <summary>
		/// Sets TriggerId for any non-empty id but fills TriggerType and TriggerCueId only for the
		/// ten listed ids; other ids keep a null cue and the default type, and
		/// GetUniqueTriggerEvents drops them anyway.
		/// </summary>
		private void MapTriggerDetails (String triggerId, MigrationData migrationData)
		{
			CoreLogger.LogInfo (this, "Trying to map triggerdetails using triggerId [" + triggerId + "] and migrationData [" + migrationData + "]");
			if (!String.IsNullOrEmpty (triggerId)) {
				migrationData.TriggerId = triggerId;
				switch (triggerId) {
				case "0013_t1":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "M_151909";
					break;
				case "0012_t1":
					migrationData.TriggerType = TriggerType.AR;
					migrationData.TriggerCueId = "M_epic";
					break;
				case "0011_t1":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "M_151908";
					break;
				case "0010_t1":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "M_151907";
					break;
				case "0008_t1":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "M_popcorn";
					break;
				case "0006_t1":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "151904";
					break;
				case "0005_t1":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "151904";
					// The answer letter decides how many correct answers the event carries:
					// "0003_t1" gets one, "0004_t1" two and "0005_t1" three.
					migrationData.PlayerAnswers = CreateAnswerList("C");
					break;
				case "0004_t1":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "151904";
					migrationData.PlayerAnswers = CreateAnswerList("B");
					break;
				case "0003_t1":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "151904";
					migrationData.PlayerAnswers = CreateAnswerList("A");
					break;
				case "0001_t3":
					migrationData.TriggerType = TriggerType.AUDIOCUE;
					migrationData.TriggerCueId = "151904";
					break;
				}
			}
		}
	
		/// <summary>
		/// Builds a fresh list on each call, with every answer marked Success and sequence numbers
		/// counting up from 0.
		/// </summary>
		private List<Answer> CreateAnswerList(string correctAnswers)
		{
			CoreLogger.LogInfo (this, "Trying to generate an answer list using [" + correctAnswers + "]");
			List<Answer> answers = new List<Answer>();
			int count = 0;
			switch (correctAnswers) {
			case "A":
				count = 1;
				break;
			case "B":
				count = 2;
				break;
			case "C":
				count = 3;
				break;
			}	
			// "A" yields 1 answer (sequence 0), "B" 2, "C" 3, and any other letter none.
			for (int i = 0; i < count; i++) {
				Answer answer = new Answer();
				answer.QuestionSequenceNumber = i;
				answer.Success = true;
				answers.Add(answer);
			}
			return answers;
		}

		/// <summary>
		/// Maps "intrasonics" to AUDIOCUE and "image" to AR; any other text, including null, falls
		/// through to ONDOWNLOAD.
		/// </summary>
		private TriggerType ParseTriggerType (String triggerTypeText)
		{
			CoreLogger.LogInfo (this, "Parsing triggerType for triggerTypeText [" + triggerTypeText + "]");
			switch (triggerTypeText) {
			case TRIGGER_TYPE_INTRASONIC:
				return TriggerType.AUDIOCUE;
			case TRIGGER_TYPE_IMAGE:
				return TriggerType.AR;
			default:
				return TriggerType.ONDOWNLOAD;
			}
		}
	}
}
