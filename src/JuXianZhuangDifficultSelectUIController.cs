/*
 * Drives the difficulty selector with four fixed entries and a close button. UpdateLevelList maps
 * level infos onto the entries by index. It hands every shown entry the same click callback and
 * hides entries beyond the list. ClearContext removes the close subscribers and each entry's
 * challenge handler, so listeners must be given again through UpdateLevelList. Show and Hide only
 * toggle the root GameObject.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

public class JuXianZhuangDifficultSelectUIController : UIControllerBase
{
    private void Awake()
    {
        UIEventListener.Get(this.CloseButton.gameObject).onClick += this.OnCloseButtonClick;
    }

    [HideInInspector]
    public event Action eventOnCloseButtonClick;

    /// <summary>
    /// The entries' handlers are dropped here too, but their stored level infos and visibility
    /// stay.
    /// </summary>
    public override void ClearContext()
    {
        this.eventOnCloseButtonClick = null;
        DifficultItemList.ForEach(elem =>
        {
            elem.ClearContext();
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// With three levels, entries 0 to 2 are filled and entry 3 is hidden. Levels past the fourth
    /// are never shown. An empty list hides all four entries.
    /// </summary>
    public void UpdateLevelList(List<ProJuxianzhuangLevelInfo> levelInfoList, Action<ProJuxianzhuangLevelInfo> onLevelSpriteClick)
    {
        for(int i = 0; i < DifficultItemList.Count; i++)
        {
            var ctrl = DifficultItemList[i];
            if (i < levelInfoList.Count)
            {
                ctrl.gameObject.SetActive(true);
                ctrl.SetLevelInfo(levelInfoList[i]);
                // This replaces the entry's previous handler, so repeated updates do not stack
                // callbacks.
                ctrl.SetLevelSpriteClickEvent(onLevelSpriteClick);
            }
            else
            {
                ctrl.gameObject.SetActive(false);
            }
        }
    }

    private void OnCloseButtonClick(GameObject go)
    {
        if(eventOnCloseButtonClick != null)
        {
            eventOnCloseButtonClick();
        }
    }

    [AutoBind("./LevelSelect0/JuXianZhuangDifficultItemController", AutoBindAttribute.InitState.NotInit, false)]
    public JuXianZhuangDifficultItemController LevelSelect0;

    [AutoBind("./LevelSelect1/JuXianZhuangDifficultItemController", AutoBindAttribute.InitState.NotInit, false)]
    public JuXianZhuangDifficultItemController LevelSelect1;


    [AutoBind("./LevelSelect2/JuXianZhuangDifficultItemController", AutoBindAttribute.InitState.NotInit, false)]
    public JuXianZhuangDifficultItemController LevelSelect2;


    [AutoBind("./LevelSelect3/JuXianZhuangDifficultItemController", AutoBindAttribute.InitState.NotInit, false)]
    public JuXianZhuangDifficultItemController LevelSelect3;

    [AutoBind("./BackgroundSprite/TopBar/TitleClone/NumberLabel/CloseButton", 
        AutoBindAttribute.InitState.NotInit, false)]
    public UIButton CloseButton;

    /// <summary>
    /// Built on first access, in the order LevelSelect0 to LevelSelect3, which fixes which entry
    /// shows which index of the level list.
    /// </summary>
    private List<JuXianZhuangDifficultItemController> DifficultItemList
    {
        get
        {
            if (this._difficultItemList == null)
            {
                this._difficultItemList = new List<JuXianZhuangDifficultItemController>();
                this._difficultItemList.Add(LevelSelect0);
                this._difficultItemList.Add(LevelSelect1);
                this._difficultItemList.Add(LevelSelect2);
                this._difficultItemList.Add(LevelSelect3);
            }
            return this._difficultItemList;
        }
    }

    private List<JuXianZhuangDifficultItemController> _difficultItemList;
}
