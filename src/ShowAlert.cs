using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// The error alert on "Canvas_3/ShowAlert". This object stays active so GameObject.Find can reach
/// it; the alert itself is its child "Panel", shown and hidden by scale like the other panels.
/// "Panel/Title" and "Panel/Text" hold the title and the message, and the button "Panel/btn"
/// calls CloseAlert.
/// </summary>
public class ShowAlert : MonoBehaviour
{

    public void ShowErrorAlert(string title, string text)
    {
        transform.Find("Panel/Title").GetComponent<Text>().text = title;
        transform.Find("Panel/Text").GetComponent<Text>().text = text;
        transform.Find("Panel").localScale = new Vector3(1, 1, 1);
    }

    public void CloseAlert()
    {
        transform.Find("Panel").localScale = new Vector3(0, 0, 0);
    }
}
