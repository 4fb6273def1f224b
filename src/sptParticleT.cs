using UnityEngine;

/// <summary>
/// A particle of SpriteParticleTarget: flies to the target and disappears when it gets there.
/// </summary>
public class sptParticleT : MonoBehaviour {

    // Seconds the flight takes, and seconds a particle without target waits before disappearing.
    const float FLY_TIME = 0.75f;
    const float NO_TARGET_TIME = 0.5f;

    Transform _target;
    Vector3 _startPos;
    float _elapsed;
    bool _flying;
    bool _done;

    public void OnSet(Transform target)
    {
        _target = target;
    }

    void Update () {

        if (_done)
        {
            return;
        }

        _elapsed += Time.deltaTime;

        if (_target == null)
        {
            if (_elapsed >= NO_TARGET_TIME)
            {
                die();
            }
            return;
        }

        if (!_flying)
        {
            // Read here, after SpriteParticleTarget has placed the particle.
            _startPos = transform.position;
            _flying = true;
            _elapsed = 0;
        }

        if (_elapsed >= FLY_TIME)
        {
            transform.position = _target.position;
            die();
            return;
        }

        // Starts slowly and speeds up; follows the target if it moves.
        float t = _elapsed / FLY_TIME;
        transform.position = Vector3.Lerp(_startPos, _target.position, t * t);
    }

    void die()
    {
        _done = true;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        Transform parent = transform.parent;
        if (parent == null)
        {
            return;
        }
        SpriteParticleTarget owner = parent.GetComponent<SpriteParticleTarget>();
        if (owner != null)
        {
            owner._currParticles.Remove(gameObject);
        }
    }
}
