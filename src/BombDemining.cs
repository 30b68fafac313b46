/*
 * Runs the defusal of one bomb. When the player reaches it, player control is frozen, the
 * character turns toward the bomb and switches to a kneeling animation, and once kneeling the
 * mini-game window is loaded from Resources. Winning the mini-game stands the character up and
 * marks the bomb inactive. The quest is reported complete once no active bomb is left in the
 * scene. Quest results from GTAQuestSystem either close an open window or, on failure, blow the
 * bomb up.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.Characters.ThirdPerson;

public class BombDemining : MonoBehaviour {
    [SerializeField]
    private GameObject _prefabBigExplosion;
    [SerializeField]
    private GameObject _bomb;
    [SerializeField]
    private RuntimeAnimatorController _runtimeAnimatorController; //Animator taker player

    private GameObject _UIGame;
    private BombDeminingSwitchAnimatorControler _bombDeminingSwitchAnimatorControler;
    [SerializeField]
    private string _nameresource = "CanvasSimonGame";

    private void OnEnable()
    {
        GTAQuestSystem.OnQuestCompleted += OnQuestComplete;
    }
    private void OnDisable()
    {
        GTAQuestSystem.OnQuestCompleted -= OnQuestComplete;
    }
    private void CloseGameWindow()
    {
        _UIGame.SetActive(false);
        Destroy(_UIGame);
    }
    private bool _isActive = true;
    /// <summary>
    /// Counts every BombDemining in the scene whose _isActive is still true, this one included.
    /// </summary>
    public int GetActiveBomb()
    {
        BombDemining[] arrayBombs = FindObjectsOfType<BombDemining>();
        int number = 0;
        foreach(var item in arrayBombs)
        {
            if (item._isActive)
            {
                number++;
            }
        }
        return number;
    }
    private void OnSimonGameComplete()
    {
        if (_UIGame == null)
        {
            return;
        }
        CloseGameWindow();
        _bombDeminingSwitchAnimatorControler.StendingUp();
        _isActive = false;
        // _isActive is cleared first, so this bomb is left out of the count. Example: with three
        // bombs and two already defused, the count here is 0 and the quest completes.
        if(GetActiveBomb() <= 0)
        {
            BaseQuest _baseQuest = FindObjectOfType<BaseQuest>();
            if (_baseQuest)
            {
                _baseQuest.Completed(true);
            }
        }
    }
    private void OnQuestComplete(bool state)
    {
        if (state)
        {
            if (_UIGame == null)
            {
                return;
            }
            CloseGameWindow();
            _bombDeminingSwitchAnimatorControler.StendingUp();
        }
        else
        {
            // With no window open, nobody is working on this bomb, so it only spawns an explosion
            // that is removed after 2 seconds.
            if(_UIGame == null)
            {
                Destroy(Instantiate(_prefabBigExplosion, _bomb.transform.position, transform.rotation), 2f);
                return;
            }
            CloseGameWindow();
            _bomb.SetActive(false);
            _bombDeminingSwitchAnimatorControler.FastBackSwitch();
            Destroy(_bombDeminingSwitchAnimatorControler);

            SetStateInputController(true);
            Destroy(Instantiate(_prefabBigExplosion, _bomb.transform.position, transform.rotation), 2f);
        }
    }
    private void SetStateInputController(bool state)
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        player.GetComponent<GTAThirdPersonUserControl>().enabled = state;
        player.GetComponent<GTAThirdPersonCharacter>().enabled = state;

        // The body stays kinematic while control is off, so physics does not move the player
        // during the animation.
        player.GetComponent<Rigidbody>().isKinematic = !state;
    }
    public void OnTriggerEnterPlayer(Transform model)
    {
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<IndicateObjOnMap>().enabled = false;

        SetStateInputController(false);

        // The switcher goes on the Animator's object above the model. OnSitDownKnee and
        // OnStandingUp are called back when the kneel and stand phases end.
        _bombDeminingSwitchAnimatorControler = model.GetComponentInParent<Animator>().gameObject.AddComponent<BombDeminingSwitchAnimatorControler>();
        _bombDeminingSwitchAnimatorControler.SwitchAnimator(_runtimeAnimatorController, OnSitDownKnee, OnStandingUp);

        var player = GameObject.FindGameObjectWithTag("Player");
        AroundToTarget aroundToTarget = player.AddComponent<AroundToTarget>();
        aroundToTarget.SetTarget(_bomb.transform, 10);
    }
    private void OnSitDownKnee()
    {
        _UIGame = Instantiate(Resources.Load<GameObject>(_nameresource));
        var _baseQuest = FindObjectOfType<BaseQuest>();
        var _timerBomb = _UIGame.GetComponentInChildren<TimerBomb>();
        // Needs a BaseQuest in the scene and a TimerBomb and SimonGame inside the loaded prefab.
        _timerBomb.SetNewTime(_baseQuest.time);

        var player = GameObject.FindGameObjectWithTag("Player");
        Destroy(player.GetComponent<AroundToTarget>());

        _bombDeminingSwitchAnimatorControler.SaveBones();
        var _simonGame = _UIGame.GetComponentInChildren<SimonGame>();
        _simonGame.onGameComplete.AddListener(OnSimonGameComplete);

    }
    private void OnStandingUp()
    {
        _bombDeminingSwitchAnimatorControler.SaveBones();
        Destroy(_bombDeminingSwitchAnimatorControler);
        SetStateInputController(true);
        
    }
}
