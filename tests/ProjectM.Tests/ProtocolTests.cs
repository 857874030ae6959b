/*
 * Checks the frame codec that ProtoHelper applies with ProtoProvider.Instance. Each frame starts
 * with an 8-byte header: a 32-bit total length at offset 0 and a 32-bit message id at offset 4,
 * followed by the body. Encoded frames are fed into a MessageBlock in pieces and decoded one at a
 * time. This shows that a complete frame is consumed, that a partial one is left in the buffer,
 * and that unknown ids or impossible lengths raise ProtoException.
 */
using System;
using Ice.LibClient;
using Quaterex.ProjectM.Protocol;
using Xunit;

namespace ProjectM.Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// Copies count bytes, starting offset bytes into the segment, into a fresh array, because
        /// MessageBlock.Write takes an array and a length. This lets a test split one frame across
        /// two writes.
        /// </summary>
        static void Write(MessageBlock block, ArraySegment<byte> data, int offset, int count)
        {
            byte[] part = new byte[count];
            Array.Copy(data.Array, data.Offset + offset, part, 0, count);
            block.Write(part, count);
        }

        [Fact]
        public void FramesRoundTripThroughTheProvider()
        {
            var provider = ProtoProvider.Instance;
            var req = new LoginByAuthTokenReq { AuthToken = "1|u|u|p|Self|0|0", ClientVersion = "1.0", DeviceId = "dev" };
            var ack = new CardBattleTeamInfoAck();
            // InstanceId 1UL << 40 needs more than 32 bits, so the round trip checks the full
            // 64-bit value. The second slot has no Card, which checks that an absent nested
            // message decodes as null.
            var slot = new ProBattleSlotInfo { Index = 2, Card = new ProCardDetailInfo { Card = new ProCardInfo { InstanceId = 1UL << 40, CardId = 1013, Level = 7 } }, Grid = new ProVector2D { X = 3, Y = 1 } };
            slot.Card.Equip.Add(new ProEquipInfo { InstanceId = 9, EquipId = 2001, EnhanceLevel = 4 });
            ack.Cards.Add(slot);
            ack.Cards.Add(new ProBattleSlotInfo { Index = 5 });

            ArraySegment<byte> reqFrame = ProtoHelper.EncodeMessage(req, provider);
            ArraySegment<byte> ackFrame = ProtoHelper.EncodeMessage(ack, provider);
            Assert.Equal(MsgId.LoginByAuthTokenReq, BitConverter.ToInt32(reqFrame.Array, reqFrame.Offset + 4));
            // The length field counts the whole frame, header included.
            Assert.Equal(ackFrame.Count, BitConverter.ToInt32(ackFrame.Array, ackFrame.Offset));

            var block = new MessageBlock(ProtoConst.MAX_PACKAGE_LENGTH);
            Write(block, reqFrame, 0, reqFrame.Count);
            // The block now holds the whole request frame and all but the last 3 bytes of the ack
            // frame: one complete frame followed by a partial one.
            Write(block, ackFrame, 0, ackFrame.Count - 3);
            var req2 = Assert.IsType<LoginByAuthTokenReq>(ProtoHelper.DecodeMessage(block, provider));
            Assert.Equal(req.AuthToken, req2.AuthToken);
            Assert.Equal("1.0", req2.ClientVersion);
            Assert.Equal("dev", req2.DeviceId);

            // Half a frame: nothing is taken, the bytes stay to be read once the rest arrives.
            Assert.Null(ProtoHelper.DecodeMessage(block, provider));
            // Exactly the partial ack bytes remain, so the request was consumed and none of the
            // ack was.
            Assert.Equal(ackFrame.Count - 3, block.Length);
            Write(block, ackFrame, ackFrame.Count - 3, 3);
            var ack2 = Assert.IsType<CardBattleTeamInfoAck>(ProtoHelper.DecodeMessage(block, provider));
            // Once the last 3 bytes arrive the ack decodes and the block is empty.
            Assert.Equal(0, block.Length);
            Assert.Equal(2, ack2.Cards.Count);
            Assert.Equal(2u, ack2.Cards[0].Index);
            Assert.Equal(1UL << 40, ack2.Cards[0].Card.Card.InstanceId);
            Assert.Equal(1013, ack2.Cards[0].Card.Card.CardId);
            Assert.Equal(2001, ack2.Cards[0].Card.Equip[0].EquipId);
            Assert.Equal(4u, ack2.Cards[0].Card.Equip[0].EnhanceLevel);
            Assert.Equal(3, ack2.Cards[0].Grid.X);
            Assert.Equal(5u, ack2.Cards[1].Index);
            Assert.Null(ack2.Cards[1].Card);
        }

        [Fact]
        public void UnknownIdsAndBadLengthsAreRejected()
        {
            var provider = ProtoProvider.Instance;
            // The provider maps MonthVIPBonusAck's id to a type whose name is spelled differently,
            // while PersonRankAck's id has no type, so its lookup gives null.
            Assert.Equal(typeof(MonthVIPBounusAck), provider.GetTypeById(MsgId.MonthVIPBonusAck));
            Assert.Null(provider.GetTypeById(MsgId.PersonRankAck));

            var unknown = new MessageBlock(64);
            // An 8-byte frame that is only a header is complete, but its id has no type, so
            // decoding throws instead of returning null as it does for a partial frame.
            unknown.Write(Header(8, MsgId.PersonRankAck), 8);
            Assert.Throws<ProtoException>(() => ProtoHelper.DecodeMessage(unknown, provider));

            var badLength = new MessageBlock(64);
            // A declared total of 4 is smaller than the 8-byte header that carries it.
            badLength.Write(Header(4, MsgId.PlayerInfoReq), 8);
            Assert.Throws<ProtoException>(() => ProtoHelper.DecodeMessage(badLength, provider));
        }

        /// <summary>
        /// BitConverter writes in machine byte order, the same order the frame fields are read back
        /// with BitConverter in the round-trip test.
        /// </summary>
        static byte[] Header(int totalLength, int messageId)
        {
            byte[] header = new byte[8];
            BitConverter.GetBytes(totalLength).CopyTo(header, 0);
            BitConverter.GetBytes(messageId).CopyTo(header, 4);
            return header;
        }
    }
}
