/*
 * Loads the config from the repository folder located through CallerFilePath, then checks card
 * stats at a level and after evolution, and the lookup behaviour for missing ids and strings. Each
 * test that builds a CardInfo or an EquipInfo first sets the static
 * LogicDataHelper.ConfigDataLoader.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ConfigDataLoader;
using Quaterex.ProjectM.LogicData;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// Loads the shipped config data through the loader and checks rules that rest on it.
    /// </summary>
    public class ConfigTests
    {
        private static ClientConfigDataLoader LoadShipped([CallerFilePath] string testFile = "")
        {
            var loader = new ClientConfigDataLoader();
            loader.Load(Path.Combine(Path.GetDirectoryName(testFile), "../../src/Assets/StreamingAssets/ConfigData"));
            return loader;
        }

        [Fact]
        public void CardPropertiesAtALevelComeFromTheTables()
        {
            var loader = LoadShipped();
            LogicDataHelper.ConfigDataLoader = loader;
            // Level 11 means ten growth steps above the initial values, which is why both expected
            // values multiply the grows by 10.
            var card = new CardInfo(1001) { Level = 11 };
            card.InitializeWithInstanceData();

            ConfCardInfo conf = loader.GetCardInfo(1001);
            ConfPropertiesGrowsTemplate grows = loader.GetPropertiesGrowsTemplate(conf.PropertiesGrowsTemplateId);
            int attack = conf.InitPropertiesAttack + grows.PropertiesAttackGrows * 10;
            Assert.Equal(conf.InitPropertiesHP + grows.PropertiesHPGrows * 10, card.HPMaxUnbuffered);
            Assert.Equal(attack, card.Attack);

            // Evolution 1 opens the first passive skill, whose buf multiplies attack.
            card.EvolutionLevel = 1;
            // The buf is taken from the first passive skill's first buf id.
            ConfBufInfo buf = loader.GetBufInfo(loader.GetPassiveSkillInfo(conf.PassiveSkillIds[0]).BufIdList[0]);
            Assert.Equal(PropertiesId.AttackMulti, buf.PropertiesId1);
            // The expected attack is the level attack passed through CalcAttackFinal with the
            // buf's multiplier and zeros for the other terms.
            Assert.Equal(Formula.CalcAttackFinal(attack, 0, buf.PropertiesValue1, 0), card.Attack);
            Assert.True(card.Attack > attack);
        }

        [Fact]
        public void MissingIdsGiveNullAndStringsFallBack()
        {
            var loader = LoadShipped();
            Assert.Null(loader.GetCardInfo(999999));
            Assert.Null(loader.GetItemInfo(999999));
            // The loader is set inside the lambda so the throw comes from the EquipInfo
            // constructor.
            Assert.Throws<InvalidConfIdException>(() => { LogicDataHelper.ConfigDataLoader = loader; new EquipInfo(1, 999999, 0); });
            // A key that is found returns its table text and ignores the fallback. A missing key
            // returns the fallback, which is empty when none is given.
            Assert.Equal("Daily Tasks", loader.GetStringTableInfo("DailyTaskListUI_DailyTask", "x").Value);
            Assert.Equal("fallback", loader.GetStringTableInfo("NoSuchText", "fallback").Value);
            Assert.Equal(string.Empty, loader.GetStringTableInfo("NoSuchText").Value);
        }
    }
}
