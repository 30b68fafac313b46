/*
 * Plays one blink on a UI Image. Enabling the component starts it: the colour eases toward
 * _color2, stays there for _timeClose seconds, eases back to _defaultColor, and then the component
 * disables itself. Callers start a blink by enabling it and know it has ended when enabled turns
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectImage : MonoBehaviour {
    private enum StateOnceBlink
    {
        Start,
        End
    }
    private StateOnceBlink _stateOnceBlink;
    private Image _mainImage;

    [SerializeField]
    private float _speedBlink = 2;
    [SerializeField]
    private Color _defaultColor = Color.white;
    [SerializeField]
    private Color _color2 = Color.white;
    [SerializeField]
    private float _timeClose = 2;

    private bool stateColor;


    private float _lastTime;
    public bool AccessTimeHide
    {
        set
        {
            _accessTimeHide = value;
        }
        get
        {
            return _accessTimeHide;
        }
    }
    /// <summary>
    /// While true, the image stays at _color2 with no time limit instead of counting toward fading
    /// back.
    /// </summary>
    private bool _accessTimeHide;
    void Start()
    {
        _mainImage = GetComponent<Image>();
    }



    private void OnDisable()
    {
        _mainImage.color = _defaultColor;
    }
    /// <summary>
    /// Resets colour, timer and state, so disabling and then enabling restarts the blink from the
    /// start.
    /// </summary>
    private void OnEnable()
    {
        _mainImage = GetComponent<Image>();
        _mainImage.color = _defaultColor;
        _lastTime = 0;
        _stateOnceBlink = StateOnceBlink.Start;
    }
    void Update()
    {
        switch(_stateOnceBlink)
        {
            case StateOnceBlink.Start:
                // Each frame, lerping by deltaTime times _speedBlink closes a fixed share of the
                // gap, so the colour only gets close to the target. The 0.02-per-channel tolerance
                // in CompareColor is what ends each phase.
                _mainImage.color = Color.Lerp(_mainImage.color, _color2, Time.deltaTime * _speedBlink);
                if(CompareColor(_mainImage.color, _color2) && !_accessTimeHide)
                {
                    _lastTime += Time.deltaTime;
                    if(_lastTime >= _timeClose)
                    {
                        _lastTime = 0;
                        _stateOnceBlink = StateOnceBlink.End;
                    }
                }
                break;
            case StateOnceBlink.End:
                _mainImage.color = Color.Lerp(_mainImage.color, _defaultColor, Time.deltaTime * _speedBlink);
                if (CompareColor(_mainImage.color, _defaultColor))
                {
                    _lastTime += Time.deltaTime;
                    enabled = false;
                    return;
                }
                break;
        }
    }
    private bool CompareColor(Color color1, Color color2)
    {
        return Mathf.Abs(color1.r - color2.r) <= 0.02f && Mathf.Abs(color1.g - color2.g) <= 0.02f
            && Mathf.Abs(color1.b - color2.b) <= 0.02f && Mathf.Abs(color1.a - color2.a) <= 0.02f;
    }
    [ContextMenu("FillDefaultColor")]
    public void FillDefaultColor()
    {
        _defaultColor = GetComponent<Image>().color;
    }
}
