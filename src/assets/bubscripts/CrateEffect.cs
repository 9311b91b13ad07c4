/*
 * Crate-opening effect. PlayEffect plays the open sound, particles and animation, then starts a
 * coroutine that waits WeaponDelay and shows WeaponRoot. The weapon then flies toward
 * VarShare.playerTrans, spinning and speeding up. Within 0.15 units it hides the flying weapon,
 * activates each WeaponRootsOnBubsy object and plays WeaponGetSound. _testPlay is an inspector
 * toggle that fires the effect once and clears itself.
 */
using System.Collections;
using UnityEngine;

namespace assets.bubscripts
{
    public class CrateEffect : MonoBehaviour
    {
        public bool                 _testPlay;

        public ParticleSystem       ParticleSystem;
        public Animation            Animation;
        public float                WeaponDelay;
        public Transform            WeaponRoot;
        public Transform[]          WeaponRootsOnBubsy;
        public float                WeaponLerpSpeed = 10f;
        public float                WeaponLerpAccelerate = 0.5f;
        public float                WeaponRotateSpeed = 45f;
        public AudioClip            WeaponGetSound;
        public AudioClip            OpenSound;


        private void Update()
        {
            if ( _testPlay )
            {
                _testPlay = false;
                PlayEffect();
            }
        }

        public void PlayEffect()
        {
            AudioSource.PlayClipAtPoint(OpenSound, transform.position);
            ParticleSystem.Play();
            Animation.Play();
            StartCoroutine( Co_WeaponEffect() );
        }

        private IEnumerator Co_WeaponEffect()
        {
            // A Transform reference, so the chase follows the player's live position each frame.
            var bubs    = VarShare.playerTrans;

            yield return new WaitForSeconds( WeaponDelay );
            WeaponRoot.gameObject.SetActive( true );

            var speed = WeaponLerpSpeed;

            while ( Vector3.Distance( WeaponRoot.position, bubs.position) > 0.15 )
            {
                // MoveTowards steps at most speed × deltaTime and never overshoots. Speed grows by
                // WeaponLerpAccelerate per second: from 10, after 2 s at 0.5 it is 11.
                WeaponRoot.position = Vector3.MoveTowards(WeaponRoot.position, bubs.position, Time.deltaTime * speed);
                speed += Time.deltaTime * WeaponLerpAccelerate;
                // Spins around its own up axis at WeaponRotateSpeed degrees per second.
                WeaponRoot.Rotate( Vector3.up, Time.deltaTime * WeaponRotateSpeed );

                yield return null;
            }

            WeaponRoot.gameObject.SetActive( false );
            foreach ( var t in WeaponRootsOnBubsy )
            {
                t.gameObject.SetActive( true );
            }
            AudioSource.PlayClipAtPoint( WeaponGetSound, WeaponRoot.position );
        }
    }
}
