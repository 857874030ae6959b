using UnityEngine;

/// <summary>
/// Loading screen shown while a layer loads.
/// </summary>
public class LoadingUIController : UIControllerBase
{
    [AutoBind("ProgressBar")]
    public UIProgressBar ProgressBar;

    /// <summary>
    /// Starts the progress over, each time the loading screen is shown again.
    /// </summary>
    public void Reset()
    {
        ProgressBar.value = 0f;
    }
}
