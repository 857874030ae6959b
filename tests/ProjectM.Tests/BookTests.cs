/*
 * Reads the card gallery through the game's PlayerContext, checks it against the session server's
 * account, then opens the game's BookUITask and checks its tiles. The second test signs in for a
 * card, sells every copy of another card and checks that the gallery keeps both. The tests are in
 * the "Engine" xUnit collection, so they do not run in parallel with other classes in that
 * collection.
 */
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Tasks;
using UnityEngine;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// The book: the gallery from the server stand-in, shown by the game's BookUITask.
    /// </summary>
    [Collection("Engine")]
    public class BookTests
    {
        /// <summary>
        /// Gives Ask a step that subscribes to the gallery ack event and a step that sends the
        /// request, and returns the ack.
        /// </summary>
        static GalleryInfoAck Gallery(Client c)
        {
            return c.Ask<GalleryInfoAck>(h => c.Pc.EventOnGalleryInfoAck += h, () => c.Pc.OnGalleryInfoReq());
        }

        [Fact]
        public void TheBookShowsTheCardsEverHadAsGotAndTheOthersLocked()
        {
            using (var c = new Client())
            {
                GalleryInfoAck gallery = Gallery(c);
                // The gallery must hold each card id the account owns, once, in any order.
                Assert.Equal(c.Server.Account.Cards.Select(x => x.CardId).Distinct().OrderBy(x => x), gallery.Cards.OrderBy(x => x));
                Assert.DoesNotContain(601, gallery.Cards);

                BookUITask task = UITaskManager.Instance.StartUITask<BookUITask>(typeof(BookUITask).Name, t => t.SetupForStartForOldUIState(gallery.Cards, gallery.Kongfu, gallery.Equips));
                BookUIController book = null;
                // The lambda also captures the controller into book. Polling continues until the
                // controller exists and its grid has at least two children, up to the limit of
                // 100.
                Client.RunUntil(() => (book = Object.FindObjectOfType<BookUIController>()) != null && book.ItemGrid.transform.childCount >= 2, 100);
                try
                {
                    // Passing false leaves out inactive tiles.
                    BookItemUIController[] tiles = book.ItemGrid.GetComponentsInChildren<BookItemUIController>(false);
                    // The test expects the grid to hold the first 18 entries of AllCardInfoList,
                    // in that order.
                    Assert.Equal(c.Pc.AllCardInfoList.Take(18).Select(x => x.CardId), tiles.Select(t => t.ItemId));
                    foreach (BookItemUIController tile in tiles)
                    {
                        // The lock background shows exactly for ids missing from the gallery, and
                        // the name label shows exactly for ids present.
                        Assert.Equal(!gallery.Cards.Contains(tile.ItemId), tile.LockBG.activeSelf);
                        Assert.Equal(gallery.Cards.Contains(tile.ItemId), tile.IconNameLabel.gameObject.activeSelf);
                    }
                    // The label reads got/total; for example, 12 gallery cards out of 40 known
                    // cards reads "12/40".
                    Assert.Equal(gallery.Cards.Count + "/" + c.Pc.AllCardInfoList.Count, book.ItemNumLabel.text);
                }
                finally
                {
                    // The task is stopped in finally so that a failed assert does not leave the
                    // book UI open for the next Engine test.
                    task.Stop();
                }
            }
        }

        [Fact]
        public void ACardGotStaysInTheGalleryAfterItIsSold()
        {
            // Six days signed with the last one yesterday, so the next sign-in pays day 7.
            using (var c = new Client(a => { a.SignInDays = 6; a.LastSignIn = System.DateTime.Now.AddDays(-1); }))
            {
                ConfSignInInfo day7 = c.Server.Config.GetSignInInfo(7);
                int card = day7.Content.Single(x => x.Type == ItemType.Card).Id;
                Assert.Equal(0, c.Ask<PlayerSignInRewardAck>(h => c.Pc.EventOnPlayerSignInRewardAck += h, () => c.Pc.OnSignInRewardReq()).Result);
                Assert.Contains(card, Gallery(c).Cards);
                // The first one-star card in config is sold; every owned copy goes in one request.
                int sold = c.Server.Config.All<ConfCardInfo>().First(x => x.Star == 1).CardId;
                var copies = c.Server.Account.Cards.Where(x => x.CardId == sold).Select(x => x.InstanceId).ToList();
                c.Ask<CardSellAck>(h => c.Pc.EventOnCardSellAck += h, () => c.Pc.OnCardSell(copies));
                Assert.DoesNotContain(c.Server.Account.Cards, x => x.CardId == sold);

                Assert.Contains(sold, Gallery(c).Cards);
            }
        }
    }
}
