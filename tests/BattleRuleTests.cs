/*
 * Checks two CBattleCommon rules inside a live battle reached with BattleTests.ToBattle. Each test
 * overwrites the battle stats and private fields by reflection, calls one private method
 * repeatedly and reads the field it sets. The first test checks the attack order by dex. The
 * second counts, over 400 calls at a fixed seed, how often the chosen action is not a normal
 * attack.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleRuleTests
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

	static object Field(CBattleCommon c, string name)
	{
		return typeof(CBattleCommon).GetField(name, Any).GetValue(c);
	}

	static CBattleStat Stat(float dex, int skill, float ratio)
	{
		return new CBattleStat(10, 10, dex, 100, 100, 10, 1, 0, 0, skill, 0, 0, ratio, 0, 0, 0);
	}

	[Fact]
	public void TheLivingCardsAttackInTheOrderOfTheirDex()
	{
		using (GameHost host = new GameHost())
		{
			BattleTests.ToBattle(host, "rul01");
			CBattleCommon c = Object.FindObjectOfType<CBattleCommon>();
			c.commonBattleStat.Clear();
			c.commonBattleStat[0] = Stat(5, 0, 0);
			c.commonBattleStat[1] = Stat(30, 0, 0);
			c.commonBattleStat[2] = Stat(10, 0, 0);
			c.commonBattleStat[3] = Stat(50, 0, 0);
			// Card 3 has the highest dex but 0 HP, so the expected order skips it: dex 30, 10 and
			// 5 give indices 1, 2 and 0.
			c.commonBattleStat[3].HP = 0;
			bool[] done = (bool[])Field(c, "isAttackCompletes");
			System.Array.Clear(done, 0, done.Length);
			typeof(CBattleCommon).GetField("additionalAttCnt", Any).SetValue(c, 0);

			int[] order = Enumerable.Range(0, 3).Select(i =>
			{
				typeof(CBattleCommon).GetMethod("CalculateAttackIndex", Any).Invoke(c, null);
				return (int)Field(c, "attackIndex");
			}).ToArray();
			Assert.Equal(new[] { 1, 2, 0 }, order);
		}
	}

	[Fact]
	public void AMonsterUsesItsSkillOnlyPastTheMonsterSkillChanceAndWithinItsRatio()
	{
		using (GameHost host = new GameHost())
		{
			BattleTests.ToBattle(host, "rul02");
			CBattleCommon c = Object.FindObjectOfType<CBattleCommon>();
			CMyDeckMng deck = Object.FindObjectOfType<CMyDeckMng>();
			GameHost.Until(() => deck.IsMyTurnAttack, 60f);
			deck.IsMyTurnAttack = false;
			Random.seed = 3;
			int Skills(float ratio)
			{
				c.commonBattleStat[0] = Stat(10, 21, ratio);
				typeof(CBattleCommon).GetField("attackIndex", Any).SetValue(c, 0);
				return Enumerable.Range(0, 400).Count(i =>
				{
					typeof(CBattleCommon).GetMethod("CalculateEffectTarget", Any).Invoke(c, null);
					return !(bool)Field(c, "isNormalAttack");
				});
			}

			Assert.Equal(0, Skills(0f));
			// Ratio 0 must give no skills at all. Ratio 1 must give about 400 ×
			// MONSTER_SKILL_RATIO, and half to one and a half times that is accepted to allow for
			// sampling spread.
			Assert.InRange(Skills(1f), 400 * CGlobalvariable.MONSTER_SKILL_RATIO * 0.5f, 400 * CGlobalvariable.MONSTER_SKILL_RATIO * 1.5f);
		}
	}
}
