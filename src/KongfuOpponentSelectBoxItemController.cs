/*
 * Shows one reward box on the daily-win track. A parent sets the box's id, state, index and
 * required win count through setters. The state picks one of three sprites and turns a particle
 * effect on or off. The effect is cloned from a project prefab the first time it is needed and
 * then reused. Clicks on any of the three sprites raise one event that carries this controller, so
 * a shared handler can read which box was clicked.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.LogicData;

public class KongfuOpponentSelectBoxItemController : UIControllerBase
{
    #region UI Components
    [AutoBind("EmptyBox")]
    public UISprite emptyBoxSprite;

    [AutoBind("OpenedBox")]
    public UISprite openedBoxSprite;

    [AutoBind("UnOpenBox")]
    public UISprite unOpenedBoxSprite;

    [AutoBind("WinCountLabel")]
    public UILabel winCountLabel;

    [AutoBind("Assets/ArtistAssets/Effects/UI/5030_box.prefab", BindRange.InProject)]
    [UnbindDependence]
    public GameObject boxEffectSource;
    #endregion

    #region Events
    /// <summary>
    /// Passes this controller so a single handler registered on every box can read BoxIndex,
    /// BoxItemId and BoxState. ClearContext drops all subscribers.
    /// </summary>
    [HideInInspector]
    public event Action<KongfuOpponentSelectBoxItemController> eventOnBoxItemClick;
    #endregion

    #region Private Fields

    /// <summary>
    /// Stays null until the boxEffect getter first runs. It then holds the cloned effect for the
    /// rest of this object's life.
    /// </summary>
    private ParticleSystem _boxEffect;

    #endregion

    #region Public Properties

    [HideInInspector]
    public int WinCount { get; private set; }

    [HideInInspector]
    public int BoxItemId { get; private set; }

    [HideInInspector]
    public int BoxState {get; private set;}

    [HideInInspector]
    public int BoxIndex { get; private set; }
    #endregion

    #region Unity Event Methods

    /// <summary>
    /// All three state sprites use the same handler, so whichever one is visible reports the click.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(emptyBoxSprite.gameObject).onClick += OnBoxItemClick;
        UIEventListener.Get(openedBoxSprite.gameObject).onClick += OnBoxItemClick;
        UIEventListener.Get(unOpenedBoxSprite.gameObject).onClick += OnBoxItemClick;
    }
    #endregion

    #region Public Methods

    public override void ClearContext()
    {
        eventOnBoxItemClick = null;
    }

    public void SetWinCountInfo(int winCount)
    {
        this.WinCount = winCount;
        // Text is the number followed by the string table entry for "Win". For example, 3 gives
        // "3" plus that entry.
        winCountLabel.text = winCount.ToString()
            + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Win", string.Empty).Value;
    }

    public void SetBoxItemId(int itemId)
    {
        this.BoxItemId = itemId;
    }

    public void SetBoxIndex(int index)
    {
        this.BoxIndex = index;
    }

    public void SetBoxPosition(UnityEngine.Vector3 position)
    {
        this.gameObject.transform.localPosition = position;
    }

    public void StartOpenedEffect()
    {
        // The first call to Start or Stop goes through the getter and clones the prefab.
        boxEffect.gameObject.SetActive(true);
    }

    public void StopOpenedEffect()
    {
        boxEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 0 shows the unopened sprite, 1 shows the opened sprite with the effect, and 2 shows the
    /// empty sprite. Any other value is stored, but the sprites and effect stay as they were.
    /// States 0 and 2 also create the effect object if it does not exist yet, then hide it.
    /// </summary>
    public void SetBoxState(int state)
    {
        this.BoxState = state;
        switch (state)
        {
            case 0:
                unOpenedBoxSprite.gameObject.SetActive(true);
                openedBoxSprite.gameObject.SetActive(false);
                emptyBoxSprite.gameObject.SetActive(false);

                StopOpenedEffect();
                break;
            case 1:
                unOpenedBoxSprite.gameObject.SetActive(false);
                openedBoxSprite.gameObject.SetActive(true);
                emptyBoxSprite.gameObject.SetActive(false);

                StartOpenedEffect();
                break;
            case 2:
                unOpenedBoxSprite.gameObject.SetActive(false);
                openedBoxSprite.gameObject.SetActive(false);
                emptyBoxSprite.gameObject.SetActive(true);

                StopOpenedEffect();
                break;
            default:
                break;
        }
    }
    #endregion

    #region Private Methods

    private ParticleSystem boxEffect
    {
        get
        {
            if (_boxEffect == null)
            {
                // The clone is parented at local zero under the box, so it follows the box when
                // SetBoxPosition moves it.
                var newObj = (GameObject.Instantiate(boxEffectSource as GameObject)) as GameObject;
                newObj.transform.parent = this.gameObject.transform;
                newObj.transform.localPosition = UnityEngine.Vector3.zero;
                newObj.SetActive(true);
                _boxEffect = newObj.GetComponent<ParticleSystem>();
            }
            return _boxEffect;
        }
    }

    void OnBoxItemClick(UnityEngine.GameObject go)
    {
        if (eventOnBoxItemClick != null)
        {
            eventOnBoxItemClick(this);
        }
    }
    #endregion

}
