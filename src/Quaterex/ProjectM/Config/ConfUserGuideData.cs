/*
 * A user guide step: the loader keys these rows by UserGuideId, and GetUserGuideById and
 * GetUserGuideDataDict read them.
 */
namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A step of the user guide.
	/// </summary>
	public class ConfUserGuideData
	{
		public int UserGuideId;
		public string Trigger;
		public string Location;
		public string Param;
		public bool IsActivateByUILoading;
		public bool IsActivateByUIClicked;
		public bool ShowUserGuideUI;
		public bool NeedNtfServer;
		public int StoryBoardId;
		public string UserGuideUIRootName;
		public string XiaomanUIRootName;
	}
}
