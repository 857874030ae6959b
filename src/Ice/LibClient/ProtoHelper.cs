/*
 * Frames protobuf messages as a little block: int32 total length (8-byte header included), int32
 * message id, then the protobuf body. EncodeMessage builds a frame in a fresh 64K buffer.
 * DecodeMessage pulls at most one frame from a MessageBlock and returns null when the data is
 * still incomplete. IProtoProvider maps message ids to types in both directions.
 */
using System;
using System.IO;
using ProtoBuf.Meta;
using Ice.LibClient.Protocol;

namespace Ice.LibClient
{
    /// <summary>
    /// 协议帮助类，用于处理协议的编解码操作。
    /// </summary>
    public static class ProtoHelper
    {
        public static object DecodeMessage(MessageBlock rCache, IProtoProvider protoProvider)
        {
            /// 检查缓冲大小
            if (rCache.Length < 8)
                return null;

            // Both header reads advance the read pointer by 8 before validation, so a thrown
            // ProtoException leaves the header consumed.
            int totalLength = rCache.ReadInt32();
            int messageId = rCache.ReadInt32();

            /// 创建临时的对象
            Type messageType = protoProvider.GetTypeById(messageId);
            if (totalLength < 8 || totalLength >= ProtoConst.MAX_PACKAGE_LENGTH)
                throw new ProtoException(string.Format("Hack stream, TotalLength={0}", totalLength));
            if (messageType == null)
                throw new ProtoException(string.Format("Hack stream, MessageId={0}", messageId));

            // For example, a total length of 20 leaves a body of 12. If fewer than 12 bytes are
            // buffered, the header is rewound so a later call rereads it.
            int bodyLength = totalLength - 8;
            if (rCache.Length < bodyLength)
            {
                /// 缓冲区还不够
                rCache.ReadPtr(-8);
                return null;
            }

            var resMsg = Activator.CreateInstance(messageType);

            // GetStream advances the read pointer by the body length, so on success the whole
            // frame is consumed.
            RuntimeTypeModel.Default.Deserialize(rCache.GetStream(bodyLength), resMsg, messageType);

            return resMsg;
        }

        public static ArraySegment<byte> EncodeMessage(object vMsg, IProtoProvider protoProvider)
        {
            byte[] buffer = new byte[ProtoConst.MAX_PACKAGE_LENGTH];
            var msStream = new MemoryStream(buffer);
            var bwWriter = new BinaryWriter(msStream);
            // The zero is overwritten at offset 0 once the final length is known.
            bwWriter.Write(0); /// 占位符
            int messageId = protoProvider.GetIdByType(vMsg.GetType());
            bwWriter.Write(messageId);
            RuntimeTypeModel.Default.Serialize(msStream, vMsg);

            // Position counts the header plus the body, so an 8-byte header with a 12-byte body
            // gives 20.
            var position = (int)msStream.Position; /// 记下往后写的指针, 长度写在最前面
            bwWriter.Seek(0, SeekOrigin.Begin);
            bwWriter.Write(position);

            return new ArraySegment<byte>(buffer, 0, (int)position);
        }

    }
}
