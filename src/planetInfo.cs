using UnityEngine;

/// <summary>
/// Holds no state or behaviour yet; Start and Update are empty.
/// </summary>
public class planetInfo : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
