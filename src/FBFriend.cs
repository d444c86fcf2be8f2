/// <summary>
/// A Facebook friend of the player.
/// </summary>
public class FBFriend
{
	public string ID;
}
