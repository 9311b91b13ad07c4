/*
 * Counts kills to switch between uzi and rocket modes, setting dontShoot on the two guns opposite
 * to each other.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{

    public RPGGun rpg;
    public UziGun uzi;
    private int m_killCount = 0;
    private float minTimer = 0f;

    private bool rpgMode = false;

	void Start ()
    {
	}
	
	void Update ()
    {
        minTimer += Time.deltaTime;
	}

    public void MarkKill(int killType)
    {
        m_killCount++;
        if(rpgMode && killType==1)
        {
            minTimer = 0f;
            m_killCount = 0;
            rpgMode = false;
        }

        // Rpg mode needs five kills and more than 2 seconds since start or the last rocket reset.
        if(m_killCount > 4 && minTimer > 2f)
        {
            rpgMode = true;
        }

        rpg.dontShoot = !rpgMode;
        uzi.dontShoot = rpgMode;
    }
}
