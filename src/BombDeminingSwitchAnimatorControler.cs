/*
 * Swaps a character's Animator controller for a while and later restores the old one, keeping the
 * model's pose and root placement across each swap. SwitchAnimator must be called first: it stores
 * both callbacks, the previous controller and a snapshot. OnEndStendingUp puts the old controller
 * back, runs the stand-up callback and removes this component. FastBackSwitch reverts at once,
 * skipping the standing phase.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class BombDeminingSwitchAnimatorControler : MonoBehaviour {
    private RuntimeAnimatorController _lastAnimatorController;
    private UnityAction _onSitDownKnee;
    private UnityAction _onStandingup;


    [Serializable]
    public class DataBone
    {
        public HumanBodyBones humanBodyBones;
        public Quaternion rotation;
        public DataBone(Transform transform, HumanBodyBones humanBodyBones)
        {
            this.humanBodyBones = humanBodyBones;
            this.rotation = transform.rotation;
        }
        public void Set(Transform transform)
        {
            transform.rotation = rotation;
        }
    }
    List<DataBone> listBones = new List<DataBone>();
    public void SaveBones()
    {
        listBones = new List<DataBone>();
        Animator _animator = GetComponent<Animator>();
        var values = System.Enum.GetValues(typeof(HumanBodyBones));
        // Bones are read by casting the loop index to HumanBodyBones, so this relies on the enum
        // values counting up from 0. The last value, LastBone, is skipped, and bones the rig lacks
        // come back null and are left out.
        for (int i = 0; i < values.Length - 1; i++)
        {
            HumanBodyBones humanBodyBones = (HumanBodyBones)i;
            var bone = _animator.GetBoneTransform(humanBodyBones);
            if(bone)
            listBones.Add(new DataBone(bone, humanBodyBones));
        }
    }
    private void RestoreBones()
    {
        Animator _animator = GetComponent<Animator>();
        foreach (var _dataBone in listBones)
        {
            Transform _transform = _animator.GetBoneTransform(_dataBone.humanBodyBones);
            _dataBone.Set(_transform);
        }
    }

    private Vector3 _lastEulerangles;
    private Vector3 _lastPosition;
    private void SaveLastCoordinate()
    {
        SaveBones();
        _lastEulerangles = transform.eulerAngles;
        _lastPosition = transform.position;
    }
    private void RestoreLastCoordinate()
    {
        RestoreBones();
        transform.eulerAngles = _lastEulerangles;
        transform.position = _lastPosition;
    }
    
    /// <summary>
    /// Saving before the controller assignment and restoring after it puts the bones and root back
    /// where they were, so the new controller starts from the current pose.
    /// </summary>
    public void SwitchAnimator(RuntimeAnimatorController animatorController, UnityAction onSitDownKnee, UnityAction onStandingup)
    {
        
        _onSitDownKnee = onSitDownKnee;
        _onStandingup = onStandingup;
        _lastAnimatorController = GetComponent<Animator>().runtimeAnimatorController;
        SaveLastCoordinate();
        Animator _animator = GetComponent<Animator>();
        _animator.runtimeAnimatorController = animatorController;
        _animator.speed = 1;
        RestoreLastCoordinate();
    }
    public void StendingUp()
    {
        GetComponent<Animator>().SetTrigger("Standingup");
    }
    public void FastBackSwitch()
    {
        GetComponent<Animator>().runtimeAnimatorController = _lastAnimatorController;
        RestoreLastCoordinate();
    }
    public void OnEndSitDownKnee()
    {
        // Throws if SwitchAnimator has not supplied the callback yet.
        _onSitDownKnee();

    }
    /// <summary>
    /// Bones go back to the latest SaveBones snapshot, which may be newer than the one taken in
    /// SwitchAnimator. Position and rotation go back to the values from SwitchAnimator.
    /// </summary>
    public void OnEndStendingUp()
    {
        GetComponent<Animator>().runtimeAnimatorController = _lastAnimatorController;
        RestoreLastCoordinate();
        _onStandingup();
        Destroy(this);
    }
}
