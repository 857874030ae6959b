/*
 * Wraps a buff id with its configuration, which is loaded once at construction. It throws
 * InvalidConfIdException when the id has no config, so the other members can read ConfBufInfo
 * without a null check. It answers whether the buff modifies properties, and what value it gives a
 * property from three configured slots.
 */
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.LogicData
{
    /// <summary>
    /// Buf信息。
    /// </summary>
    public class BufInfo
    {
        /// <summary>
        /// Buf的ID。
        /// </summary>
        public int BufId = ConstDefine.BufIdInvalid;

        public BufInfo(int bufId)
        {
            BufId = bufId;

            ConfBufInfo = LogicDataHelper.ConfigDataLoader.GetBufInfo(BufId);
            if (ConfBufInfo == null)
            {
                throw new InvalidConfIdException("Invalid BufId", BufId);
            }
        }

        public bool IsPropertiesModifyBuf()
        {
            return (ConfBufInfo.BuffType == BufTemplateType.PropertiesModify
                || ConfBufInfo.BuffType == BufTemplateType.AttachBuf2TargetOnNormalAttack);
        }

        /// <summary>
        /// Slots are checked in order and the first match wins. If slots 1 and 2 name the same
        /// property, only value 1 is returned. No match gives 0.
        /// </summary>
        public int GetPropertiesById(PropertiesId propertiesId)
        {
            if (ConfBufInfo.PropertiesId1 == propertiesId)
                return ConfBufInfo.PropertiesValue1;

            if (ConfBufInfo.PropertiesId2 == propertiesId)
                return ConfBufInfo.PropertiesValue2;

            if (ConfBufInfo.PropertiesId3 == propertiesId)
                return ConfBufInfo.PropertiesValue3;

            return 0;
        }

        public ConfBufInfo ConfBufInfo { get; private set; }
    }
}
