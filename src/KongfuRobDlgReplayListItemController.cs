/// <summary>
/// One kongfu rob fight record.
/// </summary>
public class KongfuRobDlgReplayListItemController : ReplayListItemUIControllerBase<KongfuRobDlgReplayListItemController>
{
}
