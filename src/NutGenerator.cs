/*
 * Spawns up to Amount falling nut particles as children of this object, each after a random delay.
 * StartGenerator loads the prefab once, resets the counters and restarts the GenerateNuts
 * coroutine. StopGenerator halts spawning and either removes all particles at once or marks them
 * to destroy themselves. The particles set LimitAchieved through the public property when one
 * reaches the bottom.
 */
using System.Collections;
using UnityEngine;

//generates falling nuts in UI
public class NutGenerator : MonoBehaviour 
{
    public int Amount = 10;
    public bool AutoStart = false;
    /// <summary>
    /// Each spawn waits a random time between MinDelay and MaxDelay seconds.
    /// </summary>
    public float MaxDelay = 0.4f;
    public float MinDelay = 0.1f;
    
    public Vector3 PositionSpeed = new Vector3(0, -0.5f, 0);
    public Vector3 RotationSpeed = new Vector3(0, 0, 0.5f);
	
    private int _spawnedCount = 0;
    private exAtlas _a;
    private bool _running = false;
    private bool _limitAchieved = false;
    private GameObject prefab;
	
    void Start ()
    {
        if(AutoStart)
        {
            StartGenerator();
        }
    }
    
    public bool LimitAchieved
    {
        get
        {
            return _limitAchieved;
        }
        
        set
        {
            _limitAchieved = value;
        }
    }
    
    public void StartGenerator()
    {
        if(prefab == null)
        {
            prefab = Resources.Load("Prefabs/Particles/NutParticle",typeof(GameObject)) as GameObject;
        }
        
        _limitAchieved = false;
        _running = true;
        _spawnedCount = 0;

        // Stopping first keeps two spawn loops from running at once when StartGenerator is called
        // again.
        StopCoroutine("GenerateNuts");
				StartCoroutine("GenerateNuts");
    }
    
    public void StopGenerator(bool clearGenerator = false)
    {
        _running = false;
        StopCoroutine("GenerateNuts");

        //stop and remove all particles
        if(clearGenerator)
        {
            // Clearing destroys every particle right away.
            ClearGenerator();
        }else{
            //loop over rendered particles and destroy them
            GameObject[] particlesObjects = GameObject.FindGameObjectsWithTag("NutParticle");
            for(int i = 0, j = particlesObjects.Length; i < j; i++)
            {
                NutParticle ps = particlesObjects[i].GetComponent<NutParticle>();
                // Kill only marks the particle, so it finishes its fall and then destroys itself.
                ps.Kill();
            }
        }
    }
    
    public void ClearGenerator()
    {
        //loop over rendered particles and destroy them
        GameObject[] particlesObjects = GameObject.FindGameObjectsWithTag("NutParticle");
        // All objects tagged NutParticle are found scene-wide, including ones under other
        // generators.
        Tools.DestroyItemsIn(particlesObjects);
        // StartGenerator resets the count too, so each start spawns Amount nuts again.
        _spawnedCount = 0;
    }
    
    IEnumerator GenerateNuts ()
    {
		while(_running)
		{
            // The delay comes before each spawn, so even the first nut appears only after a wait.
            yield return new WaitForSeconds(Random.Range(MinDelay,MaxDelay));
            
            GameObject nutObject = Instantiate(prefab) as GameObject;
            NutParticle ps = nutObject.GetComponent<NutParticle>();
            ps.RotSpeed = RotationSpeed;
            ps.PosSpeed = PositionSpeed;
            
            //set as child of this object
            nutObject.transform.parent = transform;
            _spawnedCount++;
            
            //check limits
            _running = _spawnedCount < Amount;
            yield return null;
        }
        
        yield break;
    }
}
