/*
 * Tips a grave transform over when an object named "bubsy..." enters or Trigger is called. It
 * plays FallSound at once, waits Delay, then animates local Euler angles from their current value
 * to EndEuler along Curve over Length seconds, and finally invokes TriggerOnEnd. With oneTime the
 * collider and component are disabled; the coroutine keeps running because the object stays
 * active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class GraveFallTrigger : MonoBehaviour
{
    public Transform    Grave;
    public Vector3      EndEuler        = Vector3.right * 90f;
    public AnimationCurve Curve;
    public float        Length          = 1.5f;
    public float        Delay;
    public AudioClip    FallSound;
    public UnityEvent   TriggerOnEnd;
    public bool         oneTime         = true;

    private void OnTriggerEnter( Collider other )
    {
        if ( other.name.StartsWith( "bubsy" ) ) //bubsyLua! bubsygun!
        {
            Trigger();
        }
    }

    public void Trigger()
    {
        StartCoroutine( Co_AnimateFall() );
        AudioSource.PlayClipAtPoint( FallSound, transform.position );

        if ( oneTime )
        {
            GetComponent<Collider>().enabled = false;
            enabled = false;
        }
    }

    private IEnumerator Co_AnimateFall()
    {
        if ( Delay > 0 )
        {
            yield return new WaitForSeconds( Delay );
        }

        var t           = 0f;
        var startRot    = Grave.transform.localEulerAngles;
        var endRot      = EndEuler;

        while ( t < Length )
        {

            // Curve maps normalized time. Because SlerpUnclamped is used, curve values above 1 or
            // below 0 overshoot past the end or start angles.
            var rel     = ( Curve.Evaluate( t / Length ) );
            Grave.transform.localEulerAngles    = Vector3.SlerpUnclamped( startRot, endRot, rel );
            yield return null;

            // Advanced after the yield, so the first frame shows t = 0.
            t += Time.deltaTime;
        }

        // Snaps to the exact end angles, since the loop stops before t reaches Length.
        Grave.transform.localEulerAngles    = endRot;

        TriggerOnEnd.Invoke();
    }
}
