// Stands in for the game's server: the gallery, every card, kongfu and equipment the account has ever had.
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// Ids of every card, kongfu and equipment the client was told the account has.
        /// </summary>
        public readonly SortedSet<int> CardsHad = new SortedSet<int>(), KongfuHad = new SortedSet<int>(), EquipsHad = new SortedSet<int>();
    }

    public partial class GameServer
    {
        /// <summary>
        /// Keeps the ids of a message that tells the client what it has (the initial lists and the get notices).
        /// </summary>
        void NoteHad(object msg)
        {
            Account a = Account;
            if (msg is CardsListAck) a.CardsHad.UnionWith(((CardsListAck)msg).Cards.Select(c => c.CardId));
            else if (msg is CardGetNtf) a.CardsHad.UnionWith(((CardGetNtf)msg).Cards.Select(c => c.CardId));
            else if (msg is KongfuListAck) a.KongfuHad.UnionWith(((KongfuListAck)msg).Kongfu.Select(k => k.KongfuId));
            else if (msg is KongfuGetNtf) a.KongfuHad.UnionWith(((KongfuGetNtf)msg).Kongfus.Select(k => k.KongfuId));
            else if (msg is EquipListAck) a.EquipsHad.UnionWith(((EquipListAck)msg).Equip.Select(e => e.EquipId));
            else if (msg is EquipGetNtf) a.EquipsHad.UnionWith(((EquipGetNtf)msg).Equips.Select(e => e.EquipId));
        }

        /// <summary>
        /// What the account has had, with what it has now.
        /// </summary>
        void Handle(Session s, GalleryInfoReq req)
        {
            Account a = Account;
            var ack = new GalleryInfoAck();
            ack.Cards.AddRange(a.CardsHad.Union(a.Cards.Select(c => c.CardId)).Distinct());
            ack.Kongfu.AddRange(a.KongfuHad.Union(a.Kongfus.Select(k => k.KongfuId)).Distinct());
            ack.Equips.AddRange(a.EquipsHad.Union(a.Equips.Select(e => e.EquipId)).Distinct());
            s.Send(ack);
        }
    }
}
