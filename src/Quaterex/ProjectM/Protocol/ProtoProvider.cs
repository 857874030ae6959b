using System;
using System.Collections.Generic;
using System.Reflection;
using Ice.LibClient;
using Ice.LibClient.Protocol;

namespace Quaterex.ProjectM.Protocol
{
    /// <summary>
    /// The id table of the project's messages, built from MsgId: every constant names its message
    /// class in this namespace, except the two ids whose class is spelt differently. The client
    /// and the server stand-in share it.
    /// </summary>
    public class ProtoProvider : IProtoProvider
    {
        public static readonly ProtoProvider Instance = new ProtoProvider();

        private readonly Dictionary<int, Type> _typeById = new Dictionary<int, Type>();
        private readonly Dictionary<Type, int> _idByType = new Dictionary<Type, int>();

        public ProtoProvider()
        {
            foreach (FieldInfo field in typeof(MsgId).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                Type type = typeof(MsgId).Assembly.GetType(typeof(MsgId).Namespace + "." + field.Name);
                if (type != null)
                    Add((int)field.GetValue(null), type);
            }
            Add(MsgId.MonthVIPBonusAck, typeof(MonthVIPBounusAck));
            Add(MsgId.TimeRewardNumberAck, typeof(TimeRewardNumberNtf));
        }

        private void Add(int messageId, Type messageType)
        {
            _typeById.Add(messageId, messageType);
            _idByType.Add(messageType, messageId);
        }

        /// <summary>
        /// Null for an id without a message class, so that ProtoHelper rejects the frame.
        /// </summary>
        public Type GetTypeById(int messageId)
        {
            Type messageType;
            return _typeById.TryGetValue(messageId, out messageType) ? messageType : null;
        }

        /// <summary>
        /// Throws ProtoException for a type that is not a message, so nothing is sent under a wrong id.
        /// </summary>
        public int GetIdByType(Type messageType)
        {
            int messageId;
            if (!_idByType.TryGetValue(messageType, out messageId))
                throw new ProtoException(string.Format("Unknown message type {0}", messageType));
            return messageId;
        }
    }
}
