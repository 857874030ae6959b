using System;
using Quaterex.ProjectM.Core;
using UnityEngine;

/// <summary>
/// The controller to handle a box item in client.
/// </summary>
public class PveInstanceLevelsBoxItemController : UIControllerBase
{
    /// <summary>
    /// The star number.
    /// </summary>
    [HideInInspector]
    public int StarNum
    {
        get;
        private set;
    }
    /// <summary>
    /// The id of the box item.
    /// 
    /// Specified the client data item source.
    /// </summary>
    [HideInInspector]
    public int BoxItemId
    {
        get;
        private set;
    }
    /// <summary>
    /// The state for the box.
    /// 
    /// 0 - Unopened, 1 - Opened, 2 - Empty.
    /// </summary>
    [HideInInspector]
    public int BoxState
    {
        get;
        private set;
    }

    [HideInInspector]
    public int BoxIndex
    {
        get;
        private set;
    }

    #region Autobind

    #region 资源界面
    /// <summary>
    /// Empty box state.
    /// </summary>
    [AutoBind("EmptyBox")]
    public UISprite emptyBoxSprite;
    /// <summary>
    /// Opened box state.
    /// </summary>
    [AutoBind("OpenedBox")]
    public UISprite openedBoxSprite;
    /// <summary>
    /// Unopened box state.
    /// </summary>
    [AutoBind("UnOpenBox")]
    public UISprite unOpenedBoxSprite;
    /// <summary>
    /// Star number label.
    /// </summary>
    [AutoBind("StarNumberLabel")]
    public UILabel starNumberLabel;

    /// <summary>
    /// The particle prefab is loaded from the project, not from this item's children. One copy is
    /// created per box on first use.
    /// </summary>
    [AutoBind("Assets/ArtistAssets/Effects/UI/5030_box.prefab", AutoBindAttribute.BindRange.InProject)]
    [UnbindDependence]
    public GameObject boxEffectSource;

    ParticleSystem _boxEffect;

    [AutoBind("LabelUnit")]
    public UILabel labelUnit;

    #endregion
    #endregion

    #region Common Methods

    /// <summary>
    /// Sets the star number label.
    /// </summary>
    /// <param name="starNum">Star number.[0-3]</param>
    public void SetStarNum(int starNum)
    {
        StarNum = starNum;
        starNumberLabel.text = starNum.ToString();
    }

    public void SetNumUnit(string strUnit)
    {
        labelUnit.text = strUnit;
    }

    /// <summary>
    /// Sets the item id.
    /// </summary>
    /// <param name="itemId">Item identifier.</param>
    public void SetBoxItemId(int itemId)
    {
        BoxItemId = itemId;
    }

    /// <summary>
    /// Sets the index of the box.
    /// 
    /// Represent star sector.
    /// </summary>
    /// <param name="index">Index.[0-2]</param>
    public void SetBoxIndex(int index)
    {
        BoxIndex = index;
    }

    /// <summary>
    /// Sets the position for the box.
    /// </summary>
    /// <param name="position">Position.</param>
    public void SetBoxPosition(Vector3 position)
    {
        gameObject.transform.localPosition = position;
    }

    /// <summary>
    /// Starts the opened effect.
    /// </summary>
    public void StartOpenedEffect()
    {
        boxEffect.gameObject.SetActive(true);
        boxEffect.Play(true);
    }

    public void StopOpenedEffect()
    {
        boxEffect.Clear(true);
        boxEffect.Stop(true);
        boxEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the state for the box.
    /// 
    /// 0 - Unopened, 1 - Opened, 2 - Empty.
    /// </summary>
    /// <param name="state">State.[0-2]</param>
    public void SetBoxState(int state)
    {
        BoxState = state;
        switch (state)
        {
            case 0:
                unOpenedBoxSprite.gameObject.SetActive(true);
                openedBoxSprite.gameObject.SetActive(false);
                emptyBoxSprite.gameObject.SetActive(false);
                // The effect is started or stopped one update later, so changing the state several
                // times in one frame leaves queued calls that run in order and the last one wins.
                ExcuteNextUpdate(() => StopOpenedEffect());
                break;
            case 1:
                unOpenedBoxSprite.gameObject.SetActive(false);
                openedBoxSprite.gameObject.SetActive(true);
                emptyBoxSprite.gameObject.SetActive(false);
                ExcuteNextUpdate(() => StartOpenedEffect());
                break;
            case 2:
                unOpenedBoxSprite.gameObject.SetActive(false);
                openedBoxSprite.gameObject.SetActive(false);
                emptyBoxSprite.gameObject.SetActive(true);
                ExcuteNextUpdate(() => StopOpenedEffect());
                break;
            // Any other state value is still stored in BoxState but changes no sprite, so the box
            // keeps its previous look.
            default:
                break;
        }
    }
    #endregion

    #region Event
    /// <summary>
    /// The event when a box item got clicked.
    /// </summary>
    [HideInInspector]
    public event Action<PveInstanceLevelsBoxItemController> eventOnBoxItemClick;

    void Awake()
    {
        // Every state sprite raises the same event with the whole controller, so the listener
        // reads BoxState to decide what a click means.
        UIEventListener.Get(emptyBoxSprite.gameObject).onClick += OnBoxItemClick;
        UIEventListener.Get(openedBoxSprite.gameObject).onClick += OnBoxItemClick;
        UIEventListener.Get(unOpenedBoxSprite.gameObject).onClick += OnBoxItemClick;
    }
    public override void ClearContext()
    {
        eventOnBoxItemClick = null;
    }

    #region EventTrigger

    private void OnBoxItemClick(GameObject go)
    {
        if(eventOnBoxItemClick != null)
        {
            eventOnBoxItemClick(this);
        }
    }

    #endregion

    #endregion


    #region PropertyEffectEffect
    private ParticleSystem boxEffect
    {
        get
        {
            // The effect is created only when first needed, including by a stop call. It is
            // parented to the box at the origin and then started or hidden by the caller.
            if(_boxEffect == null)
            {
            // Instantiate box effects.
            var go = Instantiate(boxEffectSource) as GameObject;

            // Setup the box effect. Play it when the box be selected.
            go.transform.parent = gameObject.transform;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(true);
                _boxEffect = go.GetComponent<ParticleSystem>();
            }

            return _boxEffect;
        }
    }
    #endregion
}
