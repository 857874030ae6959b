namespace Ice.LibClient
{
    /// <summary>
    /// 协议常量。
    /// </summary>
    public class ProtoConst
    {
        /// <summary>
        /// 最大协议包长度(64K)。
        /// </summary>
        public const int MAX_PACKAGE_LENGTH = 64 * 1024;
    }
}
