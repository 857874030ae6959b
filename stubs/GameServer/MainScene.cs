// Stands in for the game's server: renaming, the login announcements, strength and energy purchases
// and the user guide's progress.
using System;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class GameServer
    {
        /// <summary>
        /// Longest name the server keeps.
        /// </summary>
        public const int NameMaxLength = 12;

        /// <summary>
        /// Results as the client reads them: -1 illegal name (empty, not letters or digits), -2 the
        /// name is taken (the account's own), -3 no rename item, -4 too long. A rename that needs
        /// the item uses one up.
        /// </summary>
        void Handle(Session s, PlayerNameChangeReq req)
        {
            Account a = Account;
            int itemId = Config.Const(ConfigableConstId.NameChangeItemId);
            int held = Held(itemId);
            int result = !Config.NameCharacterValidCheck(req.Name) ? -1
                : req.Name.Length > NameMaxLength ? -4
                : req.Name == a.Name ? -2
                : req.NeedItem && held <= 0 ? -3 : 0;
            if (result == 0)
            {
                if (req.NeedItem)
                {
                    TakeItem(s, itemId, 1);
                }
                a.Name = req.Name;
            }
            Log("rename to " + req.Name + ": " + result);
            s.Send(new PlayerNameChangeAck { Result = result, NewName = a.Name });
        }

        /// <summary>
        /// Buys StrengthSupplementNum strength and/or EnergySupplementNum energy at the price of the
        /// next purchase (ConfStrengthEnergySupplement), within the VIP level's daily purchases.
        /// Results: -1 no purchase left, -2 not enough gold.
        /// </summary>
        void Handle(Session s, StrengthEnergySupplementReq req)
        {
            Account a = Account;
            DateTime now = DateTime.Now;
            a.Recover(now, Config);
            ConfVIPPrivilege vip = Config.GetVIPPrivilege(a.VIPLevel);
            int cost = 0;
            bool left = true;
            if (req.BuyStrength)
            {
                cost += Config.GetStrengthEnergySupplement(a.StrengthSupplementCount + 1).StrengthSupplementCost;
                left &= a.StrengthSupplementCount < vip.StrengthSupplementCount;
            }
            if (req.BuyEnergy)
            {
                cost += Config.GetStrengthEnergySupplement(a.EnergySupplementCount + 1).EnergySupplementCost;
                left &= a.EnergySupplementCount < vip.EnergySupplementCount;
            }
            int result = !left ? -1 : a.GoldMoney < cost ? -2 : 0;
            if (result == 0)
            {
                a.GoldMoney -= cost;
                if (req.BuyStrength)
                {
                    a.Strength += Config.Const(ConfigableConstId.StrengthSupplementNum);
                    a.StrengthSupplementCount++;
                }
                if (req.BuyEnergy)
                {
                    a.Energy += Config.Const(ConfigableConstId.EnergySupplementNum);
                    a.EnergySupplementCount++;
                }
                a.Recover(now, Config);
                s.Send(a.MoneyNtf());
                s.Send(StrengthEnergyNtf(now));
            }
            Log("strength/energy purchase for " + cost + " gold: " + result);
            s.Send(new StrengthEnergySupplementAck { Result = result });
        }

        /// <summary>
        /// Remembers the last guide step the player reached (PlayerInfoAck.LastUserGuideId).
        /// </summary>
        void Handle(Session s, UserGuideReq req)
        {
            Account.UserGuideId = req.UserGuideId;
            s.Send(new UserGuideAck { Result = 0 });
        }

        /// <summary>
        /// The notices of the announcement screen: a welcome, the functions the player's level has
        /// yet to open and the prices of strength and energy, from the config tables.
        /// </summary>
        LoginAnnouncementAck LoginAnnouncements()
        {
            var ack = new LoginAnnouncementAck();
            ack.InfoList.Add(new LoginAnnouncementAck.ProLoginAnnouncementInfo { ID = 1, Tag = "New", Title = "Welcome",
                Content = "Welcome, " + Account.Name + "! You are at level " + Account.Level + "." });
            ack.InfoList.Add(new LoginAnnouncementAck.ProLoginAnnouncementInfo { ID = 2, Tag = "", Title = "Coming up",
                Content = string.Join("\n", Config.All<ConfMainSceneUIFunctionLevelRequirement>().Where(f => f.NeedLevel > Account.Level)
                    .Select(f => f.LowerLevelInfo)) });
            ack.InfoList.Add(new LoginAnnouncementAck.ProLoginAnnouncementInfo { ID = 3, Tag = "", Title = "Strength and energy",
                Content = string.Join("\n", Config.All<ConfStrengthEnergySupplement>().Select(p => "Purchase " + p.BuyCount
                    + ": strength " + p.StrengthSupplementCost + " gold, energy " + p.EnergySupplementCost + " gold")) });
            return ack;
        }

        /// <summary>
        /// The title bar's notice that the player has come online (ConfSystemAnnouncement 2).
        /// </summary>
        PlayerAnnouncementNtf OnlineAnnouncement()
        {
            var ntf = new PlayerAnnouncementNtf { Type = (int)AnnouncementType.GameEvent, Id = 2 };
            ntf.ExtraParam.Add(Account.Name);
            return ntf;
        }
    }
}
