/*
 * Eats egg drawings that enter its trigger. OnTriggerStay records the egg from an "EggEffect"
 * collider and flags it as in the snake zone. The next Update plays the Eat animation, sends the
 * egg to the mouth and starts a camera cinematic at the end of that frame. Four seconds later, the
 * renderers' tint moves to the next color and the cinematic ends.
 */
using System.Collections;
using UnityEngine;

public class SnakeHole : MonoBehaviour
{
    public Renderer[] tintedRenderers;
    public Color[] colors;
    public Transform mouth;

    EggDrawing _egg;
    Animator _animator;
    int _colorIndex;
    bool _eatingEgg;
    float _eatTimer;

    void Start()
    {
        _animator = GetComponentInChildren<Animator>();
        // The first color is applied at Start, which leaves the index at 1.
        ChangeColor();
    }

    void OnTriggerStay(Collider other)
    {
        // Unity sends trigger messages to disabled behaviours too, so this check is needed.
        if (enabled)
        {
            // Only one egg is held at a time; Update clears it once the eating starts.
            if (!_egg && other.tag == "EggEffect")
            {
                _egg = other.GetComponent<EggEffect>().egg;
                _egg.inSnakeZone = true;
            }
        }
    }

    public void Update()
    {
        if (_eatingEgg)
        {
            _eatTimer -= Time.deltaTime;
            if (_eatTimer < 0)
            {
                ChangeColor();
                MainCamera.instance.EndCinematic(true);
                _eatingEgg = false;
            }
        }

        if (_egg)
        {
            _animator.SetTrigger("Eat");
            _egg.Eat(mouth.position, 0.75f, 1.75f);
            _eatingEgg = true;
            // A new egg that arrives while one is being eaten restarts the 4 s timer.
            _eatTimer = 4f;
            StartCoroutine(StartCinematic());
            _egg = null;
        }
    }

    void ChangeColor()
    {
        foreach (Renderer r in tintedRenderers)
        {
            r.material.color = colors[_colorIndex];
        }
        // The index wraps, so with three colors it runs 0, 1, 2, 0.
        _colorIndex = (_colorIndex + 1) % colors.Length;
    }

    IEnumerator StartCinematic()
    {
        yield return new WaitForEndOfFrame();
        MainCamera.instance.StartCinematic(transform.position, 0, true, true, true);
    }
}
