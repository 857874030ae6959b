/*
 * Serializable points in a battle at which a story can trigger, where Invalid is zero.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum StoryTriggerType 
	{
		Invalid = 0,
		BeforeBattle = 1,
		EndBattle = 2,
		BeforeWave = 3,
	}

}
