using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

    /// <summary>
    /// Constructor, Start and Update are all empty.
    /// </summary>
    public NewBehaviourScript()
    {

    }
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
