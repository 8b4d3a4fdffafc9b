/*
 * Switches between three text inputs (nickname, win message and lose message) from buttons
 * identified by their GameObject names. A click shows the matching input through its Show method.
 * That method first hides all three inputs by zero scale and resets every button tagged ImoBtn to
 * white. Only then is the clicked button tinted, and this order keeps the highlight on the clicked
 * button alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImoBtns : MonoBehaviour
{
    GameObject InputFieldLoseMsg;
    GameObject InputFieldWinMsg;
    GameObject InputFieldNickName;
    /// <summary>
    /// A cyan-like highlight (0, 246, 238) at full alpha for the selected button.
    /// </summary>
    Color32 SelectedBtnColor;
    Color32 DefaultBtnColor;

    // Use this for initialization
    void Start () {
        SelectedBtnColor = new Color32(0, 246, 238, 255);
        DefaultBtnColor = new Color32(255, 255, 255, 255);
        InputFieldNickName = GameObject.FindGameObjectWithTag("InputFieldNickName");
        InputFieldWinMsg = GameObject.FindGameObjectWithTag("InputFieldWinMsg");
        InputFieldLoseMsg = GameObject.FindGameObjectWithTag("InputFieldLoseMsg");
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    public void ImoBtnClicked() {
        // Dispatch is by exact object name, so a renamed button does nothing on click.
        if(gameObject.name == "Nicknamebtn") {
            ShowNickNameMsgInput();
            transform.Find("Text").GetComponent<Text>().color = SelectedBtnColor;
        }

        if (gameObject.name == "WinImobtn") {
            ShowWinMsgInput();
            transform.Find("Imo").GetComponent<Image>().color = SelectedBtnColor;
        }

        if (gameObject.name == "LoseImobtn") {
            ShowLoseMsgInput();
            transform.Find("Imo").GetComponent<Image>().color = SelectedBtnColor;
        }
    }

    void HideAllInput() {
        // Only tagged objects with one of the three known names are recolored. The nickname button
        // tints its Text, and the other two tint their Imo image.
        for(int i = 0;i < GameObject.FindGameObjectsWithTag("ImoBtn").Length; i++) {
            if (GameObject.FindGameObjectsWithTag("ImoBtn")[i].name == "Nicknamebtn") {
                GameObject.FindGameObjectsWithTag("ImoBtn")[i].transform.Find("Text").GetComponent<Text>().color = DefaultBtnColor;
            }

            if (GameObject.FindGameObjectsWithTag("ImoBtn")[i].name == "WinImobtn") {
                GameObject.FindGameObjectsWithTag("ImoBtn")[i].transform.Find("Imo").GetComponent<Image>().color = DefaultBtnColor;
            }

            if (GameObject.FindGameObjectsWithTag("ImoBtn")[i].name == "LoseImobtn") {
                GameObject.FindGameObjectsWithTag("ImoBtn")[i].transform.Find("Imo").GetComponent<Image>().color = DefaultBtnColor;
            }
        }

        // The fields are hidden by zero scale, so they stay active and keep their contents.
        InputFieldWinMsg.transform.localScale = new Vector3(0, 0, 0);
        InputFieldLoseMsg.transform.localScale = new Vector3(0, 0, 0);
        InputFieldNickName.transform.localScale = new Vector3(0, 0, 0);
    }

    public void ShowNickNameMsgInput() {
        HideAllInput();
        InputFieldNickName.transform.localScale = new Vector3(1, 1, 1);
    }

    public void ShowWinMsgInput() {
        HideAllInput();
        InputFieldWinMsg.transform.localScale = new Vector3(1, 1, 1);
    }

    public void ShowLoseMsgInput() {
        HideAllInput();
        InputFieldLoseMsg.transform.localScale = new Vector3(1, 1, 1);
    }

}
