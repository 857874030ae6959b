/*
 * Constants and small name builders for battle presentation: prefab paths, the names and tags of
 * the parts of a character object, fixed offsets and durations, and string keys for saved
 * settings. The helper methods only format strings or map a profession to a number; none of them
 * loads or checks the resource it names. Other code finds things by these names and paths, so the
 * strings must match the assets and the object hierarchy exactly.
 */
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// Battle presentation constants: resource paths, names of the parts of a character object,
/// drawing offsets, player-pref keys, and the skill ball type ids (one bit per profession).
/// </summary>
public static class ClientDefine
{
    /// <summary>
    /// Ends with a slash because GetSelectionPrefabName appends the file name directly after it.
    /// </summary>
    public const string CHARACTER_ATTACHMENT_PREFAB_PATH = "Assets/ArtistAssets/Prefabs/Character/Attachment/";
    public const string CHARACTER_SHADOW_PREFAB_NAME = "CharacterShadow.prefab";
    public const string TARGET_ARMY_PREFAB_NAME = "TargetArmy.prefab";
    public const string TARGET_ENEMY_PREFAB_NAME = "TargetEnemy.prefab";
    public const string BLOCK_EFFECT_NAME = "Assets/ArtistAssets/Effects/Battle/Block_Body.prefab";

    public const string CHARACTER_MODEL_NAME = "Model";
    /// <summary>
    /// This path goes through the Model child, unlike CHARACTER_NEW_FOOT_POINT_NAME, which is the
    /// bare name "FootPoint".
    /// </summary>
    public const string MODEL_FOOT_POINT_NAME = "Model/FootPoint";
    public const string CHARACTER_NEW_FOOT_POINT_NAME = "FootPoint";
    public const string CHARACTER_SHADOW_OBJECT_NAME = "Shadow";
    public const string CHARACTER_SELECTION_OBJECT_NAME = "Selection";
    public const string CHARACTER_TARGET_OBJECT_NAME = "TargetMark";
    public const string ARMY_AREA_OBJECT_NAME = "ArmyArea";
    public const string TAG_ARMY_CHARACTER = "ArmyCharacter";
    public const string TAG_ENEMY_CHARACTER = "EnemyCharacter";

    /// <summary>
    /// Fly objects are drawn this far (simulator units) ahead of and above their simulated point.
    /// </summary>
    public const int FLYOBJECT_OFFSET_X = 300;
    public const int FLYOBJECT_OFFSET_Y = 800;

    public const float CASTING_EFFECT_DURATION = 2f;
    public const float CHARACTER_BUFF_EFFECT_DURATION = 1.5f;
    public const float CHARACTER_BLOCKING_DURATION = 0.5f;

    /// <summary>
    /// The two facings are 180 degrees apart about the up axis: -90 for the army and 90 for the
    /// enemy in PvP.
    /// </summary>
    public static readonly Quaternion ARMY_FACING_ROTATION = Quaternion.Euler(0f, -90f, 0f);
    public static readonly Quaternion ENEMY_FACING_ROATION_PVP = Quaternion.Euler(0f, 90f, 0f);
    public static readonly Vector3 MODEL_POSITION = Vector3.zero;
    public static readonly Vector3 SHADOW_ROTATION = new Vector3(90f, 0f, 0f);
    public static readonly Vector3 SHADOW_POSITION = new Vector3(0f, 0.01f, 0f);
    public static readonly Vector3 SHADOW_SCALE = Vector3.one;
    /// <summary>
    /// A height of 0.02 places the selection 0.01 above the shadow at 0.01.
    /// </summary>
    public static readonly Vector3 SELECTION_POSITION = new Vector3(0f, 0.02f, 0f);
    public static readonly Vector3 SELECTION_SCALE = Vector3.one;
    public static readonly Vector3 TARGETMARK_POSITION = new Vector3(0f, 2.2f, 0f);
    public static readonly Vector3 TARGETMARK_SCALE = Vector3.one;

    /// <summary>
    /// Attacker 1, Defender 2, Shooter 4, Healer 8, so a set of types is their bitwise OR.
    /// </summary>
    public static int GetSkillBallTypeWithProfessionType(ProfessionType professionType)
    {
        switch (professionType)
        {
            case ProfessionType.Attacker:
                return 1;
            case ProfessionType.Defender:
                return 2;
            case ProfessionType.Shooter:
                return 4;
            case ProfessionType.Healer:
                return 8;
            // Any other profession maps to 0, which sets no bit in a combined type.
            default:
                return 0;
        }
    }

    public static string GetSkillBallIconWithSkillBallType(int skillBallType)
    {
        // For example, type 4 gives "ICON0001-4", and a combined type such as 3 gives
        // "ICON0001-3".
        return string.Format("ICON0001-{0}", skillBallType);
    }

    public static string GetSkillIconWithProfessionType(ProfessionType professionType)
    {
        // Uses the enum's numeric value, not its name, so these sprite names follow the numbers
        // the enum declares.
        return string.Format("SkillType{0}", (int)professionType);
    }

    public static string GetFontNameWithDamageType(EDamageType damageType)
    {
        // Uses the enum member's name as the file name; a value with no named member formats as
        // its number.
        return string.Format("Assets/ArtistAssets/Fonts/Battle/{0}.prefab", damageType);
    }

    public static string GetSelectionPrefabName(ProfessionType professionType)
    {
        // For example, Shooter gives the attachment path followed by "SelectionShooter.prefab".
        return string.Format("{0}Selection{1}.prefab", CHARACTER_ATTACHMENT_PREFAB_PATH, professionType);
    }

    public static string GetBonusSpriteNameWithType(bool isBossBonus)
    {
        return isBossBonus ? "BonusBoss" : "BonusNormal";
    }

    /// <summary>
    /// Marks a level's story of one trigger (and wave, 0 for none) as seen.
    /// </summary>
    public static string GetStoryBoardPlayerPrefKey(int levelId, string triggerType, int waveId)
    {
        // For example, level 101, trigger "Start" and wave 0 give "StoryBoard_101_Start_0", so
        // each distinct triple gets its own key.
        return string.Format("StoryBoard_{0}_{1}_{2}", levelId, triggerType, waveId);
    }

    public static string GetPvEBattleSpeedPlayerPrefKey()
    {
        // These keys are fixed, so one battle speed and one auto-fight setting are stored for all
        // PvE levels.
        return "PvEBattleSpeed";
    }

    public static string GetAutoFightPlayerPrefKey()
    {
        return "PvEAutoFight";
    }
}
