using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a reward that the user earns after viewing rewarded video.
    /// </summary>
    public class Reward : EventArgs
    {
        /// <summary>
        /// Gets or sets the type of Reward.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the amount of Reward
        /// </summary>
        public double Amount { get; set; }
    }
}
