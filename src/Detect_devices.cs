using UnityEngine;

public class Detect_devices : MonoBehaviour {

    // best resolution for mobile  ::: 

    //   Latest HD only devices:    720 X 1280
    //   Latest hd & full HD devices: 480 X 800
    //   Full HD only devices  : 720 X 1080
    //   QVGA devices    : 240 X 320 
    //   IPhone 1, 2 & 3G    : 320 X 480 
    //   IPhone 4    : 640 X 960 
    //   iPad    :768 X 1024 


    //   SD = 480 , 320 , 240               :: 
    //   HD = 800 , 720                     :: 
    //   Full_HD = 1080                     :: 


    int Screen_width;
    int Screen_height;
    public string ResolutionType;



    //sptite using to support all devices :::

    //SD = 800x480, 854x480, 640x360
    //HD = 1280x720 (most common), 1280x800(tablet), 1366x768, 1440x900
    //FULLHD = 1920x1080
    //Ultra High Definition (UHD) = 3840x2160



    public string is_this_device_HD()
    {
        // Both fields are refreshed on every call; ResolutionType keeps the last result.
        Screen_width = Screen.width;
        Screen_height = Screen.height;


        // Only the height is tested, so orientation matters: 1920x1080 landscape gives "Hd", the
        // same screen in portrait (height 1920) gives "Uhd".
        if (Screen_height < 720){
            ResolutionType = "Sd";

        } // check if SD or less 
        else if (Screen_height  >= 720 && Screen_height  < 1152){
            ResolutionType = "Hd";

        } // check if hd 
        else if (Screen_height  >= 1152)
        {
            ResolutionType = "Uhd";
        } // Ultra High Definition (UHD) = 3840x2160
        else
        {
            ResolutionType = "Sd";
        }// not define any resolution 
        
        return ResolutionType;
    }
}
