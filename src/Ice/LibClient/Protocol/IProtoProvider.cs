using System;

namespace Ice.LibClient.Protocol
{
    /// <summary>
    /// 协议提供者，给出消息id与消息类型的对应关系。
    /// </summary>
    public interface IProtoProvider
    {
        /// <summary>
        /// 按消息id取消息类型，未知的id返回null。
        /// </summary>
        Type GetTypeById(int messageId);

        /// <summary>
        /// 按消息类型取消息id。
        /// </summary>
        int GetIdByType(Type messageType);
    }
}
