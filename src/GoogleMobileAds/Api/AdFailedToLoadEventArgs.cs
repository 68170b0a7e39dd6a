/*
 * Event data holding a message for when an ad fails to load.
 */
using System;
namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs() {}

        public string Message { get; set; }
    }
}
