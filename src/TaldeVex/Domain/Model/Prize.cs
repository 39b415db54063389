using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
  /// <summary>
  /// Represents an achievement a user has received for things like
  /// an correct answer streak or something like finishing in the top 10.
  /// Prizes are found between Questions (e.g. Question 10 or Question 7)
  /// and are shown depending on the prize duration.
  /// 
  /// By default, there are 2 perpetual Prizes, the streak prize, and the exit poll prize.
  /// Check gameInstance.hasPrizes to see if there are any other prizes.
  /// </summary>
  [Serializable]
  public class Prize : ISerializable
  {
    #region Fields
    /// <summary>
    /// Prize writes no version entry, unlike Player, and its constructor reads every field
    /// unconditionally. A field added later is missing from older saves, and those saves fail to
    /// load unless the read is guarded.
    /// </summary>
    private string prizeId;
    private string prizeDescription;
    private string prizeAssetLowUrl;
    private string prizeAssetMidUrl;
    private string prizeAssetHighUrl;

    /// <summary>
    /// Saved as a nested object, so Asset must itself be serializable.
    /// </summary>
    private Asset prizeAsset;
    #endregion

    #region Constructors

    /// <summary>
    /// Creates a Prize.
    /// </summary>
    public Prize()
    {
    }

    /// <summary>
    /// Creates a Prize from Binary Deserialization
    /// </summary>
    public Prize(SerializationInfo info, StreamingContext context)
    {
      // Reads go by key, so their order need not match GetObjectData. Each GetValue throws if its
      // name is missing from the save.
      prizeId = (String) info.GetValue("prizeId", typeof (String));
      prizeDescription = (String) info.GetValue("prizeDescription", typeof (String));
      prizeAssetLowUrl = (String)info.GetValue("prizeAssetLowUrl", typeof(String));
      prizeAssetMidUrl = (String)info.GetValue("prizeAssetMidUrl", typeof(String));
      prizeAssetHighUrl = (String)info.GetValue("prizeAssetHighUrl", typeof(String));
      prizeAsset = (Asset)info.GetValue("prizeAsset", typeof(Asset));
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the prize Id
    /// </summary>
    public string PrizeId
    {
      get { return prizeId; }
      set { prizeId = value; }
    }

    /// <summary>
    /// Gets or sets the prize description
    /// </summary>
    public string PrizeDescription
    {
      get { return prizeDescription; }
      set { prizeDescription = value; }
    }

    /// <summary>
    /// Gets or sets the prize asset low URL
    /// </summary>
    public string PrizeAssetLowUrl
    {
      get { return prizeAssetLowUrl; }
      set { prizeAssetLowUrl = value; }
    }

    /// <summary>
    /// Gets or sets the prize asset mid URL
    /// </summary>
    public string PrizeAssetMidUrl
    {
      get { return prizeAssetMidUrl; }
      set { prizeAssetMidUrl = value; }
    }

    /// <summary>
    /// Gets or sets the prize asset high URL
    /// </summary>
    public string PrizeAssetHighUrl
    {
      get { return prizeAssetHighUrl; }
      set { prizeAssetHighUrl = value; }
    }

    /// <summary>
    /// Gets or sets the prize asset
    /// </summary>
    public Asset PrizeAsset
    {
      get { return prizeAsset; }
      set { prizeAsset = value; }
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
      // These six keys must stay identical to the ones the constructor reads.
      info.AddValue("prizeId", prizeId, typeof (String));
      info.AddValue("prizeDescription", prizeDescription, typeof (String));
      info.AddValue("prizeAssetLowUrl", prizeAssetLowUrl, typeof(String));
      info.AddValue("prizeAssetMidUrl", prizeAssetMidUrl, typeof(String));
      info.AddValue("prizeAssetHighUrl", prizeAssetHighUrl, typeof(String));
      info.AddValue("prizeAsset", prizeAsset, typeof(Asset));
    }

    /// <summary>
    /// Converts this object to a string representation.
    /// </summary>
    public override string ToString()
    {
      // PrizeAsset is left out of the text. String.Format prints null values as empty.
      return String.Format("[Prize: PrizeId={0}, PrizeDescription={1}, PrizeAssetLowUrl={2}, PrizeAssetMidUrl={3}, PrizeAssetHighUrl={4}]", PrizeId, PrizeDescription, PrizeAssetLowUrl, PrizeAssetMidUrl, PrizeAssetHighUrl);
    }
    #endregion
  }
}
