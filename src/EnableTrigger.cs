using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Toggles listed objects on player entry; enables run before disables, so an object in both lists
/// ends disabled.
/// </summary>
public class EnableTrigger : MonoBehaviour 
{
	public List<GameObject> enableList; //random objects to enable when triggered.
	public List<GameObject> disableList; //random objects to disable when triggered.
	public bool oneTime = true;

	void OnTriggerEnter( Collider other )
	{
		if ( other.name.StartsWith("bubsy") ) //bubsyLua! bubsygun!
		{
			Trigger();
		}
	}

    public void Trigger()
    {
        foreach ( var go in enableList )
		{
			go.SetActive ( true );
		}

        foreach ( var go in disableList )
		{
			go.SetActive ( false );
		}

		if ( oneTime )
		{
			GetComponent<Collider>().enabled = false;
			enabled = false;
		}
	}

}
