using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Server side list of the users who joined this planet, on the data_provider object. A record is
/// never removed: every playerInit keeps the index of its own record, so a user who leaves is only
/// marked (UserGamePlay_Id = -1) and is no longer found or ranked.
/// </summary>
public class StoreDataServerSide : MonoBehaviour
{
    public List<User> users = new List<User>();
    public User user; // the record playerInit fills before adding it to users


    // index in users of the player "S_" + UserGamePlay_Id , -1 when he is not in the list
    public int Indexinuserslist(int UserGamePlay_Id)
    {
        for (int i = users.Count - 1; i >= 0; i--)
        {
            if (users[i].UserGamePlay_Id == UserGamePlay_Id)
                return i;
        }
        return -1;
    }

    // random game play id , 9999 is kept for the server player
    public int GeneratePlayerId()
    {
        return Random.Range(1, 9999);
    }

    // game play id of the user with this account id on this planet , 0 when he is not here
    public int get_userPlayIdByGloblId(int GlobalId)
    {
        for (int i = users.Count - 1; i >= 0; i--)
        {
            if (users[i].GlobalId == GlobalId && users[i].UserGamePlay_Id > 0)
                return users[i].UserGamePlay_Id;
        }
        return 0;
    }

    // the first max users of the planet by balls , most balls first
    public IEnumerable get_users_rank(int max)
    {
        return users.Where(u => u.UserGamePlay_Id >= 0).OrderByDescending(u => u.balls).Take(max).ToList();
    }

    // how many users the ranking has
    public int get_all_users_rank_lenght()
    {
        return users.Count(u => u.UserGamePlay_Id >= 0);
    }

    // the user left the planet
    public void UserReset(int GlobalId)
    {
        foreach (User u in users)
        {
            if (u.GlobalId == GlobalId)
                u.UserGamePlay_Id = -1;
        }
    }

    public void StoreLog(string who, string where, string message)
    {
        Debug.Log("[" + who + "] " + where + " : " + message);
    }
}
