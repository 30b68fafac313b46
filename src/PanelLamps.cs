/*
 * Lights the first Progress child lamps and lets the rest fade out, through each child's
 * SelectImage.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PanelLamps : MonoBehaviour {
    [SerializeField]
    private int _progress;
    public int Progress
    {
        set
        {
            _progress = value;
            print("progress : " + gameObject.name + ", " + _progress);
            int childCount = transform.childCount;
            // Each child needs a SelectImage. With 4 children and Progress 2, children 0 and 1 are
            // enabled and held lit, while 2 and 3 finish their blink and switch off.
            for (int i = 0; i < childCount; i++)
            {
                SelectImage _image = transform.GetChild(i).GetComponent<SelectImage>();
                if (i < _progress)
                {
                    _image.enabled = true;
                    _image.AccessTimeHide = true;
                }
                else
                {
                    _image.AccessTimeHide = false;
                }
            }
        }
        get { return _progress; }
    }
}
