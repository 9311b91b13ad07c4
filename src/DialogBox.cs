/*
 * Speech bubbles that follow a target transform and turn to face the main camera. Show clones the
 * prefab held by DialogController.instance, configures it, starts the grow-in coroutine and
 * records it in boxDic, so each target keeps one live box and any earlier one starts hiding. After
 * Co_Show finishes, Update types the text out and counts down destroyTimer. A box hides when that
 * timer runs out, when a newer box takes its target, or when AllDialogHidden is raised; Co_Hide
 * shrinks it and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogBox : MonoBehaviour
{
    /// <summary>
    /// Entries are never removed. A destroyed box left here compares equal to null through Unity's
    /// overloaded ==, which is why Show checks it before calling StartHide.
    /// </summary>
    public static Dictionary<Transform, DialogBox> boxDic = new Dictionary<Transform, DialogBox>();

    public static DialogBox Show(string text, float lifeTime, Transform target, float scale = 1f, float heightOffset = 1f)
    {
        DialogBox box = Instantiate(DialogController.instance.dialogBoxPrefab);
        box.transform.localScale = new Vector3(scale, scale, scale);

        box.destroyTimer = lifeTime;
        // Multiplied before Start copies it to the label, so wrapping grows with the box's scale.
        box.wrapWidth *= scale;
        box.wantedText = text;
        box.currentIndex = 0;
        box.realIndex = 0;
        box.target = target;
        box.boxHeightOffset = heightOffset;
        box.showing = true;

        // Started by name so StartHide can stop it by the same name.
        box.StartCoroutine( "Co_Show" );

        if ( boxDic.ContainsKey(target) )
        {
            if ( boxDic[target] != null )
            {
                boxDic[target].StartHide();
            }
            boxDic[target] = box;
        }
        else
        {
            boxDic.Add( target, box );
        }

        return box;
    }

    public float            destroyTimer;
    public string           wantedText;
    public int              currentIndex;
    float                   realIndex;
    public float            textSpeed           = 16f;
    public float            wrapWidth           = 3f;
    public Transform        target;
    public PhoneLabel       textLabel;
    public AudioSource      source;
    public AudioClip        letterClip;

    public bool             hiding;
    public bool             showing;

    Vector3                 moveVel;
    private float           boxHeightOffset = 1f;

    public string textString
    {
        get
        {
            return textLabel.text;
        }
        set
        {
            textLabel.text = value;
        }
    }

    /// <summary>
    /// Handles the AllDialogHidden event
    /// </summary>
    void DialogHiddenHandler( object sender, EventArgs eventArgs)
    {
        // Guards against restarting Co_Hide on a box that is already shrinking.
        if ( !hiding )
        {
            StartHide();
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the controller's event from reaching destroyed boxes.
        DialogController.instance.AllDialogHidden -= DialogHiddenHandler;
    }

    private void Awake()
    {
        // Needs DialogController.instance to be set already.
        DialogController.instance.AllDialogHidden += DialogHiddenHandler;
    }

    private void Start()
    {
        textLabel.wrapwidth = wrapWidth;
    }

    void Update () 
    {
        // Text only advances once the grow-in has finished, and it stops once hiding starts.
        if ( !hiding && !showing )
        {
            HandleText();
        }
    }

    void HandleText()
    {
        if ( currentIndex < wantedText.Length )
        {
            realIndex += Time.deltaTime * textSpeed;
        }
        realIndex = Mathf.Min( realIndex, wantedText.Length );

        // Ceil shows a letter as soon as any fraction is due: at textSpeed 16 a 0.02 s frame adds
        // 0.32, giving 1 character on the first frame. The letter sound plays once per change,
        // even when a frame reveals several characters.
        int next = Mathf.CeilToInt( realIndex );
        if ( next != currentIndex )
        {
            currentIndex = next;
            textString = wantedText.Substring(0, next);

            //play letter sound
            source.clip = letterClip;
            source.Play();
        }

        //destroy timer
        destroyTimer -= Time.deltaTime;
        // The countdown only runs while HandleText runs, so lifetime is measured from the end of
        // the grow-in.
        if ( destroyTimer <= 0 )
        {
            StartHide();
        }


    }

    void StartHide()
    {
        hiding = true;
        StopCoroutine( "Co_Show" );
        StartCoroutine( Co_Hide() );
    }

    void LateUpdate()
    {
        PlaceOnScreen();
    }

    public void PlaceOnScreen()
    {
        Vector3 worldPos = target.position + Vector3.up * boxHeightOffset;
        
        // In gun mode a box on a Player-tagged target is pushed 4 units (times its scale) along
        // the camera's forward and dropped slightly.
        if ( VarShare.gunMode && target.CompareTag("Player") )
        {
            worldPos += Camera.main.transform.forward * 4 * transform.localScale.x;
            worldPos -= Vector3.up * 0.06f;
        }

        transform.position = worldPos;
        transform.LookAt( Camera.main.transform.position );
    }

    IEnumerator Co_Show()
    {
        Vector3 wantedScale = transform.localScale;
        transform.localScale = Vector3.zero;
        // SmoothDamp takes a smooth time of three frames and a maximum speed of 5. It stops within
        // 0.05 of the wanted scale and then snaps to it.
        while ( transform.localScale.x < wantedScale.x - 0.05f )
        {
            transform.localScale = Vector3.SmoothDamp( transform.localScale, wantedScale, ref moveVel, Time.deltaTime*3f, 5);
            yield return null;
        }
        transform.localScale = wantedScale;
        moveVel = Vector3.zero;

        showing = false;
    }

    IEnumerator Co_Hide()
    {
        // Shrinks until x is 0.1 or less, waits one more frame, then destroys the box.
        while ( transform.localScale.x > 0.1f )
        {
            transform.localScale = Vector3.SmoothDamp( transform.localScale, Vector3.zero, ref moveVel, Time.deltaTime*3f, 4 );
            yield return null;
        }
        yield return null;

        Destroy( gameObject );
    }
}
