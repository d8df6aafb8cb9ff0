// Stand-in for the Facebook SDK's FBResult: the outcome handed to a login callback.
public class FBResult
{
	public FBResult(string error)
	{
		Error = error;
	}

	public string Error { get; private set; }
}
