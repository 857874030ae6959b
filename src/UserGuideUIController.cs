using UnityEngine;

/// <summary>
/// Guide overlay outside battle: the guide pages and the guide character's pages are children
/// named as in the guide's config row; one of each is shown.
/// </summary>
public class UserGuideUIController : UIControllerBase
{
    [AutoBind("UserGuideRoot")]
    public GameObject UserGuideRoot;

    [AutoBind("XiaomanRoot")]
    public GameObject XiaomanRoot;

    /// <summary>
    /// Shows the guide page and the guide character's page of those names; an empty name shows
    /// none.
    /// </summary>
    public void SetUserGuideUI(string userGuideUIRootName, string xiaomanUIRootName)
    {
        ShowOnlyChild(UserGuideRoot.transform, userGuideUIRootName);
        ShowOnlyChild(XiaomanRoot.transform, xiaomanUIRootName);
    }

    private static void ShowOnlyChild(Transform parent, string childName)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            child.gameObject.SetActive(child.name == childName);
        }
    }
}
