using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Networking;


public class rank_panel : MonoBehaviour
{
    public StoreDataServerSide store_data_cs;
    IEnumerable rank_values;

    public int show_rank_max = 10;

    int old_ball_value;
    int all_players;
    bool is_player_intopranklinst = false;

    public int my_player_id;
    int[] TopRankIds;
    public int[] DuplicateRankPos;

    public GameObject top_players_Panel;
    GameObject rnk_my; //reference to pl rank

    bool RankPanelAnim;

    GameObject TopRankEffect;
    Animator TopRankEffectAnimator;
    bool TopRankEffectAnimatorAlreadyDone = false;

    void Awake()
    {
        show_rank_max = 5;
        // Lookups run in Awake so rnk_my, the panel and the data store exist before Start sizes
        // the arrays.
        rnk_my = GameObject.Find("Canvas/rank_panel/rnk_my");
        top_players_Panel = GameObject.Find("Canvas/rank_panel/top_players_Panel");
        store_data_cs = GameObject.Find("data_provider").GetComponent<StoreDataServerSide>();
    }
    void Start()
    {
        TopRankEffect = GameObject.Find("Canvas/rank_panel/TopRankEffect");
        TopRankEffectAnimator = TopRankEffect.GetComponent<Animator>();
        // One extra slot because index 0 holds the total player count, leaving show_rank_max
        // entries from index 1.
        TopRankIds = new int[show_rank_max + 1];
        DuplicateRankPos = new int[show_rank_max];

        if (NetworkClient.active)
        {
            NetworkManager.singleton.client.RegisterHandler(MyMsgType_own.Mtype, OnMsg_receiveIDSserver);
        }
        if (NetworkServer.active)
        {
            InvokeRepeating("PrepareAandSend_Toprankmsg_ToClients", 2f, 3f);
        }


    }

    public void PrepareAandSend_Toprankmsg_ToClients()
    {
        rank_values = store_data_cs.get_users_rank(show_rank_max);
        all_players = store_data_cs.get_all_users_rank_lenght();
        //SERVER SIDE
        NETMsgTopRankIds netMsg = new NETMsgTopRankIds();
        netMsg.MsgTopRankIds = new int[show_rank_max + 1];
        netMsg.MsgTopRanknames = new string[show_rank_max + 1];
        netMsg.MsgTopRankballs = new int[show_rank_max + 1];
        // The id array is replaced by the component's TopRankIds field, so that field is written
        // on each send. It is cleared first, so the id of a user who left does not stay listed.
        System.Array.Clear(TopRankIds, 0, TopRankIds.Length);
        netMsg.MsgTopRankIds = TopRankIds;
        netMsg.MsgTopRankIds[0] = all_players;

        // Users with a negative id are skipped, leaving their slots at the default values;
        // clients skip ids of zero or below.
        for (int k = 0; k < rank_values.OfType<User>().LongCount(); k++)
        {
            if (rank_values.OfType<User>().ElementAt(k).UserGamePlay_Id < 0)
            {
                continue;
            }
            netMsg.MsgTopRankIds[k + 1] = rank_values.OfType<User>().ElementAt(k).UserGamePlay_Id;
            netMsg.MsgTopRanknames[k + 1] = rank_values.OfType<User>().ElementAt(k).name;
            netMsg.MsgTopRankballs[k + 1] = rank_values.OfType<User>().ElementAt(k).balls;
        }

        NetworkServer.SendToAll(MyMsgType_own.Mtype, netMsg);
    }

    public void OnMsg_receiveIDSserver(NetworkMessage netMsg)
    {

        NETMsgTopRankIds rankmsg = netMsg.ReadMessage<NETMsgTopRankIds>();


        // Starts at -1 so the first listed entry is never treated as a tie.
        old_ball_value = -1;
        // Set again below when the local player is found in any score group of this list.
        is_player_intopranklinst = false;
        int DuplicateRankPos_index = 1;
        int rank_Pos = 1;

        top_players_Panel.transform.Find("rnk_all_players_back").GetComponent<Text>().text = "" + rankmsg.MsgTopRankIds[0];



        int how_many_extra_players_in_toprank = 0;


        for (int i = 1; i < rankmsg.MsgTopRankIds.Length; i++)
        {
            // Empty or unused slots carry id 0 and are skipped without advancing the rank.
            if (rankmsg.MsgTopRankIds[i] <= 0)
            {
                continue;
            }

            // Equal to the previous score means a tie; the name is replaced by a group count, e.g.
            // a third equal score shows "( 3players )", or "( you* and 2 other`s )" when the local
            // player is in the group, so the shared row stays his.
            if (old_ball_value == rankmsg.MsgTopRankballs[i])
            {
                DuplicateRankPos_index++;

                Debug.Log("Duplicate found " + DuplicateRankPos_index + " rank_Pos=" + rank_Pos);


                rankmsg.MsgTopRanknames[i] = "( " + DuplicateRankPos_index + "players )";


                if (my_player_id == rankmsg.MsgTopRankIds[i] || my_player_id == rankmsg.MsgTopRankIds[i - 1] || rankmsg.MsgTopRanknames[i - 1].Contains("you*"))
                {
                    Debug.Log("DuplicateRankPos_index = " + DuplicateRankPos_index);

                    rankmsg.MsgTopRanknames[i] = "( you* and " + (DuplicateRankPos_index - 1) + " other`s )";
                }


            }
            else
            {
                DuplicateRankPos_index = 1;
            }

            if (rankmsg.MsgTopRankIds[i] == my_player_id)
            {
                is_player_intopranklinst = true;
            }


            // Matches either the local id or a tie label that named the local player.
            if (rankmsg.MsgTopRanknames[i].Contains("you*") || rankmsg.MsgTopRankIds[i] == my_player_id)
            {
                rnk_my.transform.Find("rnk_pname").GetComponent<Text>().text = "" + rank_Pos;

                if (rank_Pos == 1)
                {
                    // Plays the first-place effect once per arrival at rank 1; leaving rank 1
                    // re-arms it.
                    if (!TopRankEffectAnimatorAlreadyDone)
                    {
                        TopRankEffectAnimator.SetBool("Anim", true);
                        // Resets the animator flag after two seconds so the effect can play again.
                        Invoke("TopRankEffect_AnimDisble", 2f);
                        TopRankEffectAnimatorAlreadyDone = true;
                    }
                }
                else
                {
                    //switch to another game object disable toprank animation
                    TopRankEffectAnimatorAlreadyDone = false;

                }

                top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pos").GetComponent<Text>().color = Color.yellow;
                top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pname").GetComponent<Text>().color = Color.yellow;
                top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pball").GetComponent<Text>().color = Color.yellow;
            }
            else
            {
                top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pos").GetComponent<Text>().color = Color.white;
                top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pname").GetComponent<Text>().color = Color.white;
                top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pball").GetComponent<Text>().color = Color.white;
            }
            how_many_extra_players_in_toprank++;

            //find children gamobjects rank_show*i
            top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pos").GetComponent<Text>().text = "" + rank_Pos;
            top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pname").GetComponent<Text>().text = rankmsg.MsgTopRanknames[i];
            top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pball").GetComponent<Text>().text = "" + StaticFunctions.FormatNumber(rankmsg.MsgTopRankballs[i]);


            // Rank advances only when the next score differs, so tied players share one row and
            // position. With scores 90, 90, 70 the rows are rank 1 twice, then rank 2. An empty
            // next slot ends the list, so rank_Pos is then the first unused row.
            if (i + 1 <= rankmsg.MsgTopRankballs.Length - 1)
            {
                if (rankmsg.MsgTopRankballs[i] != rankmsg.MsgTopRankballs[i + 1] || rankmsg.MsgTopRankIds[i + 1] <= 0)
                {
                    rank_Pos++;
                }

            }
            else
                rank_Pos++;

            old_ball_value = rankmsg.MsgTopRankballs[i];

        }//for

        // Rows still showing players of a longer list are emptied.
        for (; rank_Pos <= show_rank_max; rank_Pos++)
        {
            top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pos").GetComponent<Text>().text = "";
            top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pname").GetComponent<Text>().text = "";
            top_players_Panel.transform.Find("rnk_" + rank_Pos + "/rnk_pball").GetComponent<Text>().text = "";
        }

        if (how_many_extra_players_in_toprank < 0)
        {
            how_many_extra_players_in_toprank = 0;
        }

        //MY RANK RELATED OPERATIONS
        int all_rank_ptr = rankmsg.MsgTopRankIds[0] - how_many_extra_players_in_toprank;

        top_players_Panel.transform.Find("rnk_all/rnk_pos").GetComponent<Text>().text = "";
        top_players_Panel.transform.Find("rnk_all/rnk_pname").GetComponent<Text>().text = "";

        top_players_Panel.transform.Find("rnk_all/rnk_pos").GetComponent<Text>().color = Color.white;
        top_players_Panel.transform.Find("rnk_all/rnk_pname").GetComponent<Text>().color = Color.white;

        if (!is_player_intopranklinst)
        {

            // Excludes the local player from the count of others, clamped at zero.
            int real_number_of_other_players = all_rank_ptr - 1;
            if (real_number_of_other_players < 0)
            {
                real_number_of_other_players = 0;
            }
            if (how_many_extra_players_in_toprank > 0)
            {

                top_players_Panel.transform.Find("rnk_all/rnk_pos").GetComponent<Text>().text = "+" + how_many_extra_players_in_toprank;
                top_players_Panel.transform.Find("rnk_all/rnk_pname").GetComponent<Text>().text = "you* and " + real_number_of_other_players + " other`s ";

                top_players_Panel.transform.Find("rnk_all/rnk_pos").GetComponent<Text>().color = Color.yellow;
                top_players_Panel.transform.Find("rnk_all/rnk_pname").GetComponent<Text>().color = Color.yellow;

            }
        }
        else
        {

            // Shows the remaining player count only when more than one player is outside the list.
            if (all_rank_ptr > 1)
            {

                //in case of you and duplicate players found
                top_players_Panel.transform.Find("rnk_all/rnk_pos").GetComponent<Text>().text = "+" + how_many_extra_players_in_toprank;
                top_players_Panel.transform.Find("rnk_all/rnk_pname").GetComponent<Text>().text = "" + (all_rank_ptr) + " players";
            }
        }
    }

    /// <summary>
    /// Name is referenced by string in Invoke, so renaming it silently stops the reset.
    /// </summary>
    void TopRankEffect_AnimDisble()
    {
        TopRankEffectAnimator.SetBool("Anim", false);
    }


}
