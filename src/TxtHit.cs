/*
 * Floating hit text that clears itself on appear. On each OnCyclic call it grows and drifts upward
 * while jittering sideways, all scaled by speed and frame time, and OnDisplay sets the shown
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

public class TxtHit : ToggleBehaviour
{
    private Text mTxt;

    [SerializeField] private float speed;

    // ****************************************
    //	Get
    // ****************************************
    private Text Txt
    {
        get
        {
            if(mTxt == null && GetComponent<Text>())
            {
                mTxt = GetComponent<Text>();
            }

            return mTxt;
        }
    }

    // ****************************************
    //	Override
    // ****************************************
    protected override void OnAppear()
    {
        OnDisplay(null);
    }

    protected override void OnCyclic()
    {
        Vector3 trans = transform.localScale;
        // Each axis grows by the same amount, so the text scales uniformly; a zero time scale
        // freezes it.
        trans.x += speed * Time.deltaTime;
        trans.y += speed * Time.deltaTime;
        trans.z += speed * Time.deltaTime;
        transform.localScale = trans;

        Vector3 pos = transform.position;
        pos.y += speed * Time.deltaTime;
        // A value from 0 to 3 above 1.5 is an even chance, so the text wobbles left or right each
        // frame.
        if (Random.Range(0f, 3f) > 1.5f)
        {
            pos.x += speed * Time.deltaTime;
        }
        else
        {
            pos.x -= speed * Time.deltaTime;
        }

        transform.position = pos;
    }

    protected override void OnDisappear()
    {
    }

    // ****************************************
    //	Function
    // ****************************************
    public void OnDisplay(string content)
    {
        if (Txt != null)
        {
            Txt.text = content;
        }
    }
}
