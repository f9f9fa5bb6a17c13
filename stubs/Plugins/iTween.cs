// Stand-in for the iTween asset: PunchScale punches the object's localScale by "amount" and lets
// it settle back over "time" seconds. A new punch on an object already punching starts again
// from the scale it rests at.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 _restScale;
    private Vector3 _amount;
    private float _duration;
    private float _elapsed;

    public static void PunchScale(GameObject target, Hashtable args)
    {
        var tween = target.GetComponent<iTween>();
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
            tween._restScale = target.transform.localScale;
        }
        tween._amount = (Vector3)args["amount"];
        tween._duration = System.Convert.ToSingle(args["time"]);
        tween._elapsed = 0;
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        if (_elapsed >= _duration)
        {
            transform.localScale = _restScale;
            Destroy(this);
            return;
        }
        // A damped swing: out by the amount, back through the rest scale, dying away.
        var t = _elapsed / _duration;
        var swing = Mathf.Clamp01(1 - t) * (float)System.Math.Sin(t * System.Math.PI * 4);
        transform.localScale = _restScale + _amount * swing;
    }
}
