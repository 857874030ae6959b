/*
 * Holds the one static config loader that every config lookup here reads.
 */
using Quaterex.ProjectM.ConfigDataLoader;
namespace Quaterex.ProjectM.LogicData
{
    public class LogicDataHelper
    {
        /// <summary>
        /// 配置数据接口访问点
        /// </summary>
        public static IConfigDataLoader ConfigDataLoader = null;
    }
}
