/*
 * Trigger volume that opens a fun fact through FunFactController when an object named "bubsy..."
 * enters. This happens only while VarShare.funFacts is set, unless IgnoreCheatCode is ticked.
 * AutoTrigger fires it two seconds after Awake instead, and oneTime disables the collider and
 * component after it fires.
 */
using UnityEngine;

namespace assets.bubscripts
{
    public class FunFactTrigger : MonoBehaviour
    {
        public string               Title;
        [TextArea]
        public string               Body;
        public bool                 IgnoreCheatCode;

        public bool                 AutoTrigger;
        
        public bool                 oneTime = true;

        private void Awake()
        {
            // Moving to the Ignore Raycast layer keeps the volume out of raycasts.
            gameObject.layer    = LayerMask.NameToLayer( "Ignore Raycast" );

            if ( AutoTrigger )
            {
                // Calls Trigger by name two seconds later, with no entry needed.
                Invoke( "Trigger", 2f );
            }
        }

        protected virtual void OnTriggerEnter( Collider other )
        {
            if ( VarShare.funFacts || IgnoreCheatCode )
            {
                if ( other.name.StartsWith( "bubsy" ) ) //bubsyLua! bubsygun!
                {
                    Trigger();
                }
            }
        }

        /// <summary>
        /// Instantiates the Fun Fact!
        /// </summary>
        public virtual void Trigger()
        {
            // A null or empty Title shows as "Fun Fact".
            var title       = string.IsNullOrEmpty( Title ) ? "Fun Fact" : Title;
            FunFactController.Instance.AddFact( title, Body );

            if ( oneTime )
            {
                GetComponent<Collider>().enabled    = false;
                enabled     = false;
            }
        }
    }

}
