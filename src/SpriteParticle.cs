/*
 * Keeps up to _qttParticles short-lived UI image particles under this object while it is enabled,
 * spawning at most one per frame. Each particle gets a random lifetime, scale and offset, fades
 * through sptParticle and is destroyed at the end of its life. On destruction it removes itself
 * from _currParticles, so a replacement can spawn.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpriteParticle : MonoBehaviour {

    public Sprite _spt;
    public float _lifeTime = 1f;
    public int _qttParticles;
    public Vector2 _size = new Vector2(0.3f, 0.7f);
    public List<GameObject> _currParticles = new List<GameObject>();
    public Vector2 _offset;
    [HideInInspector]
    public bool canUse;

    // Update is called once per frame
    void Update () {

        if (!canUse)
        {
            return;
        }

        if (_currParticles.Count < _qttParticles)
        {
            GameObject particleHolder = new GameObject("particle");
            Image particleImage = particleHolder.AddComponent<Image>();
            particleHolder.transform.SetParent(transform);
            particleImage.sprite = _spt;
            particleImage.SetNativeSize();
            // With _lifeTime 1, each particle lives between 0.33 and 1 second. The same value
            // times both the fade and the Destroy.
            float destroyTime = UnityEngine.Random.Range(_lifeTime / 3, _lifeTime);
            particleHolder.AddComponent<sptParticle>().OnSet(destroyTime);

            float initScale = UnityEngine.Random.Range(_size.x, _size.y);
            particleHolder.transform.localScale = new Vector3(initScale, initScale, 1);

            Vector3 createPos = Vector3.zero;
            // Offsets are picked separately per axis, within ±_offset of the local origin.
            createPos.x += UnityEngine.Random.Range(-_offset.x, _offset.x);
            createPos.y += UnityEngine.Random.Range(-_offset.y, _offset.y);

            particleHolder.transform.localPosition = createPos;

            Destroy(particleHolder, destroyTime);
            _currParticles.Add(particleHolder);
        }
	}

    public void OnEnable()
    {
        canUse = true;
    }

    public void OnDisable()
    {
        canUse = false;
    }
}
