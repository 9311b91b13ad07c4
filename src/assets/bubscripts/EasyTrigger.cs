/*
 * Generic trigger volume that invokes OnTrigger when an object whose name starts with "bubsy"
 * enters, or when Trigger is called directly. With oneTime, the collider and this component are
 * disabled after the first firing; both methods are virtual for subclasses.
 */
using UnityEngine;
using UnityEngine.Events;

namespace assets.bubscripts
{
    public class EasyTrigger : MonoBehaviour 
    {
        public UnityEvent OnTrigger;
        public bool oneTime = true;

        protected virtual void OnTriggerEnter( Collider other )
        {
            if ( other.name.StartsWith("bubsy") ) //bubsyLua! bubsygun!
            {
                Trigger();
            }
        }

        public virtual void Trigger()
        {
            OnTrigger.Invoke();

            if ( oneTime )
            {
                GetComponent<Collider>().enabled = false;
                enabled = false;
            }
        }
    }
}
