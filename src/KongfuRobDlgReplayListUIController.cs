/// <summary>
/// List of kongfu rob fight records.
/// </summary>
public class KongfuRobDlgReplayListUIController : ReplayListUIControllerBase<KongfuRobDlgReplayListItemController>
{
}
