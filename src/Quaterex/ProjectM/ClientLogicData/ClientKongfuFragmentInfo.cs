/*
 * Builds the client view of one kongfu's fragments from the server data, keeping one entry per
 * piece index. The config is read once, and the counts compare pieces held with the number the
 * config requires.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //功法的一块碎片
    public class KongfuFragment
    {
        public KongfuFragment(short index, int num)
        {
            Index = index;
            Num = num;
        }

        /// <summary>
        /// 0-based piece position.
        /// </summary>
        public short Index { get; private set; }
        public int Num { get; set; }
    }

    //客户端功法碎片信息
    public class ClientKongfuFragmentInfo
    {
        public ClientKongfuFragmentInfo(ProKongfuFragmentInfo proInfo)
        {
            KongfuId = proInfo.KongfuId;
            ConfKongfuInfo = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(proInfo.KongfuId);
            foreach (var fragment in proInfo.Fragment)
            {
                // The server index is narrowed to short here.
                Fragment.Add(new KongfuFragment((short)fragment.Index, fragment.Num));
            }
        }

        public ConfKongfu ConfKongfuInfo { get; private set; }

        public int KongfuId { get; private set; }

        public List<KongfuFragment> Fragment = new List<KongfuFragment>();

        /// <summary>
        /// Number of different pieces held; combining needs every piece.
        /// </summary>
        public int CurrCount
        {
            // Pieces with Num 0 don't count, and duplicates add nothing. For example, Nums [2, 0,
            // 1] give 2.
            get { return Fragment.FindAll(f => f.Num > 0).Count; }
        }
        /// <summary>
        /// Read from the config each time, to be compared with CurrCount.
        /// </summary>
        public int CombineCount { get { return ConfKongfuInfo.FragmentCount; } }

        public int Star { get { return ConfKongfuInfo.Star; } }
        public int SubStar { get { return ConfKongfuInfo.SubStar; } }
    }
}
