namespace BelleBex.Config
{
    /// <summary>
    /// A banner panel from the settings (RVConfig.BannerAds); its requirements are set where it is made.
    /// </summary>
    public class BannerAdInfo : BannerCarouselItem
    {
    }
}
