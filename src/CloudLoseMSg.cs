/*
 * Moves this message under stage_Canvas, drifts it up and left one unit every frame, and removes
 * it thirty seconds after start.
 */
using UnityEngine;

public class CloudLoseMSg : MonoBehaviour {


    void Awake()
    {
        transform.parent = GameObject.Find("stage_Canvas/").transform;

    }

	void Start () {
        Invoke("DestroyEffect",20);

	}

    void DestroyEffect()
    {
        Destroy(this.gameObject, 10f);
        this.GetComponent<Animator>().Play("CloudLoseMsgHideanim");

    }
	
	void Update () {
        transform.position = new Vector3(transform.position.x - 1f, transform.position.y + 1f, transform.position.z);
	}
}
