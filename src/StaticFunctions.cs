using UnityEngine;
using UnityEngine.SceneManagement;
using System.Globalization;


/// <summary>
/// Helpers shared by the scripts: number text, percentages, and closing the open panels.
/// </summary>
public static class StaticFunctions
{

    // short number text like the store's "+5K" : 950 => "950" , 1500 => "1.5K" , 2300000 => "2.3M"
    public static string FormatNumber(double value)
    {
        double abs = System.Math.Abs(value);
        if (abs >= 1000000000)
            return (value / 1000000000).ToString("0.#", CultureInfo.InvariantCulture) + "B";
        if (abs >= 1000000)
            return (value / 1000000).ToString("0.#", CultureInfo.InvariantCulture) + "M";
        if (abs >= 1000)
            return (value / 1000).ToString("0.#", CultureInfo.InvariantCulture) + "K";
        return value.ToString("0.#", CultureInfo.InvariantCulture);
    }

    // part as a percent of all : (25 , 200) => 12.5 ; a part of nothing is 0 : (5 , 0) => 0
    public static float PercentageCalculatorFromTwoValues(float part, float all)
    {
        if (all == 0)
            return 0;
        return part / all * 100f;
    }

    // percent of value : (50 , 900) => 450
    public static float PercentageCalculatorGetPercentOf(float percent, float value)
    {
        return value * percent / 100f;
    }

    // close the stop playing menu ( opened by pause.ShowStopPlayingBtn , only in the online scene )
    public static void CloseMenu()
    {
        if (SceneManager.GetActiveScene().buildIndex != 2)
        {
            return;
        }
        GameObject.Find("Canvas/StopPlaying").transform.localScale = new Vector3(0, 0, 0);
    }

    // back button ( Escape / F11 ) : close the alert and the stop playing menu
    public static void CloseOpenedDialogs()
    {
        // not every scene has the alert canvas
        GameObject ShowAlertOb = GameObject.Find("Canvas_3/ShowAlert");
        if (ShowAlertOb != null)
        {
            ShowAlertOb.GetComponent<ShowAlert>().CloseAlert();
        }

        CloseMenu();
    }
}
