/*
 * Provides button handlers. Two of them find the scene object named "FBManager" and call its
 * GS.FBManager setup methods. FindGameObjects turns on every child of "Canvas" named "loading".
 */
using UnityEngine;

public class InitFB : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void changeAndInitFB()
    {
        GameObject GOFBManager = GameObject.Find("FBManager");
        GOFBManager.GetComponent<GS.FBManager>().InitFBAR();
    }
    public void changeAndInitFBFriendsList()
    {
        GameObject GOFBManager = GameObject.Find("FBManager");
        GOFBManager.GetComponent<GS.FBManager>().InitFBARFriendsList();
    }

    public void FindGameObjects()
    {
        GameObject canvas = GameObject.Find("Canvas");
        // Passing true includes inactive children, so a hidden loading panel is found too.
        RectTransform[] canvasChildren = canvas.GetComponentsInChildren<RectTransform>(true);

        foreach( RectTransform rect in canvasChildren)
        {
            if(rect.name == "loading")
            {
                rect.gameObject.SetActive(true);
            }
        }
    }
}
