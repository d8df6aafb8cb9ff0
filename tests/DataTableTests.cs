/*
 * Loads the data tables into a fresh scene with CResLoader and CParseTable, then checks their
 * content: the table count, the links resolved between tables, each card's grade and first enchant
 * rows, and gap-free user growth levels. A hosted login also checks the tip rotation.
 */
using UnityEngine;
using Xunit;

public class DataTableTests
{
	static void LoadTables()
	{
		Engine.Reset();
		Engine.AddSceneObject("CResLoader", typeof(CResLoader));
		Engine.AddSceneObject("CParseTable", typeof(CParseTable));
	}

	[Fact]
	public void ParseTableFillsEveryTableOnceWithTheirLinks()
	{
		LoadTables();
		// A second load must still leave one copy of each table.
		LoadTables();

		Assert.Equal(22, System.Linq.Enumerable.Count(CTables.versiones.Keys, k => k != "TipTable"));
		CUserTable start = CTables.usertables["usertable"];
		Assert.True(CTables.cardtables.ContainsKey(start.Start_Card1_id));
		CDungeonTable dungeon = CTables.dungeonTable[1];
		// The dungeon row holds the very objects of the other tables, not copies.
		Assert.Same(CTables.monsTertables[dungeon.Boss_monster_id.id], dungeon.Boss_monster_id);
		Assert.Same(CTables.dungeonFloorTable[System.Convert.ToInt32(dungeon.Floor1_id.id)], dungeon.Floor1_id);
		Assert.True(CTables.priceEtcTable.ContainsKey("Card_inventory_up"));
	}

	[Fact]
	public void EveryCardHasItsGradeAndEnchantRows()
	{
		LoadTables();
		foreach (CCardTable card in CTables.cardtables.Values)
		{
			Assert.True(CTables.cardGradTables.ContainsKey(card.grade_id));
			// The enchant screen looks the price of the next level up as (grade - 1) * 100 + enchant + 1.
			CCardInchantTable row = CTables.cardInchantTables[(card.grade_id - 1) * 100 + 1];
			Assert.Equal(card.grade_id, row.Grade_id);
			Assert.Equal(1, row.Enchant_level);
			Assert.True(CTables.skillTables.ContainsKey(card.Normal_attack));
		}
	}

	[Fact]
	public void UserGrowthRunsWithoutGapsUpToTheMaxLevel()
	{
		LoadTables();
		// Every level from 2 up to the table's count must have a row.
		for (int lv = 2; lv <= CTables.userGrowthtables.Count; lv++)
		{
			Assert.True(CTables.userGrowthtables.ContainsKey(lv));
		}
	}

	[Fact]
	public void LoginSceneShowsATipAndMovesToTheNext()
	{
		using (GameHost host = new GameHost())
		{
			host.Start();
			// A second start must not break the login scene.
			host.Start();
			CAdviceControl advice = (CAdviceControl)Object.FindObjectOfType(typeof(CAdviceControl));
			string first = advice.AdviceLabel.text;
			Assert.Contains(first, System.Linq.Enumerable.Select(CTables.tipTables.Values, t => t.Comment));
			// After 5.5 seconds the tip has changed, with no exception raised.
			Engine.Run(5.5f);
			Assert.NotEqual(first, advice.AdviceLabel.text);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
