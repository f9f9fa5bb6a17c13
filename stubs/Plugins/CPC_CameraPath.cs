// Stand-in for the camera path asset: PlayPath(t) moves the main camera through the path
// object's child points over t seconds, then raises Arrived; StopPath stops it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CPC_CameraPath : MonoBehaviour
{
    private List<Vector3> _points;
    private float _duration;
    private float _elapsed;
    private bool _playing;

    public event EventHandler Arrived;

    public void PlayPath(float time)
    {
        _points = transform.Cast<Transform>().Select(t => t.position).ToList();
        if (_points.Count == 0) _points.Add(transform.position);
        _duration = time;
        _elapsed = 0;
        _playing = true;
    }

    public void StopPath() => _playing = false;

    private void Update()
    {
        if (!_playing) return;
        _elapsed += Time.deltaTime;
        var t = _duration <= 0 ? 1 : Mathf.Clamp01(_elapsed / _duration);
        var camera = Camera.main;
        if (camera != null) camera.transform.position = PointAt(t);
        if (t < 1) return;
        _playing = false;
        Arrived?.Invoke(this, EventArgs.Empty);
    }

    private Vector3 PointAt(float t)
    {
        if (_points.Count == 1) return _points[0];
        var scaled = t * (_points.Count - 1);
        var i = Math.Min((int)scaled, _points.Count - 2);
        return Vector3.Lerp(_points[i], _points[i + 1], scaled - i);
    }
}
