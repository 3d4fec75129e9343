/// <summary>
/// The built-in banner panel inviting to the time trial: shown only while no race runs.
/// </summary>
public class TimeTrialStatsController : BannerCarouselItem
{
    public static BannerCarouselItem Create()
    {
        return CreatePanel<TimeTrialStatsController>("TimeTrialStats", RequirementCondition.None, RequirementCondition.RequiredFalse);
    }
}
