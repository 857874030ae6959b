/*
 * Holds the view state of one battle fighter: the FightActor it mirrors, its simulator position
 * mapped onto the scene transform, HP, animation state, facing, loop effects and shader layers.
 * Setting fightActor copies the team id that IsArmy and the on-board check rely on, so it should
 * be set before SimPosition. The SimPosition and CurrentHP setters raise events; ClearContext
 * drops the actor, the three events and every loop effect.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// A fighter's model in the battle scene. The battle task copies its actor's position, HP and
/// visibility in after each tick; the controller keeps the animation state, facing, effects and
/// shader layers it is given.
/// </summary>
public class PMCharacterController : MonoBehaviour
{
    public enum ECharacterStateType
    {
        eIdle,
        eWalk,
        eCloseAttack,
        eCriticalAttack,
        eMultiSlash,
        eCastMagic,
        eHeal,
        eLongDisAttack,
        eSing,
        eCharge,
        ePowerSkillMelee,
        ePowerSkillRange,
        eSlashTwice,
        eBlock,
        eKnockBack,
        eStunIdle,
        eStandStill,
        eWeakIdle,
        eCelebrate,
        eDead,
    }

    /// <summary>
    /// Values are team ids.
    /// </summary>
    public enum ECharacterTeam
    {
        eBlueTeam = 0,
        eRedTeam = 1,
    }

    private FightActor mFightActor;
    private Vector2D mSimPosition;
    private int mCurrentHP;
    /// <summary>
    /// Each stored effect is owned here and destroyed when its key is replaced or detached, or on
    /// ClearContext.
    /// </summary>
    private Dictionary<string, GameObject> mLoopEffects = new Dictionary<string, GameObject>();
    /// <summary>
    /// Holds each shader layer at most once, in the order added.
    /// </summary>
    private List<PMShaderManager.EShaderType> mShaderTypes = new List<PMShaderManager.EShaderType>();

    public event Action<PMCharacterController> OnCharBlockEvent;
    /// <summary>
    /// An enemy has walked onto the field.
    /// </summary>
    public event Action<PMCharacterController> OnEnemyOnBoardEvent;
    public event Action<PMCharacterController> OnHPChangeEvent;

    public FightActor fightActor
    {
        get { return mFightActor; }
        set
        {
            mFightActor = value;
            // A null actor leaves the previous team id in place.
            if (value != null)
            {
                CharTeamID = value.TeamId;
            }
        }
    }

    /// <summary>
    /// Each cast gives null when the actor is unset or of the other kind.
    /// </summary>
    public CardFightActor cardFightActor { get { return mFightActor as CardFightActor; } }
    public MonsterFightActor monsterFightActor { get { return mFightActor as MonsterFightActor; } }
    public int CharTeamID { get; private set; }
    public ECharacterStateType CharacterState { get; private set; }
    public int CurrDirection { get; set; }
    public bool IsVisible { get; set; }
    public bool OnBoard { get; private set; }
    public bool IsBattleEnded { get; set; }
    public bool IsInPvEScene { get; set; }
    public bool IsSelected { get; private set; }
    public bool IsHovered { get; private set; }
    public GameObject ModelFootObject { get; set; }

    public Vector2D SimPosition
    {
        get { return mSimPosition; }
        set
        {
            mSimPosition = value;
            // The transform is moved on every set, even when the value is unchanged.
            transform.localPosition = PMCommonUtility.TransferSimulatorPointToScene(value);
            // Only a non-army fighter marks itself on board, the first time its X reaches
            // FieldMinX; OnBoard is never reset here, not even by ClearContext, so the event fires
            // at most once per controller.
            if (!OnBoard && !IsArmy() && value.X >= BattleFieldDefine.FieldMinX)
            {
                OnBoard = true;
                if (OnEnemyOnBoardEvent != null)
                {
                    OnEnemyOnBoardEvent(this);
                }
            }
        }
    }

    public int CurrentHP
    {
        get { return mCurrentHP; }
        set
        {
            // Setting the same HP raises nothing: going from 100 to 80 raises once, and a second
            // 80 does not.
            if (mCurrentHP != value)
            {
                mCurrentHP = value;
                if (OnHPChangeEvent != null)
                {
                    OnHPChangeEvent(this);
                }
            }
        }
    }

    public bool IsArmy()
    {
        // Before fightActor is first set, CharTeamID is 0, so the fighter counts as army.
        return CharTeamID == (int)ECharacterTeam.eBlueTeam;
    }

    public ProfessionType GetProfessionType()
    {
        return mFightActor == null ? ProfessionType.Invalid : mFightActor.ProfessionType;
    }

    public float GetModelScale()
    {
        Transform model = transform.Find(ClientDefine.CHARACTER_MODEL_NAME);
        // The absolute Y scale keeps a mirrored model's scale positive; with no model child the
        // scale is 1.
        return model == null ? 1f : Mathf.Abs(model.localScale.y);
    }

    /// <summary>
    /// Entering the block state also raises OnCharBlockEvent.
    /// </summary>
    public void OnStateEnter(ECharacterStateType state)
    {
        CharacterState = state;
        if (state == ECharacterStateType.eBlock && OnCharBlockEvent != null)
        {
            OnCharBlockEvent(this);
        }
    }

    public void RotateCharacterToDirection(int direction)
    {
        CurrDirection = direction;
        Transform model = transform.Find(ClientDefine.CHARACTER_MODEL_NAME);
        if (model != null)
        {
            // Any direction other than the army team's gets the PvP enemy rotation; without a
            // model child only CurrDirection changes.
            model.localRotation = direction == BattleFieldDefine.TeamDirections[TeamId.ARMY] ? ClientDefine.ARMY_FACING_ROTATION : ClientDefine.ENEMY_FACING_ROATION_PVP;
        }
    }

    public void Celebrate()
    {
        CharacterState = ECharacterStateType.eCelebrate;
    }

    public void OnCharacterSelected(bool selected)
    {
        IsSelected = selected;
    }

    public void OnCharacterHover(bool hover, bool immediately = false)
    {
        IsHovered = hover;
    }

    public void AttachNonLoopEffectToCharacterModel(GameObject effect, PMCommonUtility.EffectAttachType attachType)
    {
        AttachEffect(effect);
    }

    /// <summary>
    /// Keeps the effect under key until DettachLoopEffectFromCharacterModel removes it.
    /// </summary>
    public void AttachLoopEffectToCharacterModel(GameObject effect, string key, PMCommonUtility.EffectAttachType attachType)
    {
        // An effect already stored under the same key is destroyed first, so each key holds one
        // effect.
        DettachLoopEffectFromCharacterModel(key);
        mLoopEffects[key] = effect;
        AttachEffect(effect);
    }

    public void DettachLoopEffectFromCharacterModel(string key)
    {
        GameObject effect;
        if (mLoopEffects.TryGetValue(key, out effect))
        {
            mLoopEffects.Remove(key);
            Destroy(effect);
        }
    }

    private void AttachEffect(GameObject effect)
    {
        // The effect goes under the foot object when one is set, else under this transform, and is
        // placed at its origin.
        effect.transform.parent = ModelFootObject != null ? ModelFootObject.transform : transform;
        effect.transform.localPosition = Vector3.zero;
    }

    public void AddShaderTypeToModel(PMShaderManager.EShaderType shaderType)
    {
        if (!mShaderTypes.Contains(shaderType))
        {
            mShaderTypes.Add(shaderType);
        }
    }

    public void RemoveShaderTypeFromModel(PMShaderManager.EShaderType shaderType)
    {
        // Only one entry can match, since duplicates are never added; an absent type is ignored.
        mShaderTypes.Remove(shaderType);
    }

    public void ClearContext()
    {
        mFightActor = null;
        OnCharBlockEvent = null;
        OnEnemyOnBoardEvent = null;
        OnHPChangeEvent = null;
        // Non-loop effects already parented stay, and CharacterState and OnBoard are left as they
        // are.
        foreach (GameObject effect in mLoopEffects.Values)
        {
            Destroy(effect);
        }
        mLoopEffects.Clear();
    }
}
