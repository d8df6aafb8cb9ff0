using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DungeonTests
{
	[Fact]
	public void Debug1()
	{
		using (GameHost host = new GameHost())
		{
			host.Register("dun01", "pass1234", "Walker");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Engine.Run(1f); for (int k = 0; k < 5 && WebMediator.IsVisible(); k++) { WebMediator.PostMessage("/close"); Engine.Run(1f); }System.Console.Error.WriteLine("DBG M2 " + CLoadingCircle.Instance.IsShowCircle());Player.Session.Send("CButtonLoad", "OnDungeunClick");System.Console.Error.WriteLine("DBG M3 " + CLoadingCircle.Instance.IsShowCircle()+Application.loadedLevelName);
			GameHost.Until(() => Application.loadedLevelName == "DungeonListScene");
			Engine.Run(1f);
			System.Console.Error.WriteLine("DBG A " + CLoadingCircle.Instance.IsShowCircle());
			Player.Session.Send("N_4999_N", "DungeonClick");System.Console.Error.WriteLine("DBG B " + CLoadingCircle.Instance.IsShowCircle());
			Player.Session.Click("BtnConfirm");
			Engine.Run(1f);
			System.Console.Error.WriteLine("DBG C " + CLoadingCircle.Instance.IsShowCircle());Player.Session.Click("M_1_1");
			Player.Session.Click("M_2_2");
			host.Server.DungeonRandom = new System.Random(6690);
			Player.Session.Send("CSelectCard", "OnClickDungeonStart");
			for (int i = 0; i < 30; i++) { Engine.Frame(); System.Console.Error.WriteLine("DBG f" + i + " " + CSendPacket.Instance.IsNetProcess + " " + CLoadingCircle.Instance.IsShowCircle() + " " + CSelectCard.isServerConnect); }
			Engine.Run(3f);
			System.Console.Error.WriteLine("DBG types " + string.Join(",", CDungeonProcessData.Instance.DungeonProcessList));
			for (int t = 0; t < 80; t++) { Engine.Run(1f); System.Console.Error.WriteLine("DBG t" + t + " " + Application.loadedLevelName + " idx " + CProgressDungeon.ObjectIdx + " start " + CProgressDungeon.Player_Start + " pop " + CProgressDungeon.isPopupCeck + " creating " + CProgressDungeon.ObjectCreating + " floor " + CDungeonProcessData.Instance.currFloor + " boss " + CDungeonProcessData.Instance.DungeonBossCheck + " circle " + CLoadingCircle.Instance.IsShowCircle() + " popup " + CImagePopup.isVisible + " gold " + CDungeonProcessData.Instance.DungeonRewardGold + " star " + CDungeonProcessData.Instance.DungeonRewardStar + " cards " + CDungeonProcessData.Instance.DungeonRewardCard.Count + " sel " + CSelectCard.instance.isVisible + " floorid " + CUserData.Instance.dungeonSelectFloor); }
			foreach (System.Exception e in Engine.Exceptions) System.Console.Error.WriteLine("DBG EX " + e.GetType().Name + " " + e.StackTrace.Split('\n')[0]);
System.Console.Error.WriteLine("DBG " + CSelectCard.isServerConnect + " circle " + CLoadingCircle.Instance.IsShowCircle() + " popup " + CImagePopup.isVisible + " " + CImagePopup.LabelPopupMsg.text + " run " + (host.Server.Store.Find("dun01").Dungeon != null) + " sel " + string.Join(",", CUserData.Instance.SelectCardPosition)+ " lvl " + Application.loadedLevelName);
		}
	}
}
