using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;

/// <summary>
/// Shows one card's 3D model: the models are handed over by the task, one is shown at a time,
/// dragging turns it, and it plays show animations.
/// </summary>
public class CharacterShowController : UIControllerBase
{
    [AutoBind("ModelRoot")]
    public GameObject ModelRoot;

    [AutoBind("LevelUpEffect")]
    public GameObject LevelUpEffectObject;

    /// <summary>
    /// Degrees the model turns per pixel dragged.
    /// </summary>
    public float RotateSpeed = 0.5f;

    /// <summary>
    /// The card whose model is shown.
    /// </summary>
    public ClientCardInfo CurrentClientCardInfo { get; set; }

    private Dictionary<string, GameObject> _models = new Dictionary<string, GameObject>();
    private GameObject _currModel;
    private bool _isPressed;

    /// <summary>
    /// Takes the models by resource name, puts them under the model root and hides them.
    /// </summary>
    public void Init(Dictionary<string, GameObject> models)
    {
        _models = new Dictionary<string, GameObject>(models);
        _currModel = null;
        foreach (var model in _models.Values)
        {
            if (model == null) continue;
            model.transform.parent = ModelRoot.transform;
            model.transform.localPosition = Vector3.zero;
            model.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the model of that resource name and hides the others.
    /// </summary>
    public void ShowCharacter(string modelRes)
    {
        GameObject model;
        _models.TryGetValue(modelRes, out model);
        foreach (var item in _models.Values)
        {
            if (item != null) item.SetActive(item == model);
        }
        _currModel = model;
    }

    public void CharacterShowAnimation(FightProcessType processType)
    {
        PlayAnimation(processType.ToString());
    }

    public void ShowCelebrateAnimation()
    {
        PlayAnimation("Celebrate");
    }

    private void PlayAnimation(string clipName)
    {
        if (_currModel == null) return;
        var anim = _currModel.GetComponentInChildren<Animation>();
        if (anim != null)
        {
            anim.Play(clipName);
        }
    }

    public bool GetCharacterModeActive()
    {
        return ModelRoot.activeSelf;
    }

    public void ShowAndHide(bool isShow)
    {
        ModelRoot.SetActive(isShow);
    }

    /// <summary>
    /// Replays the level-up effect.
    /// </summary>
    public void LevelUpEffect()
    {
        LevelUpEffectObject.SetActive(false);
        LevelUpEffectObject.SetActive(true);
    }

    public void OnCharacterShowPress(bool isPress)
    {
        _isPressed = isPress;
    }

    /// <summary>
    /// While pressed, a horizontal drag turns the model about its up axis.
    /// </summary>
    public void OnCharacterDrag(Vector2 delta)
    {
        if (_isPressed && _currModel != null)
        {
            _currModel.transform.Rotate(0f, -delta.x * RotateSpeed, 0f);
        }
    }

    public override void ClearContext()
    {
        CurrentClientCardInfo = null;
    }
}
