using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// Scene behind a won PVE fight's result: the cards that fought stand on their spots, and one that
/// goes up a level plays the level-up effect.
/// </summary>
public class PveBattleResultSceneController : UIControllerBase
{
    [AutoBind("Spot0")] public GameObject Spot0;
    [AutoBind("Spot1")] public GameObject Spot1;
    [AutoBind("Spot2")] public GameObject Spot2;
    [AutoBind("Spot3")] public GameObject Spot3;
    [AutoBind("Spot4")] public GameObject Spot4;
    [AutoBind("LevelUpEffect")] public GameObject LevelUpEffect;

    private GameObject[] Spots
    {
        get { return new GameObject[] { Spot0, Spot1, Spot2, Spot3, Spot4 }; }
    }

    /// <summary>
    /// Puts each fighter's model, found by card instance id, on the spot of its index.
    /// </summary>
    public void InitBattleResultScene(List<ProCardExpInfo> cardExp, Dictionary<ulong, GameObject> models)
    {
        var spots = Spots;
        LevelUpEffect.SetActive(false);
        for (int i = 0; i < cardExp.Count && i < spots.Length; i++)
        {
            GameObject model;
            if (models.TryGetValue(cardExp[i].CardInstanceId, out model) && model != null)
            {
                model.transform.parent = spots[i].transform;
                model.transform.localPosition = Vector3.zero;
                model.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Replays the level-up effect on the spot of that fighter.
    /// </summary>
    public void PlayFighterUpgradeEffect(int fighterIndex)
    {
        var spots = Spots;
        if (fighterIndex < 0 || fighterIndex >= spots.Length)
        {
            return;
        }
        LevelUpEffect.transform.parent = spots[fighterIndex].transform;
        LevelUpEffect.transform.localPosition = Vector3.zero;
        LevelUpEffect.SetActive(false);
        LevelUpEffect.SetActive(true);
    }
}
