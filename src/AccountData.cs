/// <summary>
/// Plain property bag for one account's login flag, credentials, level, nickname, currency amounts,
/// power and card counts; it has no behavior or validation.
/// </summary>
public class AccountData  
{
	public bool IsAlreadyLogin{ get; set; }
	public string UserId{ get; set; }
	public string UserPassword{ get; set; }
	public int Level{ get; set; }
	public string Nickname{ get; set; }
	public int Gold{ get; set; }
	public int Tear{ get; set; }
	public long Power{ get; set; }
	public int CardCount{ get; set; }
	public int CardDeckCount{ get; set; }
	public string MaxGrade{ get; set; }
	public int BestCardCount{ get; set; }	
}
