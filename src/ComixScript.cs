using UnityEngine;
using UnityEngine.UI;

public class ComixScript : MonoBehaviour
{
    public GameObject back;
    
    
	public Image comixImage;

	public Text comixText;

	public Sprite[] comixSprites;
	public string[] comixTexts;

	int currentComixID;

	AudioSource aS;

	bool comixShown;

	void Start() 
    {
		aS = GameObject.Find ("MMusic").GetComponent<AudioSource> ();
		aS.Stop ();
		
		Time.timeScale = 0;
		LoadComix ();
		
		if (comixShown) 
        {
			EndComix ();
		}
		
		currentComixID = -1;	
		NextComix ();
	}
	
	void Update () 
    {
		if (Input.GetMouseButtonDown (0)) 
        {
			NextComix ();
		}
	}
	
	void SaveComix () 
    {
		int cs;
		
		cs = comixShown ? 1 : 0;
		
		PlayerPrefs.SetInt ("ComisShown", cs);
	}	
	
	void LoadComix () 
    {
		comixShown = PlayerPrefs.GetInt ("ComisShown", 0) == 1 ? true : false;
	}

	void NextComix ()
	{
		currentComixID++;
		
		if (currentComixID >= comixSprites.Length) 
        {
			EndComix ();
			return;
		}
		
		comixImage.sprite = comixSprites [currentComixID];
		comixText.text = XLocalization.Get(comixTexts[currentComixID]);
	}
	void EndComix ()
	{
		comixShown = true;
		
		SaveComix ();
		
		Time.timeScale = 1;
		
		
		aS.Play ();
		
		Destroy (gameObject);
	}
	
	public void ShowComix()
	{
		back.SetActive(true);
	}
}
