using UnityEngine;

public class ComixShower : MonoBehaviour {
    public static ComixShower Instance;
    public GameObject comix;
    private void Awake()
    {
        // Set in Awake so other scripts can use it from Start.
        Instance = this;
    }
    // Use this for initialization
    void Start () {
        ShowComix();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void ShowComix()
    {
        comix.SetActive(true);
    }
}
