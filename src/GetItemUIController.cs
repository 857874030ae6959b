/*
 * Chooses one of four reward panels by item count and fills it with the drop list. It also
 * forwards confirm and background clicks as plain events. Awake wires every panel's confirm button
 * to a single handler, so a confirm on any panel raises the same event. InitWithList collapses all
 * panels to zero scale and activates just one. It records that panel in _currItemRoot.
 * SetGetItemUIEffect must come after InitWithList, because it plays the TweenScale on the recorded
 * panel, and that tween is what brings the panel back from zero scale.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;
using UnityEngine;

public class GetItemUIController : UIControllerBase
{
    [AutoBind("./GetItem1", AutoBindAttribute.InitState.NotInit, false)]
    public GetItem1UIController G1ItemRoot;
    [AutoBind("./GetItem4", AutoBindAttribute.InitState.NotInit, false)]
    public GetItem4UIController G4ItemRoot;
    [AutoBind("./GetItem8", AutoBindAttribute.InitState.NotInit, false)]
    public GetItem8UIController G8ItemRoot;
    [AutoBind("./GetItemAny", AutoBindAttribute.InitState.NotInit, false)]
    public GetAnyItemUIController GAnyItemRoot;
    [AutoBind("./Background", AutoBindAttribute.InitState.NotInit, false)]
    public UISprite BackGround;

    [HideInInspector]
    public event Action EventOnConfirmButtonClick;
    [HideInInspector]
    public event Action EventOnBackgroundClick;

    private void Awake()
    {
        // All four panels share OnConfirmButtonClick, so subscribers cannot tell which panel was
        // confirmed.
        UIEventListener.Get(this.G1ItemRoot.ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
        UIEventListener.Get(this.G4ItemRoot.ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
        UIEventListener.Get(this.G8ItemRoot.ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
        UIEventListener.Get(this.GAnyItemRoot.ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
        UIEventListener.Get(this.BackGround.gameObject).onClick += OnBackGroundClick;
    }

    public void InitWithList(List<ProDropItemInfo> itemList, Dictionary<string, SpriteInfo> spriteDict)
    {
        // Every panel starts at zero scale, so the chosen one stays invisible until its scale
        // tween runs.
        this.G1ItemRoot.transform.localScale = Vector3.zero;
        this.G4ItemRoot.transform.localScale = Vector3.zero;
        this.G8ItemRoot.transform.localScale = Vector3.zero;
        this.GAnyItemRoot.transform.localScale = Vector3.zero;

        // One item uses the single-cell panel.
        if (itemList.Count == 1)
        {
            G1ItemRoot.gameObject.SetActive(true);
            G4ItemRoot.gameObject.SetActive(false);
            G8ItemRoot.gameObject.SetActive(false);
            GAnyItemRoot.gameObject.SetActive(false);
            G1ItemRoot.InitWithItem(itemList, spriteDict);
            _currItemRoot = G1ItemRoot.gameObject;
        }
        else if (itemList.Count <= 4)
        {
            G1ItemRoot.gameObject.SetActive(false);
            G4ItemRoot.gameObject.SetActive(true);
            G8ItemRoot.gameObject.SetActive(false);
            GAnyItemRoot.gameObject.SetActive(false);
            G4ItemRoot.InitWithList(itemList, spriteDict);
            _currItemRoot = G4ItemRoot.gameObject;
        }
        else if (itemList.Count <= 8)
        {
            G1ItemRoot.gameObject.SetActive(false);
            G4ItemRoot.gameObject.SetActive(false);
            G8ItemRoot.gameObject.SetActive(true);
            GAnyItemRoot.gameObject.SetActive(false);
            G8ItemRoot.InitWithList(itemList, spriteDict);
            _currItemRoot = G8ItemRoot.gameObject;
        }
        else
        {
            G1ItemRoot.gameObject.SetActive(false);
            G4ItemRoot.gameObject.SetActive(false);
            G8ItemRoot.gameObject.SetActive(false);
            GAnyItemRoot.gameObject.SetActive(true);
            GAnyItemRoot.InitWithList(itemList, spriteDict);
            _currItemRoot = GAnyItemRoot.gameObject;
        }
    }

    public void SetGetItemUIEffect()
    {
        // The tween start is deferred through the inherited ExcuteNextUpdate. When it runs, it
        // resets the current panel's TweenScale to its start and enables it, then plays the
        // "GetItems" sound.
        ExcuteNextUpdate(() =>
        {
            TweenScale tweenScale = _currItemRoot.gameObject.GetComponent<TweenScale>();
            tweenScale.ResetToBeginning();
            tweenScale.enabled = true;
            PMCommonUtility.PlaySoundWithID("GetItems");
        }, 9);
    }

    /// <summary>
    /// Clears every panel, whichever was shown. Only confirm subscribers are dropped;
    /// EventOnBackgroundClick keeps its handlers.
    /// </summary>
    public override void ClearContext()
    {
        this.G1ItemRoot.ClearContext();
        this.G4ItemRoot.ClearContext();
        this.G8ItemRoot.ClearContext();
        this.GAnyItemRoot.ClearContext();
        EventOnConfirmButtonClick = null;
    }

    private void OnConfirmButtonClick(GameObject go)
    {
        if (EventOnConfirmButtonClick != null)
        {
            EventOnConfirmButtonClick();
        }
    }

    private void OnBackGroundClick(GameObject go)
    {
        if (EventOnBackgroundClick != null)
        {
            EventOnBackgroundClick();
        }
    }

    /// <summary>
    /// The panel activated by the last InitWithList. It is null until InitWithList has run.
    /// </summary>
    private GameObject _currItemRoot = null;
}
