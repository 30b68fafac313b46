/*
 * Turns this object to face _target horizontally and slides it toward a point that SetTarget puts
 * 0.45 units along the target's local down direction. Rotation eases by _speed times deltaTime
 * each frame, movement runs at 0.7 units per second, and testAngle holds the angle still left to
 * turn.
 */
using UnityEngine;

public class AroundToTarget : MonoBehaviour {
    [SerializeField]
    private Transform _target;
    public float testAngle;
    [SerializeField]
    private float _speed = 1;
    public Vector3 _targetPositon;
    void Update () {
        if(_target == null)
        {
            return;
        }
        var _direction = _target.position;
        _direction.y = transform.position.y;
        var _rotation = Quaternion.LookRotation(_direction- transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, _rotation, _speed * Time.deltaTime);
        testAngle = Quaternion.Angle(transform.rotation, _rotation);
        transform.position = Vector3.MoveTowards(transform.position, _targetPositon, Time.deltaTime * 0.7f);
    }
    public void SetTarget(Transform target, float speed)
    {
        _target = target;
        _speed = speed;
        _targetPositon = target.position + (target.rotation * Vector3.down * 0.45f);
    }
}
