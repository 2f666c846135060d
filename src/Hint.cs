/*
 * Animates a hint sprite. Each enable resets it and pops it in from zero scale, overshooting to
 * 0.8 and settling at 0.6, then pulses its scale between about 0.65 and 0.85.
 * DestroyThisGameObject halts those coroutines and plays a one-second spin, rise and fade before
 * deactivating the object, so a later enable runs the entrance again.
 */
using UnityEngine;
using System.Collections;

public class Hint : MonoBehaviour
{
    //bounce animation variable
    private bool bouncing;

    //way to cut down on using the .transform call
    private Transform tr;


    void Awake()
    {
        // Awake runs before OnEnable, so tr is set before InitAndStart first uses it.
        tr = transform;
    }

    void OnEnable()
    {
        InitAndStart();
    }

    void InitAndStart()
    {
        // The destroy animation left it spun and raised; it comes back upright on its tile.
        tr.localRotation = Quaternion.identity;
        tr.localPosition = Vector3.zero;
        // Starting at zero scale lets FirstShowOfHint grow the sprite from nothing.
        tr.localScale = new Vector3(0, 0);

        // Restores the alpha that DestroyAnimation fades out.
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;

        StartCoroutine(BounceThisHint());
    }

    IEnumerator BounceThisHint()
    {
        bouncing = false;

        yield return StartCoroutine(FirstShowOfHint());

        bouncing = true;

        StartCoroutine(Bounce());
    }

    IEnumerator FirstShowOfHint()
    {
        float speed = 2;

        while (tr.localScale.x < 0.8)
        {
            tr.localScale += new Vector3(Time.deltaTime * speed, Time.deltaTime * speed);
            yield return null;
        }

        while (tr.localScale.x > 0.6)
        {
            tr.localScale -= new Vector3(Time.deltaTime * speed/2, Time.deltaTime * speed / 2);
            yield return null;
        }

        // The shrink loop stops slightly below 0.6, so the scale is snapped to exactly 0.6.
        tr.localScale = new Vector3(0.6f, 0.6f);

        yield return null;
    }

    IEnumerator Bounce()
    {
        float speed = 0.25f;
        bool down = true;
        // The flag is only checked between half-cycles, so a bounce in progress finishes unless
        // the coroutines are stopped.
        while (bouncing)
        {
            if (down)
            {
                while (tr.localScale.x > 0.65f)
                {
                    tr.localScale -= new Vector3(Time.deltaTime * speed, Time.deltaTime * speed);
                    yield return null;
                }
                down = false;
            }
            else
            {
                while (tr.localScale.x < 0.85f)
                {
                    tr.localScale += new Vector3(Time.deltaTime * speed, Time.deltaTime * speed);
                    yield return null;
                }
                down = true;
            }
        }
    }

    public void DestroyThisGameObject()
    {
        // Stopping the entrance and the bounce first keeps them from fighting the scale set by the
        // destroy animation.
        bouncing = false;
        StopAllCoroutines();

        StartCoroutine(DestroyAnimation());
    }

    IEnumerator DestroyAnimation()
    {
        float time = 0;
        while(time < 1)
        {
            float frameTime = Time.deltaTime;
            tr.rotation = Quaternion.Euler(new Vector3(0, 0, tr.eulerAngles.z + 300 * frameTime));
            tr.position += new Vector3(0, frameTime);
            // Scale grows from 1 to 1.5 over the second; at time 0.5 it is 1.25.
            tr.localScale = Vector3.one * (1 + time / 2);
            // Alpha drops by each frame's time, so from 1 it nears zero as time reaches 1.
            GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, frameTime);
            time += frameTime;
            yield return new WaitForEndOfFrame();
        }
        gameObject.SetActive(false);
        yield return null;
    }
}
