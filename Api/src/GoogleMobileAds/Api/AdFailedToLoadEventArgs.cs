/*
 * Event data holding the text printed by the load-failure handlers.
 */
using System;

namespace GoogleMobileAds.Api
{
  public class AdFailedToLoadEventArgs : EventArgs
  {
    public AdFailedToLoadEventArgs()
    {
    }

    public string Message { get; set; }
  }
}
