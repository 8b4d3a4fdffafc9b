using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Security.Cryptography;
using UnityEngine.EventSystems;



/// <summary>
/// Holds no members.
/// </summary>
public class GuestLogin : MonoBehaviour{
	
}
