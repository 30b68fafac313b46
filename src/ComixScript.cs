/*
 * Shows comic pages with localized captions while time is frozen and music is stopped, and each
 * left click moves to the next page. After the last page it stores a shown flag in PlayerPrefs,
 * resumes time and music, and destroys itself. If the flag is already set, EndComix runs at start.
 */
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

	AudioSource music;

	bool comixShown;

	void Start() 
    {
		music = GameObject.Find ("MMusic").GetComponent<AudioSource> ();
		music.Stop ();
		
		// Update still runs at timeScale 0, so clicks keep paging.
		Time.timeScale = 0;
		LoadComix ();
		
		if (comixShown) 
        {
			EndComix ();
		}
		
		// Starting at -1 makes the first NextComix show page 0. comixTexts needs at least as many
		// entries as comixSprites.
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
		PlayerPrefs.SetInt ("ComisShown", comixShown ? 1 : 0);
	}	
	
	void LoadComix () 
    {
		comixShown = PlayerPrefs.GetInt ("ComisShown", 0) == 1;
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
		
		
		music.Play ();
		
		Destroy (gameObject);
	}
	
	public void ShowComix()
	{
		back.SetActive(true);
	}
}
