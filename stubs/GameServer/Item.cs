// Stands in for the game's server: using items (static and random boxes, keys, strength and energy items).
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class GameServer
    {
        /// <summary>
        /// The result of a refused item use.
        /// </summary>
        public const int ItemUseRefused = -1;

        readonly Random _random = new Random();

        /// <summary>
        /// Uses ItemNum of the item. A box (or the box a key opens) gives its contents once per use, a
        /// static box its whole list, a random box one draw by weight; strength and energy items add
        /// UseParam each. The used items, and the key or box used with them, are taken. Refused for an
        /// unknown item or one of another kind, a count of 0 or above ItemUseMaxCount, and a count above
        /// what is held of the item or of its NeedItemId.
        /// </summary>
        void Handle(Session s, ItemUseReq req)
        {
            Account a = Account;
            ConfItem item = Config.GetItemInfo(req.ItemId);
            int num = (int)Math.Min(req.ItemNum, int.MaxValue);
            ConfItem box = item != null && item.UseFunId == ItemUseFunctionType.Key ? Config.GetItemInfo(item.NeedItemId) : item;
            if (item == null || num <= 0 || num > Config.Const(ConfigableConstId.ItemUseMaxCount)
                || Held(item.ID) < num || (item.NeedItemId != 0 && Held(item.NeedItemId) < num))
            {
                s.Send(new ItemUseAck { Result = ItemUseRefused });
                return;
            }
            var drops = new List<ProDropItemInfo>();
            switch (item.UseFunId)
            {
                case ItemUseFunctionType.StaticBox:
                case ItemUseFunctionType.RandomBox:
                case ItemUseFunctionType.Key:
                    for (int i = 0; i < num; i++)
                    {
                        if (!OpenBox(box, drops))
                        {
                            s.Send(new ItemUseAck { Result = ItemUseRefused });
                            return;
                        }
                    }
                    break;
                case ItemUseFunctionType.StrengthAdd:
                    a.Strength += item.UseParam * num;
                    break;
                case ItemUseFunctionType.EnergyAdd:
                    a.Energy += item.UseParam * num;
                    break;
                default:
                    s.Send(new ItemUseAck { Result = ItemUseRefused });
                    return;
            }
            foreach (int id in item.NeedItemId != 0 ? new[] { item.ID, item.NeedItemId } : new[] { item.ID })
            {
                TakeItem(s, id, num);
            }
            if (item.UseFunId == ItemUseFunctionType.StrengthAdd || item.UseFunId == ItemUseFunctionType.EnergyAdd)
            {
                s.Send(StrengthEnergyNtf(DateTime.Now));
            }
            GiveDrops(s, drops);
            var ack = new ItemUseAck { Result = 0 };
            ack.ItemList.AddRange(drops);
            s.Send(ack);
        }

        int Held(int itemId)
        {
            int n;
            Account.Items.TryGetValue(itemId, out n);
            return n;
        }

        /// <summary>
        /// Takes num of the item and tells the client; false, and nothing taken, when fewer are held.
        /// </summary>
        bool TakeItem(Session s, int itemId, int num)
        {
            int have = Held(itemId);
            if (have < num)
            {
                return false;
            }
            if (have == num) Account.Items.Remove(itemId); else Account.Items[itemId] = have - num;
            var ntf = new ItemUpdateNtf { Type = 2 };
            ntf.ItemList.Add(new ProItemInfo { ItemId = itemId, ItemNum = (uint)num });
            s.Send(ntf);
            return true;
        }

        /// <summary>
        /// Adds one opening of the box to drops (joining drops of one type and id); false for a box
        /// without contents.
        /// </summary>
        bool OpenBox(ConfItem box, List<ProDropItemInfo> drops)
        {
            if (box == null)
            {
                return false;
            }
            if (box.UseFunId == ItemUseFunctionType.StaticBox)
            {
                ConfStaticBox conf = Config.GetStaticBoxInfo(box.UseParam);
                if (conf == null || conf.Content.Count == 0)
                {
                    return false;
                }
                foreach (StaticBoxContent c in conf.Content)
                {
                    AddDrop(drops, c.Type, c.Id, c.Num);
                }
                return true;
            }
            ConfRandomBox random = box.UseFunId == ItemUseFunctionType.RandomBox ? Config.GetRandomBoxInfo(box.UseParam) : null;
            int total = random == null ? 0 : random.Content.Sum(c => c.Weight);
            if (total <= 0)
            {
                return false;
            }
            int roll = _random.Next(total);
            RandomBoxContent got = random.Content.First(c => (roll -= c.Weight) < 0);
            AddDrop(drops, got.Type, got.Id, got.Num);
            return true;
        }

        /// <summary>
        /// Adds num of the thing to drops, to its entry when it has one.
        /// </summary>
        public static void AddDrop(List<ProDropItemInfo> drops, ItemType type, int id, uint num)
        {
            ProDropItemInfo d = drops.FirstOrDefault(x => x.Type == (int)type && x.Id == id);
            if (d == null)
            {
                drops.Add(new ProDropItemInfo { Type = (int)type, Id = id, Num = num });
            }
            else
            {
                d.Num += num;
            }
        }
    }
}
