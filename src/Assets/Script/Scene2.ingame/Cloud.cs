using UnityEngine;

// A cloud that Enviroment makes at one side of the sky: it drifts the way Enviroment.cloudIsRightMove
// says and is gone once past the other side.
public class Cloud : MonoBehaviour {
    public float speed = 20f;
    
    private const float _limitX = 2000f;
    private Vector3 _pos;
    
    public Vector3 position {
        get { return _pos; }
        set {
            _pos = value;
            transform.localPosition = _pos;
        }
    }
    
    void Update() {
        _pos.x += (Enviroment.cloudIsRightMove ? speed : -speed) * Time.deltaTime;
        transform.localPosition = _pos;
        if (Mathf.Abs(_pos.x) > _limitX) {
            Destroy(gameObject);
        }
    }
}
