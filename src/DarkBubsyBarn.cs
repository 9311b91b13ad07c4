/*
 * Spawns copies of a prefab at random spawn points every spawnTime seconds and tracks them in a
 * list so the guns can aim. Each copy gets a scale bump that grows with run time, plus links to
 * this barn and the WeaponManager. FindTarget picks the tracked copy nearest to a firing line, and
 * Remove takes a copy out of that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DarkBubsyBarn : MonoBehaviour
{
    public GameObject darkBubsyPrefab;
    public Transform[] spawnLocations;
    public Transform enemy;
    private WeaponManager m_weap;
    private float runTime;
    public float spawnTime = 0.1f;
    private float m_spawnTimer;

    private List<DarkBubsy> m_darkBubsys;

    void Start()
    {
        m_darkBubsys = new List<DarkBubsy>();
    }

    void Update()
    {
        if (m_weap == null)
        {
            // This lookup repeats each frame until a manager is found, so a manager added later by
            // a gun's Start still reaches new spawns.
            m_weap = FindObjectOfType<WeaponManager>();
        }

        m_spawnTimer += Time.deltaTime;
        runTime += Time.deltaTime;

        if (m_spawnTimer > spawnTime)
        {
            m_spawnTimer = 0f;

            GameObject newDarkBubsy = Object.Instantiate(darkBubsyPrefab);
            newDarkBubsy.SetActive(true);
            newDarkBubsy.transform.position = spawnLocations[Random.Range(0, spawnLocations.Length)].position + Vector3.up * 0.5f;
            // The bump grows with runTime: at 100 seconds it is 0.5 to 1 per axis, and a roll of
            // 39 from 0–39 (one in 40) multiplies it by five.
            newDarkBubsy.transform.localScale = newDarkBubsy.transform.localScale + Vector3.one * Random.Range(runTime * 0.005f, runTime * 0.01f) * ((Random.Range(0, 40) >= 39) ? 5f : 1f);
            m_darkBubsys.Add(newDarkBubsy.GetComponent<DarkBubsy>());
            newDarkBubsy.GetComponent<DarkBubsy>().barn = this;
            newDarkBubsy.GetComponent<DarkBubsy>().weap = m_weap;
        }
    }

    public Vector3 FindTarget(Vector3 sourcePoint, Vector3 currentPos, float flex)
    {
        Vector3 direction = (currentPos - sourcePoint).normalized;

        // Only copies closer to the line than flex count; if none qualify, the index stays -1 and
        // currentPos is returned unchanged.
        float closestDist = flex;
        int closestBubsyIndex = -1;

        for (int i = 0; i < m_darkBubsys.Count; i++)
        {
            float dist = GetDistPointToLine(sourcePoint, direction, m_darkBubsys[i].transform.position);

            if (dist < closestDist)
            {
                Vector3 newBubsyDir = Vector3.Normalize(m_darkBubsys[i].transform.position - sourcePoint);
                // Copies at 0.6 cosine or less, about 53 degrees or more off the line or behind
                // the shooter, are pushed past flex so they cannot win.
                if (Vector3.Dot(newBubsyDir, direction) <= 0.6f)
                {
                    dist = flex + 1f;
                }
            }

            if (dist < closestDist)
            {
                closestDist = dist;
                closestBubsyIndex = i;
            }
        }

        if (closestBubsyIndex >= 0)
        {
            return m_darkBubsys[closestBubsyIndex].transform.position;
        }
        else
        {
            return currentPos;
        }
    }
    private float GetDistPointToLine(Vector3 origin, Vector3 direction, Vector3 point)
    {
        Vector3 distOP = origin - point;
        // Get the vector perpendicular to direction
        Vector3 perpendicular = (distOP) - Vector3.Dot(distOP, direction) * direction;

        return perpendicular.magnitude;
    }

    public void Remove(DarkBubsy bubsToRemove)
    {
        m_darkBubsys.Remove(bubsToRemove);
    }
}
