/*
 * Drives the kongfu enhance and reform screen. Two tab pairs switch between the enhance and reform
 * roots, and the buttons raise parameterless events for the caller. KongfuEnhanceEffect restarts
 * two effect controllers, sets the success look on a bound result effect, and starts a coroutine.
 * That coroutine waits two seconds, shows the Eye object only on success, resets the effects and
 * calls the caller's callback. KongfuReformEffect clones a property effect prefab under
 * KongfuReformEffectRoot on first use and reuses that instance for its value labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM;
using System.Collections;

public class KongfuReformEnhanceBaseUIController : UIControllerBase
{
    #region UI Components

    [AutoBind]
    public GameObject KongfuReformEffectRoot;
    [AutoBind]
    public GameObject KongfuEnhacePariticleEffectRoot;

    [AutoBind ("5070_upgrade1")]
    public UIEffectController ParticleSysteEffectCtrl;

    [AutoBind ("KongfuRequire")]
    public UIEffectController KongfuTweenEffectCtrl;

    /// <summary>
    /// This is the scene-bound result effect used by KongfuEnhanceEffect. It is a different member
    /// from the similarly named project prefab below, which is cloned for the reform effect.
    /// </summary>
    [AutoBind ("KongfuEnhanceResultEffectUIPrefab")]
    public PropertyEnhanceEffectUIController kongfuEnHanceEffectPrefab;
    [UnbindDependence]
    [AutoBind ("Assets/ArtistAssets/Prefabs/UI/Effect/PropertyAdditionEffectUIPrefab.prefab", BindRange.InProject)]
    public GameObject kongfuEnhanceEffectPrefab;
    /// <summary>
    /// Holds the instance cloned from kongfuEnhanceEffectPrefab. CheckCacheUICtrl fills it through
    /// its ref parameter.
    /// </summary>
    private GameObject enhanceEffectObjCache = null;

    [AutoBind]
    public GameObject Eye;

    [AutoBind("EnhanceRoot")]
    public GameObject enhanceRoot;

    [AutoBind("ReformRoot")]
    public GameObject reformRoot;

    [AutoBind("ReturnButton")]
    public UIButton returnButton;

    [AutoBind("CurrMoneyCountLabel")]
    public UILabel currMoneyCountLabel;

    [AutoBind("EnhanceTab")]
    public UIButton enhanceTab;

    [AutoBind("UnselectedEnhanceTab")]
    public UIButton unselectedEnhanceTab;

    [AutoBind("ReformTab")]
    public UIButton reformTab;

    [AutoBind("UnselectedReformTab")]
    public UIButton unselectedReformTab;

    [AutoBind("MainUIButton")]
    public UIButton mainUIButton;

    [AutoBind("AutoAddButton")]
    public UIButton autoAddButton;

    [AutoBind("EnhanceButton")]
    public UIButton enhanceButton;

    [AutoBind("ReformButton")]
    public UIButton reformButton;

    /// <summary>
    /// ClearEffect hides every object listed here. ClearContext empties the list without hiding
    /// anything.
    /// </summary>
    private List<GameObject> ClearGameObjects = new List<GameObject>();
    #endregion

    #region Events
    [HideInInspector]
    public event Action eventOnReturnButtonClick;

    [HideInInspector]
    public event Action eventOnEnhanceTabClick;

    [HideInInspector]
    public event Action eventOnReformTabClick;

    [HideInInspector]
    public event Action eventOnMainUIButtonClick;

    [HideInInspector]
    public event Action eventOnAutoAddButtonClick;

    [HideInInspector]
    public event Action eventOnEnhanceButtonClick;

    [HideInInspector]
    public event Action eventOnReformButtonClick;

    #endregion
    #region Unity Event Methods
    void Awake()
    {
        UIEventListener.Get(returnButton.gameObject).onClick += OnReturnButtonClick;
        // Only the unselected tab buttons get handlers, so clicking the tab that is already
        // selected raises nothing.
        UIEventListener.Get(unselectedEnhanceTab.gameObject).onClick += OnEnhanceTabClick;
        UIEventListener.Get(unselectedReformTab.gameObject).onClick += OnReformTabClick;
        UIEventListener.Get(mainUIButton.gameObject).onClick += OnMainUIButtonClick;
        UIEventListener.Get(autoAddButton.gameObject).onClick += OnAutoAddButtonClick;
        UIEventListener.Get(enhanceButton.gameObject).onClick += OnEnhanceButtonClick;
        UIEventListener.Get(reformButton.gameObject).onClick += OnReformButtonClick;

        // The screen starts with Eye hidden and no effect coroutine running.
        ClearEffect();
        StopAllCoroutines();
    }
    #endregion

    #region Public Methods
    public override void ClearContext()
    {
        eventOnAutoAddButtonClick = null;
        eventOnEnhanceButtonClick = null;
        eventOnEnhanceTabClick = null;
        eventOnMainUIButtonClick = null;
        eventOnReformTabClick = null;
        eventOnReturnButtonClick = null;
        eventOnReformButtonClick = null;

        ClearGameObjects.Clear();
        StopAllCoroutines();
    }

    void ClearEffect()
    {
        for(int i = 0; i < ClearGameObjects.Count; i ++)
        {
            ClearGameObjects[i].SetActive(false);
        }
        Eye.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reset followed by Resume restarts both effects from the beginning. StopAllCoroutines cancels
    /// a pending earlier run, so its callback never fires and only the latest onEnhaceEnd is
    /// called.
    /// </summary>
    public void KongfuEnhanceEffect(bool isSuccessful, Action onEnhaceEnd)
    {
        ParticleSysteEffectCtrl.Reset();
        KongfuTweenEffectCtrl.Reset();
        ParticleSysteEffectCtrl.Resume();
        KongfuTweenEffectCtrl.Resume();
        Eye.gameObject.SetActive(false);

        StopAllCoroutines();
        kongfuEnHanceEffectPrefab.SetKongfuReformEffect(isSuccessful);
        StartCoroutine(EnhacePariticleEffect(onEnhaceEnd, isSuccessful));
    }

    IEnumerator EnhacePariticleEffect(Action onEnhaceEnd, bool isSucceed)
    {
        // Unity stops coroutines when this GameObject is deactivated. If the screen is hidden
        // during the wait, the callback is never called.
        yield return new WaitForSeconds(2f);
        Eye.SetActive(isSucceed);

        ParticleSysteEffectCtrl.Reset();
        KongfuTweenEffectCtrl.Reset();
        // The callback is invoked directly, so passing null throws a NullReferenceException after
        // the wait.
        onEnhaceEnd();
    }

    public void KongfuReformEffect(string property1Name, string property1Value, string property2Name, string property2Value)
    {
        CheckCacheUICtrl(ref enhanceEffectObjCache, kongfuEnhanceEffectPrefab).SetValueLabel(property1Name,
            property1Value, property2Name, property2Value, 0);
    }

    /// <summary>
    /// The cache is passed by ref, so the first call stores the new instance in the caller's field
    /// and later calls reuse it. A destroyed instance compares equal to null and is cloned again.
    /// </summary>
    PropertyEnhanceEffectUIController CheckCacheUICtrl(ref GameObject ObjCache, GameObject prefab)
    {
        if (ObjCache == null)
        {
            ObjCache = GameObject.Instantiate(prefab) as GameObject;
            ObjCache.transform.parent = KongfuReformEffectRoot.transform;
            ObjCache.transform.localPosition = UnityEngine.Vector3.zero;
            ObjCache.transform.localEulerAngles = UnityEngine.Vector3.zero;
            ObjCache.transform.localScale = UnityEngine.Vector3.one;
        }
        return ObjCache.GetComponent<PropertyEnhanceEffectUIController>();
    }

    /// <summary>
    /// ObjCache is taken by value, so a new instance reaches the caller only through the return
    /// value.
    /// </summary>
    GameObject CheckCacheObj(GameObject ObjCache, GameObject prefab, GameObject parent)
    {
        if (ObjCache == null)
        {
            ObjCache = GameObject.Instantiate(prefab) as GameObject;
            ObjCache.transform.parent = parent.transform;
            ObjCache.transform.localPosition = UnityEngine.Vector3.zero;
            ObjCache.transform.localEulerAngles = UnityEngine.Vector3.zero;
            ObjCache.transform.localScale = UnityEngine.Vector3.one;
        }

        return ObjCache;
    }

    public void SetCurrentMoney(int value)
    {
        currMoneyCountLabel.text = value.ToString();
    }

    /// <summary>
    /// Each tab has a selected and an unselected button, and exactly one of the pair is active. The
    /// same call switches which content root is shown.
    /// </summary>
    public void SetEnhanceTabSelected()
    {
        enhanceTab.gameObject.SetActive(true);
        unselectedEnhanceTab.gameObject.SetActive(false);
        reformTab.gameObject.SetActive(false);
        unselectedReformTab.gameObject.SetActive(true);

        enhanceRoot.SetActive(true);
        reformRoot.SetActive(false);
    }

    public void SetReformTabSelected()
    {
        enhanceTab.gameObject.SetActive(false);
        unselectedEnhanceTab.gameObject.SetActive(true);
        reformTab.gameObject.SetActive(true);
        unselectedReformTab.gameObject.SetActive(false);

        enhanceRoot.SetActive(false);
        reformRoot.SetActive(true);
       
    }
    #endregion

    #region Private Methods
    void OnReturnButtonClick(GameObject go)
    {
        if (eventOnReturnButtonClick != null)
        {
            eventOnReturnButtonClick();
        }
    }

    void OnEnhanceTabClick(GameObject go)
    {
        if (eventOnEnhanceTabClick != null)
        {
            eventOnEnhanceTabClick();
        }
    }

    void OnReformTabClick(GameObject go)
    {
        if (eventOnReformTabClick != null)
        {
            eventOnReformTabClick();
        }
    }

    void OnMainUIButtonClick(GameObject go)
    {
        if (eventOnMainUIButtonClick != null)
        {
            eventOnMainUIButtonClick();
        }
    }

    void OnAutoAddButtonClick(GameObject go)
    {
        if (eventOnAutoAddButtonClick != null)
        {
            eventOnAutoAddButtonClick();
        }
    }

    void OnEnhanceButtonClick(GameObject go)
    {
        if (eventOnEnhanceButtonClick != null)
        {
            eventOnEnhanceButtonClick();
        }
    }

    void OnReformButtonClick(GameObject go)
    {
        if (eventOnReformButtonClick != null)
        {
            eventOnReformButtonClick();
        }
    }
    #endregion

}
