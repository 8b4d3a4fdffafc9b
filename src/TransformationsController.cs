/*
 * Gates a player's request to switch into one of four super forms and forwards it to the server
 * through that player's spawning component. Each UseS method checks, in order, the shared cooldown
 * flag, its own CanUseSuper flag, a positive MyPlayerId and the spawning component's can_attack.
 * When all pass, it closes the cooldown, schedules CanSwitchActive to reopen it after
 * CanSwitchActiveAfter seconds, and sends the super number with the player id.
 */
using UnityEngine;

public class TransformationsController : MonoBehaviour
{
    public int MyPlayerId;

    public bool CanUseSuper_1;
    public bool CanUseSuper_2;
    public bool CanUseSuper_3;
    public bool CanUseSuper_4;

    private spawning spawning_CS;

    /// <summary>
    /// One cooldown is shared by all four supers, so using S1 also blocks S2 to S4 until it
    /// reopens.
    /// </summary>
    bool CanSwitch;
    float CanSwitchActiveAfter;
    // Use this for initialization
    void Start()
    {
        CanSwitchActiveAfter = 0.5f;
        CanSwitch = true;
    }
    /// <summary>
    /// This is reached only through Invoke by its string name, so renaming it would stop the
    /// cooldown from ever reopening.
    /// </summary>
    void CanSwitchActive()
    {
        CanSwitch = true;
    }
    public void UseS1()
    {
        if (!CanSwitch) return;
        if (!CanUseSuper_1) return;
        if (MyPlayerId < 1) return;
        // The player object is looked up by name on each call; for example, id 3 finds "S_3".
        spawning_CS = GameObject.Find("S_" + MyPlayerId).GetComponent<spawning>();
        if (!spawning_CS.can_attack) return;
        CanSwitch = false;
        Invoke("CanSwitchActive", CanSwitchActiveAfter);
        spawning_CS.CallCmd_AskServerSwichToSuper(1, MyPlayerId);
    }

    public void UseS2()
    {
        if (!CanSwitch) return;
        if (!CanUseSuper_2 || MyPlayerId < 1) { Debug.Log("return CanUseSuper_2 is false"); return; }
        spawning_CS = GameObject.Find("S_" + MyPlayerId).GetComponent<spawning>();
        if (!spawning_CS.can_attack) return;
        CanSwitch = false;
        Invoke("CanSwitchActive", CanSwitchActiveAfter);
        spawning_CS.CallCmd_AskServerSwichToSuper(2, MyPlayerId);
    }

    public void UseS3()
    {
        if (!CanSwitch) return;
        if (!CanUseSuper_3) return;
        if (MyPlayerId < 1) return;
        spawning_CS = GameObject.Find("S_" + MyPlayerId).GetComponent<spawning>();
        if (!spawning_CS.can_attack) return;
        CanSwitch = false;
        Invoke("CanSwitchActive", CanSwitchActiveAfter);
        spawning_CS.CallCmd_AskServerSwichToSuper(3, MyPlayerId);
    }

    public void UseS4()
    {
        if (!CanSwitch) return;
        if (!CanUseSuper_4) return;
        if (MyPlayerId < 1) return;
        spawning_CS = GameObject.Find("S_" + MyPlayerId).GetComponent<spawning>();
        if (!spawning_CS.can_attack) return;
        CanSwitch = false;
        Invoke("CanSwitchActive", CanSwitchActiveAfter);
        spawning_CS.CallCmd_AskServerSwichToSuper(4, MyPlayerId);
    }
}
