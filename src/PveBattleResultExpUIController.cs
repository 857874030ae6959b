using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// Exp bars of the cards that fought in a won PVE fight: each bar fills by the exp gained, and a
/// card that went up a level is reported by its index.
/// </summary>
public class PveBattleResultExpUIController : UIControllerBase
{
    [AutoBind("Root")] public GameObject Root;
    [AutoBind("Root/Fighter0")] public GameObject Fighter0;
    [AutoBind("Root/Fighter1")] public GameObject Fighter1;
    [AutoBind("Root/Fighter2")] public GameObject Fighter2;
    [AutoBind("Root/Fighter3")] public GameObject Fighter3;
    [AutoBind("Root/Fighter4")] public GameObject Fighter4;
    [AutoBind("Root/Fighter0/ExpProgressBar")] public UIProgressBar ExpBar0;
    [AutoBind("Root/Fighter1/ExpProgressBar")] public UIProgressBar ExpBar1;
    [AutoBind("Root/Fighter2/ExpProgressBar")] public UIProgressBar ExpBar2;
    [AutoBind("Root/Fighter3/ExpProgressBar")] public UIProgressBar ExpBar3;
    [AutoBind("Root/Fighter4/ExpProgressBar")] public UIProgressBar ExpBar4;
    [AutoBind("Root/Fighter0/ExpLabel")] public UILabel ExpLabel0;
    [AutoBind("Root/Fighter1/ExpLabel")] public UILabel ExpLabel1;
    [AutoBind("Root/Fighter2/ExpLabel")] public UILabel ExpLabel2;
    [AutoBind("Root/Fighter3/ExpLabel")] public UILabel ExpLabel3;
    [AutoBind("Root/Fighter4/ExpLabel")] public UILabel ExpLabel4;

    /// <summary>
    /// Seconds each bar takes to fill.
    /// </summary>
    public float FillTime = 0.5f;

    public event Action<int> OnFighterUpgradeEvent;
    public event Action OnAllProgressBarUpdateFinishedEvent;

    private List<ProCardExpInfo> _cardExp = new List<ProCardExpInfo>();

    /// <summary>
    /// Shows one bar per card that fought, hidden until ShowTheExpUI.
    /// </summary>
    public void InitBattleResultExpUI(List<ProCardExpInfo> cardExp)
    {
        _cardExp = new List<ProCardExpInfo>(cardExp);
        var fighters = new GameObject[] { Fighter0, Fighter1, Fighter2, Fighter3, Fighter4 };
        var labels = new UILabel[] { ExpLabel0, ExpLabel1, ExpLabel2, ExpLabel3, ExpLabel4 };
        for (int i = 0; i < fighters.Length; i++)
        {
            fighters[i].SetActive(i < _cardExp.Count);
            if (i < _cardExp.Count)
            {
                labels[i].text = "+" + _cardExp[i].Exp;
            }
        }
        Root.SetActive(false);
    }

    public void PlayParticleSystems()
    {
        foreach (var particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Play();
        }
    }

    /// <summary>
    /// Shows the bars and fills them one after another.
    /// </summary>
    public void ShowTheExpUI()
    {
        Root.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(FillBars());
    }

    private IEnumerator FillBars()
    {
        var bars = new UIProgressBar[] { ExpBar0, ExpBar1, ExpBar2, ExpBar3, ExpBar4 };
        var playerContext = GameClient.instance.playerContext;
        for (int i = 0; i < _cardExp.Count && i < bars.Length; i++)
        {
            // The card already holds its new exp: less than the exp gained means it went up a level.
            ClientCardInfo card = playerContext.GetClientCardInfoById(_cardExp[i].CardInstanceId);
            int max = card != null ? card.GetCurrentLevelMaxExp() : 0;
            float to = max > 0 ? Mathf.Clamp01((float)card.Exp / max) : 1f;
            bool upgraded = card != null && card.Exp < _cardExp[i].Exp;
            float from = upgraded ? 0f : (max > 0 ? Mathf.Clamp01((float)(card.Exp - _cardExp[i].Exp) / max) : 0f);
            for (float t = 0; t < FillTime; t += Time.deltaTime)
            {
                bars[i].value = Mathf.Lerp(from, to, t / FillTime);
                yield return null;
            }
            bars[i].value = to;
            if (upgraded && OnFighterUpgradeEvent != null)
            {
                OnFighterUpgradeEvent(i);
            }
        }
        if (OnAllProgressBarUpdateFinishedEvent != null)
        {
            OnAllProgressBarUpdateFinishedEvent();
        }
    }

    public override void ClearContext()
    {
        StopAllCoroutines();
        OnFighterUpgradeEvent = null;
        OnAllProgressBarUpdateFinishedEvent = null;
    }
}
