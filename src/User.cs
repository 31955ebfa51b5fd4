/*
 * Keeps four User slots filled by Initialise from gamepads, while the active-user properties and
 * FindUser return fixed values.
 */
using UnityEngine;

class User 
{
	public static int GetActiveUserId
	{
		get
		{
				return 0;
		}
	}
	
	public static User GetActiveUser
	{
		get
		{
				return null;
		}
	}

	public static User[] users = new User[4];

	public bool trophyPackRegistered;
	public GamePad gamePad;

    static public User FindUser(int userId)
    {
        return null;
    }

    static public void Initialise(GamePad[] gamePads)
    {
		// Each playerId indexes users directly, so it must be 0 to 3, and a repeated id replaces
		// the earlier user.
		for (int gamePadIndex = 0; gamePadIndex < gamePads.Length; ++gamePadIndex)
        {
            var playerId = gamePads[gamePadIndex].playerId;
            users[playerId] = new User();
            users[playerId].gamePad = gamePads[gamePadIndex];
        }
    }

    public static string Output()
    {
        string output = string.Empty;
        output += "The application is NOT running on a Sony platform!  User.Output() should not be called! ***";
        return output;
    }
}
