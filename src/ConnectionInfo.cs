using UnityEngine;


// this script is used to define the host info 
public class ConnectionInfo : MonoBehaviour
{




    /// <summary>
    /// These fields are static, so every scene and instance shares one value.
    /// </summary>
    public static bool AutoSetupHost; // if true mean host and client in same machine server for multi player 
    public static bool RunOnLocalNetwork; // if true mean the game run all player in same network wifi  or pc  not play by interner  
    public string HostPort = "7777"; // must the same port in multiplayer controller , if not same not play game 


    public static string RootServerIp = "203.0.113.10";
    /// <summary>
    /// Keep the trailing slash: request URLs append a script name directly.
    /// </summary>
    public static string RootServerDir = "http://203.0.113.10/game/" ; // Directory at domain
    public static string CurrentServerIp = "203.0.113.10"; // defind current server you will use 


    void Awake()
    {
    }

		
}
