/*
 * Ending camera. In normal mode LateUpdate holds still for freezeTime seconds, turns toward a
 * point ahead of bubs for 1.5 s, then eases toward keyFrame while tracking bubs along x. Update
 * starts a 20-second countdown when bubs comes within 8 units of artMesh (or N is pressed), then
 * blasts the rigidbodies away and enters fade-out. In fade-out the camera flies to a point beside
 * artMesh, flickers flicka and loads "credits". In gun mode CamCam drives the camera. artMesh and
 * eyeMesh jitter in scale and colour every frame.
 */
using UnityEngine;

public class beesCam : MonoBehaviour {



     public Transform bubs;
     public Transform keyFrame;
     float freeze;
     public Transform artMesh;
     public Transform eyeMesh;
     Rigidbody[] bodies ;
     public Transform flicka ;
     bool countingdownending ;
     float endingCountDown ;
    bool fadeOut ;
     public bool locked = true;
     public float freezeTime = 3.0f;
     float flickerTime ;
	 float offset = -19.0f;

     void Awake()
     {
		if(VarShare.gunMode)
		{
			GetComponent<CamCam>().target = bubs;
			GetComponent<CamCam>().enabled = true;
		}
     }

	 // Use this for initialization
	 void Start ()
	 {
	     // A snapshot taken at Start; rigidbodies created later are not pushed by the ending
	     // blast.
	     bodies = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[] ;
	 }
	
	 // Update is called once per frame
	 void Update ()
     {
         // Once set, the countdown flag is never cleared.
         if(Vector3.Distance(bubs.position,artMesh.position) < 8.0f || Input.GetKeyDown(KeyCode.N))
         {
             countingdownending = true ;
         }
         if(countingdownending && !fadeOut)
         {
             endingCountDown += Time.deltaTime ;
             if(endingCountDown > 20.0f)
             {
                 
                         foreach(Rigidbody body in bodies)
                         {
                             // A rigidbody destroyed since Start is skipped.
                             if(body)
                                 body.AddExplosionForce(15.0f,artMesh.position + artMesh.right * -4.1f,10.0f,1.0f,ForceMode.VelocityChange) ;
                         }
                         fadeOut = true ;
                         freeze = 0.0f;
                
             }
         }
         
         // Scale wobbles within ±1% every frame; reading .material gives each renderer its own
         // material instance.
         float scale = UnityEngine.Random.Range(0.99f,1.01f);
         artMesh.localScale =  Vector3.one * scale;
         artMesh.GetComponent<Renderer>().material.SetColor("_Color",new Color(Random.Range(0.6f,1.0f),Random.Range(0.6f,1.0f),Random.Range(0.4f,1.0f)));
         eyeMesh.GetComponent<Renderer>().material.SetColor("_Color",new Color(Random.Range(0.6f,1.0f),Random.Range(0.6f,1.0f),Random.Range(0.4f,1.0f)));
	 }

     void LateUpdate()
     {
         if(!fadeOut && !VarShare.gunMode)
         {
            freeze += Time.deltaTime;
            if(freeze > freezeTime)
            {
                if(freeze <= freezeTime + 1.5f)
                {
                    // Looks at a point 10 units ahead of bubs, easing at twice deltaTime per
                    // frame.
                    transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(bubs.position + bubs.forward * 10 - transform.position, Vector3.up),Time.deltaTime*2);
                }
                else if(freeze > freezeTime + 1.5f)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation,keyFrame.rotation, Time.deltaTime*1);

                }
                // Easing runs at 0.5 during the look phase and 2 afterwards.
                float speedmul = freeze <= freezeTime+1.5f? 0.5f :2.0f;

				// Target x is bubs.x + 19, clamped to at least -1.467651: bubs at x = -25 gives
				// -6, clamped to -1.467651. Using Lerp with a deltaTime factor gives exponential
				// easing.
				transform.position = new Vector3(Mathf.Lerp(transform.position.x,Mathf.Clamp(bubs.position.x - offset,-1.467651f,10000),Time.deltaTime*speedmul*2),Mathf.Lerp(transform.position.y,keyFrame.position.y,Time.deltaTime*speedmul),Mathf.Lerp(transform.position.z,keyFrame.position.z,Time.deltaTime*speedmul));
            }
         }
         else
         {
             // In gun mode check starts true, so the fly-in below is skipped; only loading credits
             // within 1.2 units happens.
             bool check = false ;
             if(VarShare.gunMode)
             {
                 check = true ;
             }
            // Distance to the point 2.5 units above the blast centre beside artMesh.
            float camDis = Vector3.Distance(Vector3.up * 2.5f + artMesh.position + artMesh.right * -4.1f,transform.position) ;
                        // Normal mode reacts within 11.9 units; gun mode reacts only within 1.2.
                        if(!VarShare.gunMode? (camDis < 11.9f) : (camDis < 1.2f))
                        {
                    if(camDis < 1.2f)
                    {
                        flicka.GetComponent<Camera>().enabled = true ;
                        check = true ;
                        Application.LoadLevel("credits") ;
                    }
                    else
                    {
                        flickerTime += Time.deltaTime ;
                        // Toggles the flicka camera every 0.05 s while between 1.2 and 11.9 units.
                        if(flickerTime > 0.05f)
                        {
                            flicka.GetComponent<Camera>().enabled = !flicka.GetComponent<Camera>().enabled ;
                            flickerTime = 0.0f ;
                        }
                    }
                }
                if(!check)
                {
                Vector3 dir = Vector3.up * 2.5f + artMesh.position + artMesh.right * -4.1f - transform.position ;
                freeze += Time.deltaTime;
                transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(dir, Vector3.up),Time.deltaTime);
                // Flies straight at the point at 4 units per second while turning to face it,
                // until the 1.2-unit check loads credits.
                transform.position += dir.normalized * Time.deltaTime * 4.0f;
            }
         }
         
     }
}
