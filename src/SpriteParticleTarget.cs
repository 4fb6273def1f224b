/*
 * Emits a fixed burst of UI image particles each time it is enabled, one every 0.1 seconds. Each
 * particle is handed the target transform through sptParticleT. After the burst it waits one
 * second and deactivates itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpriteParticleTarget : MonoBehaviour {

    public Sprite _spt;
    public int _qttParticles;
    public Vector2 _size = new Vector2(0.3f, 0.7f);
    public List<GameObject> _currParticles = new List<GameObject>();
    public Vector2 _offset;
    public Transform target;
    bool canUse;

    void Start () {
    }

    public void OnEnable()
    {
        canUse = true;
        // Each enable restarts the burst from the full count.
        StartCoroutine(createParticle());
    }

    public void OnDisable()
    {
        canUse = false;
        // Disabling, including the self-deactivation at the end of the burst, stops the coroutine.
        StopAllCoroutines();
    }

    IEnumerator createParticle()
    {
        int totalToCreate = _qttParticles;
        while (totalToCreate > 0)
        {
            GameObject ptc = new GameObject("particle - target");
            Image img = ptc.AddComponent<Image>();
            ptc.transform.SetParent(transform);
            img.sprite = _spt;
            img.SetNativeSize();
            ptc.AddComponent<sptParticleT>().OnSet(target);

            float initScale = Random.Range(_size.x, _size.y);
            ptc.transform.localScale = new Vector3(initScale, initScale, 1);

            Vector3 createPos = Vector3.zero;
            createPos.x += Random.Range(-_offset.x, _offset.x);
            createPos.y += Random.Range(-_offset.y, _offset.y);
            ptc.transform.localPosition = createPos;

            _currParticles.Add(ptc);
            totalToCreate--;

            yield return new WaitForSeconds(0.1f);
        }

        // With 5 particles, the last appears at 0.4 s and the object turns off about 1.4 s after
        // being enabled.
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
