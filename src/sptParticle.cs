/*
 * Fades a UI image in over the first half of its lifetime and out over the second half. OnSet must
 * run before the first Update, since it caches the Image and sets the timings.
 */
using UnityEngine;
using UnityEngine.UI;

public class sptParticle : MonoBehaviour {

    Image myImg;
    Color _myCol;
    float _fadeInEnd;
    float _fadeOutEnd;
    float lifeTime;
    float tweenTime;
    bool isNew = true;

    public void OnSet(float destroyTime)
    {
        myImg = GetComponent<Image>();
        _myCol = myImg.color;
        _myCol.a = 0;
        lifeTime = destroyTime;
        _fadeInEnd = Time.time + lifeTime / 2;
        myImg.color = _myCol;
        tweenTime = lifeTime / 2;
    }

    // Update is called once per frame
    void Update () {

        if (isNew)
        {
            if (Time.time < _fadeInEnd)
            {
                // Rises from 0 to 1. With lifeTime 1, a quarter second in gives (0.5 - 0.25) / 0.5
                // = 0.5.
                _myCol.a = (tweenTime - Mathf.Abs(Time.time - _fadeInEnd)) / tweenTime;
            }
            else
            {
                _myCol.a = 1;
                // The fade-out is timed from the frame in which the fade-in ends.
                _fadeOutEnd = Time.time + lifeTime / 2;
                isNew = false;
            }
        }
        else
        {
            if (Time.time < _fadeOutEnd)
            {
                // Alpha falls from 1 to 0 over the second half of the life.
                _myCol.a = Mathf.Abs(Time.time - _fadeOutEnd) / tweenTime;
            }
            else
            {
                _myCol.a = 0;
            }
        }
       
        myImg.color = _myCol;
    }

    void OnDestroy()
    {
        // Expects the parent to hold a SpriteParticle, whose live particle count drops here.
        transform.parent.GetComponent<SpriteParticle>()._currParticles.Remove(gameObject);
    }
}
