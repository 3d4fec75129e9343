/// <summary>
/// The built-in banner panel with the race leader's stats: shown only during a live race with data.
/// </summary>
public class LeaderStatsBehaviour : BannerCarouselItem
{
    public static BannerCarouselItem Create()
    {
        return CreatePanel<LeaderStatsBehaviour>("LeaderStats", RequirementCondition.None, RequirementCondition.RequiredTrue);
    }
}
