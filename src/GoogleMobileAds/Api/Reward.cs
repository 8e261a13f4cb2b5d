using System;
namespace GoogleMobileAds.Api {
  using System;

  /// <summary>
  /// This class represents a reward to be given to the user on viewing a rewarded ad.
  /// </summary>
  public class Reward : EventArgs {
    /// <summary>
    /// Gets or sets the type of the reward.
    /// </summary>
    /// <value>The type of the reward.</value>
    public string Type { get; set; }
    /// <summary>
    /// Gets or sets the amount.
    /// </summary>
    /// <value>The amount.</value>
    public double Amount { get; set; }
  }
}
