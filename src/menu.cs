/*
 * Animates the top-players panel between hidden and full size by scaling it every frame. Awake
 * collapses the panel to scale 0 in state "min". show_rank_list_menu switches the state depending
 * on which bound the scale has reached. Update then moves t_p_list_scale toward that bound at
 * t_p_list_scaleSpeed per second and deactivates the panel at the minimum.
 */
using UnityEngine;


public class menu : MonoBehaviour
{



    // rank panel ;
    GameObject top_players_list_Panel;
    public float t_p_list_scale;
    public float t_p_list_minScale;
    public float t_p_list_maxScale = 1f;

    public float t_p_list_scaleSpeed = 4.5f;
    /// <summary>
    /// State string: "max" grows the panel, "min" shrinks it, and any other value leaves it still.
    /// </summary>
    string scale_rank_list = string.Empty;


    //rank panel 





    // continue panel ;
    private Vector3 velocity = Vector3.zero;
    public float rankbtnt_maxScale = 1f;
    float posX;
    float posY;
    Vector3 destination;





    void Awake()
    {
        top_players_list_Panel = GameObject.Find("top_players_list_Panel");
        top_players_list_Panel.transform.localScale = new Vector3(0, 0, 0);
        scale_rank_list = "min";

    }





    void Start()
    {


    }


    public void show_rank_list_menu()
    {


        // At full size a call closes the panel, and at or below the minimum it opens the panel.
        // Between the bounds, for example at 0.5 with bounds 0 and 1, the call changes nothing.
        if (t_p_list_scale >= t_p_list_maxScale)
        {
            scale_rank_list = "min";
        }


        if (t_p_list_scale <= t_p_list_minScale)
        {
            top_players_list_Panel.SetActive(true);
            scale_rank_list = "max";
        }
    }




    void Update()
    {


        if (scale_rank_list == "max")
        {
            // With speed 4.5 and bounds 0 and 1, opening takes about 0.22 seconds.
            t_p_list_scale += (t_p_list_scaleSpeed * Time.deltaTime);
            if (t_p_list_scale > t_p_list_maxScale)
            {
                t_p_list_scale = t_p_list_maxScale;
            }

            top_players_list_Panel.transform.localScale = new Vector3(t_p_list_scale, t_p_list_scale, t_p_list_scale);
        }



        if (scale_rank_list == "min")
        {
            t_p_list_scale -= (t_p_list_scaleSpeed * Time.deltaTime);
            // Once the scale passes the minimum it is clamped and the panel is deactivated; the
            // clamped scale is not written to the transform.
            if (t_p_list_scale < t_p_list_minScale)
            {
                t_p_list_scale = t_p_list_minScale;
                top_players_list_Panel.SetActive(false);
            }
            else { top_players_list_Panel.transform.localScale = new Vector3(t_p_list_scale, t_p_list_scale, t_p_list_scale); }

        }

    }



}
