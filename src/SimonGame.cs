/*
 * Plays a three-round memory game on a panel of buttons. Round one shows one button, round two
 * adds a second, round three a third, and the player must click them back in the shown order. The
 * nested Core holds the sequences and judges clicks, and its events drive coroutines that update
 * the lamps, blink the buttons and lock input. A wrong click costs _timeForfeit seconds on the
 * bomb timer and the quest and restarts at round one. Winning raises onGameComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System.Collections;
using System.Collections.Generic;

public class SimonGame : MonoBehaviour
{
    private class Core: UnityEngine.Object
    {
        public class NextStageEvent: UnityEvent<Transform[]>
        {
            
        }

        public class NextItemEvent : UnityEvent<Transform>
        {
            
        }

        public UnityEvent onWinGame = new UnityEvent();
        public UnityEvent onGameOver = new UnityEvent();

        public NextStageEvent onNextStage = new NextStageEvent();
        public NextItemEvent onNextItem = new NextItemEvent();

        
        
        public void StartGame(Transform panelButtons)
        {
            //random numbers index buttons on panel
            int index1 = UnityEngine.Random.Range(1, panelButtons.childCount);
            // An int Random.Range excludes its upper bound, so indices fall in 1 to childCount-1
            // and child 0 is never picked. With fewer than three children, the next loop cannot
            // end.
            int index2 = 0;
            do
            {
                index2 = UnityEngine.Random.Range(1, panelButtons.childCount);
            } while (index1 == index2);

            int index3 = 0;
            do
            {
                index3 = UnityEngine.Random.Range(1, panelButtons.childCount);
            } while (index3 == index2);

            Transform[] array = new Transform[] { panelButtons.GetChild(index1), panelButtons.GetChild(index2),  panelButtons.GetChild(index3) };
            
            Stack<Transform> stack;

            // Stages are pushed longest first, so the one-button stage pops first. Inside each
            // stage, buttons are pushed last to first, so Peek gives array[0] first and ToArray
            // lists them in play order. Example: array A,B,C gives stages [A], [A,B] and [A,B,C].
            stack = new Stack<Transform>();
            stack.Push(array[2]);
            stack.Push(array[1]);
            stack.Push(array[0]);
            _sequenceStack.Push(stack);

            stack = new Stack<Transform>();
            stack.Push(array[1]);
            stack.Push(array[0]);

            _sequenceStack.Push(stack);

            stack = new Stack<Transform>();
            stack.Push(array[0]);
            _sequenceStack.Push(stack);

            _sequenceCurrent = _sequenceStack.Pop();
            onNextStage.Invoke(_sequenceCurrent.ToArray());
        }

        Stack<Stack<Transform>> _sequenceStack = new Stack<Stack<Transform>>();
        
        private Stack<Transform> _sequenceCurrent;
        private Transform lastTransform;


        /// <summary>
        /// A correct click pops the expected button. When a stage empties, _stage goes up and the
        /// next stage is shown, or onWinGame fires after the third. Any wrong click raises
        /// onGameOver.
        /// </summary>
        public void TryPlayerMove(Transform clickTransform)
        {
            if (_sequenceCurrent.Peek() == clickTransform)
            {
                _sequenceCurrent.Pop();
                if (_sequenceCurrent.Count <= 0)
                {
                    _stage++;
                    if (_sequenceStack.Count == 0)
                    {
                        onWinGame.Invoke();
                    }
                    else
                    {
                        _sequenceCurrent = _sequenceStack.Pop();
                        onNextStage.Invoke(_sequenceCurrent.ToArray());
                    }
                }
                else
                {
                    onNextItem.Invoke(_sequenceCurrent.Peek());
                }
            }
            else
            {
                onGameOver.Invoke();
            }
        }

        public int Stage
        {
            get { return _stage; }
        }
        private int _stage = 0;
    }

    [SerializeField]
    private RectTransform _panelButtons;
    [SerializeField]
    private PanelLamps _panelLamps;
    [SerializeField]
    private float _timeForfeit = 15;
    private TimerBomb _timerBomb;
    [SerializeField]
    private float _deleayStart = 1;

    private Core _game;

    List<UnityAction> _listActionOnCClick = new List<UnityAction>();
    public UnityEvent onGameComplete = new UnityEvent();

    /// <summary>
    /// Set while a coroutine is showing a stage or handling a loss. OnClick ignores clicks during
    /// that time.
    /// </summary>
    private bool _workingCoroutine;
    private Transform[] _lastButtons;
    [SerializeField]
    private GameObject _panelHint;
    [SerializeField]
    private GameObject _panelLock;
    [ContextMenu("Complete")]
    public void InspectorComplete()
    {
        OnWinGame();
    }
    void Start()
    {
        _timerBomb = FindObjectOfType<TimerBomb>();
        MakeActionsClick(_panelButtons);
        Invoke("StartGame", _deleayStart);
    }
    public void StartGame()
    {
        _game = new Core();
        _game.onWinGame.AddListener(OnWinGame);
        _game.onGameOver.AddListener(OnGameOver);
        _game.onNextStage.AddListener(OnNextStage);
        _game.onNextItem.AddListener(OnNextItem);
        _game.StartGame(_panelButtons);
    }
    private void OnWinGame()
    {
        _workingCoroutine = true;
        // Passing 3 fills the lamps for all three stages, and onGameComplete follows half a second
        // later.
        StartCoroutine(ProgressUIUpdate(3, true));
    }
    private void OnGameOver()
    {
        _workingCoroutine = true;
        StartCoroutine(ProcessGameOver());
    }
    private void OnNextStage(Transform[] buttons)
    {
        _lastButtons = buttons;
        _workingCoroutine = true;
        StartCoroutine(ProgressUIUpdate(_game.Stage, buttons));
    }
    private void OnNextItem(Transform button)
    {
    }
    private void OnClick(Transform self)
    {
        if (_workingCoroutine)
        {
            return;
        }
        // Clicks also wait until the bomb timer reports StatusDoneCorutineTimer.
        if (!_timerBomb.StatusDoneCorutineTimer)
        {
            return;
        }
        SelectImage _selectImage = self.GetComponent<SelectImage>();

        // Turning the SelectImage off and on again restarts its blink through OnEnable, so a
        // repeated click shows a fresh blink.
        if (_selectImage.enabled)
        {
            _selectImage.enabled = false;
        }
        _selectImage.enabled = true;
        _game.TryPlayerMove(self);
    }
    /// <summary>
    /// Every child needs a Button and a SelectImage. Blinking starts off, so nothing lights up
    /// until a stage is shown.
    /// </summary>
    private void MakeActionsClick(Transform panelButtons)
    {
        int n = panelButtons.childCount;
        for (int i = 0; i < n; i++)
        {
            var but = panelButtons.GetChild(i).GetComponent<Button>();
            
            var _sender = but.gameObject.AddComponent<ButtonSender>();
            _sender.onCLick.AddListener(OnClick);
            but.gameObject.GetComponent<SelectImage>().enabled = false;
        }
    }
    void DisableAllBlink()
    {
        int n = _panelButtons.childCount;
        for (int i = 0; i < n; i++)
        {
            _panelButtons.GetChild(i).GetComponent<SelectImage>().enabled = false;
        }
    }

    private IEnumerator ProgressUIUpdate(int stage, Transform[] buttons)
    {
        // _game.Stage is 1 while the second stage is being shown, so the hint goes away once the
        // first stage is cleared.
        if (_game.Stage == 1)
        {
            if (_panelHint.activeSelf)
            {
                _panelHint.SetActive(false);
            }
        }
        // After a cleared stage, this pause lets the last click's blink play. The first stage
        // skips it.
        if (stage > 0)
        {
            yield return new WaitForSeconds(1.5f);
        }


        _panelLock.SetActive(true);
        bool someActiveButton = true;
        // Waits until every button of the new sequence has finished its current blink before
        // resetting them all.
        do
        {
            someActiveButton = false;
            foreach (var button in buttons)
            {
                if (button.GetComponent<SelectImage>().enabled == true)
                {
                    someActiveButton = true;
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        } while (someActiveButton);

        DisableAllBlink();
        _panelLamps.Progress = stage;

        yield return new WaitForSeconds(1);
        // Buttons are enabled one at a time, and each waits until the previous SelectImage
        // switches itself off, so the sequence plays one blink after another.
        int indexBlinked = 0;
        while (indexBlinked <= buttons.Length - 1)
        {
            SelectImage blinkImage = buttons[indexBlinked].GetComponent<SelectImage>();
            blinkImage.enabled = true;
            while (blinkImage.enabled)
            {
                yield return new WaitForEndOfFrame();
            }


            indexBlinked++;
        }
        // Clicks are accepted again from here, half a second before _panelLock is hidden.
        _workingCoroutine = false;
        yield return new WaitForSeconds(0.5f);
        _panelLock.SetActive(false);
        yield return new WaitForSeconds(0.5f);
    }
    private IEnumerator ProgressUIUpdate(int newValue, bool isWinner)
    {
        _panelLamps.Progress = newValue;
        yield return new WaitForSeconds(0.5f);
        if (isWinner)
        {
            onGameComplete.Invoke();
        }
    }
    private IEnumerator ProcessGameOver()
    {
        bool someActiveButton = true;
        // Waits for the stage's buttons to stop blinking before the forfeit.
        do
        {
            someActiveButton = false;
            foreach (var button in _lastButtons)
            {
                if (button.GetComponent<SelectImage>().enabled == true)
                {
                    someActiveButton = true;
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        } while (someActiveButton);
        // The forfeit is taken from the TimerBomb, waiting for that call to finish, and then from
        // BaseQuest.
        yield return _timerBomb.DecreaseTime(_timeForfeit);

        var _baseQuest = FindObjectOfType<BaseQuest>();

        _baseQuest.DecreasedTime(_timeForfeit);


        Destroy(_game);
        // A new Core restarts from stage one, and the lamps are then reset to zero.
        StartGame();
        yield return ProgressUIUpdate(0, false);
    }
}
