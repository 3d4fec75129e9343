using UnityEngine;

/// <summary>
/// One panel of the banner carousel. Its requirements tell the carousel when it may show: on the
/// subscription (Bling) and on the live feed. EnableItem/DisableItem show and hide its content (the
/// panel keeps its cell in the strip). LoadItem/UnLoadItem are called as it rotates in and out; a
/// plain panel has nothing to load.
/// </summary>
public class BannerCarouselItem : MonoBehaviour
{
    public enum RequirementType { Feed, Subscription }

    public enum RequirementCondition { None, RequiredFalse, RequiredTrue }

    public RequirementCondition subscriptionRequirement = RequirementCondition.None;
    public RequirementCondition feedRequirement = RequirementCondition.None;

    public RequirementCondition getRequirement(RequirementType type)
    {
        return type == RequirementType.Subscription ? subscriptionRequirement : feedRequirement;
    }

    public virtual void EnableItem()
    {
        ShowContent(true);
    }

    public virtual void DisableItem()
    {
        ShowContent(false);
    }

    public virtual void LoadItem()
    {
    }

    public virtual void UnLoadItem()
    {
    }

    public virtual void DestroyItem()
    {
        Destroy(gameObject);
    }

    private void ShowContent(bool show)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// A new panel object with its cell's RectTransform and the item T on it.
    /// </summary>
    protected static T CreatePanel<T>(string name, RequirementCondition subscription, RequirementCondition feed) where T : BannerCarouselItem
    {
        GameObject panel = new GameObject(name);
        panel.AddComponent<RectTransform>();
        T item = panel.AddComponent<T>();
        item.subscriptionRequirement = subscription;
        item.feedRequirement = feed;
        return item;
    }
}
